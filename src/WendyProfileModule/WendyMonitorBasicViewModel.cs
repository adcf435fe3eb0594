/*
 * Holds the basic identification data of a profile (system and card names, plant, area block,
 * machine, user, last change and configuration version) as bindable properties whose attributes
 * drive a grouped property editor. ReadFromContainer fills them from the BasisInfo block of a
 * container and then records them as the baseline. The WriteToContainer overloads copy them back
 * into that block and into status metadata. A change detector compares the tracked properties with
 * that baseline and reports the result through HasChanges. The function property classes below
 * carry per-entry enable, visibility and use flags, tracked by their own detector.
 */
using DravaRia.AtgCommunication;
using BsonParser;
using CommonUIInterface.DateAndTime;
using CommonAdministrativeInterface.UserAuthorisation;
using System.Collections;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule.BasicMetaData;
using CommonUIInterface.Properties;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using WendyProfilModule.Groups;
using CommonServiceLocator;
using WendyBaseInterface.Config;
using PelraVia.GeneratedCode;

namespace WendyProfileModule
{
    /// <summary>
    /// Besides the profile data, this class keeps per-group custom-setting flags for
    /// IResetCustomSetting and exposes a single, lazily built config group.
    /// </summary>
    [I18N("WendyProfileModule")]
    public class WendyMonitorBasicViewModel : BindableBase, IResetCustomSetting, IProfilePart
    {
        /// <summary>
        /// Custom-setting flags keyed by group name. A name with no entry reads as false in
        /// GetCustomSettings.
        /// </summary>
        readonly Dictionary<string, bool> _customSettings = new Dictionary<string, bool>();
        /// <summary>
        /// Cached result of CreateConfigGroups; it stays null until ConfigGroups is first read.
        /// </summary>
        private IEnumerable<ProfileConfigGroup> _configGroups;
        /// <summary>
        /// Default name for CC systems.
        /// </summary>
        public const string DEFAULT_NAME_FOR_CC_SYSTEMS = "ATG-System for A6500-CC";

        /// <summary>
        /// Built in InitChangeDetector. ReadFromContainer resets its baseline, so edits are
        /// measured against the last loaded values.
        /// </summary>
        protected ChangeDetector<WendyMonitorBasicViewModel> ChangeDetector;

        private bool _hasChanges;

        private string _cardName = "";

        private string _plant = "";

        private string _block = "";

        private string _machine = "";

        private string _user = "";

        /// <summary>
        /// Starts as the construction time in display format and is replaced by the stored time
        /// when a container is read.
        /// </summary>
        private string _lastChange = DateAndTimeFormater.CurrentDisplayDateTime();

        public bool HasChanges
        {
            get
            {
                return _hasChanges;
            }
            protected set
            {
                _hasChanges = value;
                RaisePropertyChanged(nameof(HasChanges));
            }
        }

        private string _systemName;

        /// <summary>
        /// The Visible expression refers to DisplayRackName, the same flag that decides whether
        /// this value is read from and written to Info.RackName.
        /// </summary>
        [DisplayName("lblSystemName")]
        [Description("lblSystemName")]
        [Group("Basic")]
        [Cardinality(64, "ascii")]
        [Visible("!DisplayRackName")]
        [Order(5)]
        public string SystemName
        {
            get { return _systemName; }
            set
            {
                _systemName = value; RaisePropertyChanged(nameof(SystemName));
            }
        }

        private bool _displayRackName = false;

        /// <summary>
        /// Set this before ReadFromContainer or either write call, because each of them checks it
        /// to decide whether SystemName is exchanged through Info.RackName.
        /// </summary>
        [Visible(false)]
        public bool DisplayRackName
        {
            get { return _displayRackName; }
            set
            {
                _displayRackName = value;
            }
        }

        [Important(true)]
        [DisplayName("lblCardName")]
        [Description("lblCardName")]
        [Group("Basic")]
        [Cardinality(64, "ascii")]
        [Order(10)]
        public string CardName
        {
            get
            {
                return _cardName;
            }
            set
            {
                _cardName = value; RaisePropertyChanged(nameof(CardName));
            }
        }

        [DisplayName("lblPlant")]
        [Description("lblPlant")]
        [Group("Basic")]
        [Cardinality(64, "ascii")]
        [Order(40)]
        public string Plant
        {
            get { return _plant; }
            set
            {
                _plant = value; RaisePropertyChanged(nameof(Plant));
            }
        }

        /// <summary>
        /// Labelled as area and stored as GUI.CardInfo.Area.C and Data.General.AreaName.C, although
        /// the BasisInfo path is Info.Block.
        /// </summary>
        [DisplayName("lblArea")]
        [Description("lblArea")]
        [Group("Basic")]
        [Cardinality(64, "ascii")]
        [Order(30)]
        public string Block
        {
            get { return _block; }
            set
            {
                _block = value; RaisePropertyChanged(nameof(Block));
            }
        }

        [Important(true)]
        [DisplayName("lblMachine")]
        [Description("lblMachine")]
        [Group("Basic")]
        [Cardinality(64, "ascii")]
        [Order(20)]
        public string Machine
        {
            get
            {
                return _machine;
            }
            set
            {
                _machine = value; RaisePropertyChanged(nameof(Machine));
            }
        }

        /// <summary>
        /// Read-only in the editor. It is filled from the current user at construction and from
        /// Info.User on read, but neither write method stores it.
        /// </summary>
        [DisplayName("lblUser")]
        [Description("lblUser")]
        [ReadOnly(true)]
        [Group("Basic")]
        [Order(50)]
        public string User
        {
            get { return _user; }
            set
            {
                _user = value; RaisePropertyChanged(nameof(User));
            }
        }

        /// <summary>
        /// Read-only display text that neither write method stores, so it only reflects the
        /// container's Info.LastChange or the construction time.
        /// </summary>
        [DisplayName("lblLastChange")]
        [Description("lblLastChange")]
        [ReadOnly(true)]
        [Group("Basic")]
        [Order(60)]
        public string LastChange
        {
            get { return _lastChange; }
            set
            {
                _lastChange = value; RaisePropertyChanged(nameof(LastChange));
            }
        }

        private string _machineStudioVersion = "";

        /// <summary>
        /// Filled from Info.ConfigurationVersion on read. The write methods put the running
        /// assembly's informational version at that path instead of this value.
        /// </summary>
        [DisplayName("lblMachineStudioVersion")]
        [Description("lblMachineStudioVersion")]
        [ReadOnly(true)]
        [Group("Basic")]
        [Order(70)]
        public string MachineStudioVersion
        {
            get { return _machineStudioVersion; }
            set
            {
                _machineStudioVersion = value; RaisePropertyChanged(nameof(MachineStudioVersion));
            }
        }

        private AbstractConfigProfile _profile;
        public AbstractConfigProfile Profile
        {
            get { return _profile; }
            set { _profile = value; }
        }

        /// <summary>
        /// Takes the user's display name from the service locator, so an ICurrentUser must be
        /// registered before construction. The change detector is set up last, so the defaults
        /// assigned here become the baseline that later edits are compared with.
        /// </summary>
        public WendyMonitorBasicViewModel(string defaultCardName, string defaultSystemName = DEFAULT_NAME_FOR_CC_SYSTEMS)
        {
            var usr = ServiceLocator.Current.GetInstance<ICurrentUser>();
            User = usr.NamesOnly;
            CardName = defaultCardName;
            SystemName = defaultSystemName;

            InitChangeDetector();
        }

        private void InitChangeDetector()
        {
            // The detector gets a delegate that sets HasChanges, which raises its own
            // property-changed event. Only the eight properties added below are tracked;
            // DisplayRackName is not.
            ChangeDetector = new ChangeDetector<WendyMonitorBasicViewModel>(this)
            {
                SetHasChanges = x => HasChanges = x
            };
            ChangeDetector.Add(x => x.Plant);
            ChangeDetector.Add(x => x.Block);
            ChangeDetector.Add(x => x.User);
            ChangeDetector.Add(x => x.Machine);
            ChangeDetector.Add(x => x.CardName);
            ChangeDetector.Add(x => x.LastChange);
            ChangeDetector.Add(x => x.SystemName);
            ChangeDetector.Add(x => x.MachineStudioVersion);
            ChangeDetector.SetOriginals();
        }

        public virtual void ReadFromContainer(AtgContainer configContainer)
        {
            // Both read and both write methods fetch the block with the same arguments (10, 1), so
            // they work on the same data.
            var basisInfo = configContainer.GetBlock<BasisInfo>
                (10, 1);

            // A missing path yields an empty string, so a sparse block clears the property instead
            // of keeping its previous value. For example, a block without Info.Plant sets Plant to
            // "".
            Plant = basisInfo.PathExist("Info.Plant") ? 
                basisInfo.GetValue<string>("Info.Plant") : "";
            Block = basisInfo.PathExist("Info.Block") ? 
                basisInfo.GetValue<string>("Info.Block") : "";
            User = basisInfo.PathExist("Info.User") ? 
                basisInfo.GetValue<string>("Info.User") : "";
            Machine = basisInfo.PathExist("Info.Machine") ? 
                basisInfo.GetValue<string>("Info.Machine") : "";
            CardName = basisInfo.PathExist("Info.CardName") ? 
                basisInfo.GetValue<string>("Info.CardName") : "";
            // The displayed version comes from Info.ConfigurationVersion, the path that the write
            // methods fill with the assembly version.
            MachineStudioVersion = basisInfo.PathExist("Info.ConfigurationVersion") ? 
                basisInfo.GetValue<string>("Info.ConfigurationVersion") : "";

            // Unless rack names are displayed, SystemName keeps its current or default value. When
            // they are displayed, a missing Info.RackName gives an empty string.
            if (DisplayRackName)
            {
                SystemName = basisInfo.GetValueOrFallback("Info.RackName", "");
            }
            // A missing Info.LastChange falls back to the current UTC time before it is turned
            // into display text.
            var changed = basisInfo.GetValueOrFallback("Info.LastChange", DateTime.UtcNow);
            LastChange = DateAndTimeFormater.ToDisplayDateTime(changed);
            // The baseline is reset after all assignments so that the loaded values are the
            // reference for HasChanges. Taking it earlier would count the loaded data as edits.
            ChangeDetector.SetOriginals();
        }

        /// <summary>
        /// Built on first access and cached, so later reads return the same list instance.
        /// </summary>
        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                if (_configGroups == null)
                {
                    _configGroups = CreateConfigGroups();
                }
                return _configGroups;
            }
        }

        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            var configGroups = new List<ProfileConfigGroup>();

            // One group bound to this view model. Its first pattern, "^Basic$", matches exactly
            // the Group value that every property here uses, and HasCustomSettings treats that
            // same string specially.
            var g0 = new WendyDavConfigGroup(
                this,
                "^Basic$",
                "^Basic_O$",
                "WendyProfileModule",
                "lblBasic");
            configGroups.Add(g0);

            return configGroups;
        }

        /// <summary>
        /// Writes the editable fields into the BasisInfo block and the status metadata of one
        /// container. Both configuration-version paths get the running assembly's informational
        /// version, not MachineStudioVersion, and User and LastChange are not written.
        /// </summary>
        public virtual void WriteToContainer(AtgContainer configContainer)
        {
            var basisInfo = configContainer.GetBlock<BasisInfo>
                (10, 1);

            var myAssemblyInfo = new MyAssemblyInfo();
            basisInfo.SetValue("Profile.ConfigurationVersion", myAssemblyInfo.InformationalVersion);
            basisInfo.SetValue("Info.Machine", Machine);
            basisInfo.SetValue("Info.CardName", CardName);
            basisInfo.SetValue("Info.Plant", Plant);
            basisInfo.SetValue("Info.Block", Block);
            if (DisplayRackName)
            {
                basisInfo.SetValue("Info.RackName", SystemName);
            }
            basisInfo.SetValue("Info.ConfigurationVersion", myAssemblyInfo.InformationalVersion);

            // The metadata document is read, changed in memory and stored back. Edits to it reach
            // the container only through the SetStatusMetaData call at the end.
            var statusMetaData = ProfileHelper.GetStatusMetaData(configContainer);

            statusMetaData.SetElement("GUI.CardInfo.CardName.C", CardName);
            statusMetaData.SetElement("GUI.CardInfo.ConfigurationVersion.C", myAssemblyInfo.InformationalVersion);

            if (DisplayRackName)
            {
                statusMetaData.SetElement("GUI.CardInfo.SystemName.C", SystemName);
            }

            WriteCardNameAndCo(statusMetaData);

            ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);
        }

        /// <summary>
        /// Splits the data over two containers: BasisInfo values go to configContainer, while
        /// status metadata is read from metaContainer and stored back there through the 16k setter.
        /// Unlike the other overload, it writes neither Profile.ConfigurationVersion nor
        /// Info.RackName, and it adds user info taken from the device config.
        /// </summary>
        public void WriteToContainer(CommonDeviceInterfaces.Device.IDeviceConfig config,
            AtgContainer configContainer, AtgContainer metaContainer)
        {
            var basisInfo = configContainer.GetBlock<BasisInfo>
                (10, 1);

            var myAssemblyInfo = new MyAssemblyInfo();
            basisInfo.SetValue("Info.Machine", Machine);
            basisInfo.SetValue("Info.CardName", CardName);
            basisInfo.SetValue("Info.Plant", Plant);
            basisInfo.SetValue("Info.Block", Block);
            basisInfo.SetValue("Info.ConfigurationVersion", myAssemblyInfo.InformationalVersion);

            var metaData = ProfileHelper.GetStatusMetaData(metaContainer);
            metaData.SetElement("GUI.CardInfo.CardName.C", CardName);
            metaData.SetElement("GUI.CardInfo.ConfigurationVersion.C", myAssemblyInfo.InformationalVersion);

            // The as cast yields null when config is not an AbstractWendyConfig, and that null is
            // passed on as it is.
            var metaInfo = config as AbstractWendyConfig;

            CardInfoMetaData.WriteUserInfoToContainer(metaData, metaInfo);

            WriteCardNameAndCo(metaData);

            ProfileHelper.SetStatusMetaData16k(metaContainer, metaData);
        }

        /// <summary>
        /// Writes the shared identification fields into a metadata document twice: under
        /// GUI.CardInfo, and under the prefix Data.General with keys ending in Name. Block goes
        /// under Area keys in both places.
        /// </summary>
        private void WriteCardNameAndCo(BsonDocument bson)
        {
            bson.SetElement("GUI.CardInfo.Plant.C", Plant);
            bson.SetElement("GUI.CardInfo.Area.C", Block);
            bson.SetElement("GUI.CardInfo.Machine.C", Machine);
            var myAssemblyInfo = new MyAssemblyInfo();
            bson.SetElement("GUI.CardInfo.ConfigurationVersion.C", myAssemblyInfo.InformationalVersion);
            // Builds the prefix "Data.General"; for example, the machine lands at
            // "Data.General.MachineName.C".
            var Data = "Data";
            Data += ".General";
            if(DisplayRackName)
            {
                bson.SetElement(Data + ".CardName.C", CardName);
            }
            bson.SetElement(Data + ".CardName.C", CardName);
            bson.SetElement(Data + ".MachineName.C", Machine);
            bson.SetElement(Data + ".AreaName.C", Block);
            bson.SetElement(Data + ".PlantName.C", Plant);
            bson.SetElement(Data + ".ConfigurationVersion.C", myAssemblyInfo.InformationalVersion);
            if (DisplayRackName)
            {
                ChangeDetector.Add(x => x.SystemName);
            }
        }

        public void ResetCustomSetting(string groupName)
        {
        }

        /// <summary>
        /// Returns false only for the exact string "^Basic$", the first pattern of the one config
        /// group. Any other name, including null, returns true.
        /// </summary>
        public bool HasCustomSettings(string groupName)
        {
            if(groupName == "^Basic$")
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A name that was never set reports false instead of throwing.
        /// </summary>
        public bool GetCustomSettings(string groupName)
        {
            if (!_customSettings.ContainsKey(groupName))
            {
                return false;
            }
            return _customSettings[groupName];
        }

        /// <summary>
        /// Adds or overwrites the flag, and a null name throws from the dictionary. The empty
        /// property name signals that all properties may have changed, so bindings refresh every
        /// value.
        /// </summary>
        public void SetCustomSettings(string groupName, bool value)
        {
            _customSettings[groupName] = value;
            RaisePropertyChanged("");
        }
    }

    /// <summary>
    /// Function property variant that is shown as a checkbox.
    /// </summary>
    public class FunctionPropertyTrigger : WendyMonitorFunctionProperty
    {
        public FunctionPropertyTrigger(FunctionId funcId,
            BlockAddress address, string _moduleKey, string displayNameId) : base(funcId, address, _moduleKey, displayNameId)
        {
            // _useOff already starts true, so this assignment changes neither the value nor the
            // baseline taken in the base constructor.
            UseOff = true;
        }

        public override bool ShowAsCheckbox => true;
    }

    /// <summary>
    /// Function property with five numbered Din entries, each with enabled, visible and use flags,
    /// plus an off flag. Only the five use flags and UseOff are tracked for changes; the enabled
    /// and visible flags start true and are not tracked.
    /// </summary>
    public class WendyMonitorFunctionProperty : FunctionProperty
    {
        /// <summary>
        /// Runs from the constructor and ends by calling the virtual SetOriginals. An override in a
        /// subclass therefore runs before that subclass's constructor body has executed.
        /// </summary>
        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<WendyMonitorFunctionProperty>(this)
            {
                SetHasChanges = x => HasChanged = x
            };
            _changeDetector.Add(x => x.UseDin1);
            _changeDetector.Add(x => x.UseDin2);
            _changeDetector.Add(x => x.UseDin3);
            _changeDetector.Add(x => x.UseDin4);
            _changeDetector.Add(x => x.UseDin5);

            _changeDetector.Add(x => x.UseOff);

            SetOriginals();
        }

        private bool _din1Enabled = true;
        private bool _din2Enabled = true;
        private bool _din3Enabled = true;
        private bool _din4Enabled = true;
        private bool _din5Enabled = true;
        private bool _visibleDin1 = true;
        private bool _visibleDin2 = true;
        private bool _visibleDin3 = true;
        private bool _visibleDin4 = true;
        private bool _visibleDin5 = true;
        public bool Din1Enabled
        {
            get { return _din1Enabled; }
            set
            {
                if (_din1Enabled != value)
                {
                    SetProperty(ref _din1Enabled, value);
                }
            }
        }
        public bool Din2Enabled
        {
            get { return _din2Enabled; }
            set
            {
                if (_din2Enabled != value)
                {
                    SetProperty(ref _din2Enabled, value);
                }
            }
        }

        public bool Din3Enabled
        {
            get { return _din3Enabled; }
            set
            {
                if (_din3Enabled != value)
                {
                    SetProperty(ref _din3Enabled, value);
                }
            }
        }

        public bool Din4Enabled
        {
            get { return _din4Enabled; }
            set
            {
                if (_din4Enabled != value)
                {
                    SetProperty(ref _din4Enabled, value);
                }
            }
        }

        public bool Din5Enabled
        {
            get { return _din5Enabled; }
            set
            {
                if (_din5Enabled != value)
                {
                    SetProperty(ref _din5Enabled, value);
                }
            }
        }

        public bool VisibleDin1
        {
            get { return _visibleDin1; }
            set
            {
                if (_visibleDin1 != value)
                {
                    SetProperty(ref _visibleDin1, value);
                }
            }
        }

        public bool VisibleDin2
        {
            get { return _visibleDin2; }
            set
            {
                if (_visibleDin2 != value)
                {
                    SetProperty(ref _visibleDin2, value);
                }
            }
        }

        public bool VisibleDin3
        {
            get { return _visibleDin3; }
            set
            {
                if (_visibleDin3 != value)
                {
                    SetProperty(ref _visibleDin3, value);
                }
            }
        }

        public bool VisibleDin4
        {
            get { return _visibleDin4; }
            set
            {
                if (_visibleDin4 != value)
                {
                    SetProperty(ref _visibleDin4, value);
                }
            }
        }

        public bool VisibleDin5
        {
            get { return _visibleDin5; }
            set
            {
                if (_visibleDin5 != value)
                {
                    SetProperty(ref _visibleDin5, value);
                }
            }
        }

        private bool _useDin1;

        public bool UseDin1
        {
            get { return _useDin1; }
            set
            {
                if (_useDin1 != value)
                {
                    SetProperty(ref _useDin1, value);
                }
            }
        }

        private bool _useDin2;

        public bool UseDin2
        {
            get { return _useDin2; }
            set
            {
                if (_useDin2 != value)
                {
                    SetProperty(ref _useDin2, value);
                }
            }
        }

        private bool _useDin3;

        public bool UseDin3
        {
            get { return _useDin3; }
            set
            {
                if (_useDin3 != value)
                {
                    SetProperty(ref _useDin3, value);
                }
            }
        }

        private bool _useDin4;

        public bool UseDin4
        {
            get { return _useDin4; }
            set
            {
                if (_useDin4 != value)
                {
                    SetProperty(ref _useDin4, value);
                }
            }
        }

        private bool _useDin5;

        public bool UseDin5
        {
            get { return _useDin5; }
            set
            {
                if (_useDin5 != value)
                {
                    SetProperty(ref _useDin5, value);
                }
            }
        }

        /// <summary>
        /// Defaults to true, while the UseDin flags default to false.
        /// </summary>
        private bool _useOff = true;
        public bool UseOff
        {
            get { return _useOff; }
            set
            {
                if (_useOff != value)
                {
                    SetProperty(ref _useOff, value);
                }
            }
        }

        protected ChangeDetector<WendyMonitorFunctionProperty> _changeDetector;

        public WendyMonitorFunctionProperty(FunctionId funcId,
            BlockAddress address, string _moduleKey, string displayNameId)
            : base(funcId, address, _moduleKey, displayNameId)
        {
            InitChangeDetector();
        }

        /// <summary>
        /// Derived from the block index; for example, index 3 gives "grp[3]". Subclasses may
        /// replace it.
        /// </summary>
        public virtual string GroupName => "grp[" + BlockAddress.Index + "]";
        /// <summary>
        /// Hands the call to the detector, so callers holding the base type reset the baseline for
        /// the six tracked flags.
        /// </summary>
        public override void SetOriginals()
        {
            _changeDetector.SetOriginals();
        }
    }

}
