namespace ViewModel.Graph
{
    /// <summary>
    /// What a touch on the graph did, as the view reports it to GraphVM.ProcessTouch.
    /// </summary>
    public enum Touch
    {
        Entered,
        Pressed,
        Moved,
        Released,
        Cancelled,
        Exited,
        WheelChanged,
    }
}
