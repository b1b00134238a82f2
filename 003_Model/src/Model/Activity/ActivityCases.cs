namespace Model.Activity
{
    // The case tests and fields of the activity unions, as the codecs and the views read them.

    public abstract partial class AttemptContext
    {
        public int Tag => this is QuestionSet ? 1 : 0;
        public bool IsAssignment => this is Assignment;
        public bool IsQuestionSet => this is QuestionSet;
    }

    public abstract partial class Activity
    {
        public int Tag => this is Attempt ? 1 : 0;
        public bool IsAssignmentStarted => this is AssignmentStarted;
        public bool IsAttempt => this is Attempt;
    }

    public partial struct ActivityReport
    {
        public bool IsAssignmentActive => _tag == 0;
        public bool IsQuestionSetActive => _tag == 1;
    }
}
