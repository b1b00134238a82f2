// Stand-in for Realm: the base class of every stored object, and the schema read from its properties.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Realms {
    /// <summary>
    /// An object that a Realm can hold. Getter-only IList&lt;T&gt; properties start as empty lists and
    /// [Backlink] properties are computed from the links of the store that holds the object.
    /// </summary>
    public class RealmObject {
        internal Store _store;
        internal long _id;

        protected RealmObject() {
            var schema = ObjectSchema.Of(GetType());
            foreach (var l in schema.Lists) l.Init(this);
            foreach (var b in schema.Backlinks) b.Init(this);
        }
    }

    /// <summary>How the store sees one RealmObject class.</summary>
    internal sealed class ObjectSchema {
        static readonly ConcurrentDictionary<Type, ObjectSchema> cache = new ConcurrentDictionary<Type, ObjectSchema>();

        internal readonly Type Type;
        internal readonly PropertyInfo PrimaryKey;
        internal readonly List<PropertyInfo> Scalars = new List<PropertyInfo>();
        internal readonly List<PropertyInfo> Links = new List<PropertyInfo>();
        internal readonly List<ListProperty> Lists = new List<ListProperty>();
        internal readonly List<BacklinkProperty> Backlinks = new List<BacklinkProperty>();

        internal static ObjectSchema Of(Type t) => cache.GetOrAdd(t, x => new ObjectSchema(x));

        internal static bool IsObjectType(Type t) => typeof(RealmObject).IsAssignableFrom(t);

        ObjectSchema(Type t) {
            Type = t;
            var props = t.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.DeclaringType != typeof(RealmObject) && p.GetMethod != null && p.GetIndexParameters().Length == 0);
            foreach (var p in props) {
                var backlink = p.GetCustomAttribute<BacklinkAttribute>();
                if (backlink != null) {
                    Backlinks.Add(new BacklinkProperty(p, backlink.Property));
                    continue;
                }
                var pt = p.PropertyType;
                if (pt.IsGenericType && pt.GetGenericTypeDefinition() == typeof(IList<>)
                    && IsObjectType(pt.GetGenericArguments()[0])) {
                    Lists.Add(new ListProperty(p));
                    continue;
                }
                // IList properties whose elements are not RealmObjects, such as IList<string>,
                // reach this line, and getter-only ones are skipped, so they are neither
                // initialised nor stored, whereas Realm stores lists of primitive values.
                if (p.SetMethod == null || !p.SetMethod.IsPublic) continue;
                if (IsObjectType(pt)) Links.Add(p);
                else Scalars.Add(p);
                // With more than one [PrimaryKey] property, the last one found wins here and no
                // error is raised, whereas Realm rejects a class with more than one primary key.
                if (p.GetCustomAttribute<PrimaryKeyAttribute>() != null) PrimaryKey = p;
            }
        }

        internal static FieldInfo BackingField(PropertyInfo p) =>
            p.DeclaringType.GetField("<" + p.Name + ">k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>Primary keys are compared with integer widths folded together, so Find(long) meets an int key.</summary>
        internal static object NormalizeKey(object key) {
            switch (key) {
            case int i: return (long)i;
            case short s: return (long)s;
            case byte b: return (long)b;
            default: return key;
            }
        }

        internal object KeyOf(RealmObject o) => PrimaryKey == null ? null : NormalizeKey(PrimaryKey.GetValue(o));
    }

    /// <summary>A to-many link: an IList&lt;T&gt; property of RealmObjects.</summary>
    internal sealed class ListProperty {
        internal readonly PropertyInfo Property;
        internal readonly Type ElementType;
        readonly FieldInfo backing;

        internal ListProperty(PropertyInfo p) {
            Property = p;
            ElementType = p.PropertyType.GetGenericArguments()[0];
            backing = ObjectSchema.BackingField(p);
        }

        internal void Init(RealmObject o) {
            if (Property.GetValue(o) != null) return;
            var list = Activator.CreateInstance(typeof(List<>).MakeGenericType(ElementType));
            if (backing != null) backing.SetValue(o, list);
            else if (Property.SetMethod != null) Property.SetValue(o, list);
        }

        internal IList Get(RealmObject o) => (IList)Property.GetValue(o);
    }

    /// <summary>An IQueryable&lt;T&gt; property listing the T objects whose SourceProperty links here.</summary>
    internal sealed class BacklinkProperty {
        readonly PropertyInfo property;
        readonly FieldInfo backing;
        readonly Type sourceType;
        readonly string sourceProperty;

        internal BacklinkProperty(PropertyInfo p, string sourceProperty) {
            property = p;
            backing = ObjectSchema.BackingField(p);
            sourceType = p.PropertyType.GetGenericArguments()[0];
            this.sourceProperty = sourceProperty;
        }

        internal void Init(RealmObject o) {
            var source = Activator.CreateInstance(
                typeof(BacklinkSource<>).MakeGenericType(sourceType),
                BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null,
                new object[] { o, sourceType.GetProperty(sourceProperty) }, null);
            var queryable = typeof(Queryable).GetMethods()
                .First(m => m.Name == nameof(Queryable.AsQueryable) && m.IsGenericMethodDefinition)
                .MakeGenericMethod(sourceType)
                .Invoke(null, new[] { source });
            if (backing != null) backing.SetValue(o, queryable);
            else if (property.SetMethod != null) property.SetValue(o, queryable);
        }
    }

    /// <summary>Worked out afresh on every enumeration from the store that holds the target.</summary>
    internal sealed class BacklinkSource<T> : IEnumerable<T> where T : RealmObject {
        readonly RealmObject target;
        readonly PropertyInfo link;

        internal BacklinkSource(RealmObject target, PropertyInfo link) {
            this.target = target;
            this.link = link;
        }

        public IEnumerator<T> GetEnumerator() {
            var store = target._store;
            if (store == null || link == null) return Enumerable.Empty<T>().GetEnumerator();
            return store.Snapshot(typeof(T)).Cast<T>().Where(Links).GetEnumerator();
        }

        bool Links(T source) {
            var value = link.GetValue(source);
            if (value is IList list) return list.Contains(target);
            return ReferenceEquals(value, target);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
