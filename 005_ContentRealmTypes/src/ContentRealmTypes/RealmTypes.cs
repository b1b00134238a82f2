/*
 * Opens the shared content database as a read-only Realm at the path held in
 * FileTools.contentRealmPath, with a schema of twelve registered object classes. R_Tag is one of
 * those stored classes: an integer tag code with a searchable text, plus inverse links to the
 * tests, panels and documents whose Tags lists contain it.
 */
using EduTypes;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Linq.RuntimeHelpers;
using Realms;
using System;
using System.Linq;

namespace ContentRealmTypes
{
    public static class ContentConfig
    {
        /// <summary>
        /// IsReadOnly means every Realm from this configuration refuses write transactions, and the
        /// file's schema must match the listed classes.
        /// </summary>
        internal static readonly RealmConfiguration AppConfig = new RealmConfiguration(FileTools.contentRealmPath)
        {
            IsReadOnly = true,
            ObjectClasses = new[]
            {
                typeof(R_Tag),
                typeof(R_GPanel),
                typeof(R_QPart),
                typeof(R_Question),
                typeof(R_RQL),
                typeof(R_TestItem),
                typeof(R_Test),
                typeof(R_Document),
                typeof(R_Content),
                typeof(R_Folder),
                typeof(R_Course),
                typeof(R_Syllabus)
            }
        };
        public static Realm GetAppReadOnlyRealm() => Realm.GetInstance(AppConfig);
    }

    public class R_Tag : RealmObject
    {
        [PrimaryKey, Indexed]
        public int TagInt { get; set; } = 0; //primary key
        public string SearchString { get; set; } = "";

        /// <summary>
        /// Case-insensitive substring test: a SearchString of "Linear Algebra" matches "ALG".
        /// </summary>
        public bool Matches(string s) => SearchString.Contains(s, StringComparison.InvariantCultureIgnoreCase);

        /// <summary>
        /// Plain cast with no range check, so TagInt must hold the enum's underlying value.
        /// </summary>
        public EduTypes.Tag ToTag() => (EduTypes.Tag)TagInt;

        /// <summary>
        /// Realm computes this from every R_Test whose Tags list holds this tag; it is never set
        /// directly.
        /// </summary>
        [Backlink(nameof(R_Test.Tags))]
        public IQueryable<R_Test> Tests { get; }

        [Backlink(nameof(R_GPanel.Tags))]
        public IQueryable<R_GPanel> GPanels { get; }

        [Backlink(nameof(R_Document.Tags))]
        public IQueryable<R_Document> Documents { get; }

    }
}
