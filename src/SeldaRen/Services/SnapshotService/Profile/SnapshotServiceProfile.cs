using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using DeviceUtilityConfigureModule.Helper;
using WendyBaseInterface.Config;
using SeldaRen.Services.SnapshotService.Profile.Groups;

namespace SeldaRen.Services.SnapshotService.Profile
{
    /// <summary>
    /// Profile of the snapshot service with its collection tasks: the service's network settings,
    /// the time zone of the snapshots, an overview with the licence state and one task per id,
    /// each with its channels (and their keys) and its triggers. The channels of the system and the
    /// keys are shared by all tasks.
    /// </summary>
    public class SnapshotServiceProfile : AbstractConfigProfile
    {
        /// <summary>
        /// The factory only accepts a stored config whose name and version equal these strings.
        /// </summary>
        public const string PROFILE_VERSION_0_0 = "0.0";
        public const string PROFILE_NAME = "SnapshotServiceProfile";

        /// <summary>
        /// Ids of the collection tasks; the card keeps the state of task n in block 4/(10 + n).
        /// </summary>
        public static readonly IEnumerable<int> CollectionTaskIds = Enumerable.Range(1, 4);

        private readonly SnapshotOverviewViewModel _overview;
        private readonly ServiceSettingsViewModel _serviceSettings;
        private readonly SnapshotTimezonesettings _timezoneSettings;
        private readonly List<CollectionTaskOverviewViewModel> _collectionTasks;
        private readonly List<ChannelItem> _allChannels = new List<ChannelItem>();
        private readonly ObservableCollection<SystemKey> _systemKeys = new ObservableCollection<SystemKey>();

        private ProfileConfigGroup _selectedGroup;
        private bool _innerChange;

        public SnapshotServiceProfile()
        {
            // The parts get the profile before any config is read: the tasks look up the shared
            // channels and keys through it while reading.
            _overview = new SnapshotOverviewViewModel { Profile = this };
            _serviceSettings = new ServiceSettingsViewModel { Profile = this };
            _timezoneSettings = new SnapshotTimezonesettings { Profile = this };
            _collectionTasks = CollectionTaskIds.Select(id => new CollectionTaskOverviewViewModel(id) { Profile = this }).ToList();

            foreach (INotifyPropertyChanged part in Parts)
            {
                part.PropertyChanged += Part_PropertyChanged;
            }
        }

        private IEnumerable<object> Parts => new object[] { _overview, _serviceSettings, _timezoneSettings }.Concat(_collectionTasks);

        private void Part_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasChanges")
            {
                RaisePropertyChanged(nameof(HasChanges));
            }
        }

        public IEnumerable<CollectionTaskOverviewViewModel> CollectionTasks => _collectionTasks;

        /// <summary>
        /// The keys the channels of all tasks can be assigned to.
        /// </summary>
        public ObservableCollection<SystemKey> SystemKeys => _systemKeys;

        /// <summary>
        /// The channels known to the profile, one instance per rack, slot and channel, so that the
        /// tasks can tell by reference which channels are taken.
        /// </summary>
        public List<ChannelItem> GetAllChannelList()
        {
            return _allChannels;
        }

        /// <summary>
        /// Takes the channels of the service's system into the list: a known channel keeps its
        /// instance and gets the current texts, an unknown one is added.
        /// </summary>
        public void UpdateChannels()
        {
            if (!(EditorDeviceContext is SnapshotServiceImpl service))
            {
                return;
            }

            foreach (var available in service.GetAvailableChannels())
            {
                var known = _allChannels.FirstOrDefault(x => x.RackSlotChannelEqual(available));
                if (known == null)
                {
                    _allChannels.Add(available);
                }
                else
                {
                    known.Card = available.Card;
                    known.Machine = available.Machine;
                    known.PointId = available.PointId;
                    known.Measurement = available.Measurement;
                    known.CheckLevel = available.CheckLevel;
                }
            }
        }

        protected override IEnumerable<ProfileConfigGroup> CreateInitialConfigGroups()
        {
            var configGroups = new List<ProfileConfigGroup>();
            configGroups.AddRange(_overview.ConfigGroups);
            configGroups.AddRange(_serviceSettings.ConfigGroups);
            configGroups.AddRange(_timezoneSettings.ConfigGroups);
            foreach (var task in _collectionTasks)
            {
                configGroups.AddRange(task.ConfigGroups);
            }

            return configGroups;
        }

        public override bool HasChanges
        {
            get
            {
                return InnerChange || _serviceSettings.HasChanges || _timezoneSettings.HasChanges || _collectionTasks.Any(x => x.HasChanges);
            }
        }

        public override ProfileConfigGroup SelectedGroup
        {
            get { return _selectedGroup; }
            set
            {
                _selectedGroup = value;
                RaisePropertyChanged(nameof(SelectedGroup));
            }
        }

        private bool InnerChange
        {
            get { return _innerChange; }
            set
            {
                _innerChange = value;
                RaisePropertyChanged(nameof(HasChanges));
            }
        }

        public override void SetHasChanges()
        {
            InnerChange = true;
        }

        public override IDeviceConfig CreateNewDefaultConfig()
        {
            return new AbstractServiceConfig(SnapshotServiceImpl.ServiceName);
        }

        /// <summary>
        /// A config that is not an AbstractServiceConfig is not read; reading makes a new baseline.
        /// </summary>
        public override void ReadFromContainer(IDeviceConfig config)
        {
            if (config is AbstractServiceConfig sc)
            {
                _serviceSettings.ReadFromContainer(sc);
                _timezoneSettings.ReadFromConfig(sc);
                _overview.ReadFromConfig(sc);
                foreach (var task in _collectionTasks)
                {
                    task.ReadFromConfig(sc);
                }
            }

            InnerChange = false;
        }

        public override void WriteToContainer(IDeviceConfig config)
        {
            if (config is AbstractServiceConfig sc)
            {
                // Name and version are compared by the factory before it loads a profile.
                sc.ConfigBson.SetElement("Info.Profile.Name", ProfileName);
                sc.ConfigBson.SetElement("Info.Profile.Version", ProfileVersion);

                _serviceSettings.WriteToContainer(sc);
                _timezoneSettings.WriteToConfig(sc);
                _overview.WriteToConfig(sc);
                foreach (var task in _collectionTasks)
                {
                    task.WriteToConfig(sc);
                }

                ServiceMetadataHelper.WriteServiceHeader(sc.ConfigBson, "lblSnapshotService", config.LastChangeDate, config.LastChangeBy, "UI.");
            }
        }

        public override string ProfileName => PROFILE_NAME;

        public override string ProfileVersion => PROFILE_VERSION_0_0;
    }
}
