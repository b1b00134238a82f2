namespace AnswerStore
{
    /// <summary>
    /// The sample-content library: the course that every user may open (the default access) and
    /// whose single syllabus folder has the same Guid.
    /// </summary>
    public static class LibraryInfo
    {
        public static System.Guid LibraryGuid { get; } = new System.Guid("59d38ce0-2838-4f3a-a069-b5a739d70176");
    }
}
