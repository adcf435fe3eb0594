using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Prism.Mvvm;
using DravaRia.AtgCommunication;
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.LogEvent;
using CommonDeviceInterface.Profile;
using CommonUIInterface.Extensions;
using log4net;
using PelraVia.GeneratedCode;
using BsonParser;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfilModule.Groups;
using Wendy = WendyProfileModule.Interfaces;
using Dixon = DixonProfileModule.Interfaces;
using DixonO = DixonProfileModule.Common.LogEvtHelper;
using CommonL10NInterface = CommonUIInterfaces.I18n;

namespace DixonProfileModule.ProfileDixon
{
    [I18N("DixonProfileModule")]
    public class DigitalOutputViewModel : BindableBase, IProfilePart, DigitalOutputMapping.IDigitalOutputImpactingSourcesSource
    {
        /// <summary>
        /// Positions of the alert and danger OR blocks within the pair allocated under tag,
        /// matching blocks[0] and blocks[1] in WriteToContainer and ReadFromContainer.
        /// </summary>
        protected const int AlertOr = 0;
        protected const int DangerOr = 1;


        /// <summary>
        /// Supplies the LED pattern values. The write methods assign them and ReadCOKFromContainer
        /// compares against this same instance, so both sides use identical values.
        /// </summary>
        LEDStateConst ledstateConst = new LEDStateConst();

        /// <summary>
        /// Address of the BasisInfo block that holds the selected feeder index. The constructor
        /// sets the same address for every output number, so the outputs' entries are kept apart
        /// only by the number inside the key, e.g. "DOut1.SelectedFeeder" and
        /// "DOut2.SelectedFeeder".
        /// </summary>
        protected BlockAddress ba_basisInfo;
        /// <summary>
        /// Tag of this output's two OR blocks. WriteToContainer allocates them with it and
        /// ReadFromContainer finds them by it. Output numbers other than 1 or 2 leave it at 0.
        /// </summary>
        protected UInt16 tag;
        /// <summary>
        /// Tag of the AND block pairs that gate subpart sources with the external blocking input. A
        /// new pair is allocated under it for every enabled subpart when the bypass does not affect
        /// channel OK.
        /// </summary>
        protected UInt16 tagBypassAffects;

        /// <summary>
        /// Channel-OK digital output and LED display addresses. They are readonly, so only the
        /// constructor's number switch assigns them.
        /// </summary>
        private readonly BlockAddress ba_digitalOutCOK;
        private readonly BlockAddress ba_ledRed;
        private readonly BlockAddress ba_ledGreen;

        /// <summary>
        /// The feeders offered for selection. Their order matters beyond the UI, because the
        /// container stores the selected feeder as an index into this array.
        /// </summary>
        protected Wendy.IMeasurement[] _availableFeeder;
        /// <summary>
        /// Key into _digitalOutputSubpartsDictionary. Most getters and both container methods work
        /// only on the subparts stored under it.
        /// </summary>
        private Wendy.IMeasurement _selectedFeeder;
        /// <summary>
        /// Supplies the channel-OK, channel-not-OK, delayed not-OK and global warning addresses.
        /// These feed the channel-OK output, the green LED and the limit suppression log events.
        /// </summary>
        private readonly Wendy.IChannelOk _channelOkFeeder;
        /// <summary>
        /// The output number selects tags, block addresses, log channel, card name and resource
        /// key. It is also cast to byte for the impacting source entries.
        /// </summary>
        protected int _digitalOutNumber;
        /// <summary>
        /// Decides both whether any subparts are built and which external blocking address the AND
        /// blocks use.
        /// </summary>
        protected AbstractDigitalInViewModel feederDI;
        /// <summary>
        /// Operating mode settings shared with the multi-threshold subparts. The constructor sets
        /// its OperatingModeAvailable flag.
        /// </summary>
        protected Dixon.IBasicOperationModeSettings _basicFeeder;
        /// <summary>
        /// Read on both write and read to choose between direct OR inputs and AND-gated OR inputs.
        /// </summary>
        protected readonly SensorInputViewModel sensorInput;
        /// <summary>
        /// Log channel for this output's channel-OK and digital-output events. Subparts measuring
        /// the combined channel log their suppression events on ChannelCombined instead.
        /// </summary>
        private readonly LogChannelType logChannelType;

        /// <summary>
        /// One array handed to every subpart constructor, so all subparts of all feeders work from
        /// the same settings.
        /// </summary>
        protected DigitalOutputSubparts.IOutputSettings[] configs;

        // Bei neuen Ausgängen / Optionen bitte Tags beachten!!

        protected Dictionary<Wendy.IMeasurement, IEnumerable<DigitalOutputSubparts.AbstractDigitalOutputSubpartViewModel>> _digitalOutputSubpartsDictionary =
            new Dictionary<Wendy.IMeasurement, IEnumerable<DigitalOutputSubparts.AbstractDigitalOutputSubpartViewModel>>();

        /// <summary>
        /// Tracks only SelectedFeeder. Changes inside subparts reach HasChanges through
        /// _hasChangesOutputParts instead.
        /// </summary>
        protected ChangeDetector<DigitalOutputViewModel> _changeDetector;

        /// <summary>
        /// Created on the first read of ConfigGroups and reused afterwards.
        /// </summary>
        private IEnumerable<ProfileConfigGroup> _configGroups;
        /// <summary>
        /// Set by CreateConfigGroups and null until ConfigGroups is first read.
        /// HasChanges_PropertyChanged tests it for null, while GetReportItems reads UiOrder from it
        /// directly.
        /// </summary>
        protected ProfileConfigGroup _cfgGroup;

        /// <summary>
        /// Change flag set by the change detector for this view model's own tracked property.
        /// </summary>
        private bool _hasChanges;

        /// <summary>
        /// True when an available subpart of the selected feeder reports changes. It is recomputed
        /// in HasChanges_PropertyChanged.
        /// </summary>
        private bool _hasChangesOutputParts;

        private static readonly ILog log = LogManager.GetLogger(typeof(DigitalOutputViewModel));

        /// <summary>
        /// Editor device context, which the EditorDeviceContext setter forwards to the subparts.
        /// </summary>
        private CommonDeviceInterfaces.Device.IConfigurableDevice _editorDeviceContext;

        /// <summary>
        /// Resolved through the service locator when the object is created. It is used for resource
        /// strings and unit conversion in the summary properties.
        /// </summary>
        protected CommonL10NInterface.Ii18nManager i18nManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommonL10NInterface.Ii18nManager>();

        /// <summary>
        /// Overwritten on every read of ResKeyGroupName.
        /// </summary>
        private String _resKeyGroupName;

        /// <summary>
        /// Holds two entries per subpart, one alert and one danger, across all feeders.
        /// InitSubpartViewModels clears and refills it.
        /// </summary>
        private List<DigitalOutputMapping.DigitalOutputImpactingSubpart> _digitalOutputImpactingSources = new List<DigitalOutputMapping.DigitalOutputImpactingSubpart>();

        /// <summary>
        /// The steps depend on each other. _selectedFeeder and configs must be set before
        /// InitSubpartViewModels, which reads both, and the change detector is created last so its
        /// originals capture the initial SelectedFeeder.
        /// </summary>
        public DigitalOutputViewModel(int digitalOutNumber, DigitalOutputSubparts.IOutputSettings[] configs, Wendy.IChannelOk channelOkFeeder, SensorInputViewModel sensorInput, AbstractDigitalInViewModel _feederDi, Dixon.IBasicOperationModeSettings _basicFeeder , params Wendy.IMeasurement[] availableFeeder)
        {
            this.sensorInput = sensorInput;
            feederDI = _feederDi;
            _channelOkFeeder = channelOkFeeder;
            this._availableFeeder = availableFeeder;
            // With an empty feeder list, _selectedFeeder stays null and the MeasureChannel line
            // below throws.
            _selectedFeeder = availableFeeder.FirstOrDefault();
            _digitalOutNumber = digitalOutNumber;
            this._basicFeeder = _basicFeeder;
            // Übernehmen von alten_config (IntTestconfigs) und entsprechenden Schalter setzen
            IEnumerable<DigitalOutputSubparts.OutputSettings> newconfig = ((IEnumerable<DigitalOutputSubparts.OutputSettings>)configs).AsEnumerable();
            // This takes ShowMultipleThresholds from the first config entry only. It decides
            // whether operating modes are offered at all.
            _basicFeeder.OperatingModeAvailable = newconfig != null ? newconfig.FirstOrDefault().ShowMultipleThresholds : false ;
            // MeasureChannel has no setter, so it keeps the first feeder's channel even when
            // SelectedFeeder changes later. The config group summary takes its channel from it.
            this.MeasureChannel = _selectedFeeder.MeasureChannel;
            this.configs = configs;

            // Subparts must exist before the change detector is set up and before any getter
            // indexes the dictionary with SelectedFeeder.
            InitSubpartViewModels();

            // Every output number uses this same BasisInfo address.
            ba_basisInfo = new BlockAddress(10, 1, 0);

           // Only outputs 1 and 2 get a tag, block addresses and a log channel. Any other number
           // leaves them at their defaults.
           switch (_digitalOutNumber)
            {
                // The two outputs differ in OR tag, AND tag, channel-OK output, LED blocks and log
                // channel. ReadFromContainer locates logic blocks only by tag, so each output's
                // tags must differ from the other's.
                case 1:
                    tag = 65;
                    tagBypassAffects = 168;

                    ba_digitalOutCOK = new BlockAddress(8, 3, 0);
                    ba_ledGreen = new BlockAddress(9, 1, 0);
                    ba_ledRed = new BlockAddress(9, 3, 0);

                    logChannelType = LogChannelType.Channel1;
                    break;
                case 2:
                    tag = 66;
                    tagBypassAffects = 169;

                    ba_digitalOutCOK = new BlockAddress(8, 6, 0);
                    ba_ledGreen = new BlockAddress(9, 2, 0);
                    ba_ledRed = new BlockAddress(9, 4, 0);

                    logChannelType = LogChannelType.Channel2;
                    break;
                default:
                    break;
            }

            // Runs after all fields are set, so SetOriginals records the first feeder as the
            // unchanged state.
            InitChangeDetector();
        }

        /// <summary>
        /// Chooses the second input of the AND blocks that gate subpart sources.
        /// WriteAlertLogicOrBlocks writes it and ReadAlertLogicOrBlocks compares against it, so an
        /// override changes both sides alike.
        /// </summary>
        protected virtual BlockAddress GetExternalBlockingAddress()
        {
            // The per-channel blocking address is used only with a separate DigitalInViewModel
            // that is not a combined channel. In all other cases the shared address is used.
            if ((feederDI != null) && (feederDI is DigitalInViewModel) && (!(feederDI as DigitalInViewModel).IsCombinedChannel))
            {
                // An output number other than 1 or 2 drops out of this branch and also gets the
                // shared address.
                if (_digitalOutNumber == 1)
                {
                    return ProfileFunctions.Ba_ExternBlockingFctCh1;
                }
                else if (_digitalOutNumber == 2)
                {
                    return ProfileFunctions.Ba_ExternBlockingFctCh2;
                }
            }

            return ProfileFunctions.Ba_ExternBlockingFct;
        }

        /// <summary>
        /// Factory for the multi-threshold subpart, virtual so a derived class can supply its own
        /// type. The initializer sets FunctionEnabled right after construction: for output 1 it is
        /// always true, and for output 2 it is false only when the feeder measures ChannelComb.
        /// </summary>
        protected virtual DigitalOutputSubparts.MultiThresholdDigitalOutputSubpartViewModel
            CreateMultiThresholdDigitalOutputSubpartViewModel(Wendy.IMeasurement feeder)
        {
            return new DigitalOutputSubparts.MultiThresholdDigitalOutputSubpartViewModel(feeder, configs, _digitalOutNumber, feederDI , _basicFeeder )
            {
                // Es wird der gesamte Lauf angeboten
                // _digitalOutNumber == 1  --> passt
                // _digitalOutNumber == 2  --> selber Filter wäre eigentlich eine Freigabe
                FunctionEnabled = ((_digitalOutNumber == 1) || !(feeder.MeasureChannel == ChannelEnum.ChannelComb))
            };
        }

        /// <summary>
        /// Virtual factory for the energy-in-band subpart. The plain subparts in
        /// InitSubpartViewModels are created with new and cannot be replaced this way.
        /// </summary>
        protected virtual DigitalOutputSubparts.EnergyInBandLimitsDigitalOutputSubpartViewModel
            CreateEnergyInBandLimitsDigitalOutputSubpartViewModel(Wendy.IMeasurement feeder)
        {
            return new DigitalOutputSubparts.EnergyInBandLimitsDigitalOutputSubpartViewModel(feeder, configs, _digitalOutNumber);
        }

        /// <summary>
        /// Virtual factory for the energy-in-band-by-orders subpart, used in the same way.
        /// </summary>
        protected virtual DigitalOutputSubparts.EnergyInBandByOrdersLimitsDigitalOutputSubpartViewModel
            CreateEnergyInBandByOrdersLimitsDigitalOutputSubpartViewModel(Wendy.IMeasurement feeder)
        {
            return new DigitalOutputSubparts.EnergyInBandByOrdersLimitsDigitalOutputSubpartViewModel(feeder, configs, _digitalOutNumber);
        }


        /// <summary>
        /// Both collections are cleared first, so a repeated call replaces the entries instead of
        /// adding to them.
        /// </summary>
        private void InitSubpartViewModels()
        {
            // Without a digital input feeder, the dictionary stays empty, and any later lookup by
            // feeder throws KeyNotFoundException.
            if (feederDI != null)
            {
                _digitalOutputSubpartsDictionary.Clear();
                DigitalOutputImpactingSources.Clear();
                foreach (var feeder in _availableFeeder)
                {
                    // The order of this list fixes the order in which write and read assign OR
                    // inputs and AND block pairs. A container written with one order can fail the
                    // read checks under another.
                    _digitalOutputSubpartsDictionary[feeder] = new List<DigitalOutputSubparts.AbstractDigitalOutputSubpartViewModel>()
                    {
                        CreateMultiThresholdDigitalOutputSubpartViewModel(feeder),
                        new DigitalOutputSubparts.PeakPhaseDigitalOutputSubpartViewModel(feeder, configs, _digitalOutNumber),
                        new DigitalOutputSubparts.BandLimitsDigitalOutputSubpartViewModel(feeder, configs, _digitalOutNumber),
                        new DigitalOutputSubparts.PeakVueLimitsDigitalOutputSubpartViewModel(feeder, configs, _digitalOutNumber),
                        CreateEnergyInBandLimitsDigitalOutputSubpartViewModel(feeder),
                        new DigitalOutputSubparts.NotFirstOrderDigitalOutputSubpartViewModel(feeder, configs, _digitalOutNumber),
                        CreateEnergyInBandByOrdersLimitsDigitalOutputSubpartViewModel(feeder),
                        new DigitalOutputSubparts.GapVoltageDigitalOutputSubpartViewModel(feeder, configs, _digitalOutNumber)
                    };

                    foreach (var subpart in _digitalOutputSubpartsDictionary[feeder])
                    {
                        // Änderungen bei den verwendeten Grenzwerten auch melden
                        subpart.PropertyChanged += HasChanges_PropertyChanged;
                        // Each subpart is registered twice, once for Alert and once for Danger, on
                        // this output's number.
                        DigitalOutputImpactingSources.Add(new DigitalOutputMapping.DigitalOutputImpactingSubpart((byte)_digitalOutNumber, subpart, DigitalOutputMapping.DigitalOutputType.Alert));
                        DigitalOutputImpactingSources.Add(new DigitalOutputMapping.DigitalOutputImpactingSubpart((byte)_digitalOutNumber, subpart, DigitalOutputMapping.DigitalOutputType.Danger));
                    }
                }
            }
        }

        /// <summary>
        /// Lazy getter. Creating the groups also sets _cfgGroup as a side effect.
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


        /// <summary>
        /// Returns the view factory the config group uses, and the object passed in becomes the new
        /// view's DataContext. It is virtual so a derived class can supply another view.
        /// </summary>
        protected virtual Func<object, FrameworkElement> GetUICreationFunc()
        {
            return x => new DigitalOutputConfigGroupView { DataContext = x }; 
        }

        /// <summary>
        /// Builds a single group for this output. The group has this view model as its data, a
        /// summary placed in the Output column for MeasureChannel, and GetReportItems as its report
        /// callback.
        /// </summary>
        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            var result = new List<ProfileConfigGroup>();

            _cfgGroup = new I18nProfileConfigGroup("DixonProfileModule",
                                                ResKeyGroupName,
                                                GetUICreationFunc(),
                                                this,
                                                new DavGroupSummary(this, ".*")
                                                {
                                                    Column = OverviewColumn.Output,
                                                    Channel = MeasureChannel,
                                                    Type = GroupType.DigitalOutput
                                                },
                                                GetReportItems);

            // The group's check level is the worst level among the available subparts of the
            // selected feeder. It is recomputed in HasChanges_PropertyChanged.
            _cfgGroup.CheckLevel = CheckResult.GetWorst(_digitalOutputSubpartsDictionary[SelectedFeeder].Where(x => x.FunctionAvailable).Select(x => x.CheckLevel));

            result.Add(_cfgGroup);

            return result;
        }

        /// <summary>
        /// Joins the "lblAlarmLimits" resource text and the output number with a space, e.g. the
        /// text followed by " 2" for output 2. If the resource entry is null, the ?. makes the text
        /// part empty and the result is just " 2".
        /// </summary>
        public string Name
        {
            get
            {
                return ( i18nManager.GetResourceDictionary("DixonProfileModule")["lblAlarmLimits"])?.ToString() + " " + _digitalOutNumber.ToString();
            }
        }


        /// <summary>
        /// Subscribed to every subpart of every feeder, but both results are computed from the
        /// selected feeder's subparts only. HasChanges is raised whenever a subpart reports
        /// HasChanges, even if the combined value stays the same.
        /// </summary>
        protected void HasChanges_PropertyChanged(object sender, global::System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasChanges")
            {
                // Only available subparts count as changes, so edits in hidden subparts do not
                // mark the output as changed.
                _hasChangesOutputParts = _digitalOutputSubpartsDictionary[SelectedFeeder].Any(x => (x.FunctionAvailable && x.HasChanges));
                RaisePropertyChanged("HasChanges");
                // hier gibt es keine HasChanges-Liste
            }

            // The group exists only after ConfigGroups has been read, so earlier events skip the
            // check level update.
            if (_cfgGroup != null)
            {
                _cfgGroup.CheckLevel = CheckResult.GetWorst(_digitalOutputSubpartsDictionary[SelectedFeeder].Where(x => x.FunctionAvailable).Select(x => x.CheckLevel));
            }

            // The summary texts come from the subparts, so they are refreshed on any subpart
            // change.
            RaisePropertyChanged("Danger");
            RaisePropertyChanged("Alarm");
            RaisePropertyChanged("Unit");
        }

        /// <summary>
        /// The detector reports through SetHasChanges into the protected HasChanges setter.
        /// SetOriginals records the current SelectedFeeder as the baseline that later values are
        /// compared against.
        /// </summary>
        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<DigitalOutputViewModel>(this)
            {
                SetHasChanges = x => HasChanges = x
            };
            _changeDetector.Add(x => x.SelectedFeeder);

            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Combines the detector's flag with the subparts' flag. Either one alone makes the output
        /// count as changed.
        /// </summary>
        public bool HasChanges
        {
            get
            {
                return _hasChanges || _hasChangesOutputParts;
            }

            protected set
            {
                // Raises only when the detector's own flag flips. Changes of the subpart flag are
                // raised from HasChanges_PropertyChanged.
                if (_hasChanges != value)
                {
                    _hasChanges = value;
                    RaisePropertyChanged("HasChanges");
                }
            }
        }

        /// <summary>
        /// First writes the selected feeder and allocates the OR pair, then writes the channel-OK
        /// parts and fills the OR inputs from the subparts. It finishes with the red LED and the
        /// status metadata.
        /// </summary>
        public void WriteToContainer(AtgContainer container)
        {
            BasisInfo basisInfo = container.GetBlock<BasisInfo>(ba_basisInfo);
            // Example: with three feeders and the second selected, "DOut1.SelectedFeeder" gets 1.
            // IndexOf gives -1 when the selected feeder is not in the array. ReadFromContainer
            // uses the value as an index, so the array order must be the same on both sides.
            basisInfo.SetValue("DOut" + _digitalOutNumber + ".SelectedFeeder", this._availableFeeder.ToList().IndexOf(_selectedFeeder));

            // Exactly two OR blocks are allocated under this output's tag. Index 0 collects alerts
            // and index 1 collects dangers. ReadFromContainer relies on the same order when it
            // looks them up by tag.
            LogicBlock[] blocks = ProfileHelper.AllocBlocks<LogicBlock>(container, BlockAddress.COMPONENT_LOGIC, 2, x => x.Tag = tag);
            LogicBlock logicOrAlert = blocks[0];
            LogicBlock logicOrDanger = blocks[1];

            Display ledsRed = container.GetBlock<Display>(ba_ledRed);

            // The channel-OK output and green LED depend only on _channelOkFeeder, not on the
            // subparts.
            WriteCOKToContainer(container);

            // ReadFromContainer rejects any other type unless checks are inactive.
            logicOrAlert.Type = (UInt16) LogicBlockTypes.OR_LOGIC;
            logicOrDanger.Type = (UInt16) LogicBlockTypes.OR_LOGIC;

            UInt16 noOfUsedInputs = 0;
            // The OR input index grows only for subparts that are both available and enabled. Read
            // must count in the same way, or its per-input checks and its Nofusedinputs check will
            // throw ProfileConstandException.
            foreach (var subpart in _digitalOutputSubpartsDictionary[_selectedFeeder])
            {
                if (subpart.FunctionAvailable)
                {
                    // Even disabled subparts are passed on, so their own settings are still
                    // written to the container. Only enabled ones get an OR input.
                    WriteAlertLogicOrBlocks(container, subpart, noOfUsedInputs, logicOrAlert, logicOrDanger);

                    if (subpart.FunctionEnabled)
                    {
                        // Example: the first subpart is enabled, the second is available but
                        // disabled, and the third is enabled. The first uses input 0, the second
                        // writes only its own settings, the third uses input 1, and Nofusedinputs
                        // ends as 2.
                        noOfUsedInputs++;
                    }
                }
            }

            // Both OR blocks get the same input count because each enabled subpart fills one alert
            // slot and one danger slot at the same index.
            logicOrAlert.Nofusedinputs = noOfUsedInputs;
            logicOrDanger.Nofusedinputs = noOfUsedInputs;

            // LED 
            ledsRed.Defaultledpattern = ledstateConst._LED_CHAN_OFF; // immer off Bei Tausch im Editor gibt es einen kurzen Blick auf darunter-liegende Zustände
            // Slot 1 shows the alert OR output with a slow blink, and slot 2 shows the danger OR
            // output with the steady on pattern. Slot 0 is not set here.
            ledsRed.Ledout[1].Datasource = logicOrAlert.Address.GetValueAddr((short)BlockLogicOrOffsets.OUTPUT_VALUE);
            ledsRed.Ledout[1].Ledpattern = ledstateConst.LED_CHAN_BLINK_SLOW;
            ledsRed.Ledout[2].Datasource = logicOrDanger.Address.GetValueAddr((short)BlockLogicOrOffsets.OUTPUT_VALUE);
            ledsRed.Ledout[2].Ledpattern = ledstateConst.LED_CHAN_ON;
            // LED Ende

            BlockDataSource alertBDS =
                global::DixonProfileModule.Common.LogicBlockDataSourceHelper.CreateLogicInput1BDS(logicOrAlert.Address.Index);

            BlockDataSource dangerBDS =
                global::DixonProfileModule.Common.LogicBlockDataSourceHelper.CreateLogicInput1BDS(logicOrDanger.Address.Index);

            WriteStatusMetaDataToContainer(container, alertBDS, dangerBDS);
        }

        /// <summary>
        /// Only the caller advances noOfUsedInputs, and this method writes into that slot of both
        /// OR blocks. Unavailable subparts write nothing, and disabled ones write only their own
        /// settings.
        /// </summary>
        protected void WriteAlertLogicOrBlocks(AtgContainer container, DigitalOutputSubparts.AbstractDigitalOutputSubpartViewModel subpart, UInt16 noOfUsedInputs, LogicBlock logicOrAlert, LogicBlock logicOrDanger)
        {
            if (!subpart.FunctionAvailable)
            {
                return;
            }

            // pro Subpart einmal schreiben (kostet nichts)
            subpart.WriteToContainer(container);

            if (subpart.FunctionEnabled == false)
            {
                return;
            }

            // Adds log events on the channel-not-OK source for this subpart's suppression active
            // and inactive event ids.
            if (subpart.LimitSuppressionEnabled)
            {
                LogChannelType logChannelType2 = ((subpart.UsedMeasureChannel == ChannelEnum.ChannelComb) ? LogChannelType.ChannelCombined : logChannelType);
                BlockAddress aCH_NOK_OR = DixonO.AddLogEvt(container, _channelOkFeeder.ChannelNotOkSource);
                DixonO.AddLogEvt(container, aCH_NOK_OR, 3, logChannelType2, subpart.EventIdLimitSupressionActive, 1);
                DixonO.AddLogEvt(container, aCH_NOK_OR, 2, logChannelType2, subpart.EventIdLimitSupressionInactive, 2);
            }

            // When the bypass affects channel-OK, subpart sources feed the OR blocks directly.
            // Otherwise each source is first ANDed with the external blocking input. The read side
            // checks whichever of these two shapes is currently selected.
            if (sensorInput.BypassAffectsCokViewModel.BypassAffectsCok)
            {
                // Both OR blocks take the subpart's sources at the same slot.
                logicOrAlert.Input[noOfUsedInputs] = subpart.AlertSource;
                logicOrDanger.Input[noOfUsedInputs] = subpart.DangerSource;
            }
            else
            {
                // Each enabled subpart adds one new pair of AND blocks under tagBypassAffects. The
                // order must stay alert first, then danger, to match the index lookup in
                // ReadAlertLogicOrBlocks.
                LogicBlock[] blocks = ProfileHelper.AllocBlocks<LogicBlock>(container, BlockAddress.COMPONENT_LOGIC, 2, x => x.Tag = tagBypassAffects);
                LogicBlock logicAndAlert_Alert_And_Ch_NOK = blocks[0];
                LogicBlock logicAndAlert_Danger_And_Ch_NOK = blocks[1];

                // Both AND blocks of the pair take the same blocking address as their second
                // input.
                BlockAddress ba_ExternalBlockingFctDiIn = GetExternalBlockingAddress();

                logicAndAlert_Alert_And_Ch_NOK.Input[0] = subpart.AlertSource;
                logicAndAlert_Alert_And_Ch_NOK.Input[1] = ba_ExternalBlockingFctDiIn;
                logicAndAlert_Alert_And_Ch_NOK.Type = (UInt16)LogicBlockTypes.AND_LOGIC;
                logicAndAlert_Alert_And_Ch_NOK.Nofusedinputs = 2;

                logicAndAlert_Danger_And_Ch_NOK.Input[0] = subpart.DangerSource;
                logicAndAlert_Danger_And_Ch_NOK.Input[1] = ba_ExternalBlockingFctDiIn;
                logicAndAlert_Danger_And_Ch_NOK.Type = (UInt16)LogicBlockTypes.AND_LOGIC;
                logicAndAlert_Danger_And_Ch_NOK.Nofusedinputs = 2;

                // Each OR slot points at the output value of the matching AND block.
                // ReadAlertLogicOrBlocks compares with the same expression.
                logicOrDanger.Input[noOfUsedInputs] = logicAndAlert_Danger_And_Ch_NOK.Address.GetValueAddr((short)BlockLogicOrOffsets.OUTPUT_VALUE);
                logicOrAlert.Input[noOfUsedInputs] = logicAndAlert_Alert_And_Ch_NOK.Address.GetValueAddr((short)BlockLogicOrOffsets.OUTPUT_VALUE);
            }
        }

        /// <summary>
        /// Mirrors WriteAlertLogicOrBlocks for one subpart at the given OR slot. Unavailable
        /// subparts are reset to default limits instead of being read, and disabled ones only read
        /// their own settings.
        /// </summary>
        protected void ReadAlertLogicOrBlocks(AtgContainer container, DigitalOutputSubparts.AbstractDigitalOutputSubpartViewModel subpart, UInt16 noOfUsedInputs, LogicBlock logicOrAlert, LogicBlock logicOrDanger)
        {
            // pro Subpart einmal lesen
            if (!subpart.FunctionAvailable)
            {
                subpart.SetDefaultLimits();
                return;
            }

            // The subpart reads its own settings first, so the FunctionEnabled test below sees the
            // state after that read.
            subpart.ReadFromContainer(container);

            // When checks are inactive, the subpart has already read its own values. The structure
            // checks below are skipped.
            if (subpart.FunctionEnabled == false || ProfileHelper.checkInactive())
            {
                return;
            }

            // The shape checked follows sensorInput's current BypassAffectsCok value. That value
            // must already hold the setting of the container being read, or the checks compare
            // against the other shape.
            if (sensorInput.BypassAffectsCokViewModel.BypassAffectsCok)
            {
                if (!ProfileHelper.checkInactive())
                {
                    // Direct shape: the OR slot must hold exactly the subpart's alert and danger
                    // sources.
                    if (logicOrAlert.Input[noOfUsedInputs] != subpart.AlertSource)
                    {
                        throw new ProfileConstandException(String.Format("LogicOrAlert.Input[{0}]", noOfUsedInputs));
                    }

                    if (logicOrDanger.Input[noOfUsedInputs] != subpart.DangerSource)
                    {
                        throw new ProfileConstandException(String.Format("LogicOrDanger.Input[{0}]", noOfUsedInputs));
                    }
                }
            }
            else
            {
                // Durch Input[Index] und logicOrAlert.nofUsedInputs wird og. Block ermittelt (logicOrAlert.AllocBlocks wipelt sonst bei V4.50.2)
                LogicBlock[] blocks = ProfileHelper.GetAllocBlocks<LogicBlock>(container, BlockAddress.COMPONENT_LOGIC, x => x.Tag == tagBypassAffects);
                // The AND blocks with tag tagBypassAffects are found by position:
                // WriteAlertLogicOrBlocks allocates them in pairs, alert then danger, once for
                // each enabled subpart. The pair for OR input n is therefore at indices 2n and
                // 2n+1. Example: for the third enabled subpart (noOfUsedInputs 2), blocks 4 and 5
                // are used. Changing the allocation order or the count breaks this lookup.
                LogicBlock logicAndAlert_Alert_And_Ch_NOK = blocks[2 * noOfUsedInputs];
                LogicBlock logicAndAlert_Danger_And_Ch_NOK = blocks[2 * noOfUsedInputs + 1];

                // The blocking address is recomputed here, so feederDI and the output number must
                // match those used when the container was written.
                BlockAddress ba_ExternalBlockingFctDiIn = GetExternalBlockingAddress();

                if (!ProfileHelper.checkInactive())
                {
                    // Six checks for the pair. Each OR slot must point at its AND block's output,
                    // and each AND block must take the subpart source first and the blocking
                    // address second; every mismatch throws with the field's name.
                    if (logicOrAlert.Input[noOfUsedInputs] != logicAndAlert_Alert_And_Ch_NOK.Address.GetValueAddr((short)BlockLogicOrOffsets.OUTPUT_VALUE))
                    {
                        throw new ProfileConstandException(String.Format("logicOrAlert.Input[{0}]", noOfUsedInputs));
                    }

                    if (subpart.AlertSource != logicAndAlert_Alert_And_Ch_NOK.Input[0])
                    {
                        throw new ProfileConstandException("logicAndAlert_Alert_And_Ch_NOK.Input[0]");
                    }

                    if (ba_ExternalBlockingFctDiIn != logicAndAlert_Alert_And_Ch_NOK.Input[1])
                    {
                        throw new ProfileConstandException("logicAndAlert_Alert_And_Ch_NOK.Input[1]");
                    }

                    if (logicOrDanger.Input[noOfUsedInputs] != logicAndAlert_Danger_And_Ch_NOK.Address.GetValueAddr((short)BlockLogicOrOffsets.OUTPUT_VALUE))
                    {
                        throw new ProfileConstandException(String.Format("logicOrDanger.Input[{0}]", noOfUsedInputs));
                    }

                    if (subpart.DangerSource != logicAndAlert_Danger_And_Ch_NOK.Input[0])
                    {
                        throw new ProfileConstandException("logicAndDanger_Alert_And_Ch_NOK.Input[0]");
                    }

                    if (ba_ExternalBlockingFctDiIn != logicAndAlert_Danger_And_Ch_NOK.Input[1])
                    {
                        throw new ProfileConstandException("logicAndDanger_Alert_And_Ch_NOK.Input[1]");
                    }
                }
            }
        }

        /// <summary>
        /// Reads and validates this output, virtual so a derived class can extend it. The order
        /// matches WriteToContainer: feeder, channel-OK parts, OR types, subparts, input counts,
        /// then the change baseline.
        /// </summary>
        public virtual void ReadFromContainer(AtgContainer container)
        {
            BasisInfo basisInfo = container.GetBlock<BasisInfo>(ba_basisInfo);
            // Finds the OR pair by tag, with the alert block at index 0 and the danger block at
            // index 1, as allocated on write.
            LogicBlock[] blocks = ProfileHelper.GetAllocBlocks<LogicBlock>(container, BlockAddress.COMPONENT_LOGIC, x => x.Tag == tag);
            LogicBlock logicOrAlert = blocks[0];
            LogicBlock logicOrDanger = blocks[1];

            // The stored index selects the feeder. An index outside the range of _availableFeeder
            // throws here, before any other check runs.
            SelectedFeeder = _availableFeeder.ToList()[basisInfo.GetValue<int>("DOut" + _digitalOutNumber + ".SelectedFeeder")];

            // The channel-OK output is read before the logic check, in the same order as in
            // WriteToContainer.
            ReadCOKFromContainer(container);

            // Both blocks must be OR blocks, as WriteToContainer sets them.
            if ((!ProfileHelper.checkInactive()) && (logicOrAlert.Type != (UInt16) LogicBlockTypes.OR_LOGIC))
            {
                throw new ProfileConstandException("LogicOrAlert.Type");
            }

            if ((!ProfileHelper.checkInactive()) && (logicOrDanger.Type != (UInt16) LogicBlockTypes.OR_LOGIC))
            {
                throw new ProfileConstandException("LogicOrDanger.Type");
            }

            UInt16 noOfUsedInputs = 0;
            foreach (var subpart in _digitalOutputSubpartsDictionary[_selectedFeeder])
            {
                // Every subpart is read, including unavailable ones, which get their defaults
                // there. Only available and enabled subparts advance the input index, as on write.
                ReadAlertLogicOrBlocks(container, subpart, noOfUsedInputs, logicOrAlert, logicOrDanger);

                // FunctionEnabled is read after the subpart has read its own settings in
                // ReadAlertLogicOrBlocks, so the count follows the loaded state.
                if ((subpart.FunctionAvailable) && (subpart.FunctionEnabled))
                {
                    noOfUsedInputs++;
                }
            }

            // Example: if the container's OR blocks report 3 inputs but only two subparts count as
            // enabled after loading, this throws "LogicOrAlert.Nofusedinputs".
            if ((!ProfileHelper.checkInactive()) && (logicOrAlert.Nofusedinputs != noOfUsedInputs))
            {
                throw new ProfileConstandException("LogicOrAlert.Nofusedinputs");
            }

            if ((!ProfileHelper.checkInactive()) && (logicOrDanger.Nofusedinputs != noOfUsedInputs))
            {
                throw new ProfileConstandException("LogicOrDanger.Nofusedinputs");
            }

            // The current state becomes the baseline, so a freshly loaded configuration reports no
            // changes.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Writes the channel-OK digital output, its log events and the green LED. A null container
        /// writes nothing.
        /// </summary>
        private void WriteCOKToContainer(AtgContainer container)
        {
            if (container == null)
            {
                return;
            }

            #region COK + HW-LED
            DigitalOut cok = container.GetBlock<DigitalOut>(ba_digitalOutCOK);
            // The bypass is off and the data source is ChannelOkSource. ReadCOKFromContainer
            // checks these values together with the circuit mode.
            cok.Enablebypass = false;
            cok.Datasource = _channelOkFeeder.ChannelOkSource;
            // The channel-OK output is always in CC mode. Read rejects any other mode.
            cok.Circuitmode = CircuitMode.CLOSED; // TC macht keinen Sinn
            // Logeinträge:

            BlockAddress aCH_OKInterrupt = DixonO.AddLogEvt(container, cok.Datasource);
            // These two events on the source created just above log entering and leaving channel
            // OK. The second source below logs the output switching on and off, with event ids
            // derived from the output block's index.
            DixonO.AddLogEvt(container, aCH_OKInterrupt, 2, logChannelType, LogEventDefs.UM_ENTERED_CHANNEL_OK.Id, 1);   // Unbedingt loggen
            DixonO.AddLogEvt(container, aCH_OKInterrupt, 3, logChannelType, LogEventDefs.UM_LEFT_CHANNEL_OK.Id, 2);     // Unbedingt loggen

            BlockAddress DO_Interrupt = DixonO.AddLogEvt(container, cok.Datasource);
            DixonO.AddLogEvt(container, DO_Interrupt, 3, logChannelType, DixonO.GetEventIdDoOn(cok.Index), 1);
            DixonO.AddLogEvt(container, DO_Interrupt, 3, logChannelType, DixonO.GetEventIdDoOff(cok.Index), 2);

            // LED 
            Display ledsGreen = container.GetBlock<Display>(ba_ledGreen);
            // The green LED has the on pattern by default, and the slots below add patterns for
            // the states of _channelOkFeeder.
            ledsGreen.Defaultledpattern = ledstateConst.LED_CHAN_ON;

            // globale wichtiger als lokale Anzeige!
            if (_channelOkFeeder.GlobalCardWarning != null)
            {
                ledsGreen.Ledout[0].Datasource = _channelOkFeeder.GlobalCardWarning;
                ledsGreen.Ledout[0].Ledpattern = ledstateConst.LED_CHAN_BLINK_FAST;
            }

            // Slot 1 uses the off pattern for the channel-not-OK source, and slot 2 uses the slow
            // blink for the delayed not-OK source.
            ledsGreen.Ledout[1].Datasource = _channelOkFeeder.ChannelNotOkSource;
            ledsGreen.Ledout[1].Ledpattern = ledstateConst.LED_CHAN_OFF;
            ledsGreen.Ledout[2].Datasource = _channelOkFeeder.ChannelDelayedNotOkSource;
            ledsGreen.Ledout[2].Ledpattern = ledstateConst._LED_CHAN_BLINK_SLOW;
            #endregion
        }

        /// <summary>
        /// Validates what WriteCOKToContainer wrote, in the same order of fields. Each mismatch
        /// throws ProfileConstandException naming the field, and a null container checks nothing.
        /// </summary>
        protected void ReadCOKFromContainer(AtgContainer container)
        {
            if (container == null)
            {
                return;
            }

            DigitalOut cok = container.GetBlock<DigitalOut>(ba_digitalOutCOK);
            Display ledsGreen = container.GetBlock<Display>(ba_ledGreen);

            // When checks are inactive, the blocks are fetched but nothing is validated.
            if (ProfileHelper.checkInactive())
            {
                return;
            }

            if (cok.Enablebypass == true)
            {
                throw new ProfileConstandException("DigitalOut.Cok.Enablebypass");
            }

            if (cok.Circuitmode != CircuitMode.CLOSED)
            {
                throw new ProfileConstandException("DigitalOut.Cok.Circuitmode");
            }

            if (cok.Datasource != _channelOkFeeder.ChannelOkSource)
            {
                throw new ProfileConstandException("DigitalOut.Cok.Datasource");
            }
            if (ledsGreen.Defaultledpattern != ledstateConst.LED_CHAN_ON)
            {
                throw new ProfileConstandException("Display.LedGreen.Defaultledpattern");
            }
            if (ProfileHelper.checkInactive())
            {
                return;
            }
            // globale wichtiger als lokale Anzeige! Gappyonly, Kanal-NOK liefer NC.
            if (_channelOkFeeder.GlobalCardWarning != null)
            {
                // Slot 0 is checked only when a global card warning exists, since the write sets
                // it only then.
                if (ledsGreen.Ledout[0].Datasource != _channelOkFeeder.GlobalCardWarning)
                {
                    throw new ProfileConstandException("Display.LedGreen.Ledout[ProfileHelper.LED_PRIORITY_LOW].Datasource");
                }

                if (ledsGreen.Ledout[0].Ledpattern != ledstateConst.LED_CHAN_BLINK_FAST)
                {
                    throw new ProfileConstandException("Display.LedGreen.Ledout[ProfileHelper.LED_PRIORITY_LOW]Ledpattern");
                }
            }
            if (ledsGreen.Ledout[1].Datasource != _channelOkFeeder.ChannelNotOkSource)
            {
                throw new ProfileConstandException("Display.LedGreen.Ledout[ProfileHelper.LED_PRIORITY_MID].Datasource");
            }

            if (ledsGreen.Ledout[1].Ledpattern != ledstateConst.LED_CHAN_OFF)
            {
                throw new ProfileConstandException("Display.LedGreen.Ledout[ProfileHelper.LED_PRIORITY_MID]Ledpattern");
            }

            if (ledsGreen.Ledout[2].Datasource != _channelOkFeeder.ChannelDelayedNotOkSource)
            {
                throw new ProfileConstandException("Display.LedGreen.Ledout[ProfileHelper.LED_PRIORITY_HIGH].Datasource");
            }

            if (ledsGreen.Ledout[2].Ledpattern != ledstateConst._LED_CHAN_BLINK_SLOW)
            {
                throw new ProfileConstandException("Display.LedGreen.Ledout[ProfileHelper.LED_PRIORITY_HIGH].Ledpattern");
            }
        }

        /// <summary>
        /// Fills the alarm-state field of this output's card in the status metadata with four
        /// states. The document is fetched from the container, changed and handed back through
        /// SetStatusMetaData.
        /// </summary>
        private void WriteStatusMetaDataToContainer(AtgContainer configContainer, BlockDataSource AlertBDS, BlockDataSource DangerBDS)
        {
            BsonDocument uidoc = ProfileHelper.GetStatusMetaData(configContainer);

            // Any output number other than 2 uses the card name C1.
            String cardName = "C1";
            switch (_digitalOutNumber)
            {
                case 1:
                    cardName = "C1";
                    break;
                case 2:
                    cardName = "C2";
                    break;
            }

            //Status Overview
            uidoc.SetElement(GenericUIModule.WidgetDescription.UIMetaDataPaths.CARD_INFO_FIELD_NAME(cardName, "AlarmState") + ".TT", "lblAlarmState");

            // Each state gets a color key under ".C", a data source under ".DS" and a text key
            // under ".TT". The states are numbered 1 to 4 in the order danger, warning, channel
            // not OK, OK.
            uidoc.SetElement(GenericUIModule.WidgetDescription.UIMetaDataPaths.CARD_INFO_FIELD_STATE_COLOR(1, cardName, "AlarmState") + ".C", "Danger");
            uidoc.SetElement(GenericUIModule.WidgetDescription.UIMetaDataPaths.CARD_INFO_FIELD_STATE_DSRC(1, cardName, "AlarmState") + ".DS", DangerBDS);
            uidoc.SetElement(GenericUIModule.WidgetDescription.UIMetaDataPaths.CARD_INFO_FIELD_STATE_TEXT(1, cardName, "AlarmState") + ".TT", "lblDanger");

            uidoc.SetElement(GenericUIModule.WidgetDescription.UIMetaDataPaths.CARD_INFO_FIELD_STATE_COLOR(2, cardName, "AlarmState") + ".C", "Warning");
            uidoc.SetElement(GenericUIModule.WidgetDescription.UIMetaDataPaths.CARD_INFO_FIELD_STATE_DSRC(2, cardName, "AlarmState") + ".DS", AlertBDS);
            uidoc.SetElement(GenericUIModule.WidgetDescription.UIMetaDataPaths.CARD_INFO_FIELD_STATE_TEXT(2, cardName, "AlarmState") + ".TT", "lblAlert");

            uidoc.SetElement(GenericUIModule.WidgetDescription.UIMetaDataPaths.CARD_INFO_FIELD_STATE_COLOR(3, cardName, "AlarmState") + ".C", "ChNotOk");
            // State 3 follows the selected feeder's measurement, so a write after a feeder change
            // points it at the new feeder.
            uidoc.SetElement(GenericUIModule.WidgetDescription.UIMetaDataPaths.CARD_INFO_FIELD_STATE_DSRC(3, cardName, "AlarmState") + ".DS", _selectedFeeder.MeasurementNotOkBlockDataSource);
            uidoc.SetElement(GenericUIModule.WidgetDescription.UIMetaDataPaths.CARD_INFO_FIELD_STATE_TEXT(3, cardName, "AlarmState") + ".TT", "lblChNotOK");

            uidoc.SetElement(GenericUIModule.WidgetDescription.UIMetaDataPaths.CARD_INFO_FIELD_STATE_COLOR(4, cardName, "AlarmState") + ".C", "Ok");
            // The OK state has no block source. It is written with the constant true under ".C"
            // rather than ".DS".
            uidoc.SetElement(GenericUIModule.WidgetDescription.UIMetaDataPaths.CARD_INFO_FIELD_STATE_DSRC(4, cardName, "AlarmState") + ".C", true);
            uidoc.SetElement(GenericUIModule.WidgetDescription.UIMetaDataPaths.CARD_INFO_FIELD_STATE_TEXT(4, cardName, "AlarmState") + ".TT", "lblOk");

            ProfileHelper.SetStatusMetaData(configContainer, uidoc);
        }

        /// <summary>
        /// Follows SelectedFeeder, and the SelectedFeeder setter raises a change for this property.
        /// </summary>
        public IEnumerable<DigitalOutputSubparts.AbstractDigitalOutputSubpartViewModel> DigitalOutputSubparts
        {
            get
            {
                return _digitalOutputSubpartsDictionary[SelectedFeeder];
            }
        }

        /// <summary>
        /// Resets only the selected feeder's subparts, so subparts of other feeders keep their
        /// limits.
        /// </summary>
        public void SetDefaultLimits()
        {
            foreach (var subpart in this.DigitalOutputSubparts)
            {
                subpart.SetDefaultLimits();
            }
        }

        /**************************************************************************************
        * PROPERTIES 
        *************************************************************************************/
        public Wendy.IMeasurement[] AvailableFeeder
        {
            get
            {
                return _availableFeeder;
            }
        }

        public Boolean FeederSelectionAvailable
        {
            get
            {
                // Selection is offered only when there is more than one feeder to choose from.
                return _availableFeeder.Count() > 1;
            }
        }

        /// <summary>
        /// ReadFromContainer sets this from the stored index. Whatever sets it switches the
        /// subparts used by write, read and the summary properties.
        /// </summary>
        public Wendy.IMeasurement SelectedFeeder
        {
            get
            {
                return (_selectedFeeder);
            }

            set
            {
                // This setter raises no change when the value is equal, and it does not reset
                // originals. The change detector sees the new feeder through its tracked property.
                _selectedFeeder = value;
                RaisePropertyChanged("SelectedFeeder");
                RaisePropertyChanged("DigitalOutputSubparts");
                RaisePropertyChanged("HasChanges");
            }
        }

        /**************************************************************************************
        * Parameters
        *************************************************************************************/
        public virtual string Unit
        {
            // Empty unless the multi-threshold subpart exists and is enabled; then it is that
            // subpart's unit.
            get
            {
                string s = "";

                DigitalOutputSubparts.MultiThresholdDigitalOutputSubpartViewModel stViewModel = getMultiThresholdViewModel();

                if ((stViewModel != null) && (stViewModel.FunctionEnabled))
                {
                    s = stViewModel.Unit;
                }

                return s;
            }
        }

        public virtual bool MultiThresholdActive
        {
            get
            {

                // Used by the Active attributes on Danger and Alarm.
                DigitalOutputSubparts.MultiThresholdDigitalOutputSubpartViewModel stViewModel = getMultiThresholdViewModel();

                return ((stViewModel != null) && (stViewModel.FunctionEnabled));
            }
        }

        /// <summary>
        /// The Active and Unit attributes name MultiThresholdActive and Unit in strings, which a
        /// rename of those properties does not update.
        /// </summary>
        [Important(true)]
        [DisplayName("lblDangerAlarm")]
        [Description("ttDangerAlarm")]
        [Active("!MultiThresholdActive")]
        [Unit("!Unit", "false")]
        public virtual string Danger
        {
            get
            {
                // The "lblDisabled" text is returned when the multi-threshold subpart is missing
                // or disabled, or when the alarm mode matches no case. The as cast gives null when
                // the entry is not a string.
                String sDeaktiv = i18nManager.GetResourceDictionary("DixonProfileModule")["lblDisabled"] as String;

                DigitalOutputSubparts.MultiThresholdDigitalOutputSubpartViewModel stViewModel = getMultiThresholdViewModel();

                if ((stViewModel != null) && (stViewModel.FunctionEnabled))
                {
                    if (stViewModel.OperationModesUsed)
                    {
                        // When operating modes are used, this returns one converted threshold per
                        // visible mode, joined with commas, for example "2.5, 4". If no mode is
                        // visible, it falls back to the single limit.
                        if (stViewModel.InnerListOperatingModes.Count(x => x.Visible) > 0)
                        {
                            return stViewModel.InnerListOperatingModes.Where(x => x.Visible).Select
                                (x => string.Format("{0:0.###}", i18nManager.ConvertValue(Convert.ToSingle(x.DangerAlarmThreshold, CultureInfo.InvariantCulture), stViewModel.SelectedSource.UnitId)))
                                .Aggregate((o1, o2) => o1 + ", " + o2);
                        }
                    }

                    // If the thresholds are strings, Convert.ToSingle parses them with the
                    // invariant culture, so they must use "." as decimal separator. The results
                    // are then passed with the source's UnitId to i18nManager.ConvertValue.
                    float lowerLimit = (float)i18nManager.ConvertValue(Convert.ToSingle(stViewModel.NegDangerAlarmThreshold, CultureInfo.InvariantCulture), stViewModel.SelectedSource.UnitId);
                    float upperLimit = (float)i18nManager.ConvertValue(Convert.ToSingle(stViewModel.PosDangerAlarmThreshold, CultureInfo.InvariantCulture), stViewModel.SelectedSource.UnitId);

                    // The alarm mode of the source picks which limit is shown. Both shows "lower
                    // ... upper", for example "-3 ... 3". A mode not listed here shows the
                    // disabled text.
                    switch (stViewModel.SelectedSource.CurrentAlarmMode)
                    {
                        case Wendy.NumericScalarSource.AlarmingMode.Positive:
                            // Positive and Negative use default float formatting, while Dual
                            // rounds to at most three decimals. For example, 2.12345 shows as
                            // "2.12345" alone but as "2.123" inside a Dual range.
                            return (upperLimit.ToString());
                        case Wendy.NumericScalarSource.AlarmingMode.Negative:
                            return (lowerLimit.ToString());
                        case Wendy.NumericScalarSource.AlarmingMode.Dual:
                            return (lowerLimit.ToString("0.###") + " ... " + upperLimit.ToString("0.###"));
                    }
                }
                
                return sDeaktiv;
            }
        }

        [Important(true)]
        [DisplayName("lblAlertAlarm")]
        [Description("ttAlertAlarm")]
        [Active("!MultiThresholdActive")]
        [Unit("!Unit", "false")]
        public virtual string Alarm
        {
            // Same logic as Danger with the alert thresholds in place of the danger thresholds. A
            // change to one should be mirrored in the other.
            get
            {
                String sDeaktiv = i18nManager.GetResourceDictionary("DixonProfileModule")["lblDisabled"] as String;

                DigitalOutputSubparts.MultiThresholdDigitalOutputSubpartViewModel stViewModel = getMultiThresholdViewModel();

                if ((stViewModel != null) && (stViewModel.FunctionEnabled))
                {
                    if (stViewModel.OperationModesUsed)
                    {
                        if (stViewModel.InnerListOperatingModes.Count(x => x.Visible) > 0)
                        {
                            return stViewModel.InnerListOperatingModes.Where(x => x.Visible).Select
                                (x => string.Format("{0:0.###}", i18nManager.ConvertValue(Convert.ToSingle(x.AlertAlarmThreshold, CultureInfo.InvariantCulture), stViewModel.SelectedSource.UnitId)))
                                .Aggregate((o1, o2) => o1 + ", " + o2);
                        }
                    }

                    float lowerLimit = (float)i18nManager.ConvertValue(Convert.ToSingle(stViewModel.NegAlertAlarmThreshold, CultureInfo.InvariantCulture), stViewModel.SelectedSource.UnitId);
                    float upperLimit = (float)i18nManager.ConvertValue(Convert.ToSingle(stViewModel.PosAlertAlarmThreshold, CultureInfo.InvariantCulture), stViewModel.SelectedSource.UnitId);

                    switch (stViewModel.SelectedSource.CurrentAlarmMode)
                    {
                        case Wendy.NumericScalarSource.AlarmingMode.Positive:
                            return (upperLimit.ToString());
                        case Wendy.NumericScalarSource.AlarmingMode.Negative:
                            return (lowerLimit.ToString());
                        case Wendy.NumericScalarSource.AlarmingMode.Dual:
                            return (lowerLimit.ToString("0.###") + " ... " + upperLimit.ToString("0.###"));
                    }
                }

                return sDeaktiv;
            }
        }

        /**************************************************************************************
        * Listing
        *************************************************************************************/

        /// <summary>
        /// Gets the multi threshold view model.
        /// </summary>
        /// <returns>The multi threshold view model.</returns>
        public virtual DigitalOutputSubparts.MultiThresholdDigitalOutputSubpartViewModel getMultiThresholdViewModel()
        {
            // Returns the first multi-threshold subpart of the selected feeder. Any exception
            // while getting the list, for example when the dictionary has no entry for
            // SelectedFeeder, is logged as a warning and gives null, which Unit,
            // MultiThresholdActive, Danger and Alarm handle.
            try
            {

                foreach (var subpart in this.DigitalOutputSubparts)
                {
                    DigitalOutputSubparts.MultiThresholdDigitalOutputSubpartViewModel stSubpart = subpart as DigitalOutputSubparts.MultiThresholdDigitalOutputSubpartViewModel;

                    if (stSubpart != null)
                    {
                        return stSubpart;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Warn("Error while getMultiThresholdViewModel()", ex);
            }
            return null;
        }

        /// <summary>
        /// Same lookup for the peak-vue subpart. It returns null when the selected feeder has none
        /// or the lookup throws.
        /// </summary>
        public DigitalOutputSubparts.PeakVueLimitsDigitalOutputSubpartViewModel getPeakVueLimitsViewModel()
        {
            try
            {

                foreach (var subpart in this.DigitalOutputSubparts)
                {
                    DigitalOutputSubparts.PeakVueLimitsDigitalOutputSubpartViewModel stSubpart = subpart as DigitalOutputSubparts.PeakVueLimitsDigitalOutputSubpartViewModel;

                    if (stSubpart != null)
                    {
                        return stSubpart;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Warn("Error while getPeakVueLimitsViewModel()", ex);
            }
            return null;
        }

        /// <summary>
        /// Same lookup for the band limits subpart, with the same null result on failure.
        /// </summary>
        public DigitalOutputSubparts.BandLimitsDigitalOutputSubpartViewModel getBandLimitsViewModel()
        {
            try
            {

                foreach (var subpart in this.DigitalOutputSubparts)
                {
                    DigitalOutputSubparts.BandLimitsDigitalOutputSubpartViewModel stSubpart = subpart as DigitalOutputSubparts.BandLimitsDigitalOutputSubpartViewModel;

                    if (stSubpart != null)
                    {
                        return stSubpart;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Warn("Error while getBandLimitsViewModel()", ex);
            }
            return null;
        }

        /// <summary>
        /// Gets the EnergyInBand ViewModel.
        /// </summary>
        /// <returns>The load erergy in band view model.</returns>
        public virtual DigitalOutputSubparts.EnergyInBandLimitsDigitalOutputSubpartViewModel getEnergyInBandLimitsViewModel()
        {
            // The factory for this subpart is virtual, so the object found may be a type supplied
            // by a derived class.
            try
            {

                foreach (var subpart in this.DigitalOutputSubparts)
                {
                    DigitalOutputSubparts.EnergyInBandLimitsDigitalOutputSubpartViewModel stSubpart = subpart as DigitalOutputSubparts.EnergyInBandLimitsDigitalOutputSubpartViewModel;

                    if (stSubpart != null)
                    {
                        return stSubpart;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Warn("Error while getEnergyInBandLimitsViewModel()", ex);
            }
            return null;
        }

        /// <summary>
        /// Same lookup for the peak phase subpart.
        /// </summary>
        public DigitalOutputSubparts.PeakPhaseDigitalOutputSubpartViewModel getPeakPhaseViewModel()
        {
            try
            {

                foreach (var subpart in this.DigitalOutputSubparts)
                {
                    DigitalOutputSubparts.PeakPhaseDigitalOutputSubpartViewModel stSubpart = subpart as DigitalOutputSubparts.PeakPhaseDigitalOutputSubpartViewModel;

                    if (stSubpart != null)
                    {
                        return stSubpart;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Warn("Error while getPeakPhaseViewModel()", ex);
            }
            return null;
        }

        /// <summary>
        /// Finds the gap voltage subpart in the same way.
        /// </summary>
        public DigitalOutputSubparts.GapVoltageDigitalOutputSubpartViewModel getGapVoltageViewModel()
        {
            try
            {

                foreach (var subpart in this.DigitalOutputSubparts)
                {
                    DigitalOutputSubparts.GapVoltageDigitalOutputSubpartViewModel stSubpart = subpart as DigitalOutputSubparts.GapVoltageDigitalOutputSubpartViewModel;

                    if (stSubpart != null)
                    {
                        return stSubpart;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Warn("Error while getPeakPhaseViewModel()", ex);
            }
            return null;
        }

        /// <summary>
        /// Finds the not-first-order subpart in the same way.
        /// </summary>
        public DigitalOutputSubparts.NotFirstOrderDigitalOutputSubpartViewModel GetNotFirstOrderViewModel()
        {
            try
            {

                foreach (var subpart in this.DigitalOutputSubparts)
                {
                    DigitalOutputSubparts.NotFirstOrderDigitalOutputSubpartViewModel vm = subpart as DigitalOutputSubparts.NotFirstOrderDigitalOutputSubpartViewModel;

                    if (vm != null)
                    {
                        return vm;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Warn("Error while GetNotFirstOrderViewModel()", ex);
            }
            return null;
        }

        /// <summary>
        /// Finds the energy-in-band-by-orders subpart, which its virtual factory may have created
        /// as a derived type.
        /// </summary>
        public virtual DigitalOutputSubparts.EnergyInBandByOrdersLimitsDigitalOutputSubpartViewModel GetEnergyInBandByOrdersLimitsViewModel()
        {
            try
            {

                foreach (var subpart in this.DigitalOutputSubparts)
                {
                    DigitalOutputSubparts.EnergyInBandByOrdersLimitsDigitalOutputSubpartViewModel vm = subpart as DigitalOutputSubparts.EnergyInBandByOrdersLimitsDigitalOutputSubpartViewModel;

                    if (vm != null)
                    {
                        return vm;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Warn("Error while GetEnergyInBandByOrdersLimitsViewModel()", ex);
            }
            return null;
        }

        public virtual CommonDeviceInterfaces.Device.IConfigurableDevice EditorDeviceContext
        {
            get
            {
                return _editorDeviceContext;
            }
            set
            {
                // The value is stored before the loop, and the subparts receive it through the
                // virtual getter. An override of the getter therefore decides what they get.
                _editorDeviceContext = value;

                foreach (var kvp in _digitalOutputSubpartsDictionary)
                {
                    foreach (var subpart in kvp.Value)
                    {
                        // The device context is passed to the subparts of every feeder, not only
                        // to the selected one.
                        subpart.EditorDeviceContext = EditorDeviceContext;
                    }
                }

                // Raised on every set, even when the value is the same.
                RaisePropertyChanged("EditorDeviceContext");
            }
        }

        #region IProfilePart
        public AbstractConfigProfile Profile { get; set; }

        public ChannelEnum MeasureChannel { get; }

        /// <summary>
        /// Generates a List of ReportItems for the Hierarchic.xaml
        /// </summary>
        /// <param name="hierarchie">Hierarchie-Number</param>
        /// <returns></returns>
        protected virtual List<ReportItem> GetReportItems(int hierarchie)
        {
            // Builds the report in three parts: entries for this output's own properties, entries
            // for each available and enabled subpart of the selected feeder, and finally the
            // multi-threshold subpart's items.
            List<ReportItem> items = new List<ReportItem>();
            // The report order is offset by the output number, so output 1 and output 2 are listed
            // one after the other. Subpart entries use Order + 1.
            int Order = _cfgGroup.UiOrder + _digitalOutNumber;
            // Example: with UiOrder 10, output 2 uses Order 12 and its subpart entries use 13.
            items.AddRange(ReportItemCreator.GetReportItemList(this, this.Name, "(Output)|(Output_O)", ResKeyGroupName, Order));

            // und dann noch alle Unterpunkte ausgeben
            foreach (DigitalOutputSubparts.AbstractDigitalOutputSubpartViewModel item in DigitalOutputSubparts.Where(d => ((d.FunctionAvailable == true) && ((d.FunctionEnabled == true)))))
            {
                // Each subpart's entries are titled with the output name, a dash and the subpart's
                // display name, and keyed with ResKeyGroupName followed by the display name. The
                // maxOrder below is the highest PropsOrder collected so far, or 0 when nothing was
                // collected, and is handed to the multi-threshold subpart.
                items.AddRange(ReportItemCreator.GetReportItemList(item, string.Format("{0} - {1}", this.Name, item.DisplayName), item.Group, ResKeyGroupName + item.DisplayName, Order + 1));
            }

            // ReportPunkte der Multithreshloder anhängen (lifetime)
            int maxOrder = items.Count() == 0 ? 0 : items.OrderBy(r => r.PropsOrder).Last().PropsOrder;
            // getMultiThresholdViewModel returns null when the selected feeder has no
            // multi-threshold subpart.
            items.AddRange(getMultiThresholdViewModel().GetReportItems(hierarchie, ResKeyGroupName + "Multi", _cfgGroup, maxOrder));

            return items;
        }
        #endregion IProfilePart

        public string ResKeyGroupName
        {
            get
            {
                // Recomputed from the output number on every read. It also prefixes report keys,
                // e.g. "lblAlarmLimits2Multi" for the multi-threshold items of output 2.
                switch (_digitalOutNumber)
                {
                    case 1:
                        _resKeyGroupName = "lblAlarmLimits1";
                        break;
                    case 2:
                        _resKeyGroupName = "lblAlarmLimits2";
                        break;
                    default:
                        _resKeyGroupName = "lblAlarmLimits";
                        break;
                }
                return _resKeyGroupName;
            }
        }

        /// <summary>
        /// The getter returns the stored list itself, so InitSubpartViewModels changes it in place
        /// without a change notification. Only the setter raises one.
        /// </summary>
        public List<DigitalOutputMapping.DigitalOutputImpactingSubpart> DigitalOutputImpactingSources
        {
            get
            {
                return _digitalOutputImpactingSources;
            }
            set
            {
                // ToList always stores a copy, so the binding sees a new instance. A null value
                // throws here.
                _digitalOutputImpactingSources = value.ToList();         //forced we get a new list, so WPF will update;

                RaisePropertyChanged("DigitalOutputImpactingSources");
            }
        }


    }
}
