/*
 * View-model groups for a host address combobox, each holding an icon, a translated display name
 * and an observable list of HostAddrEntry items. AutoDiscoveredHostAddrGroup mirrors the
 * auto-discover manager's DiscoveredItems, and NewHostAddrGroup holds one entry with no Url.
 * RecentHostAddrGroup lists the addresses stored in the RecentHostIp settings, with a remove
 * command per entry. Entry lists are rebuilt wholesale rather than patched.
 */
using CommonAdministrativeInterface.Settings;
using CommonDeviceInterface.IPConnect;
using CommonProjectInterface.Project;
using CommonServiceLocator;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.UiMessages;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace DeviceFunctionsModule.ViewModel
{
    // HostAddrGroup is a group element in the combobox for choosing a device url. DisplayName is the name of the group and IP Addresses is a list of the sub-elements 
    public class HostAddrGroup
    {
        private ImageSource _icon;
        private string _displayName;
        /// <summary>
        /// Shared with subclasses to look up their icons by resource key.
        /// </summary>
        protected GlobalResourceDictionary grd = new GlobalResourceDictionary();
        ObservableCollection<HostAddrEntry> _hostAddrEntries = new ObservableCollection<HostAddrEntry>();

        public HostAddrGroup (string moduleId, string nameId)
        {
            // register DisplayName with the translation engine to automatically update it on language change
            ServiceLocator.Current.GetInstance<Ii18nManager>().RegisterPropertyUpdate<HostAddrGroup>(this, moduleId, nameId, x => x.DisplayName);
        }

        public ImageSource Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        /// <summary>
        /// Icon, DisplayName and HostAddrEntries raise no change notification of their own, so
        /// replacing the collection is not seen by bindings, whereas Add and Clear on it are.
        /// </summary>
        public ObservableCollection<HostAddrEntry> HostAddrEntries
        {
            get { return _hostAddrEntries; }
            set { _hostAddrEntries = value; }
        }

        
    }

    // AutoDiscoveredHostAddrGroup automatically lists the discovered hosts
    public class AutoDiscoveredHostAddrGroup : HostAddrGroup
    {
        private IIpAutoDiscoverManager _ipAutoDiscoverManager;
        public AutoDiscoveredHostAddrGroup () : base ("DeviceFunctionsModule", "lblAutoDiscoveredHost")
        {
            _ipAutoDiscoverManager = ServiceLocator.Current.GetInstance<IIpAutoDiscoverManager>();
            // Weak subscription, so the discovery manager's collection does not keep this group
            // alive; the direct call fills the list from items found before construction.
            CollectionChangedEventManager.AddHandler(_ipAutoDiscoverManager.DiscoveredItems, AutoDiscoveredHostAddrGroup_CollectionChanged);
            AutoDiscoveredHostAddrGroup_CollectionChanged(null, null);

            Icon = grd["ico_auto_discovered_host"] as ImageSource;
        }

        /// <summary>
        /// Detaches the weak handler when the group is finalized.
        /// </summary>
        ~AutoDiscoveredHostAddrGroup()
        {
            CollectionChangedEventManager.RemoveHandler(_ipAutoDiscoverManager.DiscoveredItems, AutoDiscoveredHostAddrGroup_CollectionChanged);
        }
        private void AutoDiscoveredHostAddrGroup_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // as we are caling this method from an event handler sometime, we have to do it in an async invocation because it
            // is not sure, that the dispatcher is already running
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(
                delegate() 
                {
                    // Runs later on the dispatcher and reads DiscoveredItems at that time, so
                    // several quick changes each queue a full rebuild and the last one reflects
                    // the final state.
                    HostAddrEntries.Clear();

                    foreach (AutoDiscoverItem item in _ipAutoDiscoverManager.DiscoveredItems)
                    {
                        HostAddrEntries.Add(new HostAddrEntry()
                        {
                            Url = item.Url,
                            DisplayText = item.Name,
                            Icon = grd["ico_device"] as ImageSource
                        });
                    }
            }), new object[] {});
        }

        
    }

    // HostAddrGroup to add a New host
    public class NewHostAddrGroup : HostAddrGroup
    {
        private Ii18nManager _i18nManager;
        /// <summary>
        /// The single entry has a null Url and the translated lblNewConnection text from the
        /// DeviceFunctionsModule dictionary.
        /// </summary>
        public NewHostAddrGroup () : base ("DeviceFunctionsModule", "lblNewHost")
        {
            Icon = grd["ico_add"] as ImageSource;
            _i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

            HostAddrEntries.Add(new HostAddrEntry ()
            {
                Url = null,
                DisplayText = _i18nManager.GetResourceDictionary("DeviceFunctionsModule")["lblNewConnection"] as string,
                Icon = grd["ico_device"] as ImageSource
            });
        }

        
    }

    // HostAddrGroup for recent HostIps
    public class RecentHostAddrGroup : HostAddrGroup
    {
        private ISettingsManager _settingManager;
        public RecentHostAddrGroup () : base ("DeviceFunctionsModule", "lblRecentHost")
        {
            _settingManager = ServiceLocator.Current.GetInstance<ISettingsManager>();

            Icon = grd["ico_recent_host"] as ImageSource;
            UpdateList();
        }

        /// <summary>
        /// Reloads the RecentHostIp settings and rebuilds every entry as removable, with each
        /// entry's RemoveCmd calling Remove for that entry.
        /// </summary>
        private void UpdateList()
        {
            RecentHostIpSettings recentIps = _settingManager.GetSettings<RecentHostIpSettings>("RecentHostIp");

            HostAddrEntries.Clear();

            foreach (Uri u in recentIps.RecentHostIps)
            {
                RemovableHostAddrEntry entry = new RemovableHostAddrEntry();

                entry.Url = u;
                // Shows only the host part of the Uri, so two stored addresses that differ only in
                // port or path display the same text.
                entry.DisplayText = u.Host;
                entry.Icon = grd["ico_device"] as ImageSource;
                entry.RemoveCmd = new DelegateCommand<RemovableHostAddrEntry>(this.Remove);

                HostAddrEntries.Add(entry);

            }
        }

        /// <summary>
        /// Removes by Url from freshly loaded settings, saves them, then rebuilds the list so the
        /// combobox reflects the stored state.
        /// </summary>
        private void Remove(RemovableHostAddrEntry entry)
        {
            RecentHostIpSettings recentIps = _settingManager.GetSettings<RecentHostIpSettings>("RecentHostIp");
            
            recentIps.RemoveFromList(entry.Url);
            _settingManager.SaveSettings("RecentHostIp", recentIps);

            UpdateList();
        }

        /// <summary>
        /// Keeps a connected address first among the recent hosts, saved and re-listed as Remove does.
        /// </summary>
        public void Add(Uri url)
        {
            // Loads the settings again rather than reusing an earlier copy, so it saves exactly
            // what was just loaded plus this url.
            RecentHostIpSettings recentIps = _settingManager.GetSettings<RecentHostIpSettings>("RecentHostIp");

            recentIps.AddToList(url);
            _settingManager.SaveSettings("RecentHostIp", recentIps);

            UpdateList();
        }
    }

}
