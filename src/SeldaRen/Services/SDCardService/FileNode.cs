/*
 * Abstract base for entries in the SD card tree. It holds a node's name, time, time zone, info
 * text, path and expansion state, and raises a change notification for each so bound views
 * refresh. Subclasses supply the icon brush, whether a date is shown, and the view, which View
 * builds once and then caches. Resource and string dictionaries are static and shared by every
 * node. The current user is read through the SD card service passed to the constructor.
 */
using System;
using System.Windows;
using System.Xml.Serialization;
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Device;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Navigation;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.Regions;
using Prism.Mvvm;
using System.Windows.Media;

namespace SeldaRen.Services.SDCardService
{
    /// <summary>
    /// Base for SD card tree entries; view and resources are created lazily on first use.
    /// </summary>
    public abstract class FileNode : BindableBase, IMainRegionViewModel, INavigationNode, ILoggedInUser
    {
        /// <summary>
        /// Each node starts with the local machine's time zone id, taken when the node is
        /// constructed, until TimeZoneId is set.
        /// </summary>
        private string _timeZoneId = TimeZoneInfo.Local.Id;
        /// <summary>
        /// Static resource dictionaries are shared by all nodes and created on first access;
        /// creation is not locked, so it is expected on the UI thread.
        /// </summary>
        private static GlobalResourceDictionary grd;
        private static ResourceDictionary _strings;
        protected static GlobalResourceDictionary Grd
        {
            get
            {
                if (grd == null)
                {
                    grd = new GlobalResourceDictionary();
                }
                return grd;
            }
        }
        protected static ResourceDictionary Strings
        {
            get
            {
                if(_strings==null)
                {
                    // Strings are looked up in a dictionary created for module id "SeldaRen", so
                    // only that module's localized texts resolve here.
                    _strings = new I18NResourceDictionary() { ModuleId = "SeldaRen" };
                }
                return _strings;
            }
        }
        public abstract Brush IconBrush { get; }
        public abstract bool HasDateTime { get; }
        protected SDCardServiceImpl SdCard { get; }
        /// <summary>
        /// The service is kept for the node's lifetime; CurrentUser and subclasses reach the device
        /// through it, so a null service makes CurrentUser throw.
        /// </summary>
        public FileNode(SDCardServiceImpl sdCard)
        {
            SdCard = sdCard;
        }
        private string _name;
        public string Name
        {
            get { return _name; }
            // Headline1 defaults to Name, so both change notifications are raised.
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
                RaisePropertyChanged("Headline1");
            }
        }
        private DateTime _time;
        public DateTime Time
        {
            get { return _time; }
            set
            {
                _time = value;
                RaisePropertyChanged("Time");
            }
        }

        public string TimeZoneId
        {
            get { return _timeZoneId; }
            set
            {
                _timeZoneId = value;
                RaisePropertyChanged("TimeZoneId");
            }
        }

        private string _info;
        public virtual string Info
        {
            get { return _info; }
            // Only subclasses can set Info, and because it is virtual they may also compute it
            // instead of storing it.
            protected set
            {
                _info = value;
                RaisePropertyChanged("Info");
            }
        }
        private string _path;
        public string Path
        {
            get { return _path; }
            set
            {
                _path = value;
                RaisePropertyChanged("Path");
            }
        }

        public virtual object Headline1 => Name;

        /// <summary>
        /// The base node ignores activation; subclasses override this to react when their view
        /// becomes active or inactive.
        /// </summary>
        public virtual void GetsActiveView(bool active)
        {
        }
        protected abstract FrameworkElement CreateView();

        private FrameworkElement view;
        /// <summary>
        /// CreateView runs once per node and the same element is returned afterwards.
        /// </summary>
        public FrameworkElement View
        {
            get
            {
                if (view == null)
                {
                    view = CreateView();
                }
                return view;
            }
        }


        /// <summary>
        /// No mark state is kept, so every node reports itself as unmarked.
        /// </summary>
        public bool IsMarked => false;

        private bool _isExpanded;
        /// <summary>
        /// Expansion state is left out of XML serialization of the node.
        /// </summary>
        [XmlIgnore]
        public virtual bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                RaisePropertyChanged("IsExpanded");
            }
        }

        public IUserInfo CurrentUser
        {
            // Throws if the owning system does not implement ILoggedInUser.
            get => SdCard.System.CurrentUser;
        }
        /// <summary>
        /// Empty by default; subclasses override it to react when the current user's rights change.
        /// </summary>
        public virtual void OnCurrentUserRightsChanged()
        {
        }
    }
}
