using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace CommonUIInterface.Navigation
{
    /// <summary>
    /// Handles registered per type T supply children, views, icons, overlays and tooltips for
    /// navigation items.
    /// </summary>
    public interface INavigationManager
    {
        /// <summary>
        /// set model top level object to navigation control
        /// </summary>
        object TopLevelElement { get; set; }

        /// <summary>
        /// declare type specific function to get model childs
        /// Declaration order, needed if several interfaces are implement. e.g. Is IWebLogic type also iLogic type? 
        /// </summary>
        void AddGetChildsHandle<T>(Func<T, IEnumerable<object>> handle, int order = 0);


        /// <summary>
        /// declare type specific function to get a view
        /// </summary>
        void AddGetViewHandle<T>(Func<T, object> handle);

        /// <summary>
        /// Each item has two independent state icons, each looked up through its own handle.
        /// </summary>
        void AddGetStateIconHandle<T>(Func<T, Brush> handle);

        void AddGetState2IconHandle<T>(Func<T, Brush> handle);

        void AddGetIconHandle<T>(Func<T, Brush> handle);

        /// <summary>
        /// The overlay handle is registered separately from the icon handle.
        /// </summary>
        void AddGetIconOverlayHandle<T>(Func<T, Overlay> handle);

        /// <summary>
        /// declare type specific function to get a view (multiple views for one object container)
        /// </summary>
        void AddGetViewHandle<T>(Func<T, IEnumerable<object>> handle);

        void AddGetTooltipHandle<T>(Func<T, FrameworkElement> handle);

        /// <summary>
        /// remove view from navigation history
        /// </summary>
        void RemoveFromHistory(object view);

        /// <summary>
        /// Returns the navigation path leading to a view, with each step expressed as a view.
        /// </summary>
        IEnumerable<object> GetPathToViewAsViews(object view);
        IEnumerable<object> GetChilds(object parent, bool observable = true);
        object GetView(object item);
        IEnumerable<object> GetViews(object item);

        Brush GetStateIcon(object item);
        Brush GetState2Icon(object item);

        Brush GetIcon(object item);
        Overlay GetIconOverlay(object item);

        FrameworkElement GetTooltip(object item);

        /// <summary>
        /// Back and forward commands over the history that RemoveFromHistory edits.
        /// </summary>
        ICommand GoBackCmd { get; }
        ICommand GoForwardCmd { get; }

    }
}
