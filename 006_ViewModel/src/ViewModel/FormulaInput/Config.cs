namespace ViewModel.FormulaInput
{
    /// <summary>
    /// Settings of the formula input: the font size the editor's maths is painted at.
    /// </summary>
    internal static class Config
    {
        internal const float FontSize = 20f;
    }
}
