/*
 * Exposes the auto-discovery settings (an on/off switch and a discover time in seconds) as
 * bindable properties and copies them to and from one block of an AtgContainer. ReadFromContainer
 * loads the block and then re-baselines the change detector, and WriteToContainer copies the
 * current values back into that block. The change detector watches both properties and feeds
 * HasChanges. The attributes put both settings in the ConfigClientSettings group, which the one
 * config group from CreateConfigGroups selects.
 */
using PelraVia.GeneratedCode;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using WendyProfilModule.Groups;
using DravaRia.AtgCommunication;
using Prism.Mvvm;
using System.Collections.Generic;
using System.ComponentModel;

namespace IxveRa.Profile
{
    [I18N("IxveRa")]
    public class AutoDiscoveryViewModel : BindableBase, WendyBaseInterface.WendyProfile.IResetCustomSetting
    {
        /// <summary>
        /// Both WriteToContainer and ReadFromContainer use this address, so they always work on the
        /// same block.
        /// </summary>
        private readonly BlockAddress _ba_autoDiscoverConfig =
            new BlockAddress(11, 15, 0);

        #region Life-Cycle

        /// <summary>
        /// Enabled is set before InitChangeDetector runs, so the start value becomes part of the
        /// baseline rather than a pending change.
        /// </summary>
        public AutoDiscoveryViewModel(bool enabledByDefault)
        {
            Enabled = enabledByDefault;

            InitChangeDetector();
        }

        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<AutoDiscoveryViewModel>(this);
            // Sends the detector's changed or unchanged state into HasChanges, which raises
            // PropertyChanged for the view.
            _changeDetector.SetHasChanges = isActive => { HasChanges = isActive; };

            _changeDetector.Add(x => x.Enabled);
            _changeDetector.Add(x => x.DiscoverTime);
            // Runs only after both properties are registered, so the baseline covers Enabled and
            // DiscoverTime.
            _changeDetector.SetOriginals();
        }

        #endregion

        #region Properties

        public bool HasChanges
        {
            get => _hasChanges;
            private set
            {
                _hasChanges = value;
                RaisePropertyChanged(nameof(HasChanges));
            }
        }

        #endregion

        #region Methods

        public void WriteToContainer(AtgContainer config)
        {
            var autoDiscoverBlk = config.GetBlock<AutoDiscoverServiceCfg>(_ba_autoDiscoverConfig);
            // The block stores the flag as a byte, with true as 1 and false as 0.
            autoDiscoverBlk.Enabled = (byte)(Enabled ? 1 : 0);
            autoDiscoverBlk.Discovertime = DiscoverTime;
        }
        public void ReadFromContainer(AtgContainer config)
        {
            var autoDiscoverBlk = config.GetBlock<AutoDiscoverServiceCfg>(_ba_autoDiscoverConfig);
            // Only the byte value 1 reads as enabled, so 0, 2 or any other value gives false.
            Enabled = autoDiscoverBlk.Enabled == 1;
            DiscoverTime = autoDiscoverBlk.Discovertime;
            // update GUI and reset the hasChanges flag which indicates changed controls
            _changeDetector.SetOriginals();
        }

        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            var configGroups = new List<ProfileConfigGroup>();

            // The anchored patterns match exactly the ConfigClientSettings group named on Enabled
            // and DiscoverTime.
            configGroups.Add(new WendyDavConfigGroup(this, "^ConfigClientSettings$", "^ConfigClientSettings_O$", "IxveRa", "lblAutoDiscovery",
                OverviewColumn.Input, ChannelEnum.NoChannel, GroupType.Undefined)
            {
                UiOrder = 130,
            });
            return configGroups;
        }

        #endregion

        #region IProfileDataContext Members

        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                // The list is built on first access and cached, so later reads return the same
                // list.
                return _configGroups ?? (_configGroups = CreateConfigGroups());
            }
        }

        #endregion

        #region IResetCustomSetting Members

        public void ResetCustomSetting(string groupName)
        {
        }

        #endregion

        #region Attributes

        private ChangeDetector<AutoDiscoveryViewModel> _changeDetector;
        private IEnumerable<ProfileConfigGroup> _configGroups;
        private bool _enabled;
        /// <summary>
        /// The default of 10 seconds lies inside the 1 to 60 range declared on DiscoverTime.
        /// </summary>
        private ushort _discoverTime = 10;


        #endregion

        #region Properties

        [DisplayName("lblConfigServiceEnabled")]
        [Description("ttConfigServiceEnabled")]
        [Group("ConfigClientSettings")]
        [Order(10)]
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                RaisePropertyChanged(nameof(Enabled));
            }
        }

        /// <summary>
        /// The range comes only from the RangeValidator attribute, and the setter stores any ushort
        /// without clamping, so a 0 or 61 set from code is kept.
        /// </summary>
        [DisplayName("lblDiscoverTime")]
        [Description("ttDiscoverTime")]
        [Group("ConfigClientSettings")]
        [Order(20)]
        [RangeValidator(Min = "1", Max = "60")]
        [Active("!enabled")]
        [Unit("unit_second", "false")]
        public ushort DiscoverTime
        {
            get { return _discoverTime; }
            set
            {
                _discoverTime = value;
                RaisePropertyChanged(nameof(DiscoverTime));
            }
        }

        /// <summary>
        /// Returns Enabled as the lowercase text "true" or "false", and the Active attribute on
        /// DiscoverTime names this method in its expression.
        /// </summary>
        public string enabled()
        {
            if (!Enabled)
            {
                return "false";
            }
            else
            {
                return "true";
            }
        }

        #endregion


        private bool _hasChanges;
        /// <summary>
        /// Reports no custom settings for any group name.
        /// </summary>
        public bool HasCustomSettings(string groupName)
        {
            return false;
        }

        public bool GetCustomSettings(string groupName)
        {
            return false;
        }

        public void SetCustomSettings(string groupName, bool value)
        {

        }
    }
}
