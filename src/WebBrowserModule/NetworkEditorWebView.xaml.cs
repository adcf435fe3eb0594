using System.Windows.Controls;

namespace WebBrowserModule
{
    /// <summary>
    /// View of the on-screen browser: the browser control named CefWebBrowser, which
    /// CefsharpOnscreenBrowser looks up.
    /// </summary>
    public partial class NetworkEditorWebView : UserControl
    {
        public NetworkEditorWebView()
        {
            InitializeComponent();
        }
    }
}
