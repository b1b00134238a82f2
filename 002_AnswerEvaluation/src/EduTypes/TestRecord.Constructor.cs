/*
 * Adds constructors that store their arguments unchanged for a test record and a table style. It
 * also gives read-only properties for the test's guid, title, items, tags, creator and
 * institution.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace EduTypes
{
    public partial class TestRecord
    {
        /// <summary>
        /// Items and tags are kept as passed; a missing creator or institution is None.
        /// </summary>
        public TestRecord(Guid testGuid, string title, ImmutableArray<TestItemByCode> items, FSharpList<Tag> tags, FSharpOption<int> createdByUserId, FSharpOption<short> institutionId)
        {
            this.testGuid = testGuid;
            this.title = title;
            this.items = items;
            this.tags = tags;
            this.createdByUserId = createdByUserId;
            this.institutionId = institutionId;
        }

        public Guid Guid => testGuid;
        public string Title => title;
        public ImmutableArray<TestItemByCode> ItemsByCode => items;
        public FSharpList<Tag> Tags => tags;
        /// <summary>
        /// Returns None when no creator user id was given.
        /// </summary>
        public FSharpOption<int> CreatedByUser => createdByUserId;
        public FSharpOption<short> InstitutionId => institutionId;
    }
}

namespace Table
{
    public partial class TableStyle
    {
        /// <summary>
        /// showLinesAfterRows is stored as given; its row numbers are not checked here.
        /// </summary>
        public TableStyle(HeaderSetting topHeader, HeaderSetting leftHeader, MainTableStyling mainStyling, FSharpList<int> showLinesAfterRows)
        {
            this.topHeader = topHeader;
            this.leftHeader = leftHeader;
            this.mainStyling = mainStyling;
            this.showLinesAfterRows = showLinesAfterRows;
        }
    }
}
