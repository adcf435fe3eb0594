namespace CommonUIInterface.Clipboard
{
    // Interface for classes, that want clipboard support
    // Attach type dependent view for paste
    public interface IClipboardTarget
    {
        // called to check, if the copy object matches/ can be processed
        bool AcceptsObject(object obj);

        // called when copy data should be consumed
        // clone the copy object, before take over
        void Paste(object obj);
    }
}
