using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Prism.Mvvm;

namespace CommonUIInterface.Ribbon
{
    /// <summary>
    /// Basisklasse für Menü-Items im RibbonApplication
    /// </summary>
    public abstract class RibbonApplicationMenuItem : BindableBase
    {
        private double _order;
        private string _name;
        private string _ribbonContext = RibbonIDs.RIBBON_DEFAULT_CONTEXT;
        private Action _closeMenu;
        private IRibbonApplicationMenuItemContent _content;
        private ImageSource _icon;
        private ICommand _command;
        private Visibility _visible;

        public double Order
        {
            get { return _order; }
            set
            {
                _order = value;
                RaisePropertyChanged();
            }
        }

        public string Name
        {
            get { return _name; }
            protected set
            {
                _name = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Methode die aufgerufen werden muss wenn das Menü geschlossen wird.
        /// Wird diese Methode oder/und <see cref="Content"/> überschrieben, so wird dieser Wert vom Content überschrieben (wenn der Content einen CloseMenu-Setter hat)
        /// </summary>
        public Action CloseMenu
        {
            get { return _closeMenu; }
            set
            {
                _closeMenu = value;
                ContentCloseMenu();
            }
        }

        /// <summary>
        /// Wenn der Content einen CloseMenu Setter hat, wird der CloseMenu-Setter vom RibbonApplicationMenuItem benutzt
        /// </summary>
        private void ContentCloseMenu()
        {
            if (_content != null)
            {
                _content.CloseMenu = CloseMenu;
            }
        }

        /// <summary>
        /// Content kann vom Typ RibbonApplicatonMenuItem oder IRibbonApplicationMenuItemContent sein, wird die CloseMenu-Methode vom RibbonApplicationMenuItem an den Content weitergegeben
        /// </summary>
        public IRibbonApplicationMenuItemContent Content
        {
            get { return _content; }
            set
            {
                _content = value;
                RaisePropertyChanged();
                ContentCloseMenu();
            }
        }

        public ImageSource Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }

        public ICommand Command
        {
            get { return _command; }
            set
            {
                _command = value;
                RaisePropertyChanged();
            }
        }

        public string RibbonContext
        {
            get { return _ribbonContext; }
            set
            {
                _ribbonContext = value;
                RaisePropertyChanged();
            }
        }

        public Visibility Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                RaisePropertyChanged();
            }
        }
    }
}
