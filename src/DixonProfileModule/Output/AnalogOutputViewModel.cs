/*
 * Edits one analog current output: the user picks a feeder measurement, one of its scalar sources
 * and a current range. When custom settings are on, the user also sets delay, input range,
 * suppression and breakpoints. ReadFromContainer loads these from the output's CurrentOut block
 * and a BasisInfo block, checks that values outside custom control match what WriteToContainer
 * would derive, and resets change tracking. WriteToContainer writes the values back and then
 * rebuilds the status GUI metadata for the output. The setters cascade: a new feeder picks its
 * first source and resets custom values, and a new source or range re-derives input range and
 * suppression whenever custom settings are off.
 */
using CommonDeviceInterface.Profile;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using WendyProfileModule.Interfaces;
using WendyProfilModule.Groups;
using System.ComponentModel;
using CommonDAVFramework.Helper;
using DixonProfileModule.Interfaces;
using PelraVia.GeneratedCode;
using PelraVia.DefaultDataDescriptions;
using DravaRia.AtgCommunication;
using WendyProfileModule;
using BsonParser;
using GenericUIModule.WidgetDescription;
using WendyBaseInterface.WendyProfile;
using Prism.Mvvm;
using log4net;
using CommonDAVFramework.Attributes;
using CommonDeviceInterface;
using Microsoft.Win32;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using log4net.Util;

namespace DixonProfileModule.Output
{
    [I18N("TorvoZo")]
    public class AnalogOutputViewModel : BindableBase, IResetCustomSetting, IProfilePart
    {
        #region Constanten
        /// <summary>
        /// Address of the system status block; all suppression flag data sources below are built on
        /// it, and the live current gauge builds an equal address locally.
        /// </summary>
        private readonly BlockAddress _ba_systemState = new BlockAddress((byte)25, (byte)1, (short)0);
        #endregion Constanten

        #region Felder
        /// <summary>
        /// Mapping von dem DisplayText (push_off) auf ein boolen Wert, ob die Schaltung aktiv sein sollte.
        /// </summary>
        private Dictionary<String, bool> _customSettings = new Dictionary<string, bool>();
        
        /// <summary>
        /// Tracks the properties registered in InitChangeDetector and, through its SetHasChanges
        /// callback, sets HasChanges; it is created last in the constructor so its baseline holds
        /// the initial selections.
        /// </summary>
        private ChangeDetector<AnalogOutputViewModel> _changeDetector;

        /// <summary>
        /// Resolved once from the service locator and used only to localize the yes/no text of
        /// SuppressionEnabledImportant.
        /// </summary>
        private Ii18nManager i18nManager;
        #endregion Felder

        #region Knstruktor

        /// <summary>
        /// The order below matters. The feeder setter picks a source and resets custom values, but
        /// the current ranges are filled by Init only afterwards, so range lookups made by those
        /// setters find nothing. CurrentOutNumber is still 0 while they run, so the first source
        /// counts as the default even for output 2. The change detector takes its baseline last,
        /// after every initial value is in place.
        /// </summary>
        public AnalogOutputViewModel(int currentOutNumber, params IScalarMeasurement[] availableFeeder)
        {
            i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            _availableFeeder = availableFeeder;
            foreach (var item in _availableFeeder)
            {
                // Weak subscription to each feeder's ScalarSources changes, so a feeder that gains
                // or loses all its sources appears in or drops out of AvailableFeeder.
                PropertyChangedEventManager.AddHandler(item,  Item_PropertyChanged, "ScalarSources");   
            }

            // AvailableFeeder skips feeders without scalar sources, so when no feeder has any
            // source, both selections stay null.
            SelectedFeeder = AvailableFeeder.FirstOrDefault();
            // Repeats the first-source pick that the feeder setter already made; with a null
            // feeder AvailableSources is empty and the source becomes null.
            SelectedSource = AvailableSources.FirstOrDefault();

            CurrentOutNumber = currentOutNumber;

            // SrcInfo starts empty, so the static gauge gets no SrcName entry until it is set.
            _srcInfo = "";

            // Fills the four current ranges and selects 4 - 20 mA, replacing whatever range the
            // source setter looked up while the list was still empty.
            Init();

            InitChangeDetector();
        }

        /// <summary>
        /// Runs for a ScalarSources change on any feeder. If the selected feeder no longer has a
        /// source, it is no longer in AvailableFeeder and the selection is cleared; that also
        /// resets the Output custom values through the setter.
        /// </summary>
        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("AvailableFeeder");
            RaisePropertyChanged("SelectedFeeder");

            if (!AvailableFeeder.Contains(SelectedFeeder))
            {
                SelectedFeeder = null;
            }
        }
        #endregion Knstruktor

        #region Changedetection

        /// <summary>
        /// Registers the user-editable values that feed the CurrentOut block and BasisInfo, then
        /// records their current values as originals. The custom-settings flag itself is not
        /// registered, so toggling it alone does not mark the view model as changed.
        /// </summary>
        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<AnalogOutputViewModel>(this);
            _changeDetector.SetHasChanges = val => this.HasChanges = val;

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

            _changeDetector.SetOriginals();
        }

        private bool _hasChanges;

        /// <summary>
        /// Set only through the change detector callback; each set raises the notification, even if
        /// the value is unchanged.
        /// </summary>
        public bool HasChanges
        {
            get { return _hasChanges; }
            private set { _hasChanges = value; RaisePropertyChanged("HasChanges"); }
        }

        /// <summary>
        /// Makes the current values the new baseline so HasChanges can fall back to false;
        /// ReadFromContainer does the same after loading.
        /// </summary>
        public void SetOriginals()
        {
            _changeDetector.SetOriginals();
        }

        #endregion Changedetection

        #region ConfigGroups
        /// <summary>
        /// Built lazily by ConfigGroups on first access; until then the SelectedSource setter has
        /// no group to notify.
        /// </summary>
        private IEnumerable<ProfileConfigGroup> _configGroups;
        /// <summary>
        /// Kept so the feeder setter can update the group summary's channel; it is null until
        /// ConfigGroups is first read.
        /// </summary>
        WendyDavConfigGroup currentOutConfigGroup;
        /// <summary>
        /// One-based output index: it selects the CurrentOut block instance and the BasisInfo keys
        /// AOut&lt;n&gt;, and, as n - 1, the element of the per-output status arrays.
        /// </summary>
        public int CurrentOutNumber { get; }

        /// <summary>
        /// Creates the single config group for this output; its two patterns match the Group
        /// attributes Output and Output_O used on the properties below. The group reads
        /// MeasureChannel from the selected feeder at creation time.
        /// </summary>
        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            List<ProfileConfigGroup> listConfigGroups = new List<ProfileConfigGroup>();
            currentOutConfigGroup = new WendyDavConfigGroup(this, "^Output$", "^Output_O$", "TorvoZo", DisplayNameStringId_Key, OverviewColumn.Output, MeasureChannel, GroupType.CurrentOutput);
            listConfigGroups.Add(currentOutConfigGroup);

            return listConfigGroups;
        }

        /// <summary>
        /// Label key for outputs 1 to 4; any other number falls back to the generic lblCurrentOut.
        /// </summary>
        public string DisplayNameStringId_Key => CurrentOutNumber switch
        {
            1 => "lblCurrentOut1",
            2 => "lblCurrentOut2",
            3 => "lblCurrentOut3",
            4 => "lblCurrentOut4",
            _ => "lblCurrentOut"
        };

        /// <summary>
        /// Created once and cached; later feeder changes update this group through
        /// currentOutConfigGroup instead of rebuilding it.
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
        /// Rebuilds this output's entries in the container's status document and stores the
        /// document back. It adds suppression flags and warnings when suppression applies, and a
        /// static gauge for the source when the widget list has none. It also always adds a live
        /// gauge of the output current. All of this needs a feeder that is not an off feeder and a
        /// selected source that is not an off source.
        /// </summary>
        private void WriteStatusMetaDataToContainer(AtgContainer configContainer)
        {
            BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(configContainer);

            String statusMetadataGuiFlagsBasePath = "";
            var c = new CurrentOutStateConst();

            // An off feeder, a missing source or an off source adds nothing, and the document is
            // stored back as read.
            if (!(SelectedFeeder is IScalarMeasurementOff) && SelectedSource != null && !(SelectedSource is OffScalarSource))
            {
                string statusMetadataBasePath; //Prefixpath

                // Extended sources carry their own GUI path and also get the names of channels 1
                // and 2; all other sources use the feeder's path.
                if (SelectedSource is NumericScalarSourceExtended)
                {
                    statusMetaData.SetElement("GUI.Channels.1.Name.TT", "lblChannel1");
                    statusMetaData.SetElement("GUI.Channels.2.Name.TT", "lblChannel2");
                    statusMetadataBasePath = ((NumericScalarSourceExtended)SelectedSource).MetaDataGuiPath;
                }
                else
                {
                    statusMetadataBasePath = ((IMeasurement)SelectedFeeder).MetaDataGuiPath;
                }

                // Every widget added for this output, both flags and gauges, lives under
                // <base>.Widgets.
                string statusMetadataWidgetBasePath = statusMetadataBasePath + ".Widgets";

                ///SuppressionWarning: ACHTUNG es muss immer der WarningPrefix und die StateNummer verndert werden.
                if (SuppressionEnabled || (!GetCustomSettings("^Output$") && ((SelectedCurrentRange.Value == CurrentOutMode.MODE_20_4MA || (SelectedCurrentRange.Value == CurrentOutMode.MODE_4_20MA)))))
                {
                    // Reached when suppression is explicitly on, or when custom settings are off
                    // and the range is 4 - 20 or 20 - 4 mA; this matches what WriteToContainer
                    // puts into Suppressionenabled in that case. The flags widget gets default
                    // header entries only when its header is incomplete.
                    statusMetadataGuiFlagsBasePath = statusMetadataWidgetBasePath + ".StatusFlags";
                    SetWidgetHeader(statusMetadataGuiFlagsBasePath, statusMetaData);

                    // Feeders without a measure channel get fixed flag names
                    // CurrentSuppression_AO1 to AO4 with per-output labels. An output number
                    // outside 1 to 4 adds no flag or warning here, though the warning order below
                    // is still written.
                    if (((IMeasurement)SelectedFeeder).MeasureChannel == ChannelEnum.NoChannel)
                    {
                        switch (CurrentOutNumber)
                        {
                            case 1:
                                {
                                    BlockDataSource _bds_SystemStateCurrentOutStatus_0;

                                    // Watches element 0 of the system status output array with the
                                    // suppressed-status mask; one data source drives both the flag
                                    // and the warning state.
                                    _bds_SystemStateCurrentOutStatus_0 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, UInt16>(_ba_systemState, s => s._CurrentOutStatus[0], 2, (UInt32)c.STATUS_CURR_OUT_SUPPRESSED);

                                    statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + UIMetaDataFlagsWidgetPaths.FLAG_NAME("CurrentSuppression_AO1") + ".TT", "lblCurrentSuppressionAo1");
                                    statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR("CurrentSuppression_AO1") + ".C", "Blue");
                                    statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR("CurrentSuppression_AO1") + ".C", "Gray");
                                    statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + UIMetaDataFlagsWidgetPaths.FLAG_STATE("CurrentSuppression_AO1") + ".DS", _bds_SystemStateCurrentOutStatus_0);

                                    // The warning state index is the output number plus 4, so
                                    // output 1 uses state 5; all outputs share the one
                                    // LimitSuppression text.
                                    statusMetaData.SetElement(String.Format("GUI.Notification.Warning.{0}.State.{1}.State", "LimitSuppression", 5) + ".DS", _bds_SystemStateCurrentOutStatus_0);
                                    statusMetaData.SetElement(String.Format("GUI.Notification.Warning.{0}.Text", "LimitSuppression") + ".TT", "lblSuppressionActive");

                                    break;
                                }
                            case 2:
                                {
                                    BlockDataSource _bds_SystemStateCurrentOutStatus_1;

                                    // Same pattern as output 1: array element 1 and warning state
                                    // 6.
                                    _bds_SystemStateCurrentOutStatus_1 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, UInt16>(_ba_systemState, s => s._CurrentOutStatus[1], 2, (UInt32)c.STATUS_CURR_OUT_SUPPRESSED);

                                    statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + UIMetaDataFlagsWidgetPaths.FLAG_NAME("CurrentSuppression_AO2") + ".TT", "lblCurrentSuppressionAo2");
                                    statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR("CurrentSuppression_AO2") + ".C", "Blue");
                                    statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR("CurrentSuppression_AO2") + ".C", "Gray");
                                    statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + UIMetaDataFlagsWidgetPaths.FLAG_STATE("CurrentSuppression_AO2") + ".DS", _bds_SystemStateCurrentOutStatus_1);

                                    statusMetaData.SetElement(String.Format("GUI.Notification.Warning.{0}.State.{1}.State", "LimitSuppression", 6) + ".DS", _bds_SystemStateCurrentOutStatus_1);
                                    statusMetaData.SetElement(String.Format("GUI.Notification.Warning.{0}.Text", "LimitSuppression") + ".TT", "lblSuppressionActive");

                                    break;
                                }
                            case 3:
                                {
                                    BlockDataSource _bds_SystemStateCurrentOutStatus_2;
                                    // Third output: array element 2 and warning state 7.
                                    _bds_SystemStateCurrentOutStatus_2 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, UInt16>(_ba_systemState, s => s._CurrentOutStatus[2], 2, (UInt32)c.STATUS_CURR_OUT_SUPPRESSED);

                                    statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + UIMetaDataFlagsWidgetPaths.FLAG_NAME("CurrentSuppression_AO3") + ".TT", "lblCurrentSuppressionAo3");
                                    statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR("CurrentSuppression_AO3") + ".C", "Blue");
                                    statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR("CurrentSuppression_AO3") + ".C", "Gray");
                                    statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + UIMetaDataFlagsWidgetPaths.FLAG_STATE("CurrentSuppression_AO3") + ".DS", _bds_SystemStateCurrentOutStatus_2);

                                    statusMetaData.SetElement(String.Format("GUI.Notification.Warning.{0}.State.{1}.State", "LimitSuppression", 7) + ".DS", _bds_SystemStateCurrentOutStatus_2);
                                    statusMetaData.SetElement(String.Format("GUI.Notification.Warning.{0}.Text", "LimitSuppression") + ".TT", "lblSuppressionActive");

                                    break;
                                }
                            case 4:
                                {
                                    BlockDataSource _bds_SystemStateCurrentOutStatus_3;

                                    // Fourth output: array element 3 and warning state 8.
                                    _bds_SystemStateCurrentOutStatus_3 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, UInt16>(_ba_systemState, s => s._CurrentOutStatus[3], 2, (UInt32)c.STATUS_CURR_OUT_SUPPRESSED);

                                    statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + UIMetaDataFlagsWidgetPaths.FLAG_NAME("CurrentSuppression_AO4") + ".TT", "lblCurrentSuppressionAo4");
                                    statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR("CurrentSuppression_AO4") + ".C", "Blue");
                                    statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR("CurrentSuppression_AO4") + ".C", "Gray");
                                    statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + UIMetaDataFlagsWidgetPaths.FLAG_STATE("CurrentSuppression_AO4") + ".DS", _bds_SystemStateCurrentOutStatus_3);

                                    statusMetaData.SetElement(String.Format("GUI.Notification.Warning.{0}.State.{1}.State", "LimitSuppression", 8) + ".DS", _bds_SystemStateCurrentOutStatus_3);
                                    statusMetaData.SetElement(String.Format("GUI.Notification.Warning.{0}.Text", "LimitSuppression") + ".TT", "lblSuppressionActive");

                                    break;
                                }
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // Feeders with a channel use one generic path. The array element is
                        // CurrentOutNumber - 1, and the flag name joins the source name with the
                        // output number; for example, source Max on output 2 gives
                        // CurrentSuppressionMax2.
                        BlockDataSource _bds_SystemStateCurrentOutStatus;
                        _bds_SystemStateCurrentOutStatus = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, UInt16>(
                            _ba_systemState, s => s._CurrentOutStatus[CurrentOutNumber - 1], 2, (UInt32)c.STATUS_CURR_OUT_SUPPRESSED);

                        //Suppression Warnings zuordnen
                        statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + UIMetaDataFlagsWidgetPaths.FLAG_NAME("CurrentSuppression" + SelectedSource.Name + CurrentOutNumber.ToString()) + ".TT", "lblCurrentSuppressionAo_X");
                        // The generic label lblCurrentSuppressionAo_X receives the output number
                        // as its first parameter.
                        statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + UIMetaDataFlagsWidgetPaths.FLAG_NAME("CurrentSuppression" + SelectedSource.Name + CurrentOutNumber.ToString()) + ".TTP0", CurrentOutNumber.ToString());

                        statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR("CurrentSuppression" + SelectedSource.Name + CurrentOutNumber.ToString()) + ".C", "Blue");

                        statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR("CurrentSuppression" + SelectedSource.Name + CurrentOutNumber.ToString()) + ".C", "Gray");

                        // The flag state and the warning state at index CurrentOutNumber + 4 share
                        // one data source; output 3 gives 7, as in the fixed cases.
                        statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + UIMetaDataFlagsWidgetPaths.FLAG_STATE("CurrentSuppression" + SelectedSource.Name + CurrentOutNumber.ToString()) + ".DS", _bds_SystemStateCurrentOutStatus);

                        //Suppression Warnings Text zuordnen

                        statusMetaData.SetElement(String.Format("GUI.Notification.Warning.{0}.State.{1}.State", "LimitSuppression", CurrentOutNumber + 4) + ".DS", _bds_SystemStateCurrentOutStatus);

                        statusMetaData.SetElement(String.Format("GUI.Notification.Warning.{0}.Text", "LimitSuppression") + ".TT", "lblSuppressionActive");
                    }

                    // Display order of the shared LimitSuppression warning; it is written for
                    // every output that shows suppression.
                    statusMetaData.SetElement(String.Format("GUI.Notification.Warning.{0}.Order", "LimitSuppression") + ".C", 300);
                }

                //Wert am Start des Ruflaufes
                GetStartValue();

                //Status
                statusMetadataGuiFlagsBasePath = "";
                // Searches the existing widget list for a widget whose name maps back to the
                // selected source's name; if GetElement yields null, the null-conditional lookup
                // treats it as no match.
                var listAoFlags = (BsonNode)statusMetaData.GetElement(statusMetadataWidgetBasePath);

                var AoFlags = listAoFlags?.Elements.FirstOrDefault(e => UIMetaDataPaths.GetDataSrcNameFromWidgetName(e.ElementName) == ((AbstractScalarSource)SelectedSource).Name);

                // Without a matching widget, a LinGaugeStatic widget for the source is added,
                // named from the source name, the gauge type and AO<n>. Its UIOrder 130 + n + 3
                // gives 134 for output 1, one below the live gauge of an extended source.
                if (AoFlags == null)
                {
                    //Es werden keine Flags angezeigt, wenn der Druck nicht angezeigt wird.
                    //Um zu gewhrleisten, dass er jedoch gesuppressed wird, muss diese Funktionalitt manuell geschrieben werden.
                    statusMetadataGuiFlagsBasePath = statusMetadataWidgetBasePath + "." + GenericUIModule.WidgetDescription.UIMetaDataPaths.GetWidgetName(((AbstractScalarSource)SelectedSource).Name, "LinGaugeStatic", "AO" + CurrentOutNumber);
                    statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + ".UIType.Name.C", "LinGaugeStatic");         //UI Postition abbildung
                    statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + ".UIType.Version.C", 1);
                    statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + ".UIPriority.C", 1);
                    statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + ".UIOrder.C", 130 + CurrentOutNumber + 3);
                    statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + ".Name.TT", ((AbstractScalarSource)SelectedSource).DisplayNameStringId);

                    // SrcName is written only for non-empty SrcInfo, which becomes the parameter
                    // of lblCout_X.
                    if (!string.IsNullOrEmpty(SrcInfo))
                    {
                        statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + ".SrcName.TT", "lblCout_X");
                        statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + ".SrcName.TTP0", SrcInfo);
                    }

                    statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + ".MeasRangeMin.C", SelectedSource.DisplayRangeMin);
                    statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + ".MeasRangeMax.C", SelectedSource.DisplayRangeMax);
                    // Value data source, scale, unit and the measurement-not-ok status all come
                    // from the selected source and feeder.
                    statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + ".Value.DS", SelectedSource.ValueSource);
                    statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + ".Value.S", (float)SelectedSource.Scale);
                    statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + ".Unit.C", ((AbstractScalarSource)SelectedSource).UnitId);
                    statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + ".COK.DS", ((IMeasurement)SelectedFeeder).MeasurementNotOkBlockDataSource);

                    var startValueTempPath = statusMetadataGuiFlagsBasePath + ".StartValue.C";

                    // Start value by alarm mode: Negative and Dual start at the display minimum,
                    // Positive at the display maximum; any other mode writes no StartValue.
                    if (SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Negative)
                    {
                        statusMetaData.SetElement(startValueTempPath, SelectedSource.DisplayRangeMin);
                    }
                    if (SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Positive)
                    {
                        statusMetaData.SetElement(startValueTempPath, SelectedSource.DisplayRangeMax);
                    }
                    if (SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Dual)
                    {
                        statusMetaData.SetElement(startValueTempPath, SelectedSource.DisplayRangeMin);
                    }
                }
                else
                {
                    // An existing widget keeps its entries except priority, where 2 is raised to
                    // 1; a missing priority reads as int.MaxValue and stays untouched.
                    var startWidgetPriorityPath = statusMetadataWidgetBasePath + "." + AoFlags.ElementName + ".UIPriority.C";
                    if (statusMetaData.GetElementValueOrFallback<int>(startWidgetPriorityPath, int.MaxValue) == 2)
                    {
                        statusMetaData.SetElement(startWidgetPriorityPath, 1);
                    }
                }

                // Live gauge of the output current, named AnalogOut<n> and fed from element n - 1
                // of the system status current array.
                statusMetadataGuiFlagsBasePath = statusMetadataWidgetBasePath + ".AnalogOut" + CurrentOutNumber.ToString();
                // Equal to _ba_systemState.
                var _ba_system = new BlockAddress((byte)25, (byte)1, (short)0);
                var _bds_CurrentOutStatus = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, UInt16>(
                    _ba_system, s => s._CurrentOut[CurrentOutNumber - 1]);
                statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + ".UIType.Name.C", "LinGauge");
                statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + ".UIType.Version.C", 1);
                statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + ".UIPriority.C", 2);
                // Extended sources place this gauge right after their static gauge (135 for output
                // 1); every other source moves it to order 600.
                statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + ".UIOrder.C", SelectedSource is NumericScalarSourceExtended ? 130 + CurrentOutNumber + 4 : 600);

                SetCurrentOutWidgetHeader(SelectedFeeder, statusMetadataGuiFlagsBasePath, statusMetaData);

                // The gauge has a fixed 0 to 20 mA scale whatever range is selected; the raw value
                // gets a scale of 0.001 and the milliampere unit.
                statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + ".MeasRangeMax.C", 20);
                statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + ".MeasRangeMin.C", 0);
                statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + ".Value.DS", _bds_CurrentOutStatus);
                statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + ".Value.S", 0.001f);
                statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + ".Unit.C", "unit_milliampere");
                statusMetaData.SetElement(statusMetadataGuiFlagsBasePath + ".COK.DS", ((IMeasurement)SelectedFeeder).MeasurementNotOkBlockDataSource);
            }


            // Runs in every case, so even an off or empty selection writes back the status
            // document it read.
            ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);
        }

        private string _srcInfo;
        /// <summary>
        /// Extra source text that the static gauge shows through lblCout_X; an empty value leaves
        /// SrcName out.
        /// </summary>
        public string SrcInfo
        {
            get { return _srcInfo; }
            set
            {
                _srcInfo = value;
                RaisePropertyChanged("SrcInfo");
            }

        }


        #region MetadataFunctions




        /// <summary>
        /// Writes a default Flags header (priority 1, label lblCurrentSuppression, order 570)
        /// unless type name, version, priority and name all exist. The non-short-circuit &amp;
        /// evaluates every check; if any entry is missing, all five are overwritten. UIOrder is
        /// written but never checked.
        /// </summary>
        private void SetWidgetHeader(string pathPrefix, BsonDocument bson)
        {
            if (!(bson.PathExist(pathPrefix + ".UIType.Name.C")
                & bson.PathExist(pathPrefix + ".UIType.Version.C")
                & bson.PathExist(pathPrefix + ".UIPriority.C")
                & bson.PathExist(pathPrefix + ".Name.TT")))
            {
                bson.SetElement(pathPrefix + ".UIType.Name.C", "Flags");
                bson.SetElement(pathPrefix + ".UIType.Version.C", 1);
                bson.SetElement(pathPrefix + ".UIPriority.C", 1);
                bson.SetElement(pathPrefix + ".Name.TT", "lblCurrentSuppression");
                bson.SetElement(pathPrefix + ".UIOrder.C", 570);
            }
        }

        /// <summary>
        /// Names the live current gauge: without a measure channel the label carries the output
        /// number as a parameter; otherwise the plain label is used. Derived classes may override
        /// it.
        /// </summary>
        protected virtual void SetCurrentOutWidgetHeader(IScalarMeasurement _selectedFeeder, string prefix, BsonDocument bson)
        {
            if (((IMeasurement)_selectedFeeder).MeasureChannel == ChannelEnum.NoChannel)
            {
                bson.SetElement(prefix + ".Name.TT", "lblAnalogOutput_0");
                bson.SetElement(prefix + ".Name.TTP0", CurrentOutNumber.ToString());
            }
            else
            {
                bson.SetElement(prefix + ".Name.TT", "lblAnalogOutput");
            }

        }




        /// <summary>
        /// Overridable hook called from WriteStatusMetaDataToContainer; the base returns 0.
        /// </summary>
        protected virtual double GetStartValue()
        {
            return 0;
        }

        #endregion MetadataFunctions
        #endregion ConfigGroups

        #region BlockFunctions

        /// <summary>
        /// Writes the selections into CurrentOut block 7/&lt;n&gt; and BasisInfo block 10/1, then
        /// rebuilds the status metadata. With no source, only the metadata step runs and this
        /// method sets no block fields.
        /// </summary>
        public void WriteToContainer(AtgContainer container)
        {
            CurrentOut _out = container.GetBlock<CurrentOut>((byte)7, (byte)CurrentOutNumber);
            var basisInfo = container.GetBlock<BasisInfo>((byte)10, (byte)1);

            ///NoneDataSource 
            if (SelectedSource == null)
            {
                WriteStatusMetaDataToContainer(container);
                return;
            }

            var dataSource = SelectedSource.Source;

            // A test-value feeder with both test flags on routes the source's TestSource to the
            // output, if the source has one; otherwise the normal source is written.
            if (((SelectedFeeder is IScalarMeasurementTestValue)))
            {
                var indicator = (IScalarMeasurementTestValue)SelectedFeeder;

                if (indicator.TestValueEnabled && indicator.TestValueToCurrentOutEnabled)
                {
                    if (SelectedSource.TestSource != null)
                    {
                        dataSource = SelectedSource.TestSource;
                    }
                }
            }

            _out.Datasource = dataSource;// Hilfsquelle ODER Quelle. 
            _out.Mode = SelectedCurrentRange.Value;
            // BasisInfo keeps what the block cannot: the effective custom-settings flag and the
            // feeder's index in the filtered AvailableFeeder list, for example under
            // AOut2.SelectedFeeder. ReadFromContainer maps the index back through the same
            // filtered list. A feeder missing from that list is stored as -1.
            basisInfo.SetValue("AOut" + CurrentOutNumber + ".CS", GetCustomSettings("^Output$"));
            basisInfo.SetValue("AOut" + CurrentOutNumber + ".SelectedFeeder", AvailableFeeder.ToList().IndexOf(SelectedFeeder));

            // The status source is always the feeder's measurement-not-ok source;
            // ReadFromContainer rejects a block with a different one unless
            // ProfileHelper.checkInactive() is true.
            _out.Statussource = ((IMeasurement)SelectedFeeder as IMeasurement).MeasurementNotOkSource;

            //Aufruff haben true und erst dann ist _out.Delaytime  != 0
            if (GetCustomSettings("^Output$"))
            {
                // Custom values: the delay in seconds is stored as milliseconds, so 2.5 s becomes
                // 2500, and the 0 to 20 s validator keeps it within Int16. Breakpoints in percent
                // are stored in tenths: 25.0 becomes 250, and the cast drops further decimals, so
                // 12.34 becomes 123.
                _out.Delaytime = Convert.ToInt16(CurrentDelay * 1000f);
                _out.Suppressionenabled = SuppressionEnabled;
                _out.Measrangemin = InputRangeMin;
                _out.Measrangemax = InputRangeMax;

                _out.Breakpoint.Bendpointisactive = BreakPointEnabled;
                _out.Breakpoint.Breakpointscale1 = (Int16)(BreakPointScale1 * 10);
                _out.Breakpoint.Breakpointscale2 = (Int16)(BreakPointScale2 * 10);
                _out.Breakpoint.Breakpointvalue1 = (Int16)(BreakPointValue1 * 10);
                _out.Breakpoint.Breakpointvalue2 = (Int16)(BreakPointValue2 * 10);
            }
            else
            {
                // Without custom settings the block gets fixed derived values: no delay,
                // suppression exactly for 4 - 20 and 20 - 4 mA, the source's own range and no
                // breakpoint. The four breakpoint value fields are left as they were.
                // ReadFromContainer compares delay, suppression and breakpoint flag against these.
                _out.Delaytime = 0;
                _out.Suppressionenabled = (SelectedCurrentRange.Value == CurrentOutMode.MODE_20_4MA || SelectedCurrentRange.Value == CurrentOutMode.MODE_4_20MA);
                _out.Measrangemin = (float) SelectedSource.RangeMin;
                _out.Measrangemax = (float) SelectedSource.RangeMax;
                _out.Breakpoint.Bendpointisactive = false;
            }

            WriteStatusMetaDataToContainer(container);
        }

        /// <summary>
        /// Loads this output only when BasisInfo holds AOut&lt;n&gt;.SelectedFeeder; otherwise the
        /// current selections stay. In both cases the change detector then takes the resulting
        /// values as its baseline.
        /// </summary>
        public void ReadFromContainer(AtgContainer container)
        {
            CurrentOut _out = container.GetBlock<CurrentOut>((byte)7, (byte)CurrentOutNumber);
            var basisInfo = container.GetBlock<BasisInfo>((byte)10, (byte)1);
            
            if (basisInfo.PathExist("AOut" + CurrentOutNumber + ".SelectedFeeder"))
            {            
                // The stored index picks the feeder from the filtered AvailableFeeder list.
                // Setting it resets the custom values and picks a first source, which the block's
                // data source then replaces.
                SelectedFeeder = AvailableFeeder.ToList()[basisInfo.GetValue<int>("AOut" + CurrentOutNumber + ".SelectedFeeder")];
                SelectedSource = AvailableSources.FirstOrDefault(x => x.Source == _out.Datasource);
                //Test values
                if (SelectedFeeder is IScalarMeasurementTestValue )
                {
                    var indicator = (IScalarMeasurementTestValue)SelectedFeeder;
                    if (indicator.TestValueEnabled && indicator.TestValueToCurrentOutEnabled)
                    {
                        // When test values are routed, the block holds a TestSource, so a
                        // TestSource match wins and a plain Source match is the fallback.
                        SelectedSource = AvailableSources.FirstOrDefault(x => x.TestSource == _out.Datasource) ?? AvailableSources.FirstOrDefault(x => x.Source == _out.Datasource);
                    }
                }     
                // An unknown data source throws ProfileConstandException unless
                // ProfileHelper.checkInactive() is true; in that case the first source is taken.
                if (SelectedSource == null)
                {
                    if (!ProfileHelper.checkInactive())
                        throw new ProfileConstandException("CurrentOut.Datasource");
                    
                    SelectedSource = AvailableSources.FirstOrDefault();
                }

                // The mode must be one of the four ranges built in InitCurrentRanges; otherwise
                // the profile is rejected.
                SelectedCurrentRange = AvailableCurrentRanges.FirstOrDefault(x => x.Value == _out.Mode);
                if (SelectedCurrentRange == null)
                {
                    throw new ProfileConstandException("CurrentOut.Mode");
                }
                // The custom flag is restored before the individual values are read. The feeder
                // setter above resets the custom values, and the source and range setters
                // overwrite input range and suppression whenever custom settings are off.
                SetCustomSettings("^Output$", basisInfo.GetValue<bool>("AOut" + CurrentOutNumber + ".CS"));
                if (_out.Statussource != ((IMeasurement)SelectedFeeder as IMeasurement).MeasurementNotOkSource)
                {
                    if (!ProfileHelper.checkInactive())
                    throw new ProfileConstandException("CurrentOut.StatusSource");
                }
                // With custom settings on, the block's values are taken as they are and converted
                // back: Delaytime 2500 gives 2.5 s, and Breakpointscale1 250 gives 25.0 %.
                if (GetCustomSettings("^Output$"))
                {
                    CurrentDelay = _out.Delaytime / 1000f;
                    SuppressionEnabled = _out.Suppressionenabled;
                    InputRangeMin = _out.Measrangemin;
                    InputRangeMax = _out.Measrangemax;

                    BreakPointEnabled = _out.Breakpoint.Bendpointisactive;
                    BreakPointScale1 = _out.Breakpoint.Breakpointscale1 / 10d;
                    BreakPointScale2 = _out.Breakpoint.Breakpointscale2 / 10d;
                    BreakPointValue1 = _out.Breakpoint.Breakpointvalue1 / 10d;
                    BreakPointValue2 = _out.Breakpoint.Breakpointvalue2 / 10d;
                }
                else
                {
                    // Without custom settings the block must hold exactly what WriteToContainer
                    // derives; a mismatch in delay, suppression or breakpoint flag throws with the
                    // field name. Measrangemin and Measrangemax are not compared.
                    if (!_out.Delaytime.Equals(0))
                    {
                        throw new ProfileConstandException("CurrentOut.Delaytime");
                    }
                    if (_out.Suppressionenabled != (SelectedCurrentRange.Value == CurrentOutMode.MODE_20_4MA || SelectedCurrentRange.Value == CurrentOutMode.MODE_4_20MA))
                    {
                        throw new ProfileConstandException("CurrentOut.Suppressionenabled");
                    }
                    if (_out.Breakpoint.Bendpointisactive != false)
                    {
                        throw new ProfileConstandException("CurrentOut.Breakpoint.Bendpointisactive");
                    }

                }


            }
            //ChangeDetector-Initalisieren
            _changeDetector.SetOriginals();
        }
        #endregion BlockFunctions

        #region IResetCustomSetting

        /// <summary>
        /// Restores defaults for the Output group only; any other group name does nothing. Delay
        /// becomes 0, the input range follows the source when one is selected, suppression follows
        /// the range (false when there is none), and breakpoints are off at 25 and 75 % for both
        /// value and scale. The feeder setter calls this on every assignment.
        /// </summary>
        public void ResetCustomSetting(String groupName)
        {
            if (groupName == "^Output$")
            {
                PropertyHelper.ForcePropertyChange(x => CurrentDelay = x, 0);

                if (SelectedSource != null)
                {
                    PropertyHelper.ForcePropertyChange(x => InputRangeMin = x, (float)SelectedSource.RangeMin);
                    PropertyHelper.ForcePropertyChange(x => InputRangeMax = x, (float)SelectedSource.RangeMax);
                }
                SuppressionEnabled = ((SelectedCurrentRange == null) ? false : (SelectedCurrentRange.Value == CurrentOutMode.MODE_20_4MA || SelectedCurrentRange.Value == CurrentOutMode.MODE_4_20MA));

                BreakPointEnabled = false;

                PropertyHelper.ForcePropertyChange(x => BreakPointScale1 = x, 25);
                PropertyHelper.ForcePropertyChange(x => BreakPointScale2 = x, 75);

                PropertyHelper.ForcePropertyChange(x => BreakPointValue1 = x, 25);
                PropertyHelper.ForcePropertyChange(x => BreakPointValue2 = x, 75);
            }
        }

        #endregion IResetCustomSetting

        #region IHasCustomSettings
        /// <summary>
        /// True only when a value is stored for the group, the feeder is not an off feeder, a
        /// non-off source is selected and the stored value is true; an unknown group gives false.
        /// Switching to an off source therefore disables the custom values without losing the
        /// stored flag.
        /// </summary>
        public bool GetCustomSettings(string groupName)
        {
             return (_customSettings.ContainsKey(groupName) && IsFeederNotOff && SelectedSourceOff && _customSettings[groupName]);
        }

        /// <summary>
        /// Stores the flag for any group name. The empty property name tells bindings that every
        /// property may have changed, because many Active and Visible conditions depend on this
        /// flag.
        /// </summary>
        public void SetCustomSettings(string groupName, bool value)
        {
            _customSettings[groupName] = value;
            RaisePropertyChanged("");
        }

        /// <summary>
        /// Custom settings are offered whenever the source is missing or is not an off source;
        /// groupName is not examined.
        /// </summary>
        public bool HasCustomSettings(string groupName)
        {
            // Der Aktuelle Ausgang kann auch ein OklaToOklaOutput sein.
            // Daher muss es immer selectiert sein knnen.
            return (_selectedSource == null || !(_selectedSource is OffScalarSource)) ;
        }

        #endregion IHasCustomSettings

        private void Init()
        {
            InitCurrentRanges();
        }

        /// <summary>
        /// Builds the four selectable ranges in display order and defaults to 4 - 20 mA. The range
        /// setter derives suppression from it, so while custom settings are off the 4 - 20 mA
        /// default turns suppression on.
        /// </summary>
        private void InitCurrentRanges()
        {
            _availableCurrentRanges.Add(new CurrentRange("0 - 20 mA", "0 - 20 mA", CurrentOutMode.MODE_0_20MA));
            _availableCurrentRanges.Add(new CurrentRange("4 - 20 mA", "4 - 20 mA", CurrentOutMode.MODE_4_20MA));
            _availableCurrentRanges.Add(new CurrentRange("20 - 4 mA", "20 - 4 mA", CurrentOutMode.MODE_20_4MA));
            _availableCurrentRanges.Add(new CurrentRange("20 - 0 mA", "20 - 0 mA", CurrentOutMode.MODE_20_0MA));

            SelectedCurrentRange = _availableCurrentRanges.Find(x => x.Value == CurrentOutMode.MODE_4_20MA);
        }

        #region AvailableFeeder

        /// <summary>
        /// Available feeder are not modell.
        /// </summary>
        IScalarMeasurement[] _availableFeeder;

        /// <summary>
        /// Only feeders with at least one scalar source; the array is rebuilt on every read.
        /// </summary>
        public IScalarMeasurement[] AvailableFeeder => _availableFeeder.Where(s => s.ScalarSources.Any()).ToArray();

        /// <summary>
        /// Drives the Visible attribute of SelectedFeeder. It is true with more than one available
        /// feeder or with no selection. With at most one feeder and a selection, it is true only if
        /// an off feeder is among them.
        /// </summary>
        public bool FeederSelectionAvailable
        {
            get
            {
                if (AvailableFeeder != null)
                {
                    if (AvailableFeeder.Count() <= 1 && SelectedFeeder != null)
                    {
                        return AvailableFeeder.Any(x => x is IScalarMeasurementOff);
                    }
                    return true;
                }
                return false;

            }
        }
        #endregion availableFeeder

        #region selectedFeeder

        private IScalarMeasurement _selectedFeeder;

        [DisplayName("lblSelectedSource")]
        [Description("ttSelectedSource")]
        [Group("Output")]
        [Order(5)]
        [Selection("AvailableFeeder", "DisplayName")]
        [Visible("!FeederSelectionAvailable")]
        public IScalarMeasurement SelectedFeeder
        {
            get { return _selectedFeeder; }
            // Unhooks the old feeder, updates the config group's channel (the default for null),
            // then hooks the new feeder and picks its first source. It always resets the Output
            // custom values last, even when the same feeder is set again.
            set
            {
                if (_selectedFeeder != null)
                {
                    _selectedFeeder.PropertyChanged -= SelectedFeeder_PropertyChanged;
                }
                _selectedFeeder = value;
                RaisePropertyChanged("SelectedFeeder");
                RaisePropertyChanged("AvailableSources");
                RaisePropertyChanged("MeasureChannel");
                if (currentOutConfigGroup != null)
                {
                    currentOutConfigGroup.GroupSummary.Channel = value?.MeasureChannel ?? default(ChannelEnum);
                }

                if (_selectedFeeder != null)
                {
                    _selectedFeeder.PropertyChanged += SelectedFeeder_PropertyChanged;
                    SelectedSource = AvailableSources.FirstOrDefault();
                }

                ResetCustomSetting("^Output$");
            }
        }

        /// <summary>
        /// When the selected feeder's sources change, a default selection is picked again from the
        /// new list: Max for output 2 when present, otherwise the first source. An off source is
        /// matched to the new list's off source. Any other selection is cleared, so
        /// CheckSelectedSourceNotNull reports it.
        /// </summary>
        protected virtual void SelectedFeeder_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ScalarSources")
            {
                RaisePropertyChanged("AvailableSources");
               
                if (isDefaultSourceSelected)
                {
                    var feederMaxSource = AvailableSources.FirstOrDefault(x => x.Name == "Max");

                    if (CurrentOutNumber == 2 && feederMaxSource != null)
                    {
                        SelectedSource = feederMaxSource;
                    }
                    else
                    {
                        SelectedSource = AvailableSources.FirstOrDefault();
                    }
                }
                else
                {
                    if (SelectedSource is OffScalarSource)
                    {
                        SelectedSource = AvailableSources.FirstOrDefault(x => x is OffScalarSource);
                    }
                    else
                    {
                        SelectedSource = null;
                    }
                }
            }
        }
        #endregion selectedFeeder


        #region Source

        /// <summary>
        /// Source selection is offered only when there is more than one source.
        /// </summary>
        public bool SourceSelectionAvailable => AvailableSources != null && AvailableSources.Count() > 1;

        /// <summary>
        /// Sources of the selected feeder, limited to numeric and off sources; the cast in Select
        /// requires off sources to be NumericScalarSource instances too. The query is evaluated
        /// anew on each enumeration and is empty without a feeder.
        /// </summary>
        public IEnumerable<NumericScalarSource> AvailableSources
            => SelectedFeeder != null
               ? SelectedFeeder.ScalarSources.Where(x => x is NumericScalarSource || x is OffScalarSource).Select(x => (NumericScalarSource)x)
               : new List<NumericScalarSource>();

        private NumericScalarSource _selectedSource;

        [DisplayName("lblEvaluation")]
        [Description("ttEvaluation")]
        [Group("Output")]
        [Order(10)]
        [Selection("AvailableSources", "DisplayName")]
        [Visible("!SourceSelectionAvailable")]
        public NumericScalarSource SelectedSource
        {
            get { return _selectedSource; }
            // Order matters: the default flag is recomputed from the new value before the handler
            // runs. The handler is called once directly so the input range and valid limits follow
            // the new source at once. An off source forces 0 - 20 mA, or 0 - 21 mA if that range
            // is offered.
            set
            {
                if (_selectedSource != null)
                {
                    _selectedSource.PropertyChanged -= SelectedSource_PropertyChanged;
                }

                _selectedSource = value;
                isDefaultSourceSelected = GetIsDefaultSourceSelected();

                if (_selectedSource != null)
                {
                    ///Wenn der ausgewhlte Ausgang ein Nullausgang ist, dann soll der Strombereich automatisch auf 0-20 mA eingestellt werden.
                    if (_selectedSource is OffScalarSource)
                    {
                        var currentRange = AvailableCurrentRanges.FirstOrDefault(x => x.Value == CurrentOutMode.MODE_0_20MA) ?? AvailableCurrentRanges.FirstOrDefault(x => x.Value == CurrentOutMode.MODE_0_21MA);
                        SelectedCurrentRange = currentRange;

                    }
                    _selectedSource.PropertyChanged += SelectedSource_PropertyChanged;
                    SelectedSource_PropertyChanged(null, null);
                }

                // Local lookup of the group in the cached list; before ConfigGroups is first read
                // the list is null and no notification is sent.
                var currentOutConfigGroup = _configGroups?.First(x => x is WendyDavConfigGroup) as WendyDavConfigGroup;
                currentOutConfigGroup?.RaiseCustomSettingVisibleChanged();
                
                RaisePropertyChanged("SelectedSource");

            }
        }

        /// <summary>
        /// True when the current source is the one GetIsDefaultSourceSelected would choose;
        /// SelectedFeeder_PropertyChanged uses it to decide between picking the default again and
        /// clearing the selection.
        /// </summary>
        private bool isDefaultSourceSelected = true;

        /// <summary>
        /// Output 2 defaults to a source named Max when the feeder has one; every other case uses
        /// the first source. A null source counts as the default when the list is empty, for
        /// example with no feeder.
        /// </summary>
        private bool GetIsDefaultSourceSelected()
        {
            var feederMaxSource = AvailableSources.FirstOrDefault(x => x.Name == "Max");

            if (CurrentOutNumber == 2 && feederMaxSource != null)
            {
                return feederMaxSource == _selectedSource;
            }

            return (_selectedSource == AvailableSources.FirstOrDefault());
            
        }

        /// <summary>
        /// Cross check: null means valid; otherwise the result names SelectedSource and carries the
        /// localized prompt lblSelectNewValue.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckSelectedSourceNotNull()
        {
            CheckResult result = null;

            if (SelectedSource == null)
            {
                result = new CheckResult();
                result.Message = PropertyHelper.GetLocalizedString("lblSelectNewValue", "TorvoZo");
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => SelectedSource));
            }

            return result;
        }

        /// <summary>
        /// Refreshes the valid input limits. With custom settings off, it copies the source's
        /// RangeMin and RangeMax into the input range, so a later write carries the source range. A
        /// null source is logged and skipped.
        /// </summary>
        void SelectedSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("ValidInputRangeMin");
            RaisePropertyChanged("ValidInputRangeMax");

            if (!GetCustomSettings("^Output$"))
            {
                if (SelectedSource == null)
                {
                    logger.Error("SelectedSource_PropertyChanged: SelectedSource is null");
                    return;
                }
                InputRangeMin = (float)SelectedSource.RangeMin;
                InputRangeMax = (float)SelectedSource.RangeMax;
            }
        }

        /// <summary>
        /// Unit id of the selected source, used by the input range fields; it is empty without a
        /// source.
        /// </summary>
        public string Unit
        {
            get
            {
                if (_selectedSource == null)
                {
                    return "";
                }
                return _selectedSource.UnitId;
            }
        }
        #endregion source

        #region CurrentRange

        /// <summary>
        /// Filled only by InitCurrentRanges, so any lookup before Init runs finds nothing.
        /// </summary>
        private readonly List<CurrentRange> _availableCurrentRanges = new List<CurrentRange>();

        public IEnumerable<CurrentRange> AvailableCurrentRanges => _availableCurrentRanges;

        /// <summary>
        /// Also true for a null feeder, since only an IScalarMeasurementOff makes it false.
        /// </summary>
        private bool IsFeederNotOff => !(SelectedFeeder is IScalarMeasurementOff);
        /// <summary>
        /// True only for a non-null source that is not an off source.
        /// </summary>
        private bool SelectedSourceOff => _selectedSource != null && !(_selectedSource is OffScalarSource);

        private CurrentRange _selectedCurrentRange;


        [Important(true)]
        [DisplayName("lblCurrentOutputMode")]
        [Description("ttCurrentOutputMode")]
        [Group("Output")]
        [Order(20)]
        [Selection("AvailableCurrentRanges", "DisplayName")]
        [Active("!IsFeederNotOff")]
        [Visible("!SelectedSourceOff")]
        public CurrentRange SelectedCurrentRange
        {
            get { return _selectedCurrentRange; }
            // With custom settings off, the suppression field follows the range directly and
            // bypasses the setter: 20 - 4 mA turns it on and 0 - 20 mA turns it off. With custom
            // settings on, the stored choice is kept. SuppressionEnabled is raised in both cases.
            set
            {
                _selectedCurrentRange = value;
                RaisePropertyChanged("SelectedCurrentRange");
                RaisePropertyChanged("SuppressionAvailable");

                if (!GetCustomSettings("^Output$") && _selectedCurrentRange != null)
                {
                    _suppressionEnabled = (_selectedCurrentRange.Value == CurrentOutMode.MODE_20_4MA || _selectedCurrentRange.Value == CurrentOutMode.MODE_4_20MA);
                }
                RaisePropertyChanged("SuppressionEnabled");
            }
        }

        /// <summary>
        /// Suppression can be edited only with a non-off feeder and source, a range of 4 - 20 or 20
        /// - 4 mA, and custom settings on.
        /// </summary>
        public bool SuppressionAvailable
        {
            get
            {
                if (!IsFeederNotOff)
                {
                    return false;
                }
                if (!SelectedSourceOff)
                {
                    return false;
                }
                if (SelectedCurrentRange == null)
                {
                    return false;
                }
                var v = SelectedCurrentRange.Value;
                return ((v == CurrentOutMode.MODE_4_20MA || v == CurrentOutMode.MODE_20_4MA) && GetCustomSettings("^Output$"));
            }
        }
        #endregion CurrentRange

        /// <summary>
        /// TRC-407
        /// </summary>
        public bool AsOutput
        {
            // True when the feeder is not an off feeder and custom settings are effective; the
            // custom-only fields use it in their Active attributes.
            get
            {
                if (!IsFeederNotOff)
                {
                    return false;
                }

                return GetCustomSettings("^Output$");
            }
        }
        #region CurrentSuppression
      
        /// <summary>
        /// So that it only appears if CustomSettings are off.
        /// </summary>
        [Important(true)]
        [DisplayName("lblCurrentSuppression")]
        [Description("ttCurrentSuppression")]
        [Group("Output")]
        [Order(200)]
        [Visible(false)]
        public string SuppressionEnabledImportant
        {
            // Localized yes or no for SuppressionEnabled, looked up in the shared dictionary on
            // every read.
            get
            {
                return i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")[SuppressionEnabled ? "lblYes" : "lblNo"] as string;
            }
        }
        private bool _suppressionEnabled;

        [DisplayName("lblCurrentSuppression")]
        [Description("ttCurrentSuppression")]
        [Group("Output_O")]
        [Order(200)]
        [Active("!SuppressionAvailable")]
        public bool SuppressionEnabled
        {
            // The stored flag counts only for 4 - 20 and 20 - 4 mA. With custom settings on, a
            // flag set under 4 - 20 mA reads false after switching to 0 - 20 mA and true again
            // after switching back.
            get
            {
                // Wird nicht von Pro abgedeckt (wie 4 ..20):
                // Wenn variabel gesetzt wird, dann sollte die entsprechende Funktion aktiviert werden.
                return _suppressionEnabled && (SelectedCurrentRange.Value == CurrentOutMode.MODE_20_4MA || SelectedCurrentRange.Value == CurrentOutMode.MODE_4_20MA);
            }
            set
            {
                _suppressionEnabled = value;
                RaisePropertyChanged("SuppressionEnabled");
            }
        }
        #endregion CurrentSuppression

        #region CurrentDelay
        /// <summary>
        /// Seconds, 0 to 20 with one decimal; written as milliseconds only when custom settings are
        /// on.
        /// </summary>
        private float _currentDelay;

        [DisplayName("lblCurrentDelay")]
        [Description("ttCurrentDelay")]
        [Group("Output_O")]
        [Order(210)]
        [RangeValidator(Min = "0", Max = "20")]
        [DecimalPlaces("1")]
        [Unit("unit_second", "false")]
        [Active("!AsOutput")]
        public float CurrentDelay
        {
            get { return _currentDelay; }
            set
            {
                _currentDelay = value;
                RaisePropertyChanged("CurrentDelay");
            }
        }
        #endregion CurrentDelay

        #region InputRangeMin-/Max

        /// <summary>
        /// When on, the fixed limits replace both the valid and the inner input limits; changing
        /// them does not raise ValidInputRangeMin or ValidInputRangeMax.
        /// </summary>
        public bool UseFixRangeLimits
        {
            get { return _useFixRangeLimits; }
            set { _useFixRangeLimits = value; RaisePropertyChanged("UseFixRangeLimits"); }
        }

        public double FixMinimum
        {
            get { return _fixMinimum; }
            set { _fixMinimum = value; RaisePropertyChanged("FixMinimum"); }
        }

        public double FixMaximum
        {
            get { return _fixMaximum; }
            set { _fixMaximum = value; RaisePropertyChanged("FixMaximum"); }
        }

        /// <summary>
        /// Lower validator bound: the source minimum minus half the span. For a source range of 0
        /// to 10 it is -5; without a source it is 0.
        /// </summary>
        public double ValidInputRangeMin
        {
            get
            {
                if (UseFixRangeLimits)
                {
                    return FixMinimum;
                }

                if (SelectedSource == null)
                {
                    return 0;
                }
                return SelectedSource.RangeMin - (SelectedSource.RangeMax - SelectedSource.RangeMin) * 0.5;
            }

        }

        /// <summary>
        /// Upper validator bound, the mirror of the lower one: for a source range of 0 to 10 it is
        /// 15.
        /// </summary>
        public double ValidInputRangeMax
        {
            get
            {
                if (UseFixRangeLimits)
                {
                    return FixMaximum;
                }

                if (SelectedSource == null)
                {
                    return 0;
                }
                return SelectedSource.RangeMax + (SelectedSource.RangeMax - SelectedSource.RangeMin) * 0.5;
            }
        }
        /// <summary>
        /// The inner limits are the source's own range. Values between them and the valid limits
        /// pass validation but produce a warning.
        /// </summary>
        public double InnerInputRangeMin
        {
            get
            {
                if (UseFixRangeLimits)
                {
                    return FixMinimum;
                }

                if (SelectedSource == null)
                {
                    return 0;
                }
                return SelectedSource.RangeMin;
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

                if (SelectedSource == null)
                {
                    return 0;
                }
                return SelectedSource.RangeMax;
            }
        }


        private float _inputRangeMin;
        private bool _useFixRangeLimits;
        private double _fixMinimum;
        private double _fixMaximum;

        /// <summary>
        /// Validated against ValidInputRangeMin and ValidInputRangeMax by name; written to
        /// Measrangemin only with custom settings on.
        /// </summary>
        [DisplayName("lblInputRangeMin")]
        [Description("ttInputRangeMin")]
        [Group("Output_O")]
        [Order(220)]
        [RangeValidator(Min = "!ValidInputRangeMin", Max = "!ValidInputRangeMax")]
        [Unit("!Unit", "false")]
        [Active("!AsOutput")]
        public float InputRangeMin
        {
            get { return _inputRangeMin; }
            set
            {
                _inputRangeMin = value;
                RaisePropertyChanged("InputRangeMin");
            }
        }

        private float _inputRangeMax;


        [DisplayName("lblInputRangeMax")]
        [Description("ttInputRangeMax")]
        [Group("Output_O")]
        [Order(230)]
        [RangeValidator(Min = "!ValidInputRangeMin", Max = "!ValidInputRangeMax")]
        [Unit("!Unit", "false")]
        [Active("!AsOutput")]
        public float InputRangeMax
        {
            get { return _inputRangeMax; }
            set
            {
                _inputRangeMax = value;
                RaisePropertyChanged("InputRangeMax");
            }
        }
        
        /// <summary>
        /// Error when the custom input range is empty or reversed: a minimum above or almost equal
        /// to the maximum, such as 5 and 5, fails. Nothing is checked without custom settings.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckInputRangeSetting()
        {
            CheckResult result = null;
            if (GetCustomSettings("^Output$"))
            {
                if (InputRangeMin > InputRangeMax || FloatHelper.CompareAlmostEqual(InputRangeMax, InputRangeMin))
                {
                    var nameMax = PropertyHelper.GetDisplayName(() => InputRangeMax, "TorvoZo");
                    var nameMin = PropertyHelper.GetDisplayName(() => InputRangeMin, "TorvoZo");

                    result = new CheckResult();
                    result.Message = String.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", "TorvoZo"), nameMax, nameMin);
                    result.PropertyInfos.Add(PropertyHelper.GetProperty(() => InputRangeMin));
                    result.PropertyInfos.Add(PropertyHelper.GetProperty(() => InputRangeMax));
                }
            }

            return result;
        }

        /// <summary>
        /// Warning when InputRangeMin lies within the valid limits, with float tolerance at their
        /// edges, but outside the source range. For a source range of 0 to 10: -2 warns, 4 passes,
        /// and -6 lies outside the valid limits and gets no warning here.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckInputRangeSetting2()
        {
            CheckResult result = null;
            if (GetCustomSettings("^Output$"))
            {
                if (InputRangeMin > (float)ValidInputRangeMin || FloatHelper.CompareAlmostEqual(InputRangeMin, (float)ValidInputRangeMin))
                {
                    if (InputRangeMin < (float)ValidInputRangeMax || FloatHelper.CompareAlmostEqual(InputRangeMin, (float)ValidInputRangeMax))
                    {
                        if (InputRangeMin < (float)InnerInputRangeMin || InputRangeMin > (float)InnerInputRangeMax)
                        {
                            var nameMin = PropertyHelper.GetDisplayName(() => InputRangeMin, "TorvoZo");
                            result = new CheckResult();
                            result.Level = CheckLevel.Warn;
                            result.Message = String.Format(PropertyHelper.GetLocalizedString("lbl0LeavesMeasuringRange", "TorvoZo"), nameMin);
                            result.PropertyInfos.Add(PropertyHelper.GetProperty(() => InputRangeMin));
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Same warning for InputRangeMax: with a source range of 0 to 10, 12 warns and 16 gets no
        /// warning here.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckInputRangeSetting3()
        {
            CheckResult result = null;
            if (GetCustomSettings("^Output$"))
            {
                if (InputRangeMax > (float)ValidInputRangeMin || FloatHelper.CompareAlmostEqual(InputRangeMax, (float)ValidInputRangeMin))
                {
                    if (InputRangeMax < (float)ValidInputRangeMax || FloatHelper.CompareAlmostEqual(InputRangeMax, (float)ValidInputRangeMax))
                    {
                        if (InputRangeMax < (float)InnerInputRangeMin || InputRangeMax > (float)InnerInputRangeMax)
                        {
                            var nameMax = PropertyHelper.GetDisplayName(() => InputRangeMax, "TorvoZo");

                            result = new CheckResult();
                            result.Level = CheckLevel.Warn;
                            result.Message = String.Format(PropertyHelper.GetLocalizedString("lbl0LeavesMeasuringRange", "TorvoZo"), nameMax);
                            result.PropertyInfos.Add(PropertyHelper.GetProperty(() => InputRangeMax));
                        }
                    }
                }
            }
            return result;
        }

        #endregion InputRangeMin-/Max

        #region BreakpointGroup


        private bool _breakPointEnabled;

        /// <summary>
        /// Only Bendpointisactive follows this flag; with custom settings on, the four breakpoint
        /// values are written even when it is off.
        /// </summary>
        [DisplayName("lblBreakPointEnabled")]
        [Description("ttBreakPointEnabled")]
        [Group("Output_O")]
        [Order(230)]
        [Active("!AsOutput")]
        public bool BreakPointEnabled
        {
            get { return _breakPointEnabled; }
            set
            {
                _breakPointEnabled = value;
                RaisePropertyChanged("BreakPointEnabled");
            }
        }

        private double _breakPointValue1;

        /// <summary>
        /// Stored in the block in tenths of a percent; the 99.9 maximum leaves room for point 2
        /// above it.
        /// </summary>
        [DisplayName("lblBreakPoint1Value")]
        [Group("Output_O")]
        [Order(240)]
        [RangeValidator(Min = "0", Max = "99.9")]
        [Unit("unit_percent", "false")]
        [Visible("!BreakPointEnabled")]
        [Active("!AsOutput")]
        public double BreakPointValue1
        {
            get { return _breakPointValue1; }
            set
            {
                _breakPointValue1 = value;
                RaisePropertyChanged("BreakPointValue1");
            }
        }

        private double _breakPointScale1;

        [DisplayName("lblBreakPoint1Scale")]
        [Group("Output_O")]
        [Order(250)]
        [RangeValidator(Min = "0", Max = "99.9")]
        [Unit("unit_percent", "false")]
        [Visible("!BreakPointEnabled")]
        [Active("!AsOutput")]
        public double BreakPointScale1
        {
            get { return _breakPointScale1; }
            set
            {
                _breakPointScale1 = value;
                RaisePropertyChanged("BreakPointScale1");
            }
        }

        private double _breakPointValue2;

        /// <summary>
        /// The lower bound comes from BreakPoint2MinValue, which keeps point 2 at least 0.1 above
        /// point 1.
        /// </summary>
        [DisplayName("lblBreakPoint2Value")]
        [Group("Output_O")]
        [Order(260)]
        [RangeValidator(Min = "!BreakPoint2MinValue", Max = "100")]
        [Unit("unit_percent", "false")]
        [Visible("!BreakPointEnabled")]
        [Active("!AsOutput")]
        public double BreakPointValue2
        {
            get { return _breakPointValue2; }
            set { _breakPointValue2 = value; RaisePropertyChanged("BreakPointValue2"); }
        }

        private double _breakPointScale2;

        [DisplayName("lblBreakPoint2Scale")]
        [Group("Output_O")]
        [Order(270)]
        [RangeValidator(Min = "!BreakPoint2MinScale", Max = "100")]
        [Unit("unit_percent", "false")]
        [Visible("!BreakPointEnabled")]
        [Active("!AsOutput")]
        public double BreakPointScale2
        {
            get { return _breakPointScale2; }
            set { _breakPointScale2 = value; RaisePropertyChanged("BreakPointScale2"); }
        }

        /// <summary>
        /// For example, value 1 = 25 gives a minimum of 25.1; from 99.9 upward the minimum is
        /// capped at 100.
        /// </summary>
        public double BreakPoint2MinValue
        {
            get
            {
                if (BreakPointValue1 >= 99.9)
                {
                    return 100;
                }
                return BreakPointValue1 + 0.1;
            }
        }

        /// <summary>
        /// Same rule applied to the scale of point 2.
        /// </summary>
        public double BreakPoint2MinScale
        {
            get
            {
                if (BreakPointScale1 >= 99.9)
                {
                    return 100;
                }
                return BreakPointScale1 + 0.1;
            }
        }

        #endregion BreakpointGroup


        /// <summary>
        /// Plain holder for the owning profile; no code here reads it.
        /// </summary>
        AbstractConfigProfile _profile;
        public AbstractConfigProfile Profile
        {
            get { return _profile; }
            set { _profile = value; }
        }
        /// <summary>
        /// Channel of the selected feeder, read when the config group is created; derived classes
        /// may override it.
        /// </summary>
        public virtual ChannelEnum MeasureChannel => ((IMeasurement)SelectedFeeder).MeasureChannel;


        /// <summary>
        /// Error when no feeder is selected, as happens after the selected feeder loses all its
        /// sources.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckSelectedDataSource()
        {
            CheckResult result = null;

            if (SelectedFeeder == null)
            {
                result = new CheckResult();
                var name = PropertyHelper.GetDisplayName(() => SelectedFeeder, "TorvoZo");
                result.Message = String.Format(PropertyHelper.GetLocalizedString("lbl0MustBeSelected", "TorvoZo"), name);
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => SelectedFeeder));
            }

            return result;
        }

        #region Logger

        /// <summary>
        /// One logger for the class, named after its type.
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion
    }
}
