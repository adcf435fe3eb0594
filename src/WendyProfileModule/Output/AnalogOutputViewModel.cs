/*
 * Edits the settings of one analog current output in a device profile and moves them to and from
 * an AtgContainer. The user picks a feeder (a scalar measurement), one of its sources, a current
 * range and, when custom settings for the "^Output$" group are on, the delay, suppression, input
 * range and a two-point breakpoint. WriteToContainer fills the CurrentOut and BasisInfo blocks and
 * then adds GUI status metadata (suppression flags, a source gauge and a live current gauge).
 * ReadFromContainer restores the selections and throws ProfileConstandException when a non-custom
 * block differs from what WriteToContainer would write. Changing the feeder cascades: it picks a
 * source and resets the custom values, and the change detector tracks these edits against a
 * baseline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using BsonParser;
using Prism.Mvvm;
using CommonDAVFramework;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using GenericUIModule.WidgetDescription;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule.Interfaces;
using WendyProfilModule.Groups;
using CommonUIInterfaces;
using CommonUIInterfaces.I18n;
using CommonServiceLocator;
using PelraVia.GeneratedCode;

namespace WendyProfileModule.Output
{
    /// <summary>
    /// Exposes properties whose Group, Order, Active and Visible attributes drive the generated
    /// editor. Conditions such as "!asOutput" or "!SuppressionAvailable" refer by name to members
    /// of this class, so renaming those members breaks the editor.
    /// </summary>
    [I18NAttribute("WendyProfileModule")]
    public class AnalogOutputViewModel : BindableBase, IResetCustomSetting, IProfilePart
    {
        private ChangeDetector<AnalogOutputViewModel> _changeDetector;
        /// <summary>
        /// Registers every editable property with the detector and routes its result into
        /// HasChanges. CurrentOutNumber is registered as well, but it is only assigned in the
        /// constructor, so it never differs from its baseline.
        /// </summary>
        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<AnalogOutputViewModel>(this);
            _changeDetector.SetHasChanges = x => HasChanges = x;
            _changeDetector.Add(x => x.BreakPointEnabled);
            _changeDetector.Add(x => x.BreakPointScale1);
            _changeDetector.Add(x => x.BreakPointScale2);
            _changeDetector.Add(x => x.BreakPointValue1);
            _changeDetector.Add(x => x.BreakPointValue2);
            _changeDetector.Add(x => x.CurrentDelay);
            _changeDetector.Add(x => x.CurrentOutNumber);
            _changeDetector.Add(x => x.InputRangeMax);
            _changeDetector.Add(x => x.InputRangeMin);
            _changeDetector.Add(x => x.SelectedFeeder);
            _changeDetector.Add(x => x.SelectedSource);
            _changeDetector.Add(x => x.SelectedCurrentRange);
            _changeDetector.Add(x => x.SuppressionEnabled);

            // Runs last in the constructor, after Init has chosen the 4-20 mA range, so the
            // constructor defaults become the baseline.
            _changeDetector.SetOriginals();
        }

        private bool _hasChanges;
        /// <summary>
        /// Only the change detector's callback writes this value. The private setter keeps outside
        /// code from changing it directly.
        /// </summary>
        public bool HasChanges
        {
            get { return _hasChanges; }
            private set
            {
                _hasChanges = value;
                RaisePropertyChanged("HasChanges");
            }
        }

        /// <summary>
        /// Lets the owner re-baseline at a later point. ReadFromContainer does the same internally
        /// once loading is complete.
        /// </summary>
        public void SetOriginals()
        {
            this._changeDetector.SetOriginals();
        }

        /// <summary>
        /// Builds output 1 with no feeders. AvailableFeeder is then empty, so SelectedFeeder and
        /// SelectedSource stay null.
        /// </summary>
        public AnalogOutputViewModel()
            : this(1)
        {
        }

        /// <summary>
        /// Address of the system status block. Both suppression flag sources read _CurrentOutStatus
        /// from it. The live current widget builds an equal address again for _CurrentOut.
        /// </summary>
        private BlockAddress _ba_systemState = new BlockAddress((byte)25, (byte)1, (short)0);

        /// <summary>
        /// Maps group names to their custom-settings switch. A missing key reads as off in
        /// GetCustomSettings.
        /// </summary>
        private Dictionary<string, bool> _customSettings = new Dictionary<string, bool>();

        private List<CurrentRange> _availableCurrentRanges = new List<CurrentRange>();

        /// <summary>
        /// The feeder array must be stored before SelectedFeeder is set, because AvailableFeeder
        /// reads it. The SelectedFeeder setter already runs ResetCustomSetting;
        /// SelectedCurrentRange is still null then, so suppression resets to false and Init's range
        /// setter recomputes it afterwards.
        /// </summary>
        public AnalogOutputViewModel(int currentOutNumber, params IScalarMeasurement[] availableFeeder)
        {
            i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            _availableFeeder = availableFeeder;
            foreach (var item in _availableFeeder)
            {
                // Subscribes weakly and only to "ScalarSources" changes, so a feeder can enter or
                // leave AvailableFeeder when it gains or loses its last source.
                PropertyChangedEventManager.AddHandler(item, item_PropertyChanged, "ScalarSources");
            }
            SelectedFeeder = AvailableFeeder.FirstOrDefault();
            SelectedSource = AvailableSources.FirstOrDefault();
            _currentOutNumber = currentOutNumber;
            _srcInfo = "";
            Init();
            InitChangeDetector();
        }

        /// <summary>
        /// A feeder's source list changed, so the filtered feeder list may have changed. If the
        /// selected feeder dropped out because it has no sources left, the selection is cleared.
        /// The setter then also resets the custom settings.
        /// </summary>
        void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("AvailableFeeder");
            RaisePropertyChanged("SelectedFeeder");
            if (!AvailableFeeder.Contains(SelectedFeeder))
            {
                SelectedFeeder = null;
            }
        }

        private int _currentOutNumber;
        /// <summary>
        /// One-based output number. It selects the CurrentOut block instance and the BasisInfo
        /// keys, and as n-1 it indexes the status and current arrays of the system status block.
        /// </summary>
        public int CurrentOutNumber
        {
            get { return this._currentOutNumber; }
        }

        /// <summary>
        /// Creates the single configuration group for this output and keeps it in
        /// currentOutConfigGroup, so the SelectedFeeder setter can update its channel later. The
        /// two patterns match the "Output" and "Output_O" Group attribute values used below.
        /// Reading MeasureChannel requires a selected feeder.
        /// </summary>
        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            List<ProfileConfigGroup> configGroups = new List<ProfileConfigGroup>();
            currentOutConfigGroup = new WendyDavConfigGroup(this, "^Output$", "^Output_O$", "WendyProfileModule", DisplayNameStringId_Key, OverviewColumn.Output, MeasureChannel, GroupType.Measuring);
            configGroups.Add(currentOutConfigGroup);

            return configGroups;
        }

        /// <summary>
        /// Resource key for the group title. For example, output 3 gives "lblCurrentOut3". Any
        /// number outside 1 to 4 falls back to "lblCurrentOut".
        /// </summary>
        public string DisplayNameStringId_Key
        {
            get
            {
                switch (this.CurrentOutNumber)
                {
                    case 1:      
                        return "lblCurrentOut1";
                    case 2:
                        return "lblCurrentOut2";
                    case 3:
                        return "lblCurrentOut3";
                    case 4:
                        return "lblCurrentOut4";
                    default://should not happen
                        return "lblCurrentOut";
                }
            }
        }

        private IEnumerable<ProfileConfigGroup> _configGroups;
        /// <summary>
        /// Built lazily on first read and then cached. A later feeder change does not rebuild the
        /// group; it only updates GroupSummary.Channel.
        /// </summary>
        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                if (this._configGroups == null)
                {
                    this._configGroups = CreateConfigGroups();
                }

                return this._configGroups;
            }
        }

        /// <summary>
        /// Reads the status metadata document from the container, adds elements for this output and
        /// writes it back. With the Off feeder selected, nothing is added, but the document is
        /// still stored again.
        /// </summary>
        private void WriteStatusMetaDataToContainer(AtgContainer configContainer)
        {
            BsonDocument metaData = ProfileHelper.GetStatusMetaData(configContainer);
            // Stays empty unless the suppression branch below fills it with the feeder's
            // StatusFlags path.
            string pathSummaryStatusFlags = "";

            var currentOutState = new CurrentOutStateConst();

            if (!(SelectedFeeder is IScalarMeasurementOff))
            {
                // && binds tighter than ||, so the flag is added when SuppressionEnabled is true,
                // or when custom settings are off and the range is 4-20 or 20-4 mA. For example,
                // custom on with suppression off adds no flag, and custom off with 0-20 mA adds
                // none either.
                if (SuppressionEnabled || !GetCustomSettings("^Output$") && (SelectedCurrentRange.Value == CurrentOutMode.MODE_20_4MA || SelectedCurrentRange.Value == CurrentOutMode.MODE_4_20MA))
                {
                    pathSummaryStatusFlags = GetWidgetPath(SelectedFeeder);
                    // Creates the shared StatusFlags widget header only if an earlier call has not
                    // already done so.
                    SetWidgetHeader(SelectedFeeder, metaData);
                    // Common (channel-less) feeders have fixed flag names for outputs 1 and 2 only; outputs
                    // 3 and 4 of such a feeder get no suppression flag here.
                    if (SelectedFeeder.MeasureChannel == ChannelEnum.Common)
                    {
                        // set current suppression widget
                        if (this.CurrentOutNumber == 1)
                        {
                            // The flag for output 1 reads element 0 of _CurrentOutStatus, tested
                            // against STATUS_CURR_OUT_SUPPRESSED. The same source drives
                            // notification warning state 5.
                            var systemStatusDataSource2 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, UInt16>(this._ba_systemState, bb => bb._CurrentOutStatus[0], 2, currentOutState.STATUS_CURR_OUT_SUPPRESSED);
                            metaData.SetElement(pathSummaryStatusFlags + UIMetaDataFlagsWidgetPaths.FLAG_NAME("CurrentSuppression_AO1") + ".TT", "lblCurrentSuppressionAo1");
                            metaData.SetElement(pathSummaryStatusFlags + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR("CurrentSuppression_AO1") + ".C", "Blue");
                            metaData.SetElement(pathSummaryStatusFlags + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR("CurrentSuppression_AO1") + ".C", "Gray");
                            metaData.SetElement(pathSummaryStatusFlags + UIMetaDataFlagsWidgetPaths.FLAG_STATE("CurrentSuppression_AO1") + ".DS", systemStatusDataSource2);
                            // Output 1 uses warning state 5 and output 2 uses state 6. This
                            // matches the CurrentOutNumber + 4 rule of the per-channel branch.
                            metaData.SetElement(string.Format("GUI.Notification.Warning.{0}.State.{1}.State", "LimitSuppression", "5") + ".DS", systemStatusDataSource2);
                            // Every output writes the same warning text key to the same path, so
                            // repeated writes leave it unchanged.
                            metaData.SetElement(string.Format("GUI.Notification.Warning.{0}.Text", "LimitSuppression") + ".TT", "lblSuppressionActive");
                        }
                        if (this.CurrentOutNumber == 2)
                        {
                            // Same layout as output 1, reading element 1 of _CurrentOutStatus and
                            // using the AO2 flag names.
                            var systemStatusDataSource2 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, UInt16>(this._ba_systemState, bb => bb._CurrentOutStatus[1], 2, currentOutState.STATUS_CURR_OUT_SUPPRESSED);
                            metaData.SetElement(pathSummaryStatusFlags + UIMetaDataFlagsWidgetPaths.FLAG_NAME("CurrentSuppression_AO2") + ".TT", "lblCurrentSuppressionAo2");
                            metaData.SetElement(pathSummaryStatusFlags + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR("CurrentSuppression_AO2") + ".C", "Blue");
                            metaData.SetElement(pathSummaryStatusFlags + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR("CurrentSuppression_AO2") + ".C", "Gray");
                            metaData.SetElement(pathSummaryStatusFlags + UIMetaDataFlagsWidgetPaths.FLAG_STATE("CurrentSuppression_AO2") + ".DS", systemStatusDataSource2);
                            metaData.SetElement(string.Format("GUI.Notification.Warning.{0}.State.{1}.State", "LimitSuppression", "6") + ".DS", systemStatusDataSource2);
                            metaData.SetElement(string.Format("GUI.Notification.Warning.{0}.Text", "LimitSuppression") + ".TT", "lblSuppressionActive");
                        }

                    }
                    else
                    {
                        // instantiate datasource for statusflag generation
                        var systemStatusDataSource2 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, UInt16>(this._ba_systemState, bb => bb._CurrentOutStatus[this.CurrentOutNumber - 1], 2, currentOutState.STATUS_CURR_OUT_SUPPRESSED);
                        // The flag name joins the source name and the output number. For example,
                        // a source named "A" on output 3 gives "CurrentSuppressionA3", so
                        // different sources and outputs on one channel get distinct flags.
                        string flag_name = "CurrentSuppression" + this.SelectedSource.Name + this.CurrentOutNumber.ToString();

                        metaData.SetElement(pathSummaryStatusFlags + UIMetaDataFlagsWidgetPaths.FLAG_NAME(flag_name) + ".TT", "lblCurrentSuppressionAo_X");
                        // The text key is parameterised; TTP0 supplies the output number for its
                        // placeholder.
                        metaData.SetElement(pathSummaryStatusFlags + UIMetaDataFlagsWidgetPaths.FLAG_NAME(flag_name) + ".TTP0", this.CurrentOutNumber.ToString());
                        metaData.SetElement(pathSummaryStatusFlags + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(flag_name) + ".C", "Blue");
                        metaData.SetElement(pathSummaryStatusFlags + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(flag_name) + ".C", "Gray");
                        metaData.SetElement(pathSummaryStatusFlags + UIMetaDataFlagsWidgetPaths.FLAG_STATE(flag_name) + ".DS", systemStatusDataSource2);
                        // The warning state is the output number plus 4. For example, output 3
                        // uses state 7, which follows the 5 and 6 used by the common branch.
                        metaData.SetElement(string.Format("GUI.Notification.Warning.{0}.State.{1}.State", "LimitSuppression", (this.CurrentOutNumber + 4)) + ".DS", systemStatusDataSource2);
                        metaData.SetElement(string.Format("GUI.Notification.Warning.{0}.Text", "LimitSuppression") + ".TT", "lblSuppressionActive");
                    }
                }

                // A gauge for the selected source is added only when a real source is chosen. The
                // Off source gets none.
                if (this.SelectedSource != null && !(this.SelectedSource is OffScalarSource))
                {
                    string pathWidgets = this.SelectedFeeder.MetaDataGuiPath + ".Widgets";
                    GetStartValue();

                    BsonNode widgetsNode = (BsonNode)metaData.GetElement(pathWidgets);
                    // Skips adding a gauge when the feeder's Widgets node already holds a widget
                    // whose data-source part equals this source's name, for example one added by
                    // another output using the same source. A missing Widgets node counts as no
                    // widgets.
                    if (widgetsNode == null || !widgetsNode.Elements.Any(e => UIMetaDataPaths.GetDataSrcNameFromWidgetName(e.ElementName) == this.SelectedSource.Name))
                    {
                        // The widget name is composed from the source name, the "LinGaugeStatic"
                        // type and the suffix "AO" plus the output number.
                        string pathGauge = pathWidgets + "." + UIMetaDataPaths.GetWidgetName(this.SelectedSource.Name, "LinGaugeStatic", "AO" + this.CurrentOutNumber.ToString());
                        metaData.SetElement(pathGauge + ".UIType.Name.C", "LinGaugeStatic");
                        metaData.SetElement(pathGauge + ".UIType.Version.C", 1);
                        metaData.SetElement(pathGauge + ".UIPriority.C", 1);
                        // Orders gauges by output. For example, output 2 gets 132, placing it
                        // after output 1's 131.
                        metaData.SetElement(pathGauge + ".UIOrder.C", 130 + this.CurrentOutNumber);
                        metaData.SetElement(pathGauge + ".Name.TT", this.SelectedSource.DisplayNameStringId);
                        // SrcInfo starts out as "" from the constructor, so the source caption is
                        // only written when the owner sets a value.
                        if (!String.IsNullOrEmpty(this.SrcInfo))
                        {
                            metaData.SetElement(pathGauge + ".SrcName.TT", "lblCout_X");
                            metaData.SetElement(pathGauge + ".SrcName.TTP0", this.SrcInfo);
                        }
                        metaData.SetElement(pathGauge + ".MeasRangeMin.C", this.SelectedSource.DisplayRangeMin);
                        metaData.SetElement(pathGauge + ".MeasRangeMax.C", this.SelectedSource.DisplayRangeMax);
                        metaData.SetElement(pathGauge + ".Value.DS", this.SelectedSource.ValueSource);
                        metaData.SetElement(pathGauge + ".Value.S", (float)this.SelectedSource.Scale);
                        metaData.SetElement(pathGauge + ".Unit.C", this.SelectedSource.UnitId);
                        metaData.SetElement(pathGauge + ".COK.DS", SelectedFeeder.MeasurementNotOkBlockDataSource);

                        string pathStartValue = pathGauge + ".StartValue.C";
                        // Chooses where the gauge bar starts from the source's alarming mode:
                        // DisplayRangeMin for Positive, DisplayRangeMax for Negative and 0 for
                        // Dual. Any other mode leaves StartValue unset.
                        if (this.SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Positive)
                        {
                            metaData.SetElement(pathStartValue, this.SelectedSource.DisplayRangeMin);
                        }
                        if (this.SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Negative)
                        {
                            metaData.SetElement(pathStartValue, this.SelectedSource.DisplayRangeMax);
                        }
                        if (this.SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Dual)
                        {
                            metaData.SetElement(pathStartValue, 0d);
                        }
                    }
                }

                // The live output current widget "AnalogOut" plus n is rewritten on every call,
                // unlike the source gauge, which is only added once.
                string pathStatus = this.SelectedFeeder.MetaDataGuiPath + ".Widgets.AnalogOut" + this.CurrentOutNumber.ToString();

                // create data source for current out widget
                BlockDataSource curOutSource = null;
                BlockAddress curOutBa = new BlockAddress((byte)25, (byte)1, (short)0);
                // Reads element n-1 of _CurrentOut from the system status block, with no
                // status-flag arguments.
                curOutSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, UInt16>(curOutBa, s => s._CurrentOut[this.CurrentOutNumber - 1], null, null);

                metaData.SetElement(pathStatus + ".UIType.Name.C", "LinGauge");
                metaData.SetElement(pathStatus + ".UIType.Version.C", 1);
                metaData.SetElement(pathStatus + ".UIPriority.C", 2);
                metaData.SetElement(pathStatus + ".UIOrder.C", 600);
                SetCurrentOutWidgetHeader(SelectedFeeder, pathStatus, metaData);
                // The gauge spans 0 to 20 in milliamperes, and the raw value is given a scale
                // factor of 0.001.
                metaData.SetElement(pathStatus + ".MeasRangeMax.C", 20);
                metaData.SetElement(pathStatus + ".MeasRangeMin.C", 0);
                metaData.SetElement(pathStatus + ".Value.DS", curOutSource);
                metaData.SetElement(pathStatus + ".Value.S", 0.001f);
                metaData.SetElement(pathStatus + ".Unit.C", "unit_milliampere");
                metaData.SetElement(pathStatus + ".COK.DS", SelectedFeeder.MeasurementNotOkBlockDataSource);

            }

            // Stores the document even when the Off feeder caused nothing to be added.
            ProfileHelper.SetStatusMetaData(configContainer, metaData);

        }

        private string _srcInfo;
        public string SrcInfo
        {
            get { return _srcInfo; }
            set
            {
                _srcInfo = value;
                RaisePropertyChanged("SrcInfo");
            }
        }

        /// <summary>
        /// Returns the same StatusFlags path that SetWidgetHeader writes to, so the flags and their
        /// header share one widget.
        /// </summary>
        private string GetWidgetPath(IScalarMeasurement _selectedFeeder)
        {
            return _selectedFeeder.MetaDataGuiPath + ".Widgets.StatusFlags";
        }

        private void SetWidgetHeader(IScalarMeasurement _selectedFeeder, BsonDocument bson)
        {
            string prefix = _selectedFeeder.MetaDataGuiPath + ".Widgets.StatusFlags";

            // Uses the non-short-circuit & operator, so every PathExist runs, but the outcome is
            // the same. The header is rewritten only if any of the four entries is missing.
            if (!(bson.PathExist(prefix + ".UIType.Name.C")
                & bson.PathExist(prefix + ".UIType.Version.C")
                & bson.PathExist(prefix + ".UIPriority.C")
                & bson.PathExist(prefix + ".Name.TT")))
            {

                // Writes all five header entries together, including UIOrder 570, which the
                // existence check does not look at.
                bson.SetElement(prefix + ".UIType.Name.C", "Flags");
                bson.SetElement(prefix + ".UIType.Version.C", 1);
                bson.SetElement(prefix + ".UIPriority.C", 1);
                bson.SetElement(prefix + ".Name.TT", "lblCurrentSuppression");
                bson.SetElement(prefix + ".UIOrder.C", 570);
            }
        }

        /// <summary>
        /// Virtual method which sets the Widget header data (Name, TT) according to the measure Channel. 
        /// The difference in naming comes from Logic differences in the sensors.
        /// </summary>
        /// <param name="_selectedFeeder">The selected feeder.</param>
        /// <param name="prefix">The widget path.</param>
        /// <param name="bson">The Bson document.</param>
        protected virtual void SetCurrentOutWidgetHeader(IScalarMeasurement _selectedFeeder, string prefix, BsonDocument bson)
        {
            // Common-channel feeders get a numbered caption, with the output number in TTP0,
            // because several outputs share that feeder. Channel feeders get a plain caption.
            if (_selectedFeeder.MeasureChannel == ChannelEnum.Common)
            {
                bson.SetElement(prefix + ".Name.TT", "lblAnalogOutput_0");
                bson.SetElement(prefix + ".Name.TTP0", this.CurrentOutNumber.ToString());
            }
            else
            {
                bson.SetElement(prefix + ".Name.TT", "lblAnalogOutput");
            }
        }

        /// <summary>
        /// Virtual method which returns the Widget Start Value (Low Value of Bargraph Widget).
        /// </summary>
        protected virtual double GetStartValue()
        {
            // The base implementation always returns 0.
            return 0;
        }

        public void WriteToContainer(AtgContainer container)
        {
            // Block type 7, instance n, holds this output's configuration. BasisInfo (type 10,
            // instance 1) keeps per-output values under "AOut<n>" keys.
            CurrentOut outContainerBlock = container.GetBlock<CurrentOut>((byte)7, (byte)this.CurrentOutNumber);
            BasisInfo basisContainerBlock = container.GetBlock<BasisInfo>((byte)10, (byte)1);

            // Without a selected source, neither block is touched, but the status metadata is
            // still written.
            if (this.SelectedSource != null)
            {
                BlockAddress selectedSource = this.SelectedSource.Source;
                // A test-value feeder redirects the output to the source's TestSource only when
                // test values are on, routed to the current output, and the source has a
                // TestSource. Otherwise the normal Source address is used.
                if (this.SelectedFeeder is IScalarMeasurementTestValue)
                {
                    var feeder = (IScalarMeasurementTestValue)this.SelectedFeeder;
                    if (feeder.TestValueEnabled && feeder.TestValueToCurrentOutEnabled && this.SelectedSource.TestSource != null)
                        selectedSource = this.SelectedSource.TestSource;
                }

                outContainerBlock.Datasource = selectedSource;
                // Requires a selected current range.
                outContainerBlock.Mode = this.SelectedCurrentRange.Value;

                // Stores the custom switch and the feeder's index under keys such as "AOut2.CS"
                // and "AOut2.SelectedFeeder". The index refers to the filtered AvailableFeeder
                // list and is -1 when the feeder is not in it. ReadFromContainer indexes the same
                // filtered list.
                basisContainerBlock.SetValue("AOut" + CurrentOutNumber.ToString() + ".CS", GetCustomSettings("^Output$"));
                basisContainerBlock.SetValue("AOut" + CurrentOutNumber.ToString() + ".SelectedFeeder", AvailableFeeder.ToList().IndexOf(this.SelectedFeeder));

                outContainerBlock.Statussource = SelectedFeeder.MeasurementNotOkSource;
                // Custom values are scaled to short fixed-point. A delay of 2.5 s becomes 2500 ms
                // (the 20 s maximum gives 20000). A breakpoint of 33.33 % becomes 333, because the
                // cast truncates toward zero, while Convert.ToInt16 rounds the delay.
                if (GetCustomSettings("^Output$"))
                {
                    outContainerBlock.Delaytime = Convert.ToInt16(CurrentDelay * 1000);
                    outContainerBlock.Suppressionenabled = this.SuppressionEnabled;
                    outContainerBlock.Measrangemin = this.InputRangeMin;
                    outContainerBlock.Measrangemax = this.InputRangeMax;
                    outContainerBlock.Breakpoint.Bendpointisactive = this.BreakPointEnabled;
                    outContainerBlock.Breakpoint.Breakpointscale1 = (short)(BreakPointScale1 * 10);
                    outContainerBlock.Breakpoint.Breakpointscale2 = (short)(BreakPointScale2 * 10);
                    outContainerBlock.Breakpoint.Breakpointvalue1 = (short)(BreakPointValue1 * 10);
                    outContainerBlock.Breakpoint.Breakpointvalue2 = (short)(BreakPointValue2 * 10);
                }
                else
                {
                    // Without custom settings, the block gets fixed defaults: no delay,
                    // suppression exactly for 4-20 and 20-4 mA, the source's own range and no
                    // breakpoint. The breakpoint values themselves are left as they were.
                    // ReadFromContainer checks the delay, suppression and breakpoint values
                    // against these defaults.
                    outContainerBlock.Delaytime = 0;
                    outContainerBlock.Suppressionenabled = (SelectedCurrentRange.Value == CurrentOutMode.MODE_20_4MA)
                        || (SelectedCurrentRange.Value == CurrentOutMode.MODE_4_20MA);
                    outContainerBlock.Measrangemin = (float)this.SelectedSource.RangeMin;
                    outContainerBlock.Measrangemax = (float)this.SelectedSource.RangeMax;
                    outContainerBlock.Breakpoint.Bendpointisactive = false;
                }
            }
            // Runs even when no source is selected, so the status metadata is always stored again.
            this.WriteStatusMetaDataToContainer(container);
        }

        public void ReadFromContainer(AtgContainer container)
        {
            // Reads the same two blocks that WriteToContainer fills.
            CurrentOut outContainerBlock = container.GetBlock<CurrentOut>((byte)7, (byte)this.CurrentOutNumber);
            BasisInfo basisInfo = container.GetBlock<BasisInfo>((byte)10, (byte)1);
            

            // The stored feeder index marks a configured output. Without it, nothing is restored
            // and only the baseline is reset.
            if (basisInfo.PathExist("AOut" + CurrentOutNumber.ToString() + ".SelectedFeeder"))
            {
                // Setting the feeder first matters: its setter picks a default source and resets
                // the custom values before the stored ones are applied. The stored index must fit
                // the current filtered feeder list, otherwise the list indexer throws.
                this.SelectedFeeder = AvailableFeeder.ToList()[(int)basisInfo.GetValue<int>("AOut" + CurrentOutNumber.ToString() + ".SelectedFeeder")];
                // Finds the source whose Source address matches the block's Datasource.
                this.SelectedSource = this.AvailableSources.FirstOrDefault(x => x.Source == outContainerBlock.Datasource);
                if (SelectedFeeder is IScalarMeasurementTestValue)
                {
                    var feeder = (IScalarMeasurementTestValue)SelectedFeeder;
                    if (feeder.TestValueEnabled && feeder.TestValueToCurrentOutEnabled)
                    {
                        // With test routing active, the block holds a TestSource address, so the
                        // lookup is repeated on TestSource. This replaces the earlier match,
                        // possibly with null.
                        SelectedSource = AvailableSources.FirstOrDefault(x => x.TestSource == outContainerBlock.Datasource);
                    }
                }

                // An unmatched Datasource throws unless ProfileHelper.checkInactive() returns
                // true, in which case the first available source is used instead.
                if (SelectedSource == null)
                {
                    if (!ProfileHelper.checkInactive())
                        throw new ProfileConstandException("CurrentOut.Datasource");
                    this.SelectedSource = AvailableSources.FirstOrDefault();
                }

                // The stored mode must be one of the four ranges built in InitCurrentRanges,
                // otherwise loading fails.
                this.SelectedCurrentRange = AvailableCurrentRanges.FirstOrDefault(x => x.Value == outContainerBlock.Mode);
                if (this.SelectedCurrentRange == null)
                    throw new ProfileConstandException("CurrentOut.Mode");

                // Restored after the source and range have been set, so those setters still saw
                // the previous custom switch.
                SetCustomSettings("^Output$", basisInfo.GetValue<bool>("AOut" + CurrentOutNumber.ToString() + ".CS"));

                // The block's status source must equal the feeder's MeasurementNotOkSource unless
                // checkInactive() returns true.
                if (outContainerBlock.Statussource != this.SelectedFeeder.MeasurementNotOkSource && !ProfileHelper.checkInactive())
                {
                    throw new ProfileConstandException("CurrentOut.Statussource");
                }

                if (GetCustomSettings("^Output$"))
                {
                    // Inverse of the scaling in WriteToContainer: 2500 ms gives 2.5 s, and 333
                    // gives 33.3 %.
                    CurrentDelay = (float)outContainerBlock.Delaytime / 1000;
                    SuppressionEnabled = outContainerBlock.Suppressionenabled;
                    InputRangeMin = outContainerBlock.Measrangemin;
                    InputRangeMax = outContainerBlock.Measrangemax;
                    BreakPointEnabled = outContainerBlock.Breakpoint.Bendpointisactive;
                    BreakPointScale1 = ((double)outContainerBlock.Breakpoint.Breakpointscale1) / 10;
                    BreakPointScale2 = ((double)outContainerBlock.Breakpoint.Breakpointscale2) / 10;
                    BreakPointValue1 = ((double)outContainerBlock.Breakpoint.Breakpointvalue1) / 10;
                    BreakPointValue2 = ((double)outContainerBlock.Breakpoint.Breakpointvalue2) / 10;
                }
                else
                {
                    // A non-custom block must match the defaults WriteToContainer writes: no
                    // delay, suppression equal to "range is 4-20 or 20-4 mA", and no active bend
                    // point. Each mismatch throws with the field's name. The input range is not
                    // checked.
                    if (!outContainerBlock.Delaytime.Equals((short)0))
                    {
                        throw new ProfileConstandException("CurrentOut.Delaytime");
                    }

                    if (outContainerBlock.Suppressionenabled != (SelectedCurrentRange.Value == CurrentOutMode.MODE_20_4MA ||
                      SelectedCurrentRange.Value == CurrentOutMode.MODE_4_20MA))
                    {
                        throw new ProfileConstandException("CurrentOut.Suppressionenabled");
                    }

                    if (outContainerBlock.Breakpoint.Bendpointisactive)
                    {
                        throw new ProfileConstandException("CurrentOut.Breakpoint.Bendpointisactive");
                    }
                }
            }

            // Loaded values become the new baseline, so they do not count as user changes. This
            // also runs when nothing was restored.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Only the "^Output$" group has values to reset; any other name does nothing.
        /// </summary>
        public void ResetCustomSetting(string groupName)
        {
            if (groupName == "^Output$")
            {
                // These values go through PropertyHelper.ForcePropertyChange rather than plain
                // assignment. The input range is reset only when a source exists.
                PropertyHelper.ForcePropertyChange((float v) => this.CurrentDelay = v, 0);
                if (SelectedSource != null)
                {
                    PropertyHelper.ForcePropertyChange((float v) => this.InputRangeMin = v, (float)SelectedSource.RangeMin);
                    PropertyHelper.ForcePropertyChange((float v) => this.InputRangeMax = v, (float)SelectedSource.RangeMax);
                }
                // Suppression is on for 4-20 and 20-4 mA, and off when no range is selected yet,
                // as happens during construction.
                this.SuppressionEnabled = this.SelectedCurrentRange != null && (SelectedCurrentRange.Value == CurrentOutMode.MODE_4_20MA || SelectedCurrentRange.Value == CurrentOutMode.MODE_20_4MA);

                BreakPointEnabled = false;
                // The breakpoint defaults are 0x19 = 25 % and 0x4b = 75 %, stored in the block as
                // 250 and 750.
                PropertyHelper.ForcePropertyChange((int v) => this.BreakPointScale1 = v, 0x19);
                PropertyHelper.ForcePropertyChange((int v) => this.BreakPointScale2 = v, 0x4b);
                PropertyHelper.ForcePropertyChange((int v) => this.BreakPointValue1 = v, 0x19);
                PropertyHelper.ForcePropertyChange((int v) => this.BreakPointValue2 = v, 0x4b);
            }
        }

        /// <summary>
        /// All three conditions must hold: the key exists, the feeder is not the Off feeder, and
        /// the stored value is true. A stored true with the Off feeder selected reads as false. A
        /// null feeder counts as not Off.
        /// </summary>
        public bool GetCustomSettings(string groupName)
        {
            return _customSettings.ContainsKey(groupName) && IsFeederNotOff && _customSettings[groupName];
        }
        /// <summary>
        /// Overwrites the group's switch without resetting or restoring any custom values, then
        /// raises a change notification.
        /// </summary>
        public void SetCustomSettings(string groupName, bool value)
        {
            _customSettings[groupName] = value;
            RaisePropertyChanged("");
        }

        /// <summary>
        /// Every group name reports custom settings, whether or not the name is known.
        /// </summary>
        public bool HasCustomSettings(string groupName)
        {
            return true;
        }

        /// <summary>
        /// Resolved through the service locator in the constructor. It supplies the localized
        /// yes/no text in SuppressionEnabledImportant.
        /// </summary>
        private Ii18nManager i18nManager;

        private void Init()
        {
            InitCurrentRanges();
        }

        private void InitCurrentRanges()
        {
            // The display name and description are the same text. The order here is the order
            // shown in the selection list.
            this._availableCurrentRanges.Add(new CurrentRange("0 - 20 mA", "0 - 20 mA", CurrentOutMode.MODE_0_20MA));
            this._availableCurrentRanges.Add(new CurrentRange("4 - 20 mA", "4 - 20 mA", CurrentOutMode.MODE_4_20MA));
            this._availableCurrentRanges.Add(new CurrentRange("20 - 4 mA", "20 - 4 mA", CurrentOutMode.MODE_20_4MA));
            this._availableCurrentRanges.Add(new CurrentRange("20 - 0 mA", "20 - 0 mA", CurrentOutMode.MODE_20_0MA));
            // Assigned through the property setter, so the derived suppression flag is also set
            // for the 4-20 mA default.
            SelectedCurrentRange = this._availableCurrentRanges.Find(x => x.Value == CurrentOutMode.MODE_4_20MA);
        }

        private IScalarMeasurement[] _availableFeeder;
        public IScalarMeasurement[] AvailableFeeder
        {
            // Builds a new array on every read, keeping only feeders that currently have at least
            // one scalar source. Contains, IndexOf and the index restored in ReadFromContainer all
            // depend on this filter.
            get { return this._availableFeeder.Where(s => s.ScalarSources.Count() > 0).ToArray<IScalarMeasurement>(); }
        }

        /// <summary>
        /// Referenced by SelectedFeeder's Visible attribute. It is true with more than one feeder,
        /// or while no feeder is selected.
        /// </summary>
        public bool FeederSelectionAvailable
        {
            get
            {
                return (this.AvailableFeeder != null) && (this.AvailableFeeder.Count() > 1 || this.SelectedFeeder == null);
            }
        }

        private IScalarMeasurement _selectedFeeder;
        /// <summary>
        /// Stays null until ConfigGroups is first read, which is why the feeder setter checks for
        /// null.
        /// </summary>
        private WendyDavConfigGroup currentOutConfigGroup;

        [DisplayName("lblSelectedSource")]
        [Description("ttSelectedSource")]
        [Group("Output")]
        [Order(5)]
        [Selection("AvailableFeeder", "DisplayName")]
        [Visible("!FeederSelectionAvailable")]
        public IScalarMeasurement SelectedFeeder
        {
            get { return this._selectedFeeder; }
            // Moves the PropertyChanged subscription to the new feeder, updates the group's
            // channel (NoChannel for null), picks the first source and always resets the custom
            // values. Switching feeders therefore discards custom settings.
            set
            {
                if (this._selectedFeeder != null)
                    this._selectedFeeder.PropertyChanged -= _selectedFeeder_PropertyChanged;
                this._selectedFeeder = value;
                RaisePropertyChanged("SelectedFeeder");
                RaisePropertyChanged("AvailableSources");
                RaisePropertyChanged("MeasureChannel");
                if (currentOutConfigGroup != null)
                    currentOutConfigGroup.GroupSummary.Channel = value == null ? ChannelEnum.NoChannel : value.MeasureChannel;
                if (this._selectedFeeder != null)
                {
                    this._selectedFeeder.PropertyChanged += _selectedFeeder_PropertyChanged;
                    this.SelectedSource = AvailableSources.FirstOrDefault();
                }
                ResetCustomSetting("^Output$");
            }
        }

        /// <summary>
        /// Reacts only to "ScalarSources", and only when the selected source is no longer offered.
        /// Output 2 then takes the last of exactly two sources, for example the second of a
        /// two-source feeder, while every other case takes the first, which may be null.
        /// </summary>
        private void _selectedFeeder_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ScalarSources")
            {
                if (!this.AvailableSources.Contains(this.SelectedSource))
                {
                    RaisePropertyChanged("AvailableSources");
                    if (CurrentOutNumber == 2 && AvailableSources.Count() == 2)
                        SelectedSource = AvailableSources.Last();
                    else
                        SelectedSource = AvailableSources.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Referenced by SelectedSource's Visible attribute. It is true only with two or more
        /// sources.
        /// </summary>
        public bool SourceSelectionAvailable
        {
            get
            {
                return (this.AvailableSources != null) && (this.AvailableSources.Count() > 1);
            }
        }

        /// <summary>
        /// Re-filters the feeder's sources on each enumeration, keeping numeric and Off sources.
        /// The cast succeeds only for an OffScalarSource that is also a NumericScalarSource.
        /// Without a feeder, the list is empty.
        /// </summary>
        public IEnumerable<NumericScalarSource> AvailableSources
        {
            get
            {
                if (this.SelectedFeeder != null)
                {
                    return this.SelectedFeeder.ScalarSources.Where(x => x is NumericScalarSource || x is OffScalarSource).Select(x => (NumericScalarSource)x);
                }
                return new List<NumericScalarSource>();
            }
        }

        private NumericScalarSource _selectedSource;

        [DisplayName("lblEvaluation")]
        [Description("ttEvaluation")]
        [Group("Output")]
        [Order(10)]
        [Selection("AvailableSources", "DisplayName")]
        [Visible("!SourceSelectionAvailable")]
        public NumericScalarSource SelectedSource
        {
            get { return this._selectedSource; }
            // Moves the subscription to the new source and calls the handler directly with null
            // arguments, so the input range follows the source at once instead of waiting for the
            // source's next change event.
            set
            {
                if (this._selectedSource != null)
                    this._selectedSource.PropertyChanged -= _selectedSource_PropertyChanged;
                this._selectedSource = value;
                if (this._selectedSource != null)
                {
                    this._selectedSource.PropertyChanged += _selectedSource_PropertyChanged;
                    _selectedSource_PropertyChanged(null, null);
                }
                RaisePropertyChanged("SelectedSource");
            }
        }

        /// <summary>
        /// Refreshes the valid range bounds. Without custom settings, the input range is also
        /// copied from the source, overwriting any earlier value.
        /// </summary>
        void _selectedSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("ValidInputRangeMin");
            RaisePropertyChanged("ValidInputRangeMax");

            if (!GetCustomSettings("^Output$"))
            {
                // Only reachable through the event path, since the setter calls this handler only
                // for a non-null source.
                if (SelectedSource == null)
                {
                    logger.Error("_selectedSource_PropertyChanged: SelectedSource is null");
                    return;
                }
                this.InputRangeMin = (float)SelectedSource.RangeMin;
                this.InputRangeMax = (float)SelectedSource.RangeMax;
            }
        }

        /// <summary>
        /// Feeds the Unit attribute of the input range properties. It is empty while no source is
        /// selected.
        /// </summary>
        public String Unit
        {
            get { return _selectedSource == null ? "" : _selectedSource.UnitId; }
        }

        public IEnumerable<CurrentRange> AvailableCurrentRanges
        {
            get { return this._availableCurrentRanges; }
        }

        /// <summary>
        /// False only for the Off feeder. A null feeder counts as not Off.
        /// </summary>
        private bool IsFeederNotOff
        {
            get { return !(SelectedFeeder is IScalarMeasurementOff); }
        }

        private CurrentRange _SelectedCurrentRange;

        [Important(true)]
        [DisplayName("lblCurrentOutputMode")]
        [Description("ttCurrentOutputMode")]
        [Group("Output")]
        [Order(20)]
        [Selection("AvailableCurrentRanges", "DisplayName")]
        [Active("!IsFeederNotOff")]
        public CurrentRange SelectedCurrentRange
        {
            get { return this._SelectedCurrentRange; }
            set
            {
                // The setter dereferences the new range whenever custom settings are off, so null
                // is not accepted in that state.
                _SelectedCurrentRange = value;
                RaisePropertyChanged("SelectedCurrentRange");
                RaisePropertyChanged("SuppressionAvailable");
                if (!GetCustomSettings("^Output$"))
                {
                    // Writes the backing field directly, with no change-detector path. The
                    // notification follows below.
                    _suppressionEnabled = (_SelectedCurrentRange.Value == CurrentOutMode.MODE_20_4MA) || (_SelectedCurrentRange.Value == CurrentOutMode.MODE_4_20MA);
                };
                RaisePropertyChanged("SuppressionEnabled");
            }
        }

        /// <summary>
        /// Enables the suppression checkbox only when the feeder is not Off, a range is set, that
        /// range is 4-20 or 20-4 mA, and custom settings are on.
        /// </summary>
        public bool SuppressionAvailable
        {
            get
            {
                if(!IsFeederNotOff)
                {
                    return false;
                }
                else if(SelectedCurrentRange == null)
                {
                    return false;
                }
                else
                {
                    CurrentOutMode mode = SelectedCurrentRange.Value;
                    return ((mode == CurrentOutMode.MODE_4_20MA || mode == CurrentOutMode.MODE_20_4MA) &&
                        GetCustomSettings("^Output$"));                       
                }
            }
        }

        /// <summary>
        /// Returns text rather than bool because the Active attributes reference it by name. It is
        /// "true" only for a non-Off feeder with custom settings on.
        /// </summary>
        public string asOutput()
        {
            if (!IsFeederNotOff)
                return "false";
            if (!GetCustomSettings("^Output$"))
                return "false";
            return "true";
        }

        [Important(true)]
        [DisplayName("lblCurrentSuppression")]
        [Description("ttCurrentSuppression")]
        [Group("Output")]
        [Order(200)]
        [Visible(false)]
        public string SuppressionEnabledImportant
        {
            // Shows the suppression state as localized yes or no text from the shared dictionary.
            get { return this.i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")[(SuppressionEnabled ? "lblYes" : "lblNo")] as string; }
        }

        private bool _suppressionEnabled;
        [DisplayName("lblCurrentSuppression")]
        [Description("ttCurrentSuppression")]
        [Group("Output_O")]
        [Order(200)]
        [Active("!SuppressionAvailable")]
        public bool SuppressionEnabled
        {
            // The getter masks the stored flag with the range. With 0-20 or 20-0 mA it reads false
            // even when true is stored, which keeps WriteToContainer and the metadata from
            // enabling suppression on those ranges. It requires a selected range.
            get { return this._suppressionEnabled && (SelectedCurrentRange.Value == CurrentOutMode.MODE_20_4MA || SelectedCurrentRange.Value == CurrentOutMode.MODE_4_20MA); }
            set { _suppressionEnabled = value; RaisePropertyChanged("SuppressionEnabled"); }
        }

        private float _currentDelay;
        [DisplayName("lblCurrentDelay")]
        [Description("ttCurrentDelay")]
        [Group("Output_O")]
        [Order(210)]
        [RangeValidator(Max = "20", Min = "0")]
        [DecimalPlaces("1")]
        [Unit("unit_second", "false")]
        [Active("!asOutput")]
        public float CurrentDelay
        {
            // Held in seconds (0 to 20, one decimal) and written to the block in milliseconds.
            get { return this._currentDelay; }
            set { this._currentDelay = value; RaisePropertyChanged("CurrentDelay"); }
        }

        private bool _useFixRangeLimits;
        /// <summary>
        /// When true, the valid and inner input ranges use FixMinimum and FixMaximum instead of the
        /// source's range. Nothing in this class sets it.
        /// </summary>
        public bool UseFixRangeLimits
        {
            get { return _useFixRangeLimits; }
            set
            {
                _useFixRangeLimits = value;
                RaisePropertyChanged("UseFixRangeLimits");
            }
        }

        private double _fixMinimum;
        public double FixMinimum
        {
            get { return this._fixMinimum; }
            set { _fixMinimum = value; RaisePropertyChanged("FixMinimum"); }
        }
        private double _fixMaximum;
        public double FixMaximum
        {
            get { return this._fixMaximum; }
            set { _fixMaximum = value; RaisePropertyChanged("FixMaximum"); }
        }

        /// <summary>
        /// Allows half a span beyond the source's range. For example, a source with range 0 to 10
        /// gives valid bounds of -5 to 15. The bound is 0 without a source.
        /// </summary>
        public double ValidInputRangeMin
        {
            get
            {
                if (UseFixRangeLimits)
                {
                    return FixMinimum;
                }
                else
                {
                    return this.SelectedSource == null ? 0 : this.SelectedSource.RangeMin - (this.SelectedSource.RangeMax - this.SelectedSource.RangeMin) * 0.5;
                }
            }
        }

        public double ValidInputRangeMax
        {
            get
            {
                if (UseFixRangeLimits)
                {
                    return FixMaximum;
                }
                else
                {
                    return this.SelectedSource == null ? 0 : this.SelectedSource.RangeMax + (this.SelectedSource.RangeMax - this.SelectedSource.RangeMin) * 0.5;
                }
            }
        }

        /// <summary>
        /// The source's exact range. The warning checks compare the input range against it, while
        /// the validators accept the wider valid range.
        /// </summary>
        public double InnerInputRangeMin
        {
            get
            {
                if (UseFixRangeLimits)
                {
                    return FixMinimum;
                }
                else
                {
                    return this.SelectedSource == null ? 0 : this.SelectedSource.RangeMin;
                }
            }
        }

        public double InnerInputRangeMax
        {
            get
            {
                if (UseFixRangeLimits)
                {
                    return FixMaximum;
                }
                else
                {
                    return this.SelectedSource == null ? 0 : this.SelectedSource.RangeMax;
                }
            }
        }

        private float _inputRangeMin;
        [DisplayName("lblInputRangeMin")]
        [Description("ttInputRangeMin")]
        [Group("Output_O")]
        [Order(220)]
        [RangeValidator(Max = "!ValidInputRangeMax", Min = "!ValidInputRangeMin")]
        [Unit("!Unit", "false")]
        [Active("!asOutput")]
        public float InputRangeMin
        {
            get { return this._inputRangeMin; }
            set { this._inputRangeMin = value; RaisePropertyChanged("InputRangeMin"); }
        }

        private float _inputRangeMax;
        [DisplayName("lblInputRangeMax")]
        [Description("ttInputRangeMax")]
        [Group("Output_O")]
        [Order(230)]
        [RangeValidator(Max = "!ValidInputRangeMax", Min = "!ValidInputRangeMin")]
        [Unit("!Unit", "false")]
        [Active("!asOutput")]
        public float InputRangeMax
        {
            get { return this._inputRangeMax; }
            set { this._inputRangeMax = value; RaisePropertyChanged("InputRangeMax"); }
        }

        /// <summary>
        /// Reports an error, with custom settings on, when the minimum is not below the maximum.
        /// For example, min 5 and max 5 fails.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckInputRangeSetting()
        {
            CheckResult result = null;
            if (GetCustomSettings("^Output$"))
            {
                if (InputRangeMin >= InputRangeMax)
                {
                    string nameMax = PropertyHelper.GetDisplayName(() => InputRangeMax, "WendyProfileModule");
                    string nameMin = PropertyHelper.GetDisplayName(() => InputRangeMin, "WendyProfileModule");
                    result = new CheckResult();
                    result.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", "WendyProfileModule"), nameMax, nameMin);
                    result.PropertyInfos.Add(PropertyHelper.GetProperty(() => InputRangeMin));
                    result.PropertyInfos.Add(PropertyHelper.GetProperty(() => InputRangeMax));
                }
            }
            return result;
        }

        /// <summary>
        /// Only warns. With a source range of 0 to 10, a minimum of -2 passes the validator (limit
        /// -5) but leaves the measuring range.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckInputRangeSetting2()
        {
            CheckResult result = null;
            if (GetCustomSettings("^Output$"))
            {
                if (InputRangeMin < InnerInputRangeMin || InputRangeMin > InnerInputRangeMax)
                {
                    string nameMin = PropertyHelper.GetDisplayName(() => InputRangeMin, "WendyProfileModule");
                    result = new CheckResult();
                    result.Level = CheckLevel.Warn;
                    result.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0LeavesMeasuringRange", "WendyProfileModule"), nameMin);
                    result.PropertyInfos.Add(PropertyHelper.GetProperty(() => InputRangeMin));
                }
            }
            return result;
        }

        /// <summary>
        /// Same warning as the previous check, applied to the maximum.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckInputRangeSetting3()
        {
            CheckResult result = null;
            if (GetCustomSettings("^Output$"))
            {
                if (InputRangeMax < InnerInputRangeMin || InputRangeMax > InnerInputRangeMax)
                {
                    string nameMax = PropertyHelper.GetDisplayName(() => InputRangeMax, "WendyProfileModule");
                    result = new CheckResult();
                    result.Level = CheckLevel.Warn;
                    result.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0LeavesMeasuringRange", "WendyProfileModule"), nameMax);
                    result.PropertyInfos.Add(PropertyHelper.GetProperty(() => InputRangeMax));
                }
            }
            return result;
        }

        private bool _breakPointEnabled;
        [DisplayName("lblBreakPointEnabled")]
        [Description("ttBreakPointEnabled")]
        [Group("Output_O")]
        [Order(230)]
        [Active("!asOutput")]
        public bool BreakPointEnabled
        {
            get { return this._breakPointEnabled; }
            set { this._breakPointEnabled = value; RaisePropertyChanged("BreakPointEnabled"); }
        }

        /// <summary>
        /// Breakpoint values and scales are percentages. Point 1 may lie between 0 and 99.9, and
        /// point 2 between point 1 plus 0.1 and 100. Each is stored times ten as a short.
        /// </summary>
        private double _breakPointValue1;
        [DisplayName("lblBreakPoint1Value")]
        [Group("Output_O")]
        [Order(240)]
        [RangeValidator(Max = "99.9", Min = "0")]
        [Unit("unit_percent", "false")]
        [Visible("!BreakPointEnabled")]
        [Active("!asOutput")]
        public double BreakPointValue1
        {
            get { return this._breakPointValue1; }
            set { this._breakPointValue1 = value; base.RaisePropertyChanged("BreakPointValue1"); }
        }

        private double _breakPointScale1;
        [DisplayName("lblBreakPoint1Scale")]
        [Group("Output_O")]
        [Order(250)]
        [RangeValidator(Max = "99.9", Min = "0")]
        [Unit("unit_percent", "false")]
        [Visible("!BreakPointEnabled")]
        [Active("!asOutput")]
        public double BreakPointScale1
        {
            get { return this._breakPointScale1; }
            set { this._breakPointScale1 = value; RaisePropertyChanged("BreakPointScale1"); }
        }

        private double _breakPointValue2;
        [DisplayName("lblBreakPoint2Value")]
        [Group("Output_O")]
        [Order(260)]
        [RangeValidator(Max = "100", Min = "!BreakPoint2MinValue")]
        [Unit("unit_percent", "false")]
        [Visible("!BreakPointEnabled")]
        [Active("!asOutput")]
        public double BreakPointValue2
        {
            get { return this._breakPointValue2; }
            set { this._breakPointValue2 = value; RaisePropertyChanged("BreakPointValue2"); }
        }

        private double _breakPointScale2;
        [DisplayName("lblBreakPoint2Scale")]
        [Group("Output_O")]
        [Order(270)]
        [RangeValidator(Max = "100", Min = "!BreakPoint2MinScale")]
        [Unit("unit_percent", "false")]
        [Visible("!BreakPointEnabled")]
        [Active("!asOutput")]
        public double BreakPointScale2
        {
            get { return this._breakPointScale2; }
            set { this._breakPointScale2 = value; RaisePropertyChanged("BreakPointScale2"); }
        }

        /// <summary>
        /// Lower limit for the second breakpoint value. For example, a first value of 25 gives
        /// 25.1.
        /// </summary>
        public double BreakPoint2MinValue
        {
            get
            {
                return this.BreakPointValue1 + 0.1;
            }
        }

        /// <summary>
        /// Lower limit for the second breakpoint scale, derived the same way from the first scale.
        /// </summary>
        public double BreakPoint2MinScale
        {
            get
            {
                return this.BreakPointScale1 + 0.1;
            }
        }

        private AbstractConfigProfile _profile;
        public AbstractConfigProfile Profile
        {
            get { return _profile; }
            set { _profile = value; }
        }

        /// <summary>
        /// Virtual so derived outputs can report another channel. The base version requires a
        /// selected feeder.
        /// </summary>
        public virtual ChannelEnum MeasureChannel
        {
            get { return this.SelectedFeeder.MeasureChannel; }
        }

        /// <summary>
        /// Reports an error while no feeder is selected, which happens when the feeder list is
        /// empty or the selected feeder loses all its sources.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckSelectedDataSource()
        {
            CheckResult result = null;
            if (SelectedFeeder == null)
            {
                result = new CheckResult();
                string name = PropertyHelper.GetDisplayName(() => SelectedFeeder, "WendyProfileModule");
                result.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeSelected", "WendyProfileModule"), name);
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => SelectedFeeder));
            }

            return result;
        }

        /// <summary>
        /// Used to log a missing source in the source change handler.
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
