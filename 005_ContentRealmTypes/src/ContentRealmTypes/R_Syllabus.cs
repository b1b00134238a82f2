/*
 * Realm-persisted named syllabus that points at one folder.
 */
using Realms;
using EduTypes;

namespace ContentRealmTypes
{
	internal class R_Syllabus : RealmObject
    {
        public R_Folder RFolder { get; set; }
        public string Name { get; set; }
    }
}
