/*
 * Serializable partial class holding a test's title, Guid, tag list, immutable item array, and
 * optional institution and creator identifiers.
 */
using EduTypes;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Collections.Immutable;
using System.Runtime.CompilerServices;

namespace EduTypes
{
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    [Serializable]
    public partial class TestRecord
    {
        internal string title;

        internal Guid testGuid;

        internal FSharpList<Tag> tags;

        internal ImmutableArray<TestItemByCode> items;

        /// <summary>
        /// F# None is null at runtime, so check before reading Value.
        /// </summary>
        internal FSharpOption<short> institutionId;

        internal FSharpOption<int> createdByUserId;
    }
}
