/*
 * Base view model for a ribbon tab: a name and context only subclasses set, a visibility, and a
 * fixed observable list of groups. The context starts as the default ribbon context. BringToFront
 * raises BringToFrontEvent with the tab as both sender and argument, leaving the actual bringing
 * forward to handlers.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Prism.Mvvm;

namespace CommonUIInterface.Ribbon
{
    public abstract class RibbonTab : BindableBase
    {
        private string _name;
        private ObservableCollection<RibbonGroup> _ribbonGroups = new ObservableCollection<RibbonGroup>();
        /// <summary>
        /// Starts as Visible, the zero value of the Visibility enum.
        /// </summary>
        private Visibility _visibility;
        private string _ribbonContext = RibbonIDs.RIBBON_DEFAULT_CONTEXT;

        public string Name
        {
            get { return _name; }
            protected set
            {
                _name = value;
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<RibbonGroup> RibbonGroups
        {
            get { return _ribbonGroups; }
        }

        public Visibility Visibility
        {
            get { return _visibility; }
            set
            {
                _visibility = value;
                RaisePropertyChanged();
            }
        }

        public string RibbonContext
        {
            get { return _ribbonContext; }
            protected set
            {
                _ribbonContext = value;
                RaisePropertyChanged();
            }
        }

        public void BringToFront()
        {
            // Without subscribers the event is null and the call does nothing.
            if (BringToFrontEvent != null)
            {
                BringToFrontEvent(this, this);
            }
        }

        public event EventHandler<object> BringToFrontEvent;
    }
}
