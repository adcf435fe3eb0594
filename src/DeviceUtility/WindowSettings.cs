/*
 * Keeps a window's size, position and state and puts them back later, falling back to the primary
 * monitor's work area when nothing was saved or the saved bounds touch no screen.
 * SaveWindowPosition copies the values out of a window; RestoreWindowPosition applies whatever the
 * properties hold when it is called.
 */
using System.Linq;
using System.Windows;

namespace DeviceUtility
{
    public class WindowSettings
    {
        private WindowState _lastWindowState;
        private double _left;
        private double _top;
        private double _height;
        private double _width;

        #region Properties

        public WindowState LastWindowState { get => _lastWindowState; set => _lastWindowState = value; }
        public double Left { get => _left; set => _left = value; }
        public double Top { get => _top; set => _top = value; }
        public double Height { get => _height; set => _height = value; }
        public double Width { get => _width; set => _width = value; }

        #endregion

        #region Methods

        public void SaveWindowPosition(Window window)
        {
            Height = window.Height;
            Width = window.Width;
            Top = window.Top;
            Left = window.Left;
            LastWindowState = window.WindowState;
        }

        public void RestoreWindowPosition(Window window)
        {
            // All four values zero is the state of a new instance and counts as nothing saved.
            if (Height == 0 && Width == 0 && Left == 0 && Top == 0)
            {
                MoveToPrimaryMonitor(window);
                return;
            }
            var screens = System.Windows.Forms.Screen.AllScreens;
            // The Forms working areas are in physical pixels, so the saved device-independent bounds
            // are scaled by the system DPI and truncated to int for the intersection test.
            var scale = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width / SystemParameters.PrimaryScreenWidth;
            var rect = new System.Drawing.Rectangle
            {
                Height = (int)(Height * scale),
                Width = (int)(Width * scale),
                Y = (int)(Top * scale),
                X = (int)(Left * scale)
            };
            // Any overlap with any monitor's working area is enough; bounds saved on a monitor
            // that is no longer present fail this test.
            var isInScreen = screens.Any(x => x.WorkingArea.IntersectsWith(rect));
            if (isInScreen)
            {
                // The unscaled device-independent values are applied, since WPF windows use those
                // units.
                window.Height = Height;
                window.Width = Width;
                window.Top = Top;
                window.Left = Left;
                window.WindowState = LastWindowState;
            }
            else
                MoveToPrimaryMonitor(window);
        }

        /// <summary>
        /// Static, so it can be called without saved settings.
        /// </summary>
        public static void MoveToPrimaryMonitor(Window window)
        {
            var rect = SystemParameters.WorkArea;
            // Maximizes only when the window is at least as tall and as wide as the work area;
            // otherwise it is centred, e.g. a 1200-wide window in a 1920-wide area gets Left =
            // area left + 360.
            if (rect.Height <= window.Height && rect.Width <= window.Width)
            {
                window.Left = rect.Left;
                window.Top = rect.Top;
                window.Width = rect.Width;
                window.Height = rect.Height;
                window.WindowState = WindowState.Maximized;
                return;
            }
            // When the window is larger than the area in only one dimension, this offset is
            // negative and the window extends equally past both edges of that dimension.
            window.Left = rect.Left + (rect.Width - window.Width) / 2;
            window.Top = rect.Top + (rect.Height - window.Height) / 2;
        }
        #endregion
    }
}
