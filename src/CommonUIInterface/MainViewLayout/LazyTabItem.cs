using System;
using System.Windows;

namespace CommonUIInterface.MainViewLayout
{
    /// <summary>
    /// AbstractViewTabItem-Implementierung die es erlaubt eine WeakReferenz-Basierte View beim ersten Aufruf zu erstellen und an das übergebene DataContext-Objekt zu binden
    /// </summary>
    public class LazyTabItem<T> : AbstractViewTabItem where T : FrameworkElement, new()
    {
        /// <summary>
        /// DataContext für die View
        /// </summary>
        protected WeakReference<object> _context;
        /// <summary>
        /// View
        /// </summary>
        protected WeakReference<T> _view;

        /// <summary>
        /// Only a weak reference to the context is kept, so the tab does not keep its view model
        /// alive.
        /// </summary>
        public LazyTabItem(object context, string headerStringId) : base(headerStringId)
        {
            _context = new WeakReference<object>(context);
        }

        public override FrameworkElement View
        {
            get
            {
                T t = null;
                // A view that has been collected is rebuilt on the next read. When the context is
                // gone too, View returns null.
                if (_view?.TryGetTarget(out t) != true)
                {
                    object context;
                    if (_context.TryGetTarget(out context))
                    {
                        t = new T();
                        t.DataContext = context;

                        _view = new WeakReference<T>(t, true);
                    }
                }
                return t;
            }
        }
    }
}
