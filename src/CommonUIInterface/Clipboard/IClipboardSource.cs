namespace CommonUIInterface.Clipboard
{
    // Interface for classes, that want clipboard support
    // Attach type dependent view for copying.
    public interface IClipboardSource
    {
        // called for copy action: contain all data that must be cached
        // copy deep with DeepClone extension
        object Copy();
    }
}
