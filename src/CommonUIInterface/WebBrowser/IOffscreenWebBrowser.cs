using System.Collections.Generic;
using System.Drawing;


namespace CommonUIInterface.WebBrowser
{
    public interface IOffscreenWebBrowser : IBaseWebBrowser
    {
        /// <summary>
        /// networkID is a ushort, so ids range from 0 to 65535.
        /// </summary>
        Image CreateBitmapImageScreenshot(ushort networkID);
        Image CreateBitmapImageScreenshot(ushort networkID, bool isFirstGate);

        // make known networks for screenshot creation
        void PrepareScreenshots(string json);

        // make context for screenshot creation
        void LoadNetwork(string json);

        /// <summary>
        /// Adds objects after creation, since the factory creates offscreen browsers without any.
        /// </summary>
        void AddRegisterObjects(IDictionary<string, object> objectsToRegister);
    }
}
