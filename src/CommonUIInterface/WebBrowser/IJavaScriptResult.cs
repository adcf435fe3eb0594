namespace CommonUIInterface.WebBrowser
{
    /// <summary>
    /// Result of a script run by <see cref="IBaseWebBrowser.EvalJavaScript"/>.
    /// </summary>
    public interface IJavaScriptResult
    {
    }
}
