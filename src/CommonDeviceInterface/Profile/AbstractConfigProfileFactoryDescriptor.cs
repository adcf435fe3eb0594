/*
 * Base for view-model descriptors that present a profile factory in a wizard. Subclasses supply
 * the icon brush, configuration view, device filter and the Create method. This class caches the
 * brush and view after first creation and tracks a localized DisplayName and a CanCreate flag with
 * change notification.
 */
namespace CommonDeviceInterface.Profile
{
    using System;
    using System.Windows;
    using System.Windows.Media;
    using Prism.Mvvm;
    using CommonUIInterfaces.I18n;
    using CommonServiceLocator;
    using CommonDeviceInterfaces.Device;
    using CommonUIInterface.GlobalResources;

    public abstract class AbstractConfigProfileFactoryDescriptor : BindableBase
    {
        private string _displayName;
        private Brush _icon;
        private bool _canCreate;
        private FrameworkElement _view;

        /// <summary>
        /// A per-instance resource dictionary, constructed only when GlobalRes is first read.
        /// </summary>
        private readonly Lazy<GlobalResourceDictionary> _globalRes = new Lazy<GlobalResourceDictionary>(() =>
        {
            return new GlobalResourceDictionary();
        });

        protected GlobalResourceDictionary GlobalRes
        {
            get
            {
                return _globalRes.Value;
            }
        }

        /// <summary>
        /// Skips i18n registration, so DisplayName stays null until a subclass or caller assigns
        /// it.
        /// </summary>
        protected AbstractConfigProfileFactoryDescriptor()
        {
        }

        /// <summary>
        /// Registers DisplayName to be updated with the localized string for displayNameId in the
        /// given module.
        /// </summary>
        protected AbstractConfigProfileFactoryDescriptor(string moduleId, string displayNameId)
        {
            // register on string id because type name is not supported by remoting
            ServiceLocator.Current.GetInstance<Ii18nManager>().RegisterPropertyUpdate(this, moduleId, displayNameId, x => x.DisplayName);
        }

        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                _displayName = value;
                RaisePropertyChanged(nameof(DisplayName));
            }
        }

        /// <summary>
        /// Gets the Icon for Wizard View
        /// </summary>
        public Brush Icon
        {
            get
            {
                // CreateBrush runs on the first read and the brush is then reused; a null result
                // is not cached, so it would be called again on the next read.
                if (_icon == null)
                {
                    _icon = CreateBrush();
                }

                return _icon;
            }
        }

        public bool CanCreate
        {
            get
            {
                return _canCreate;
            }
            protected set
            {
                _canCreate = value;
                RaisePropertyChanged(nameof(CanCreate));
            }
        }

        /// <summary>
        /// Gets the View to configure the Profile
        /// </summary>
        public FrameworkElement View
        {
            get
            {
                // Same lazy caching as Icon: one view per descriptor, built on first read.
                if (_view == null)
                {
                    _view = CreateView();
                }

                return _view;
            }
        }

        protected abstract Brush CreateBrush();

        protected abstract FrameworkElement CreateView();

        public abstract bool SupportsDevice(IDevice device);

        public abstract AbstractConfigProfile Create();

        public abstract void RefreshFilter(IDevice device);
    }
}
