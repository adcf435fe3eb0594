/*
 * Configures one of two digital outputs of a dual-channel profile. For the feeder measurement the
 * user selects, it merges the alert and danger sources of that feeder's subparts into two OR logic
 * blocks and wires them to the alert output, the danger output and the red LED; it also sets up a
 * fixed COK output with its green LED. WriteToContainer fills these AtgContainer blocks, the
 * selected feeder index and the card status metadata. ReadFromContainer restores circuit mode and
 * feeder, then checks every fixed setting and logic input against what a write would produce,
 * throwing ProfileConstandException on the first mismatch. Each feeder owns its own subpart list,
 * and most members read the list of the current SelectedFeeder, so that property must hold one of
 * the constructor's feeders.
 */
namespace CommonProfileModule.ProfileZalmevan2.Dual.DistStat
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using DravaRia.AtgCommunication;
    using PelraVia.DefaultDataDescriptions;
    using PelraVia.GeneratedCode;
    using BsonParser;
    using global::CommonProfileModule.Profile;
    using global::CommonProfileModule.ProfileZalmevan2.DigitalOutputSubparts;
    using CommonAdministrativeInterface.Reporting;
    using CommonDAVFramework.Attributes;
    using CommonDAVFramework.Helper;
    using CommonDeviceInterface.Profile;
    using CommonServiceLocator;
    using CommonUIInterfaces.I18n;
    using GenericUIModule.WidgetDescription;
    using log4net;
    using Prism.Mvvm;
    using WendyBaseInterface.WendyProfile;
    using WendyProfilModule.Groups;
    using WendyProfileModule;
    using WendyProfileModule.Common;
    using WendyProfileModule.Interfaces;

    /// <summary>
    /// View model for a single digital output; the constructor's number (1 or 2) selects the block
    /// addresses, logic tag, resource key and card id used by all other members.
    /// </summary>
    [CommonDAVFramework.Attributes.I18N("CommonProfileModule")]
    public class DistStatDigitalOutputViewModel : BindableBase, IProfilePart, IBypassCokOutput, IBypassCok
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(DistStatDigitalOutputViewModel));

        /// <summary>
        /// Resolved from the service locator when the instance is created, so a locator must be
        /// configured before construction; used for labels, unit names and value conversion.
        /// </summary>
        private Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

        /// <summary>
        /// Positions of the alert and danger OR blocks in the array that AllocBlocks returns on
        /// write and GetAllocBlocks returns on read; both sides rely on the same order.
        /// </summary>
        private const int AlertOr = 0;

        private const int DangerOr = 1;

        private BlockAddress ba_basisInfo;

        /// <summary>
        /// Set to 65 for output 1 and 66 for output 2, and written on both allocated logic blocks
        /// so ReadFromContainer can pick out this output's blocks among all logic blocks of type
        /// 13. Stays zero for any other output number.
        /// </summary>
        private ushort tag;

        /// <summary>
        /// Fixed address of the system status block; WriteToContainer derives the alert and danger
        /// status data sources from it.
        /// </summary>
        private DravaRia.AtgCommunication.BlockAddress ba_SystemState = new DravaRia.AtgCommunication.BlockAddress((byte)(25), (byte)(1), (short)(0));

        private DravaRia.AtgCommunication.BlockAddress ba_digitalOutCOK;

        private DravaRia.AtgCommunication.BlockAddress ba_digitalOutAlert;

        private DravaRia.AtgCommunication.BlockAddress ba_digitalOutDanger;

        private DravaRia.AtgCommunication.BlockAddress ba_ledRed;

        private DravaRia.AtgCommunication.BlockAddress ba_ledGreen;

        private DravaRia.AtgCommunication.BlockAddress ba_externBlocking;

        /// <summary>
        /// Optional digital input view model; when present, its external blocking selection decides
        /// BypassAffectsCokAvailable.
        /// </summary>
        private AbstractDigitalInViewModel feederDi;

        private LEDStateConst ledstateConst = new LEDStateConst();

        private DravaRia.AtgCommunication.BlockAddress ba_globalCardWarning;

        /// <summary>
        /// Data sources for the COK output and the green LED, derived from the output number in the
        /// constructor.
        /// </summary>
        private DravaRia.AtgCommunication.BlockAddress ba_channelOkSource;
        private DravaRia.AtgCommunication.BlockAddress ba_channelNotOkSource;
        private DravaRia.AtgCommunication.BlockAddress ba_channelDelayedNotOkSource;

        /// <summary>
        /// One subpart list per feeder, built in the constructor and never replaced; lookups go
        /// through SelectedFeeder, so a feeder that is not a key makes the indexer throw.
        /// </summary>
        private Dictionary<IMeasurement, IEnumerable<DistStatDigitalOutputSubpartViewModel>> _digitalOutputSubpartsDictionary = new Dictionary<IMeasurement, IEnumerable<DistStatDigitalOutputSubpartViewModel>>();

        private IMeasurement[] _availableFeeder;

        private IMeasurement _selectedFeeder;

        private int _digitalOutNumber;

        private ChangeDetector<DistStatDigitalOutputViewModel> _changeDetector;

        private ObservableCollection<CircuitModeI18NWrapper> _availableCircuitMode = new ObservableCollection<CircuitModeI18NWrapper>();

        private ProfileConfigGroup _cfgGroup;

        private IEnumerable<ProfileConfigGroup> _configGroups;

        private bool _bypassAffectsCokAvailable;

        private CircuitModeI18NWrapper _selectedcircuitMode;

        private bool _hasChanges;

        private bool _hasChangesOutputParts;

        private AbstractConfigProfile _profile;

        /// <summary>
        /// Taken from the first feeder at construction and not updated when SelectedFeeder changes;
        /// keeps the enum default when there are no feeders.
        /// </summary>
        private ChannelEnum _measureChannel;

        private string _resKeyGroupName;

        public DistStatDigitalOutputViewModel() : this(1, null, null)
        {
        }

        /// <summary>
        /// Builds all addresses and subparts up front. InitChangeDetector runs last so the default
        /// circuit mode and the first feeder become the baseline that HasChanges compares against.
        /// </summary>
        public DistStatDigitalOutputViewModel(int digitalOutNumber, BlockAddress globalCardWarning, AbstractDigitalInViewModel _feederDi, params IMeasurement[] availableFeeder)
        {
            feederDi = _feederDi;
            _digitalOutNumber = digitalOutNumber;
            // The parameterless constructor passes no digital input and no feeders: nothing is
            // subscribed and the channel keeps its default.
            if (feederDi != null)
            {
                feederDi.OnExternalBlockingChanged += FeederDi_OnExternalBlockingChanged;
                // Called once directly so BypassAffectsCokAvailable reflects the input's current
                // selection before any event fires.
                FeederDi_OnExternalBlockingChanged();
            }
            ba_globalCardWarning = globalCardWarning;
            _availableFeeder = availableFeeder;
            // The first feeder is the default selection; with an empty feeder array it stays null,
            // and members that index the subpart dictionary by SelectedFeeder without a catch will
            // throw.
            _selectedFeeder = availableFeeder.FirstOrDefault();
            if (_selectedFeeder != null)
            {
                _measureChannel = availableFeeder.FirstOrDefault().MeasureChannel;
            }
            _digitalOutputSubpartsDictionary.Clear();

            // Example for output 1: indexes 1, 17 and 20 in the same block group; for output 2: 2,
            // 18 and 21.
            ba_channelOkSource = new DravaRia.AtgCommunication.BlockAddress((byte)(4), 1, (short)_digitalOutNumber);
            ba_channelNotOkSource = new DravaRia.AtgCommunication.BlockAddress((byte)(4), 1, (short)(_digitalOutNumber + 16));
            ba_channelDelayedNotOkSource = new DravaRia.AtgCommunication.BlockAddress((byte)(4), 1, (short)(_digitalOutNumber + 3 + 16));

            foreach (IMeasurement subItem in availableFeeder)
            {
                // Each feeder gets exactly one subpart, created enabled; the inner loop subscribes
                // it so HasChanges, the check level and the summary strings follow its edits.
                _digitalOutputSubpartsDictionary[subItem] = new List<DistStatDigitalOutputSubpartViewModel>() { new DistStatDigitalOutputSubpartViewModel(subItem, digitalOutNumber) { FunctionEnabled = true } };
                foreach (var subpart in _digitalOutputSubpartsDictionary[subItem])
                {
                    subpart.PropertyChanged += HasChanges_PropertyChanged;
                }
            }

            ba_basisInfo = new BlockAddress((byte)(10), 1, 0);

            BlockAddress ba_LedGreen;
            BlockAddress ba_LedRed;

            // Only outputs 1 and 2 are mapped; any other number leaves the tag at zero and the
            // COK, alert, danger, LED and bypass addresses null.
            switch (_digitalOutNumber)
            {
                case 1:
                    tag = 65;
                    ba_digitalOutCOK = new BlockAddress((byte)(8), 3, 0);
                    ba_digitalOutAlert = new BlockAddress((byte)(8), 2, 0);
                    ba_digitalOutDanger = new BlockAddress((byte)(8), 1, 0);
                    ba_LedGreen = new BlockAddress((byte)(9), 1, 0);
                    ba_LedRed = new BlockAddress((byte)(9), 3, 0);

                    ba_ledGreen = ba_LedGreen;
                    ba_ledRed = ba_LedRed;
                    ba_externBlocking = ProfileFunctions.Ba_ExternBlockingFctCh1;
                    break;
                case 2:
                    tag = 66;
                    ba_digitalOutCOK = new BlockAddress((byte)(8), 6, 0);
                    ba_digitalOutAlert = new BlockAddress((byte)(8), 5, 0);
                    ba_digitalOutDanger = new BlockAddress((byte)(8), 4, 0);
                    ba_LedGreen = new BlockAddress((byte)(9), 2, 0);
                    ba_LedRed = new BlockAddress((byte)(9), 4, 0);

                    ba_ledGreen = ba_LedGreen;
                    ba_ledRed = ba_LedRed;
                    ba_externBlocking = ProfileFunctions.Ba_ExternBlockingFctCh2;
                    break;
            }

            // CLOSED is added first and so becomes the default selection; ReadFromContainer later
            // looks an entry up by its EnumEntry.
            this.AvailableCircuitMode.Add(new CircuitModeI18NWrapper(CircuitMode.CLOSED, "CommonProfileModule"));
            this.AvailableCircuitMode.Add(new CircuitModeI18NWrapper(CircuitMode.OPEN, "CommonProfileModule"));
            this.SelectedCircuitMode = this.AvailableCircuitMode.FirstOrDefault();

            InitChangeDetector();
        }

        /// <summary>
        /// The optional parameters let the same method serve as event handler and as the direct
        /// call in the constructor. The result is true when the input reports external blocking
        /// selected for -1 or for this output's number.
        /// </summary>
        private void FeederDi_OnExternalBlockingChanged(object sender = null, EventArgs e = null)
        {
            BypassAffectsCokAvailable = feederDi.IsExternalBlockingSelected(-1) || feederDi.IsExternalBlockingSelected(_digitalOutNumber);
        }

        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            // Returns a single group whose summary matches every property through the pattern
            // ".*", whose view gets this instance as DataContext, and which receives
            // GetReportItems as its report callback. The initial check level is the worst level
            // among available subparts of the selected feeder; HasChanges_PropertyChanged keeps it
            // current afterwards through _cfgGroup.
            List<ProfileConfigGroup> list = new List<ProfileConfigGroup>();
            _cfgGroup = new I18nProfileConfigGroup("CommonProfileModule",
                ResKeyGroupName,
                (x) => new DigitalOutputConfigGroupView() { DataContext = x },
                this,
                new DavGroupSummary(this, ".*")
                {
                    Column = OverviewColumn.Output,
                    Channel = MeasureChannel,
                    Type = GroupType.DigitalOutput,
                },
                GetReportItems);
            list.Add(_cfgGroup);
            _cfgGroup.CheckLevel = CheckResult.GetWorst(_digitalOutputSubpartsDictionary[SelectedFeeder].Where(x => x.FunctionAvailable).Select(x => x.CheckLevel));

            return list;
        }

        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                // Built once on first access and cached; until then _cfgGroup is null and
                // check-level updates are skipped.
                if (_configGroups == null)
                {
                    _configGroups = this.CreateConfigGroups();
                }
                return _configGroups;
            }
        }

        public string Name
        {
            // Looks up the label and appends the output number, so output 2 shows the label
            // followed by " 2".
            get { return i18nManager.GetResourceDictionary("CommonProfileModule")["lblDigitalOutputs"] + " " + _digitalOutNumber.ToString(); }
        }

        public void WriteToContainer(DravaRia.AtgCommunication.AtgContainer container)
        {
            // Writes in this order: the selected feeder as its index in AvailableFeeder (e.g. 1
            // for the second of two feeders), the COK output and green LED, the two OR blocks with
            // their inputs, the alert and danger outputs, the red LED, and finally the status
            // metadata.
            BasisInfo basisInfo = container.GetBlock<BasisInfo>(ba_basisInfo);

            // Allocates two logic blocks of type 13 and stamps this output's tag on both, so
            // ReadFromContainer can retrieve them with the same tag filter.
            LogicBlock[] allocatedBlocks = ProfileHelper.AllocBlocks<LogicBlock>(container, 13, 2, (x) =>
            {
                x.Tag = tag;
            });

            LogicBlock logicOrAlert = allocatedBlocks[AlertOr];
            LogicBlock logicOrDanger = allocatedBlocks[DangerOr];

            var digitalOutAlert = container.GetBlock<DigitalOut>(ba_digitalOutAlert);
            var digitalOutDanger = container.GetBlock<DigitalOut>(ba_digitalOutDanger);
            var LedRed = container.GetBlock<Display>(ba_ledRed);

            // write  SelectedFeeder
            basisInfo.SetValue($"DOut{_digitalOutNumber.ToString()}.SelectedFeeder", AvailableFeeder.ToList().IndexOf(SelectedFeeder));

            WriteCOKToContainer(container);

            logicOrAlert.Type = 1;
            logicOrDanger.Type = 1;

            // Only available and enabled subparts become OR inputs, packed from slot 0 in subpart
            // order; available but disabled subparts still write their own blocks. With the single
            // enabled subpart the constructor creates, both blocks end with one input.
            ushort inputCounter = 0;
            foreach (var subPart in _digitalOutputSubpartsDictionary[SelectedFeeder])
            {
                if (subPart.FunctionAvailable)
                {
                    subPart.WriteToContainer(container);

                    if (subPart.FunctionEnabled)
                    {
                        logicOrAlert.Input[inputCounter] = subPart.AlertSource;
                        logicOrDanger.Input[inputCounter] = subPart.DangerSource;
                        inputCounter++;
                    }
                }
            }

            // This count must equal the one ReadFromContainer computes the same way, or reading
            // back throws.
            logicOrAlert.Nofusedinputs = inputCounter;
            logicOrDanger.Nofusedinputs = inputCounter;

            // Both outputs take the diagnostic value of their own OR block, share the selected
            // circuit mode, and have bypass enabled through this channel's external blocking
            // function.
            digitalOutAlert.Datasource = logicOrAlert.Address.GetValueAddr(ProfileHelper.DIAG);
            digitalOutAlert.Circuitmode = (CircuitMode)SelectedCircuitMode.EnumEntry;
            digitalOutAlert.Bypassfct = ba_externBlocking;
            digitalOutAlert.Enablebypass = true;

            digitalOutDanger.Datasource = logicOrDanger.Address.GetValueAddr(ProfileHelper.DIAG);
            digitalOutDanger.Circuitmode = (CircuitMode)SelectedCircuitMode.EnumEntry;
            digitalOutDanger.Bypassfct = ba_externBlocking;
            digitalOutDanger.Enablebypass = true;

            // Red LED: default pattern _LED_CHAN_OFF, the mid slot pairs the alert OR with a slow
            // blink, and the high slot pairs the danger OR with steady on.
            LedRed.Defaultledpattern = this.ledstateConst._LED_CHAN_OFF;

            LedRed.Ledout[ProfileHelper.LED_PRIORITY_MID].Datasource = logicOrAlert.Address.GetValueAddr(ProfileHelper.DIAG);
            LedRed.Ledout[ProfileHelper.LED_PRIORITY_MID].Ledpattern = this.ledstateConst.LED_CHAN_BLINK_SLOW;
            LedRed.Ledout[ProfileHelper.LED_PRIORITY_HIGH].Datasource = logicOrDanger.Address.GetValueAddr(ProfileHelper.DIAG);
            LedRed.Ledout[ProfileHelper.LED_PRIORITY_HIGH].Ledpattern = this.ledstateConst.LED_CHAN_ON;

            // Address.Index is treated as one-based here: a logic block at index 3 reads entry 2
            // of the status array.
            var statusAlertBDS = ba_SystemState.CreateBlockDataSource<SystemStatusExt, ushort>(s => s._LogicStatus[logicOrAlert.Address.Index - 1]);
            var statusDangerBDS = ba_SystemState.CreateBlockDataSource<SystemStatusExt, ushort>(s => s._LogicStatus[logicOrDanger.Address.Index - 1]);
            WriteStatusMetaDataToContainer(container, statusAlertBDS, statusDangerBDS);
        }

        public void ReadFromContainer(AtgContainer container)
        {
            // Mirrors WriteToContainer: it first restores the user-editable values, then checks
            // that every fixed setting equals what a write would have produced.
            BasisInfo basisInfo = container.GetBlock<BasisInfo>(ba_basisInfo);

            // Finds the logic blocks by this output's tag and indexes them with AlertOr and
            // DangerOr, as on write.
            var logicBlocks = ProfileHelper.GetAllocBlocks<LogicBlock>(container, 13, (x) => (x.Tag == tag));
            var logicOrAlert = logicBlocks[AlertOr];
            var logicOrDanger = logicBlocks[DangerOr];

            var digitalOutAlert = container.GetBlock<DigitalOut>(ba_digitalOutAlert);

            // Only the alert output's circuit mode is read back; if no available entry matches,
            // SelectedCircuitMode becomes null.
            this.SelectedCircuitMode = this.AvailableCircuitMode.FirstOrDefault(c => c.EnumEntry == digitalOutAlert.Circuitmode);
            // The stored index must lie within AvailableFeeder or the list indexer throws; the
            // feeder is set before the subpart loop so the loop walks the same list the write
            // used.
            this.SelectedFeeder = this.AvailableFeeder.ToList()[basisInfo.GetValue<int>($"DOut{_digitalOutNumber.ToString()}.SelectedFeeder")];

            ReadCOKFromContainer(container);

            if (logicOrAlert.Type != 1)
            {
                throw new ProfileConstandException("LogicOrAlert.Type");
            }

            if (logicOrDanger.Type != 1)
            {
                throw new ProfileConstandException("LogicOrDanger.Type");
            }

            // Replays the input packing from WriteToContainer and compares each packed slot with
            // the subpart's sources.
            ushort inputCounter = 0;
            foreach (var subPart in _digitalOutputSubpartsDictionary[SelectedFeeder])
            {
                if (subPart.FunctionAvailable)
                {
                    subPart.ReadFromContainer(container);

                    if (subPart.FunctionEnabled)
                    {
                        if (logicOrAlert.Input[inputCounter] != subPart.AlertSource)
                        {
                            throw new ProfileConstandException("LogicOrAlert.Input[0]");
                        }

                        if (logicOrDanger.Input[inputCounter] != subPart.DangerSource)
                        {
                            throw new ProfileConstandException("LogicOrDanger.Input[0]");
                        }

                        inputCounter++;
                    }
                }
            }

            if (logicOrAlert.Nofusedinputs != inputCounter)
            {
                throw new ProfileConstandException("LogicOrAlert.Nofusedinputs");
            }

            if (logicOrDanger.Nofusedinputs != inputCounter)
            {
                throw new ProfileConstandException("LogicOrDanger.Nofusedinputs");
            }

            // Makes the loaded circuit mode and feeder the new baseline. An exception above skips
            // this, while the values already assigned stay in place.
            _changeDetector.SetOriginals();

        }

        private void WriteCOKToContainer(AtgContainer container)
        {
            // A null container is ignored.
            if (container == null)
            {
                return;
            }

            var ledGreen = container.GetBlock<Display>(ba_ledGreen);
            var digitalOutCOKBlock = container.GetBlock<DigitalOut>(ba_digitalOutCOK);

            // The COK output never uses bypass and is always closed-circuit, independent of
            // SelectedCircuitMode.
            digitalOutCOKBlock.Enablebypass = false;

            digitalOutCOKBlock.Circuitmode = CircuitMode.CLOSED;

            digitalOutCOKBlock.Datasource = ba_channelOkSource;
            // Green LED: default pattern LED_CHAN_ON, the mid slot pairs the not-OK source with
            // LED_CHAN_OFF, and the high slot pairs the delayed not-OK source with
            // _LED_CHAN_BLINK_SLOW.
            ledGreen.Defaultledpattern = this.ledstateConst.LED_CHAN_ON;
            // Without a global warning address the low-priority slot is not written at all.
            if (ba_globalCardWarning != null)
            {
                ledGreen.Ledout[ProfileHelper.LED_PRIORITY_LOW].Datasource = ba_globalCardWarning;
                ledGreen.Ledout[ProfileHelper.LED_PRIORITY_LOW].Ledpattern = this.ledstateConst.LED_CHAN_BLINK_FAST;
            }
            ledGreen.Ledout[ProfileHelper.LED_PRIORITY_MID].Datasource = ba_channelNotOkSource;
            ledGreen.Ledout[ProfileHelper.LED_PRIORITY_MID].Ledpattern = this.ledstateConst.LED_CHAN_OFF;
            ledGreen.Ledout[ProfileHelper.LED_PRIORITY_HIGH].Datasource = ba_channelDelayedNotOkSource;
            ledGreen.Ledout[ProfileHelper.LED_PRIORITY_HIGH].Ledpattern = this.ledstateConst._LED_CHAN_BLINK_SLOW;
        }

        /// <summary>
        /// Checks the values WriteCOKToContainer sets, throwing ProfileConstandException named
        /// after the first field that differs.
        /// </summary>
        private void ReadCOKFromContainer(AtgContainer container)
        {
            if (container == null)
            {
                return;
            }

            var ledGreen = container.GetBlock<Display>(ba_ledGreen);
            var digitalOutCOKBlock = container.GetBlock<DigitalOut>(ba_digitalOutCOK);

            if (digitalOutCOKBlock.Enablebypass != false)
            {
                throw new ProfileConstandException("DigitalOut.Cok.Enablebypass");
            }

            if (digitalOutCOKBlock.Circuitmode != CircuitMode.CLOSED)
            {
                throw new ProfileConstandException("DigitalOut.Cok.Circuitmode");
            }

            if (digitalOutCOKBlock.Datasource != ba_channelOkSource)
            {
                throw new ProfileConstandException("DigitalOut.Cok.Datasource");
            }
            if (ledGreen.Defaultledpattern != this.ledstateConst.LED_CHAN_ON)
            {
                throw new ProfileConstandException("Display.LedGreen.Defaultledpattern");
            }

            // When ProfileHelper.checkInactive() returns true, the LED slot checks below are
            // skipped and only the COK output and the default pattern are verified.
            if (ProfileHelper.checkInactive())
            {
                return;
            }

            // The low slot is only compared when this instance has a global warning address,
            // matching the write side.
            if (ba_globalCardWarning != null)
            {
                if (ledGreen.Ledout[ProfileHelper.LED_PRIORITY_LOW].Datasource != ba_globalCardWarning)
                {
                    throw new ProfileConstandException("Display.LedGreen.Ledout[ProfileHelper.LED_PRIORITY_LOW].Datasource");
                }

                if (ledGreen.Ledout[ProfileHelper.LED_PRIORITY_LOW].Ledpattern != this.ledstateConst.LED_CHAN_BLINK_FAST)
                {
                    throw new ProfileConstandException("Display.LedGreen.Ledout[ProfileHelper.LED_PRIORITY_LOW]Ledpattern");
                }
            }

            if (ledGreen.Ledout[ProfileHelper.LED_PRIORITY_MID].Datasource != ba_channelNotOkSource)
            {
                throw new ProfileConstandException("Display.LedGreen.Ledout[ProfileHelper.LED_PRIORITY_MID].Datasource");
            }

            if (ledGreen.Ledout[ProfileHelper.LED_PRIORITY_MID].Ledpattern != ledstateConst.LED_CHAN_OFF)
            {
                throw new ProfileConstandException("Display.LedGreen.Ledout[ProfileHelper.LED_PRIORITY_MID]Ledpattern");
            }

            if (ledGreen.Ledout[ProfileHelper.LED_PRIORITY_HIGH].Datasource != ba_channelDelayedNotOkSource)
            {
                throw new ProfileConstandException("Display.LedGreen.Ledout[ProfileHelper.LED_PRIORITY_HIGH].Datasource");
            }

            if (ledGreen.Ledout[ProfileHelper.LED_PRIORITY_HIGH].Ledpattern != ledstateConst._LED_CHAN_BLINK_SLOW)
            {
                throw new ProfileConstandException("Display.LedGreen.Ledout[ProfileHelper.LED_PRIORITY_HIGH].Ledpattern");
            }
        }

        /// <summary>
        /// Publishes four numbered states for the card's AlarmState field: 1 Danger from the danger
        /// OR status, 2 Warning from the alert OR status, 3 ChNotOk from the selected feeder's
        /// not-OK source, and 4 Ok.
        /// </summary>
        private void WriteStatusMetaDataToContainer(DravaRia.AtgCommunication.AtgContainer configContainer, BlockDataSource AlertBDS, BlockDataSource DangerBDS)
        {
            var metaData = configContainer.GetStatusMetaData();
            // Output 1 uses card id C1 and output 2 C2; any other number falls back to C1.
            string cardId = "C1";
            switch (_digitalOutNumber)
            {
                case 1:
                    cardId = "C1";
                    break;
                case 2:
                    cardId = "C2";
                    break;
            }

            //AlarmState
            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME(cardId, "AlarmState") + ".TT", "lblAlarmState");

            //Alarmstufen
            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_STATE_COLOR(1, cardId, "AlarmState") + ".C", "Danger");
            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_STATE_DSRC(1, cardId, "AlarmState") + ".DS", DangerBDS);
            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_STATE_TEXT(1, cardId, "AlarmState") + ".TT", "lblDanger");

            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_STATE_COLOR(2, cardId, "AlarmState") + ".C", "Warning");
            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_STATE_DSRC(2, cardId, "AlarmState") + ".DS", AlertBDS);
            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_STATE_TEXT(2, cardId, "AlarmState") + ".TT", "lblAlert");

            //Normal Ch-Not Ok    
            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_STATE_COLOR(3, cardId, "AlarmState") + ".C", "ChNotOk");
            // Needs a selected feeder; a null SelectedFeeder throws here.
            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_STATE_DSRC(3, cardId, "AlarmState") + ".DS", SelectedFeeder.MeasurementNotOkBlockDataSource);
            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_STATE_TEXT(3, cardId, "AlarmState") + ".TT", "lblChNotOK");

            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_STATE_COLOR(4, cardId, "AlarmState") + ".C", "Ok");
            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_STATE_DSRC(4, cardId, "AlarmState") + ".C", true);
            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_STATE_TEXT(4, cardId, "AlarmState") + ".TT", "lblOk");

            configContainer.SetStatusMetaData(metaData);
        }

        /// <summary>
        /// The list for the current feeder; it changes whenever SelectedFeeder does, which is why
        /// that setter also raises this property.
        /// </summary>
        public IEnumerable<DistStatDigitalOutputSubpartViewModel> DigitalOutputSubparts
        {
            get
            {
                return _digitalOutputSubpartsDictionary[SelectedFeeder];
            }
        }

        public IMeasurement[] AvailableFeeder
        {
            get
            {
                return this._availableFeeder;
            }
        }

        public bool FeederSelectionAvailable
        {
            get
            {
                // True only with two or more feeders.
                return _availableFeeder.Count() > 1;
            }
        }

        public IMeasurement SelectedFeeder
        {
            get { return _selectedFeeder; }
            // Raises notifications even when the value is unchanged; it does not recompute the
            // subparts' share of HasChanges or the check level, which update on the next subpart
            // event.
            set
            {
                this._selectedFeeder = value;
                this.RaisePropertyChanged("SelectedFeeder");
                this.RaisePropertyChanged("DigitalOutputSubparts");
            }
        }

        public bool BypassAffectsCokAvailable
        {
            get
            {
                return _bypassAffectsCokAvailable;
            }
            set
            {
                _bypassAffectsCokAvailable = value;
                this.RaisePropertyChanged(nameof(BypassAffectsCokAvailable));
            }
        }

        /// <summary>
        /// Delegates to the selected feeder when it implements IBypassCok; otherwise it reads false
        /// and the setter drops the value without notification.
        /// </summary>
        public bool BypassAffectsCok
        {
            get
            {
                var bypassCok = this.SelectedFeeder as IBypassCok;
                return bypassCok != null && bypassCok.BypassAffectsCok;
            }
            set
            {
                var bypassCok = this.SelectedFeeder as IBypassCok;
                if (bypassCok != null)
                {
                    bypassCok.BypassAffectsCok = value;
                    this.RaisePropertyChanged(nameof(BypassAffectsCok));
                }
            }
        }

        [Important(true), DisplayName("lblDangerAlarm"), Order(20)]
        public string Danger
        {
            // Shows the disabled label unless the first subpart exists and is enabled. In that
            // case both danger thresholds are converted to float with invariant culture, passed
            // through ConvertValue with the millimetre unit key, and formatted with up to three
            // decimals, so a converted 1.23456 prints as 1.235, followed by the unit name.
            get
            {
                string str = i18nManager.GetResourceDictionary("CommonProfileModule")["lblDisabled"] as string;

                var simpleThresholdViewModel = getSimpleThresholdViewModel();

                if (simpleThresholdViewModel != null && simpleThresholdViewModel.FunctionEnabled)
                {
                    float left = (float)i18nManager.ConvertValue(Convert.ToSingle(simpleThresholdViewModel.NegDangerAlarmThreshold, CultureInfo.InvariantCulture), "unit_millimeter");
                    float right = (float)i18nManager.ConvertValue(Convert.ToSingle(simpleThresholdViewModel.PosDangerAlarmThreshold, CultureInfo.InvariantCulture), "unit_millimeter");
                    str = string.Format("{0:0.###} ... {1:0.###} {2}", left, right, i18nManager.GetUnitName("unit_millimeter"));
                }

                return str;
            }
            // Discards any value; the text is recomputed from the subpart on each read.
            set
            {
                // do nothing
            }
        }

        [Important(true), DisplayName("lblAlertAlarm"), Order(10)]
        public string Alarm
        {
            // Same as Danger but with the alert thresholds; HasChanges_PropertyChanged re-raises
            // both so bound views refresh.
            get
            {
                string str = i18nManager.GetResourceDictionary("CommonProfileModule")["lblDisabled"] as string;

                var simpleThresholdViewModel = getSimpleThresholdViewModel();

                if (simpleThresholdViewModel != null && simpleThresholdViewModel.FunctionEnabled)
                {
                    float left = (float)i18nManager.ConvertValue(Convert.ToSingle(simpleThresholdViewModel.NegAlertAlarmThreshold, CultureInfo.InvariantCulture), "unit_millimeter");
                    float right = (float)i18nManager.ConvertValue(Convert.ToSingle(simpleThresholdViewModel.PosAlertAlarmThreshold, CultureInfo.InvariantCulture), "unit_millimeter");
                    str = string.Format("{0:0.###} ... {1:0.###} {2}", left, right, i18nManager.GetUnitName("unit_millimeter"));
                }

                return str;
            }
        }

        /// <summary>
        /// Returns the first non-null subpart of the selected feeder. Any exception, such as a null
        /// or unknown SelectedFeeder, is logged as a warning and null is returned, which makes
        /// Danger, Alarm and Unit fall back to their defaults.
        /// </summary>
        public DistStatDigitalOutputSubpartViewModel getSimpleThresholdViewModel()
        {
            try
            {
                foreach (DistStatDigitalOutputSubpartViewModel alertOutputSubpart in this.DigitalOutputSubparts)
                {
                    if (alertOutputSubpart != null)
                    {
                        return alertOutputSubpart;
                    }
                }
            }
            catch (Exception ex)
            {
                if (log.IsWarnEnabled)
                {
                    log.Warn("Error while getSimpleThresholdViewModel()", ex);
                }
            }

            return null;
        }

        public string Unit
        {
            get
            {
                // Stays empty unless the first subpart is present and enabled.
                string str = "";

                var simpleThresholdViewModel = getSimpleThresholdViewModel();

                if (simpleThresholdViewModel != null && simpleThresholdViewModel.FunctionEnabled)
                {
                    str = simpleThresholdViewModel.Unit;
                }

                return str;
            }
        }

        /// <summary>
        /// Offered as a choice from AvailableCircuitMode, shown by each entry's DisplayName.
        /// </summary>
        [DisplayName("lblCircuitMode")]
        [Description("ttCircuitMode")]
        [Group("Output")]
        [Order(140)]
        [Selection(nameof(AvailableCircuitMode), nameof(CircuitModeI18NWrapper.DisplayName))]
        public CircuitModeI18NWrapper SelectedCircuitMode
        {
            get
            {
                return _selectedcircuitMode;
            }
            set
            {
                this._selectedcircuitMode = value;
                this.RaisePropertyChanged("SelectedCircuitMode");
            }
        }

        public ObservableCollection<CircuitModeI18NWrapper> AvailableCircuitMode
        {
            get
            {
                return this._availableCircuitMode;
            }
            private set
            {
                _availableCircuitMode = value;
                this.RaisePropertyChanged(nameof(AvailableCircuitMode));
            }
        }

        public void SetDefaultLimits()
        {
            // Resets limits only on the selected feeder's subparts; other feeders keep theirs.
            foreach (DistStatDigitalOutputSubpartViewModel subpartViewModel in DigitalOutputSubparts)
            {
                subpartViewModel.SetDefaultLimits();
            }
        }

        /// <summary>
        /// Attached to every subpart of every feeder, but it always aggregates over the selected
        /// feeder's subparts only. A HasChanges event refreshes the subpart share of HasChanges.
        /// Every event refreshes the check level once the config group exists and re-raises Danger,
        /// Alarm and Unit, which are derived from subpart values.
        /// </summary>
        private void HasChanges_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(HasChanges))
            {
                _hasChangesOutputParts = _digitalOutputSubpartsDictionary[SelectedFeeder].Any(x => x.HasChanges);
                // Raised unconditionally, since the combined value can change even when
                // _hasChanges itself does not.
                RaisePropertyChanged(nameof(HasChanges));
            }

            if (_cfgGroup != null)
            {
                _cfgGroup.CheckLevel = CheckResult.GetWorst(_digitalOutputSubpartsDictionary[SelectedFeeder].Where(x => x.FunctionAvailable).Select(x => x.CheckLevel));
            }

            this.RaisePropertyChanged(nameof(Danger));
            this.RaisePropertyChanged(nameof(Alarm));
            this.RaisePropertyChanged(nameof(Unit));
        }

        private void InitChangeDetector()
        {
            // Tracks only the circuit mode and the feeder; subpart edits reach HasChanges through
            // HasChanges_PropertyChanged instead. SetOriginals stores the current values as the
            // unchanged state.
            _changeDetector = new ChangeDetector<DistStatDigitalOutputViewModel>(this);
            _changeDetector.SetHasChanges = x => this.HasChanges = x;
            _changeDetector.Add(x => x.SelectedCircuitMode);
            _changeDetector.Add(x => x.SelectedFeeder);
            _changeDetector.SetOriginals();
        }

        public bool HasChanges
        {
            // True if either the tracked properties or any subpart of the selected feeder changed;
            // the setter only touches the first part and only notifies on a real change.
            get { return _hasChanges || _hasChangesOutputParts; }
            protected set
            {
                if (_hasChanges != value)
                {
                    _hasChanges = value;
                    RaisePropertyChanged(nameof(HasChanges));
                }
            }
        }

        public AbstractConfigProfile Profile
        {
            get { return _profile; }
            set { _profile = value; }
        }

        public ChannelEnum MeasureChannel
        {
            get { return _measureChannel; }
        }

        private List<ReportItem> GetReportItems(int hierarchy)
        {
            // Collects report items for this output's properties matching "(Output)|(Output_O)",
            // then for each available and enabled subpart of the selected feeder, all under this
            // output's name and the config group's UI order. Needs _cfgGroup, which exists once
            // ConfigGroups has been built.
            List<ReportItem> reportItems = new List<ReportItem>();
            reportItems.AddRange(ReportItemCreator.GetReportItemList(this, this.Name, @"(Output)|(Output_O)", ResKeyGroupName, this._cfgGroup.UiOrder, 100));

            foreach (var item in this.DigitalOutputSubparts.Where(d => d.FunctionAvailable && d.FunctionEnabled))
            {
                reportItems.AddRange(ReportItemCreator.GetReportItemList(item, this.Name, @"(Output)|(Output_O)", ResKeyGroupName, this._cfgGroup.UiOrder, 100));
            }
            return reportItems;
        }

        public string ResKeyGroupName
        {
            get
            {
                // Recomputed on every read from the output number; numbers other than 1 and 2 get
                // the generic key as it stands.
                switch (_digitalOutNumber)
                {
                    case 1:
                        _resKeyGroupName = "lblDigitalOut1";
                        break;
                    case 2:
                        _resKeyGroupName = "lblDigitalOut2";
                        break;
                    default:
                        _resKeyGroupName = "lblDigitalOutpus";
                        break;
                }
                return _resKeyGroupName;
            }
        }

    }
}
