using System;

namespace Model
{
    /// <summary>
    /// The keys of the local key/value store. A record is stored under the key's number, so the
    /// numbers stay as they are and new keys are appended.
    /// </summary>
    [Serializable]
    public enum DictionaryKey
    {
        UserData = 0,
        CurrentInstitutionalStatus = 1,
        CurrentInstitutions = 2,
        ClassesOfInstitution = 3,
        ClassesOfUser = 4,
        TestsAssignedToMe = 5,
        RowVersion = 6,
        ActivityRowVersion = 7,
        CourseSelectionStatus = 8,
        DemoSyllabus = 9,
        HasSeenOnbaording = 10,
        SavedTimedActivity = 11,
        B2CData = 12,
        OwnedAccesses = 13,
        PendingPurchases = 14,
        RecentItems = 15,
    }
}
