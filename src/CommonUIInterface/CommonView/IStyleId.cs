namespace CommonUIInterface.CommonView
{
    // interface used to set ribbon context in view
    public interface IStyleId
    {
        // e.g. returns "WebContentChart"
        string StyleId { get; }
    }
}
