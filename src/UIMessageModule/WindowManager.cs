/*
 * Tracks open windows in a static list, so each newly added window is owned by the most recently
 * added window that is still open, or by the application's main window when none is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace UIMessageModule
{
    public static class WindowManager
    {
        private static readonly List<Window> _openWindows = new List<Window>();

        public static void AddWindow(Window window)
        {
            window.Owner = GetCurrentOwner();
            window.Closed += Window_Closed;
            _openWindows.Add(window);
        }

        private static void Window_Closed(object sender, EventArgs e)
        {
            _openWindows.Remove(sender as Window);
        }

        private static Window GetCurrentOwner()
        {
            return _openWindows.LastOrDefault() ?? Application.Current.MainWindow;
        }
    }
}
