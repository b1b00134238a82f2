// Stand-in for Realm: the schema attributes the project puts on its RealmObject properties.
using System;

namespace Realms {
    /// <summary>Marks the property whose value identifies the object; Find looks objects up by it.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PrimaryKeyAttribute : Attribute { }

    /// <summary>Marks a property as indexed. The in-process store keeps no separate index for it.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IndexedAttribute : Attribute { }

    /// <summary>
    /// Marks an IQueryable&lt;T&gt; property whose contents are the T objects that link to this
    /// object through T's property named here. Computed from the links, never stored.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class BacklinkAttribute : Attribute {
        public string Property { get; }
        public BacklinkAttribute(string property) { Property = property; }
    }
}
