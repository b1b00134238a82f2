/*
 * Supplies constructors and read-only properties for three search types. These are course records
 * with their syllabus lists, syllabus records with a folder guid, and a set of six content-kind
 * flags. SingleSyllabus is the one member that builds data: it wraps a course in a list holding
 * one syllabus.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace EduTypes
{
    public partial class CourseRecord
    {
        /// <summary>
        /// The syllabus list is stored as passed, in its given order.
        /// </summary>
        public CourseRecord(FSharpList<SyllabusRecord> syllabusRecords, string name, Guid guid, string description)
        {
            this.syllabusRecords = syllabusRecords;
            this.name = name;
            this.guid = guid;
            this.description = description;
        }

        public FSharpList<SyllabusRecord> SyllabusRecords => syllabusRecords;
        public string Name => name;
        public Guid Guid => guid;
        public string Description => description;

        /// <summary>
        /// A course holding one syllabus of the same name, whose folder is the course's guid.
        /// </summary>
        public static CourseRecord SingleSyllabus(string name, string description, Guid guid)
        {
            // Cons onto Empty gives a one-element list. That syllabus takes the course's name, and
            // its FolderGuid equals the course's Guid.
            return new CourseRecord(FSharpList<SyllabusRecord>.Cons(new SyllabusRecord(name, guid), FSharpList<SyllabusRecord>.Empty), name, guid, description);
        }
    }

    public partial class SyllabusRecord
    {
        public SyllabusRecord(string name, Guid folderGuid)
        {
            this.name = name;
            this.folderGuid = folderGuid;
        }

        public string Name => name;
        public Guid FolderGuid => folderGuid;
    }

    /// <summary>
    /// The kinds of content a search looks for: questions, random question lists, documents,
    /// graph panels, tests and folders.
    /// </summary>
    public partial class SearchFor
    {
        /// <summary>
        /// Arguments are stored by position: q into IncludeQueued, rql into IncludeRelated, d into
        /// IncludeDeleted, gp into IncludeGroups, t into test. The properties below return them
        /// under short names, so Q returns whatever q was.
        /// </summary>
        public SearchFor(bool q, bool rql, bool d, bool gp, bool t, bool folder)
        {
            this.IncludeQueued = q;
            this.IncludeRelated = rql;
            this.IncludeDeleted = d;
            this.IncludeGroups = gp;
            this.test = t;
            this.folder = folder;
        }

        public bool Q => IncludeQueued;
        public bool RQL => IncludeRelated;
        public bool D => IncludeDeleted;
        public bool GP => IncludeGroups;
        public bool T => test;
        public bool Folder => folder;
    }
}
