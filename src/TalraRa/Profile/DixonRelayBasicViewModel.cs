/*
 * Holds the editable basic card information (card name, machine, area, plant) and the read-only
 * user, last-change time, configuration version and marker-event flag for a profile, and moves it
 * between a property grid and the device containers. ReadFromContainer fills the properties from
 * the basis block and then resets the change detector's originals, so HasChanges only reflects
 * later edits. WriteToContainer stores the editable values back into the same block and mirrors
 * the card data into the status metadata document of the meta container. Attributes on the
 * properties set the grouping under "Basic", the display order and the length limits, and
 * ConfigGroups exposes one group built over this object.
 */
using DravaRia.AtgCommunication;
using CommonAdministrativeInterface.UserAuthorisation;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using WendyBaseInterface.WendyProfile;
using WendyProfilModule.Groups;
using BsonParser;

using CommonServiceLocator;
using CommonDAVFramework.Attributes;
using CommonUIInterface.UiTaskHandler;
using CommonUIInterface.DateAndTime;
using WendyProfileModule;
using GenericUIModule.ViewModels;
using WendyProfileModule.BasicMetaData;
using Prism.Mvvm;
using WendyBaseInterface.Config;
using CommonUIInterface.Properties;
namespace TalraRa.Profile 
{
    [I18N("TalraRa")]
    public class DixonRelayBasicViewModel : BindableBase, IResetCustomSetting, IProfilePart
    {
        /// <summary>
        /// Tracks the eight properties registered in InitChangeDetector and passes its changed or
        /// unchanged verdict into HasChanges through the SetHasChanges callback.
        /// </summary>
        protected ChangeDetector<DixonRelayBasicViewModel> ChangeDetector;
        private ICurrentUser currentUser;
        /// <summary>
        /// Starts User from the current user's names and CardName from the caller. The change
        /// detector is set up last, so these starting values become the originals and a new view
        /// model reports no changes.
        /// </summary>
        public DixonRelayBasicViewModel(string cardName)
        {
            currentUser = ServiceLocator.Current.GetInstance<ICurrentUser>();
            User = currentUser.NamesOnly;
            CardName = cardName;
            InitChangeDetector();
        }

        /// <summary>
        /// Per-group flags set through SetCustomSettings; a group with no entry counts as false in
        /// GetCustomSettings.
        /// </summary>
        private Dictionary<string, bool> _customSettings = new Dictionary<string, bool>();

        private IEnumerable<ProfileConfigGroup> _configGroups;
        private bool _hasChanges;
        private bool _enableMarkerEvents;
  
        private string _cardName ="";
        private string _plant="";
        private string _block="";
        private string _machine="";
        private string _user="";
        /// <summary>
        /// Defaults to the display-formatted time of construction; ReadFromContainer replaces it
        /// with the stored last-change time.
        /// </summary>
        private string _lastChange = DateAndTimeFormater.CurrentDisplayDateTime(CommonUIInterface.DateAndTime.DateTimeFormatEnum.DateAndTime);
        private string _machineStudioVersion="";
        private AbstractConfigProfile _profile;
        private void InitChangeDetector()
        {
            ChangeDetector = new ChangeDetector<DixonRelayBasicViewModel>(this);
            ChangeDetector.SetHasChanges = x => HasChanges = x;
            ChangeDetector.Add(x => x.Plant);
            ChangeDetector.Add(x => x.Block);
            ChangeDetector.Add(x => x.User);
            ChangeDetector.Add(x => x.Machine);
            ChangeDetector.Add(x => x.CardName);
            ChangeDetector.Add(x => x.LastChange);
            ChangeDetector.Add(x => x.MachineStudioVersion);
            ChangeDetector.Add(x => x.EnableMarkerEvents);
            // Takes the current property values as the baseline; it must follow all Add calls so
            // that every tracked property gets an original.
            ChangeDetector.SetOriginals();
        }

        /// <summary>
        /// A text field missing from the basis block becomes an empty string and the marker flag
        /// defaults to false. A missing last-change time falls back to the current UTC time, so a
        /// freshly created block still shows a timestamp.
        /// </summary>
        public virtual void ReadFromContainer(AtgContainer configContainer)
        {
            BasisInfo bi = configContainer.GetBlock<BasisInfo>(0xA, 0x1);

            Plant = bi.PathExist("Info.Plant") ? bi.GetValue<string>("Info.Plant") : "";
            Block = bi.PathExist("Info.Block") ? bi.GetValue<string>("Info.Block") : "";
            User = bi.PathExist("Info.User") ? bi.GetValue<string>("Info.User") : "";
            Machine = bi.PathExist("Info.Machine") ? bi.GetValue<string>("Info.Machine") : "";
            CardName = bi.PathExist("Info.CardName") ? bi.GetValue<string>("Info.CardName") : "";
            MachineStudioVersion = bi.PathExist("Info.ConfigurationVersion") ? bi.GetValue<string>("Info.ConfigurationVersion") : "";
            EnableMarkerEvents = bi.GetValueOrFallback("Logging.EnableMarkerEvents", false);

            DateTime date = bi.GetValueOrFallback<DateTime>("Info.LastChange", DateTime.UtcNow);
            LastChange = DateAndTimeFormater.ToDisplayDateTime(date, CommonUIInterface.DateAndTime.DateTimeFormatEnum.DateAndTime);
            // Resetting the originals after loading keeps the values just read from counting as
            // user edits, so HasChanges stays false until a property changes again.
            ChangeDetector.SetOriginals();
    }

        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                // The groups are built once on first access and reused afterwards.
                if (_configGroups == null)
                    _configGroups = CreateConfigGroups();

                return _configGroups;
            }
        }

        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            List<ProfileConfigGroup> result = new List<ProfileConfigGroup>();

            // This is the only group. Its first pattern, "^Basic$", is also the literal string
            // that HasCustomSettings treats specially.
            ProfileConfigGroup basis = new WendyDavConfigGroup(this, "^Basic$", "^Basic_O$", "TalraRa", "lblBasic");
            result.Add(basis);

            return result;
        }

        /// <summary>
        /// Writes to the same basis block that ReadFromContainer reads. User and LastChange are not
        /// written there, and the configuration version stored is the running assembly's
        /// informational version, not MachineStudioVersion.
        /// </summary>
        public void WriteToContainer(IDeviceConfig config, AtgContainer configContainer, AtgContainer metaContainer)
        {
            BasisInfo bi = configContainer.GetBlock<BasisInfo>(0xA, 0x1);

            CommonUIInterface.Properties.MyAssemblyInfo assembly = new CommonUIInterface.Properties.MyAssemblyInfo();

            bi.SetValue("Info.Machine", Machine);
            bi.SetValue("Info.CardName", CardName);
            bi.SetValue("Info.Plant", Plant);
            bi.SetValue("Info.Block", Block);
            bi.SetValue("Info.ConfigurationVersion", assembly.InformationalVersion);
            bi.SetValue("Logging.EnableMarkerEvents", EnableMarkerEvents);

            // The status metadata document is read from the meta container and updated in memory.
            // It is stored back only by the final SetStatusMetaData16k call, so an element set
            // after that call would not reach the container.
            BsonDocument configuration = ProfileHelper.GetStatusMetaData(metaContainer);
            configuration.SetElement("GUI.CardInfo.CardName.C", CardName);
            configuration.SetElement("GUI.CardInfo.ConfigurationVersion.C", assembly.InformationalVersion);
            WendyBaseInterface.Config.AbstractWendyConfig wendyConfig = config as WendyBaseInterface.Config.AbstractWendyConfig;
            CardInfoMetaData.WriteUserInfoToContainer(configuration, wendyConfig);
            WriteCardNameAndCo(configuration);
            ProfileHelper.SetStatusMetaData16k(metaContainer, configuration);
        }

        /// <summary>
        /// Mirrors plant, area, machine, card name and configuration version into two places of the
        /// metadata document: the GUI.CardInfo elements, and the same values under Data.General,
        /// where Block is written as AreaName and Machine as MachineName.
        /// GUI.CardInfo.ConfigurationVersion.C was already set by WriteToContainer and is written
        /// again with the same version.
        /// </summary>
        private void WriteCardNameAndCo(BsonDocument bson)
        {
            bson.SetElement("GUI.CardInfo.Plant.C", Plant);
            bson.SetElement("GUI.CardInfo.Area.C", Block);
            bson.SetElement("GUI.CardInfo.Machine.C", Machine);


            string basePath;
            CommonUIInterface.Properties.MyAssemblyInfo assembly = new CommonUIInterface.Properties.MyAssemblyInfo();
                bson.SetElement("GUI.CardInfo.ConfigurationVersion.C", assembly.InformationalVersion);

                basePath = "Data";

                // basePath ends up as "Data.General", so the card name lands at
                // "Data.General.CardName.C".
                basePath += ".General";
            bson.SetElement(basePath + ".CardName.C", CardName);
            bson.SetElement(basePath + ".MachineName.C", Machine);
            bson.SetElement(basePath + ".AreaName.C", Block);
            bson.SetElement(basePath + ".PlantName.C", Plant);
            bson.SetElement(basePath + ".ConfigurationVersion.C", assembly.InformationalVersion);
        }

        public void ResetCustomSetting(string groupName)
        {
        }


        /// <summary>
        /// Compares the group name literally with the pattern string "^Basic$". Only that exact
        /// string reports no custom settings; every other name, including plain "Basic", reports
        /// true.
        /// </summary>
        public bool HasCustomSettings(string groupName)
        {
            switch (groupName)
            {
                case "^Basic$":
                    return false;
                default:
                    return true;
            }
        }

        public bool GetCustomSettings(string groupName)
        {
            // An unknown group name returns false instead of throwing.
            return _customSettings.ContainsKey(groupName) && _customSettings[groupName];
        }

        public void SetCustomSettings(string groupName, bool value)
        {
            // Setting the same group again overwrites its flag.
            _customSettings[groupName] = value;
            // An empty property name tells INotifyPropertyChanged listeners that all properties
            // may have changed, so every binding refreshes.
            RaisePropertyChanged("");
        }


        public bool HasChanges
        {
            get
            {
                return _hasChanges;
            }
            // Outside this class and its subclasses the value changes only through the change
            // detector's SetHasChanges callback.
            protected set
            {
                _hasChanges = value;

                RaisePropertyChanged(nameof(HasChanges));
            }
        }

        /// <summary>
        /// Tagged as important and with Cardinality(64, "ascii"), and shown first at Order 10. The
        /// order runs Machine 20, Block 30 and Plant 40, then the read-only User, LastChange,
        /// MachineStudioVersion and EnableMarkerEvents at 50 to 80.
        /// </summary>
        [Important(true)]
        [DisplayName("lblCardName")]
        [Description("lblCardName")]
        [GroupAttribute("Basic")]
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
                _cardName = value;
                RaisePropertyChanged(nameof(CardName));
            }
        }

        [DisplayName("lblPlant")]
        [Description("lblPlant")]
        [GroupAttribute("Basic")]
        [Cardinality(64, "ascii")]
        [Order(40)]
        public string Plant
        {
            get
            {
                return _plant;
            }
            set
            {
                _plant = value;
                RaisePropertyChanged(nameof(Plant));
            }
        }

        /// <summary>
        /// Labelled "lblArea" and written to the Area and AreaName metadata elements, while it is
        /// stored in the basis block under Info.Block.
        /// </summary>
        [DisplayName("lblArea")]
        [Description("lblArea")]
        [GroupAttribute("Basic")]
        [Cardinality(64, "ascii")]
        [Order(30)]
        public string Block
        {
            get
            {
                return _block;
            }
            set
            {
                _block = value;
                RaisePropertyChanged(nameof(Block));
            }
        }

        [Important(true)]
        [DisplayName("lblMachine")]
        [Description("lblMachine")]
        [GroupAttribute("Basic")]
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
                _machine = value;
                RaisePropertyChanged(nameof(Machine));
            }
        }

        /// <summary>
        /// Read-only in the grid; it is set from the current user at construction and overwritten
        /// by Info.User when a container is read.
        /// </summary>
        [DisplayName("lblUser")]
        [Description("lblUser")]
        [ReadOnly(true)]
        [GroupAttribute("Basic")]
        [Order(50)]
        public string User
        {
            get
            {
                return _user;
            }
            set
            {
                _user = value;
                RaisePropertyChanged(nameof(User));
            }
        }

        [DisplayName("lblLastChange")]
        [Description("lblLastChange")]
        [ReadOnly(true)]
        [GroupAttribute("Basic")]
        [Order(60)]
        public string LastChange
        {
            get
            {
                return _lastChange;
            }
            set
            {
                _lastChange = value;
                RaisePropertyChanged(nameof(LastChange));
            }
        }

        /// <summary>
        /// Filled from Info.ConfigurationVersion when reading; writing ignores this value and
        /// stores the assembly version.
        /// </summary>
        [DisplayName("lblMachineStudioVersion")]
        [Description("lblMachineStudioVersion")]
        [ReadOnly(true)]
        [GroupAttribute("Basic")]
        [Order(70)]
        public string MachineStudioVersion
        {
            get
            {
                return _machineStudioVersion;
            }
            set
            {
                _machineStudioVersion = value;
                RaisePropertyChanged(nameof(MachineStudioVersion));
            }
        }

        /// <summary>
        /// Read-only in the grid, yet still read from and written to Logging.EnableMarkerEvents in
        /// the basis block.
        /// </summary>
        [DisplayName("lblEnableMarkerEvents")]
        [Description("lblEnableMarkerEvents")]
        [ReadOnly(true)]
        [GroupAttribute("Basic")]
        [Order(80)]
        public bool EnableMarkerEvents
        {
            get
            {
                return _enableMarkerEvents;
            }
            set
            {
                _enableMarkerEvents = value;
                RaisePropertyChanged(nameof(EnableMarkerEvents));
            }
        }



        public AbstractConfigProfile Profile { get => _profile; set => _profile = value; }
}

}
