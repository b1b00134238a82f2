namespace AnswerEvaluation
{
    /// <summary>
    /// Named difficulties used where none is given.
    /// </summary>
    public static class DifficultyPresets
    {
        /// <summary>
        /// AS level at medium relative difficulty, whose display value is 0.5.
        /// </summary>
        public static EduTypes.Difficulty AsMediumDefault =>
            new EduTypes.Difficulty(EduTypes.Level.AS, EduTypes.RelativeDifficulty.Medium);
    }
}
