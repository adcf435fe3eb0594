/*
 * Measurement view model for a channel whose function is "no function", exposing a name, display
 * name, scalar sources and config groups with no status data. The constructor stores the channel
 * number before calling Init, because Init reads ResKeyFunctionName, which switches on that
 * number. Init hands DisplayName to the i18n manager, and InitScalarSources creates the single
 * NumericScalarSource. ConfigGroups is built lazily on first read and then reused. Custom settings
 * are kept in a dictionary, but HasCustomSettings and ResetCustomSetting ignore it.
 */
using DravaRia.AtgCommunication;
using BsonParser;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using DixonBaseInterface;
using DixonProfileModule.Interfaces;
using System.ComponentModel;
using WendyBaseInterface.WendyProfile;
using WendyBaseInterface.WendyProfil;
using System.Collections.Generic;
using CommonDAVFramework.Attributes;
using WendyProfilModule.Groups;
using Prism.Mvvm;
using WendyProfileModule.Interfaces;
using WendyProfileModule.Common;

namespace DixonProfileModule.ProfileDixon.Dual.NoFunction
{
     /// <summary>
     /// "TorvoZo" is the resource group used throughout: in the display name registration, the
     /// config group and the scalar source.
     /// </summary>
     [I18N("TorvoZo")]
    public class NoFunctionMeasurementViewModel : BindableBase, IResetCustomSetting, IScalarMeasurement
    {
        /// <summary>
        /// Set only in the constructor; with no setter it fixes every path and resource key for the
        /// object's lifetime.
        /// </summary>
        private int _channelNumber;
        /// <summary>
        /// Stays null until ConfigGroups is first read.
        /// </summary>
        private IEnumerable<ProfileConfigGroup> _configGroups;
        private string _displayName;

        private ChannelEnum _measureChannel;
        private NumericScalarSource _scalarValueNoFunction;

        /// <summary>
        /// This field and the next are overwritten on every read of their getters, so they only
        /// hold the last computed key.
        /// </summary>
        private string _resKeyMeasurementName;
        private string _resKeyFunctionName;

        /// <summary>
        /// The parameterless constructor uses channel 1.
        /// </summary>
        public NoFunctionMeasurementViewModel() : this(1)
        {}

        /// <summary>
        /// Entries come only from SetCustomSettings.
        /// </summary>
        private Dictionary<string, bool> _customSettings = new Dictionary<string, bool>();
        private List<AbstractScalarSource> _scalarSources = new List<AbstractScalarSource>();


        public NoFunctionMeasurementViewModel(int channelNumber)
        {
            // Must be assigned before Init runs. For example, channel 2 makes Init register the
            // key "lblFunction2".
            _channelNumber = channelNumber;
            // Undefined channel, so the config group is not tied to a real input.
            _measureChannel = ChannelEnum.NoChannel;
            Init();
            InitScalarSources();
        }
        

        public string MetaDataGuiPath
        {
            get
            {
                // Channel numbers outside 1..4 fall back to channel 1 paths.
                switch (_channelNumber)
                {
                    case 1: return "GUI.Channels.1";
                    case 2: return "GUI.Channels.2";
                    case 3: return "GUI.Channels.3";
                    case 4: return "GUI.Channels.4";
                    // For example, channel 0 or 5 returns "GUI.Channels.1", the same as channel 1.
                    default: return "GUI.Channels.1";
                }
            }
        }

        public string MetaDataDataPath
        {
            get
            {
                // Same fallback as MetaDataGuiPath, so channel 7 gives "Data.Channel1".
                switch (_channelNumber)
                {
                    case 1: return "Data.Channel1";
                    case 2: return "Data.Channel2";
                    case 3: return "Data.Channel3";
                    case 4: return "Data.Channel4";
                    default: return "Data.Channel1";
                }
            }
        }

        private void Init()
        {
            var i18n = ServiceLocator.Current.GetInstance<Ii18nManager>();
            // DisplayName follows the function label and updates when the language changes.
            i18n.RegisterPropertyUpdate(this, "TorvoZo", ResKeyFunctionName, o => o.DisplayName);
        }

        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            // A single group. The anchored patterns match only the exact names "Measurement" and
            // "Measurement_O". For channel 1 the label key is "lblMeasurement1", and the channel
            // is NoChannel.
            return new List<ProfileConfigGroup>() { new WendyDavConfigGroup(
                    
                    this,
                    "^Measurement$",
                    "^Measurement_O$",
                    "TorvoZo",
                    ResKeyMeasurementName,
                    OverviewColumn.Processing,
                    MeasureChannel,
                    GroupType.Measuring
                    )
            };
        }

        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                // Built on first access and cached afterwards.
                if (_configGroups == null)
                {
                    // The group takes ResKeyMeasurementName and MeasureChannel once, here. Since
                    // neither can change afterwards, the cached list stays valid.
                    _configGroups = CreateConfigGroups();
                }
                return _configGroups;
            }
        }
        
        /// <summary>
        /// Does nothing; this measurement has no settings to reset.
        /// </summary>
        public void ResetCustomSetting(string groupName)
        {
        }

        public bool HasCustomSettings(string groupName)
        {
            return false;
        }

        /// <summary>
        /// An unknown group reads as false instead of throwing.
        /// </summary>
        public bool GetCustomSettings(string groupName)
        {
            // ContainsKey is checked first, so the indexer never throws for a missing group.
            return _customSettings.ContainsKey(groupName) && _customSettings[groupName];
        }

        public void SetCustomSettings(string groupName, bool value)
        {
            _customSettings[groupName] = value;
            // An empty property name tells listeners that all properties may have changed.
            RaisePropertyChanged(string.Empty);
        }

        public int ChannelNumber
        {
            get { return _channelNumber; }
        }

        public BlockDataSource MeasurementNotOkBlockDataSource
        {
            get
            {
                // Every status source is null; callers must handle a channel without status data.
                return null;
            }
        }

        public BlockAddress MeasurementOkSource {
            get
            {
                return null;
            }
        }

        public BlockAddress MeasurementNotOkSource
        {
            get
            {
                return null;
            }
        }

        public BlockAddress MeasurementDelayedOkSource
        {
            get
            {
                return null;
            }
        }

        public BlockAddress MeasurementDelayedNotOkSource
        {
            get
            {
                return null;
            }
        }

        public BlockAddress AdditionalMeasurementOkSource
        {
            get
            {
                return null;
            }
        }

        public string Name
        {
            get { return "NoFunction"; }
        }

        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            // Raises both names because MeasurementDisplayName has no field of its own and just
            // returns DisplayName.
            protected set
            {
                _displayName = value;
                RaisePropertyChanged("DisplayName");
                RaisePropertyChanged("MeasurementDisplayName");
            }
        }

        public string MeasurementDisplayName
        {
            get
            {
                return DisplayName;
            }
        }

        public string MeasurementKey
        {
            get
            {
                return "lblNoFunction";
            }
        }

        public ChannelEnum MeasureChannel
        {
            get { return _measureChannel; }
        }

        /// <summary>
        /// Called by the constructor; ScalarSources holds the one NoFunction source.
        /// </summary>
        private void InitScalarSources()
        {
            // The name "NoFunction" matches the Name property, and "lblNoFunction" matches
            // MeasurementKey.
            _scalarValueNoFunction = new NumericScalarSource("NoFunction", "TorvoZo", "lblNoFunction");
            // Clearing first means a repeated call still leaves exactly one source in the list.
            _scalarSources.Clear();
            _scalarSources.Add(_scalarValueNoFunction);
        }

        public IEnumerable<AbstractScalarSource> ScalarSources
        {
            get { return _scalarSources; }
        }

        public string ResKeyMeasurementName
        {
            get
            {
                // Only channels 1 and 2 have their own labels; any other number uses the "Unknown"
                // key.
                switch (ChannelNumber)
                {
                    case 1:
                        _resKeyMeasurementName = "lblMeasurement1";
                        break;
                    case 2:
                        _resKeyMeasurementName = "lblMeasurement2";
                        break;
                    default:
                        _resKeyMeasurementName = "lblMeasurementUnknown";
                        break;
                }
                // For example, channel 3 returns "lblMeasurementUnknown", even though
                // MetaDataGuiPath gives channel 3 its own "GUI.Channels.3" path.
                return _resKeyMeasurementName;
            }
        }

        /// <summary>
        /// Same rule as ResKeyMeasurementName: channels other than 1 and 2 use the "Unknown" key.
        /// </summary>
        public string ResKeyFunctionName
        {
            get
            {
                switch (ChannelNumber)
                {
                    case 1:
                        _resKeyFunctionName = "lblFunction1";
                        break;
                    case 2:
                        _resKeyFunctionName = "lblFunction2";
                        break;
                    default:
                        _resKeyFunctionName = "lblFunctionUnknown";
                        break;
                }
                // This key is what Init registers, so channel 4 shows the text of
                // "lblFunctionUnknown".
                return _resKeyFunctionName;
            }
        }
    }
}
