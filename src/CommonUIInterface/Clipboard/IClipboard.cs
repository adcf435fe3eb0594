namespace CommonUIInterface.Clipboard
{
    // Interface for classes, that support copy and paste
    public interface IClipboard : IClipboardSource, IClipboardTarget
    {
    }
}
