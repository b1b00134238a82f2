namespace ViewModel.RandomQuestion
{
    public partial class RandomQuestionVM
    {
        /// <summary>
        /// On opening, the attempts are read and the sample shown last time comes back (newQ
        /// reproduces the stored sampling, or draws a fresh one when there is none).
        /// </summary>
        internal void startWithStoredOrNewSample()
        {
            refreshAttempts();
            addSampledQuestion();
        }
    }
}
