/*
 * Provides the measurement-side view model for a channel that has no measurement function. The
 * constructor stores the channel number and fixes the measure channel to the combined channel. It
 * then links DisplayName to a channel-specific resource key through the i18n manager and builds a
 * single numeric scalar source. ConfigGroups builds one Measurement config group on first read and
 * keeps it. The channel number picks the metadata paths and resource keys, with fallbacks for
 * unknown channels. Every block address source of the measurement returns null.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonUIInterfaces.I18n;
using CommonDAVFramework.Attributes;
using CommonProfileModule.Common;
using CommonServiceLocator;
using CommonUIInterface.Wizard;
using DryIoc;
using DryIoc.MefAttributedModel;
using WendyBaseInterface.WendyProfile;
using Prism.Mvvm;
using WendyBaseInterface;
using DravaRia.AtgCommunication;
using BsonParser;
using PelraVia.GeneratedCode;

namespace CommonProfileModule.Profile.Dual.NoFunction
{
    [I18N("CommonProfileModule")]
    public class NoFunctionMeasurementViewModel : BindableBase, IResetCustomSetting, WendyProfileModule.Interfaces.IScalarMeasurement
    {
        /// <summary>
        /// Channel index from the constructor. Values other than 1 to 4 fall back to the channel 1
        /// metadata paths. Values other than 1 and 2 give the Unknown resource keys, so channel 3
        /// gets "GUI.Channels.3" but "lblMeasurementUnknown".
        /// </summary>
        private int _channelNumber;
        private IEnumerable<ProfileConfigGroup> _configGroups;
        private string _displayName;
        /// <summary>
        /// Set to ChannelComb in the constructor and never changed afterwards; MeasureChannel and
        /// the config group read it.
        /// </summary>
        private ChannelEnum _measureChannel;

        private WendyProfileModule.Interfaces.NumericScalarSource _scalarValueNoFunction;

        private string _resKeyMeasurementName;
        private string _resKeyFunctionName;

        /// <summary>
        /// Parameterless construction behaves exactly like a channel 1 measurement.
        /// </summary>
        public NoFunctionMeasurementViewModel() : this(1)
        {
        }

        /// <summary>
        /// Field initializers run before any constructor body, so both collections already exist
        /// when InitScalarSources clears and fills _scalarSources.
        /// </summary>
        private Dictionary<string, bool> _customSettings = new Dictionary<string, bool>();

        private List<WendyProfileModule.Interfaces.AbstractScalarSource> _scalarSources = new List<WendyProfileModule.Interfaces.AbstractScalarSource>();

        public NoFunctionMeasurementViewModel(int channelNumber)
        {
            // The channel number must be stored before Init, because Init reads
            // ResKeyFunctionName, which switches on ChannelNumber.
            _channelNumber = channelNumber;
            _measureChannel = ChannelEnum.ChannelComb;
            Init();
            InitScalarSources();
        }

        public string MetaDataGuiPath
        {
            get
            {
                // For example, channel 2 gives "GUI.Channels.2", while 0 or 5 takes the default
                // branch and gives "GUI.Channels.1".
                switch (_channelNumber)
                {
                    case 1:
                        return "GUI.Channels.1";
                    case 2:
                        return "GUI.Channels.2";
                    case 3:
                        return "GUI.Channels.3";
                    case 4:
                        return "GUI.Channels.4";
                    default:
                        return "GUI.Channels.1";
                }
            }
        }

        public string MetaDataDataPath
        {
            get
            {
                // Uses the same mapping as MetaDataGuiPath, so a channel number outside 1 to 4
                // also resolves to "Data.Channel1" here.
                switch (_channelNumber)
                {
                    case 1:
                        return "Data.Channel1";
                    case 2:
                        return "Data.Channel2";
                    case 3:
                        return "Data.Channel3";
                    case 4:
                        return "Data.Channel4";
                    default:
                        return "Data.Channel1";
                }
            }
        }

        private void Init()
        {          
            // Registers this instance with the i18n manager under the resource key for this
            // channel, for example "lblFunction1" for channel 1, and selects DisplayName as the
            // property to update. The key is read once here, so later reads of ResKeyFunctionName
            // have no effect on the registration.
            ServiceLocator.Current.GetInstance<Ii18nManager>().RegisterPropertyUpdate<NoFunctionMeasurementViewModel>(this, CommonProfileModule.ModuleKey, ResKeyFunctionName, x => x.DisplayName);

        }

        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {

            // The only group takes this instance as its property owner and uses the anchored
            // patterns ^Measurement$ and ^Measurement_O$, which match only those exact names. It
            // also passes the channel-dependent measurement resource key.
            return new List<ProfileConfigGroup>
            {
                new WendyProfilModule.Groups.WendyDavConfigGroup(this, "^Measurement$",      "^Measurement_O$",      CommonProfileModule.ModuleKey, ResKeyMeasurementName,      OverviewColumn.Processing, MeasureChannel, GroupType.Measuring)

            };

        }

        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                // The group list is built on the first read and cached. Later reads return the
                // same instance, and ResKeyMeasurementName is evaluated only at that first read.
                if (_configGroups == null)
                {
                    _configGroups = CreateConfigGroups();
                }
                return _configGroups;
            }
        }


        public void ResetCustomSetting(string groupName)
        {
        }

        public bool HasCustomSettings(string groupName)
        {
            return false;
        }

        public bool GetCustomSettings(string groupName)
        {
            // A group that was never set reads as false instead of throwing a missing-key
            // exception.
            return _customSettings.ContainsKey(groupName) && _customSettings[groupName];
        }

        public void SetCustomSettings(string groupName, bool value)
        {
            // Writing an existing group overwrites its flag, so only the last value is kept. A
            // change notification is raised after the value is stored.
            _customSettings[groupName] = value;
            RaisePropertyChanged("");
        }

        public int ChannelNumber
        {
            get
            {
                return _channelNumber;
            }
        }


        /// <summary>
        /// This measurement exposes no block data or block addresses; this property and the five
        /// address properties below all return null.
        /// </summary>
        public BlockDataSource MeasurementNotOkBlockDataSource
        {
            get { return null; }

        }

        public BlockAddress MeasurementOkSource
        {
            get { return null; }
        }

        public BlockAddress MeasurementNotOkSource
        {
            get { return null; }
        }

        public BlockAddress MeasurementDelayedOkSource
        {
            get { return null; }
        }

        public BlockAddress MeasurementDelayedNotOkSource
        {
            get { return null; }
        }

        public BlockAddress AdditionalMeasurementOkSource
        {
            get { return null; }
        }

        #region IMeasurement

        public string Name
        {
            get { return "NoFunction"; }
        }

        public string DisplayName
        {
            get { return _displayName; }
            protected set
            {
                _displayName = value;
                // MeasurementDisplayName is derived from DisplayName, so both notifications are
                // raised to keep bindings on either property current.
                RaisePropertyChanged("DisplayName");
                RaisePropertyChanged("MeasurementDisplayName");
            }
        }

        public string MeasurementDisplayName
        {
            get { return DisplayName; }
        }

        public string MeasurementKey
        {
            get { return "lblNoFunction"; }
        }

        public ChannelEnum MeasureChannel
        {
            get { return _measureChannel; }
        }

        #endregion

        #region IScalarMeasurement


        private void InitScalarSources()
        {
            // The one scalar source is named "NoFunction" and uses the same "lblNoFunction" key as
            // MeasurementKey.
            _scalarValueNoFunction = new WendyProfileModule.Interfaces.NumericScalarSource("NoFunction", CommonProfileModule.ModuleKey, "lblNoFunction");

            // Clearing first means a repeated call still leaves exactly one source in the list.
            _scalarSources.Clear();
            _scalarSources.Add(_scalarValueNoFunction);
        }

        public IEnumerable<WendyProfileModule.Interfaces.AbstractScalarSource> ScalarSources
        {
            get { return _scalarSources; }
        }

        public string ResKeyMeasurementName
        {
            get
            {
                // The key is recomputed on every read, and the backing field only holds the last
                // result. Channel 1 gives "lblMeasurement1", and channel 4 gives
                // "lblMeasurementUnknown".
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
                return _resKeyMeasurementName;
            }
        }

        public string ResKeyFunctionName
        {
            get
            {
                // Follows the same channel 1, channel 2 and Unknown pattern as
                // ResKeyMeasurementName; Init uses this key for the DisplayName registration.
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
                return _resKeyFunctionName;
            }
        }

        #endregion
    }
}
