/*
 * Realm-persisted course record keyed by Guid, holding text fields, a difficulty level and a
 * managed list of syllabi.
 */
using System;
using System.Collections.Generic;
using Realms;
using EduTypes;

namespace ContentRealmTypes
{
	internal class R_Course : RealmObject
    {
        [PrimaryKey][Indexed]
        public Guid Guid { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public IList<R_Syllabus> Syllabi { get; }
        public int DifficultyLevel { get; set; }
    }
}
