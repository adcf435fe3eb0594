/*
 * Provides the sensor-input view model for a channel that has no measurement function. The
 * constructor stores the sensor predicate and channel number, then creates the parameter-select
 * command. It then sets the sensor source block address for channel 1 or 2; any other channel
 * leaves the address null. ConfigGroups builds one Input config group that carries the command on
 * first read and caches it. The custom-setting members store nothing and report false for every
 * group.
 */
using System;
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
using Prism.Commands;
using WendyBaseInterface.WendyProfile;
using Prism.Mvvm;
using WendyBaseInterface;
using DravaRia.AtgCommunication;
using BsonParser;
using PelraVia.GeneratedCode;

namespace CommonProfileModule.Profile.Dual.NoFunction
{
    [I18N("CommonProfileModule")]
    public class NoFunctionSensorInputViewModel : BindableBase, IResetCustomSetting
    {

        /// <summary>
        /// Predicate over sensor components supplied at construction. The single channel part
        /// passes one that accepts eddy current sensors, and the parameterless constructor passes
        /// null.
        /// </summary>
        private Func<SensorComponent, bool> _sensorFilter;

        private int _channelNumber;
        /// <summary>
        /// Set only for channels 1 and 2 and otherwise left null; it is exposed unchanged through
        /// Source.
        /// </summary>
        private BlockAddress _ba_Sensor_Source;

        private IEnumerable<ProfileConfigGroup> _configGroups;

        private DelegateCommand<ActionHookEvent> _configParaSelectCmd;

        public event Action RangesAndCoChanged;

        /// <summary>
        /// Builds a channel 1 input with a null sensor predicate and no limit-check predicates.
        /// </summary>
        public NoFunctionSensorInputViewModel() : this(1, null, null, null)
        {
        }

        /// <summary>
        /// Returns the depenency-Properties which shall be visualized in the profile setup UI. These properties are divided into groups.
        /// </summary>
        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            var groups = new List<ProfileConfigGroup>();
            // The group receives ConfigParaSelectCmd. This only works because ConfigGroups is
            // lazy: the command is created by InitCommands during construction, before any caller
            // can first read ConfigGroups.
            var inputConfGroup = new WendyProfilModule.Groups.WendyDavConfigGroup(this, "^Input$", "^Input_O$", CommonProfileModule.ModuleKey, ResKeyInputName, 
                OverviewColumn.Input, MeasureChannel, GroupType.SensorInput,  new[] { ConfigParaSelectCmd });
            groups.Add(inputConfGroup);
            return groups;

        }

        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                // Built once on first access, then the same list is returned, so the group keeps
                // the command instance that existed at that time.
                if (_configGroups == null)
                {
                    _configGroups = CreateConfigGroups();
                }
                return _configGroups;
            }
        }

        public NoFunctionSensorInputViewModel(int channelNumber, Func<SensorComponent, bool> sensorFilter, Func<SensorComponent, bool> checkLowerSensorLimitEnabled = null, Func<SensorComponent, bool> checkUpperSensorLimitEnabled = null)
        {
            _sensorFilter = sensorFilter;

            _channelNumber = channelNumber;

            // Init creates the command before setting the block address. Both steps depend only on
            // fields assigned just above.
            Init();
        }

        public int ChannelNumber
        {
            get
            {
                return _channelNumber;
            }
        }

        private void Init()
        {
            InitCommands();

            InitBlockAddress();
        }

        
        private void InitBlockAddress()
        {
            // The second address byte follows the channel: channel 2 gives (0x01, 0x02, 0x00).
            // Channel 3 matches no case, so Source stays null.
            switch (ChannelNumber)
            {
                case 1:
                    _ba_Sensor_Source = new BlockAddress(0x01, 0x01, 0x00);
                    break;
                case 2:
                    _ba_Sensor_Source = new BlockAddress(0x01, 0x02, 0x00);
                    break;    
                default: break;
            }
        }



        #region Commands

        protected void InitCommands()
        {
            // The command is bound to ExecuteconfigParaSelect, which does nothing when executed.
            ConfigParaSelectCmd = new DelegateCommand<ActionHookEvent>(ExecuteconfigParaSelect);
        }
        #endregion

        #region

        public void ResetCustomSetting(string groupName)
        {
        }

        public bool GetCustomSettings(string groupName)
        {
            // Reports false for every group; SetCustomSettings and ResetCustomSetting store and
            // reset nothing.
            return false;
        }

        public void SetCustomSettings(string groupName, bool value)
        {
        }

        public bool HasCustomSettings(string groupName)
        {
            return false;
        }
        #endregion

        public DelegateCommand<ActionHookEvent> ConfigParaSelectCmd
        {
            get
            {
                return _configParaSelectCmd;
            }
            // Raises a change notification so a bound view sees a replaced command. Groups already
            // built by ConfigGroups still hold the previous instance.
            protected set
            {
                _configParaSelectCmd = value;
                RaisePropertyChanged("ConfigParaSelectCmd");
             }
            }

            public void ExecuteconfigParaSelect(ActionHookEvent actionHookEvent)
            {

        }



        private string _pointId;
        private string _resKeyInputName;

        /// <summary>
        /// The Visible("false") attribute keeps this property out of the GUI. The setter still
        /// raises a change notification for bindings.
        /// </summary>
        [DisplayName("lblPointId")]
        [Description("ttPointId")]
        [Order(10)]
        [Group("Input")]
        [Cardinality(64, "ascii")]
        [Visible("false")]// Do not show in GUI!
        public string PointId
        {
            get
            {
                return _pointId;
            }
            set
            {
                _pointId = value;
                RaisePropertyChanged("PointId");
            }
        }

        #region IMeasurementSource

        public BlockAddress Source
        {
            get { return _ba_Sensor_Source; }
        }

        public ChannelEnum MeasureChannel
        {
            // Always the combined channel, independent of ChannelNumber.
            get { return ChannelEnum.ChannelComb; }
        }


        public string ResKeyInputName
        {
            get
            {
                // The key is recomputed on every read; channels other than 1 and 2 give
                // "lblInputUnknown". CreateConfigGroups reads it once when the group is built.
                switch (ChannelNumber)
                {
                    case 1:
                        _resKeyInputName = "lbInput1";
                        break;
                    case 2:
                        _resKeyInputName = "lblInput2";
                        break;
                    default:
                        _resKeyInputName = "lblInputUnknown";
                        break;
                }
                return _resKeyInputName;
            }
        }

        #endregion
    }
}
