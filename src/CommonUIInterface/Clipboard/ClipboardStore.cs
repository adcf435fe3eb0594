namespace CommonUIInterface.Clipboard
{
    // The program's clipboard: holds the object of the last copy (IClipboardSource.Copy) until the
    // next one; a paste hands it to the focused IClipboardTarget.
    public class ClipboardStore
    {
        private static readonly ClipboardStore _instance = new ClipboardStore();

        public static ClipboardStore Instance
        {
            get { return _instance; }
        }

        public object Content { get; set; }
    }
}
