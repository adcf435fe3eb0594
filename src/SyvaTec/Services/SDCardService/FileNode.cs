/*
 * Provides the common base for entries in a browsed card tree. Each node carries a name, time,
 * time zone, info text and path, and each of these raises change notifications for binding. A node
 * builds its view once, through the subclass's CreateView, on the first read of View. The resource
 * dictionaries are static and created on first use, so every node shares them. CleanUp removes the
 * cached view from navigation history. DummyNode is a placeholder node that displays loading text
 * in place of real content.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Device;
using CommonServiceLocator;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Navigation;
using CommonUIInterfaces.Regions;
using log4net;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Serialization;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using SeldaRen.Services.SDCardService;

namespace SyvaTec.Services.SDCardService
{
    /// <summary>
    /// Placeholder node with no date or icon; its view is a plain label bound to itself.
    /// </summary>
    internal class DummyNode : FileNode
    {
        public DummyNode(SDCardServiceImpl sdCard) : base(sdCard)
        {
            // The "as string" cast yields null if the entry is missing or is not a string, leaving
            // Name null.
            Name = Strings["lblLoadingDotDotDot"] as string;
        }

        public override bool HasDateTime => false;

        public override Brush IconBrush => null;

        protected override FrameworkElement CreateView()
        {
            Label l = new Label
            {
                DataContext = this,
                Content = Strings["lblLoading"]
            };
            return l;
        }
    }
    public abstract class FileNode : BindableBase, IMainRegionViewModel, INavigationNode, INotifyPropertyChanged, ILoggedInUser, ICleanUp
    {
        private static GlobalResourceDictionary grd;

        /// <summary>
        /// Created on the first read and then reused by all nodes of every subclass, because the
        /// backing field is static.
        /// </summary>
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

        private static ResourceDictionary _strings;
        protected static ResourceDictionary Strings
        {
            get
            {
                if (_strings == null)
                {
                    // Same lazy pattern as Grd: one localized dictionary for the module, shared by
                    // all nodes.
                    _strings = new CommonUIInterfaces.I18n.I18NResourceDictionary { ModuleId = "SyvaTec" };
                }
                return _strings;
            }
        }

        protected SDCardServiceImpl SdCard { get; }
        /// <summary>
        /// Defaults to the machine's local zone id when the node is constructed.
        /// </summary>
        private string _timeZoneId = TimeZoneInfo.Local.Id;

        protected FileNode(SDCardServiceImpl sdCard)
        {
            SdCard = sdCard;
        }

        private string _name;
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged(nameof(Name));
                // Headline1 returns Name unless a subclass overrides it, so bindings to it must
                // refresh when Name changes.
                RaisePropertyChanged(nameof(Headline1));
            }
        }

        private DateTime _time;
        public DateTime Time
        {
            get => _time;
            set { _time = value; RaisePropertyChanged(nameof(Time)); }
        }

        public string TimeZoneId
        {
            get => _timeZoneId;
            set { _timeZoneId = value; RaisePropertyChanged(nameof(TimeZoneId)); }
        }

        private string _info;
        public virtual string Info
        {
            get => _info;
            protected set
            {
                _info = value;
                RaisePropertyChanged(nameof(Info));
            }
        }

        private string _path;
        public string Path
        {
            get => _path;
            set { _path = value; RaisePropertyChanged(nameof(Path)); }
        }

        public virtual object Headline1
        {
            get => Name;
        }

        public virtual void GetsActiveView(bool active)
        {
        }

        private FrameworkElement view;
        public FrameworkElement View
        {
            // Built on the first read and cached; later reads return the same instance, which is
            // also the one CleanUp removes from history.
            get => this.view ?? (this.view = CreateView());
        }
        public abstract Brush IconBrush { get; }

        /// <summary>
        /// Fixed at false for every node.
        /// </summary>
        public bool IsMarked => false; 

        private bool _isExpanded;
        [XmlIgnore]
        public virtual bool IsExpanded
        {
            get => _isExpanded;
            set { _isExpanded = value; RaisePropertyChanged(nameof(IsExpanded)); }
        }

        /// <summary>
        /// The cast requires SdCard.System to implement ILoggedInUser; otherwise reading this
        /// throws InvalidCastException.
        /// </summary>
        public IUserInfo CurrentUser => ((ILoggedInUser)SdCard.System).CurrentUser;

        public virtual void OnCurrentUserRightsChanged()
        {
        }
        public abstract bool HasDateTime { get; }


        public virtual void CleanUp()
        {
            var nm = ServiceLocator.Current.GetInstance<INavigationManager>();
            // Uses the cached field instead of View, so cleanup does not build a view that was
            // never shown.
            nm.RemoveFromHistory(view);
        }

        protected abstract FrameworkElement CreateView();
    }
}
