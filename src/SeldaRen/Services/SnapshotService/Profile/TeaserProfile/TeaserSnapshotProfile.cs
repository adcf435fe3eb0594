/*
 * Keeps one BasicSettings instance and joins its dirty state with a private flag into HasChanges.
 * Changes in the settings reach listeners through a forwarded PropertyChanged, and SetHasChanges
 * marks the profile dirty on its own. ReadFromContainer loads the settings and clears that flag.
 * WriteToContainer stamps the profile name and version before the settings.
 */
using System.Collections.Generic;
using System.ComponentModel;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using WendyBaseInterface.Config;
using SeldaRen.Services.SnapshotService.Profile.TeaserProfile.Groups;

namespace SeldaRen.Services.SnapshotService.Profile.TeaserProfile
{
    /// <summary>
    /// Profile of the snapshot service without collection tasks: one fixed "any channel grab"
    /// group, switched on or off and named. The service writes it as the default when the card
    /// holds no snapshot config.
    /// </summary>
    public class TeaserSnapshotProfile : AbstractConfigProfile
    {
        public const string PROFILE_VERSION_0_0 = "0.0";
        public const string PROFILE_NAME = "TeaserSnapshotProfile";

        private readonly BasicSettings _basicSettings;
        private ProfileConfigGroup _selectedGroup;
        /// <summary>
        /// Set by SetHasChanges and cleared by ReadFromContainer. HasChanges is true when this flag
        /// or the settings' own flag is set.
        /// </summary>
        private bool _innerChange;

        public TeaserSnapshotProfile()
        {
            _basicSettings = new BasicSettings { Profile = this };
            _basicSettings.PropertyChanged += BasicSettings_PropertyChanged;
        }

        /// <summary>
        /// Only the settings' HasChanges is passed on, as the profile's HasChanges. Other property
        /// changes of the settings are ignored here.
        /// </summary>
        private void BasicSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(BasicSettings.HasChanges))
            {
                RaisePropertyChanged(nameof(HasChanges));
            }
        }

        public BasicSettings BasicSettings => _basicSettings;

        protected override IEnumerable<ProfileConfigGroup> CreateInitialConfigGroups()
        {
            // A new list is built from the settings' groups, so adding to or removing from the
            // returned collection leaves the settings' own collection as it was.
            return new List<ProfileConfigGroup>(_basicSettings.ConfigGroups);
        }

        public override bool HasChanges => _basicSettings.HasChanges || InnerChange;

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
            // Raises HasChanges rather than InnerChange, since only HasChanges is public. It is
            // raised on every set, even when the value stays the same.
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

        public override void ReadFromContainer(IDeviceConfig config)
        {
            // A config of another type loads nothing, yet the flag below is still cleared.
            if (config is AbstractServiceConfig sc)
            {
                _basicSettings.ReadFromConfig(sc);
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
                _basicSettings.WriteToConfig(sc);
            }
        }

        public override string ProfileName => PROFILE_NAME;

        public override string ProfileVersion => PROFILE_VERSION_0_0;
    }
}
