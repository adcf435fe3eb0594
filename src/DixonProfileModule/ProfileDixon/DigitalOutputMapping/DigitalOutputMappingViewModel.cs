/*
 * Backs the digital output mapping page, which has six output rows: DO 1 to 3 are built for
 * channel 1 and DO 4 to 6 for channel 2, and each row lists the sources that may drive it. The
 * constructor keeps the bypass view models and calls InitSources, which builds the rows,
 * subscribes weakly to row and source-subpart changes, and fills the source lists through
 * UpdateImpactingSources. Later subpart changes rebuild those lists while keeping earlier user
 * choices. Bypass, row and limit-suppression events all lead to UpdateBypassCrossedChannelWarning,
 * which sets the crossed-channel warning and the config group's check level. Reading and writing
 * the device container, the report and the overview items all walk the same six rows.
 */
using DravaRia.AtgCommunication;
using BsonParser;
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.View;
using CommonDeviceInterface.Profile;
using CommonUIInterfaces.I18n;
using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WendyProfileModule;
using WendyProfilModule.Groups;
using DixonProfileModule.Properties;

namespace DixonProfileModule.ProfileDixon.DigitalOutputMapping
{
    [I18N("DixonProfileModule")]
    public class DigitalOutputMappingViewModel : BindableBase, IProfilePart
    {
        /// <summary>
        /// Only its IsCombinedChannel flag is read here, to pick block addresses and to decide
        /// whether crossed-channel checks are wired.
        /// </summary>
        protected DigitalInViewModel FeederDi
        {
            get;
            set;
        }

        /// <summary>
        /// InitSources creates all six rows; UpdateImpactingSources later replaces the source lists
        /// of DO 1, 2, 4 and 5 but never the rows themselves.
        /// </summary>
        public DigitalOutputMappingRow Do1Row
        {
            get;
            private set;
        }

        public DigitalOutputMappingRow Do2Row
        {
            get;
            private set;
        }

        public DigitalOutputMappingRow Do3Row
        {
            get;
            private set;
        }

        public DigitalOutputMappingRow Do4Row
        {
            get;
            private set;
        }

        public DigitalOutputMappingRow Do5Row
        {
            get;
            private set;
        }

        public DigitalOutputMappingRow Do6Row
        {
            get;
            private set;
        }

        /// <summary>
        /// Stays null in combined-channel mode or when none is passed, and then
        /// HasCrossOverChannelProblems skips the checks for this channel.
        /// </summary>
        private IBypassAffectsCokViewModel BypassAffectsCok1
        {
            get;
        }

        private IBypassAffectsCokViewModel BypassAffectsCok2
        {
            get;
        }


        protected const int AlertOr = 0;
        protected const int DangerOr = 1;
        /// <summary>
        /// Always two entries. Index 0 decides whether DO 3 gets its channel-1 COK item and index 1
        /// does the same for DO 6. Either entry may be null, and every loop over the array skips
        /// nulls.
        /// </summary>
        public IDigitalOutputImpactingSourcesSource[] DigitalOutputViewModels;
        /// <summary>
        /// Block address that WriteToContainer writes status meta data and notification flags to.
        /// </summary>
        protected BlockAddress _ba_systemState = new BlockAddress(25, 1, 0);
        private readonly BlockAddress ba_basisInfo;

        /// <summary>
        /// All do rows for overview
        /// </summary>
        public List<DigitalOutputMappingRow> DigitalOutputMappingRows
        {
            get;
            protected set;
        } = new List<DigitalOutputMappingRow>();

        /// <summary>
        /// Starts hidden; only UpdateBypassCrossedChannelWarning changes it.
        /// </summary>
        private Visibility _crossedChannelsWarningVisibility = Visibility.Collapsed;

        /// <summary>
        /// Order matters here. FeederDi and DigitalOutputViewModels must be set before InitSources,
        /// because it reads both. A subclass override of InitSources also runs at this point,
        /// before ba_basisInfo is assigned. In combined-channel mode the bypass view models are not
        /// kept, so no bypass events are handled.
        /// </summary>
        public DigitalOutputMappingViewModel(DigitalInViewModel feederDi, IDigitalOutputImpactingSourcesSource digitalOutputViewModels1, IDigitalOutputImpactingSourcesSource digitalOutputViewModels2, IBypassAffectsCokViewModel bypassAffectsCok1, IBypassAffectsCokViewModel bypassAffectsCok2)
        {
            if (!feederDi.IsCombinedChannel)
            {
                BypassAffectsCok1 = bypassAffectsCok1;

                if (BypassAffectsCok1 != null)
                {
                    BypassAffectsCok1.BypassAffectsChanged += UpdateBypassCrossedChannelWarning;
                }

                BypassAffectsCok2 = bypassAffectsCok2;

                if (BypassAffectsCok2 != null && !feederDi.IsCombinedChannel)
                {
                    BypassAffectsCok2.BypassAffectsChanged += UpdateBypassCrossedChannelWarning;
                }
            }

            FeederDi = feederDi;

            DigitalOutputViewModels = new[] { digitalOutputViewModels1, digitalOutputViewModels2 };
            InitSources();

            ba_basisInfo = new BlockAddress(10, 1, 0);
        }
            

        /// <summary>
        /// The setter raises PropertyChanged even when the value has not changed.
        /// </summary>
        public Visibility CrossedChannelsWarningVisibility
        {
            get => _crossedChannelsWarningVisibility;
            set
            {
                _crossedChannelsWarningVisibility = value;
                RaisePropertyChanged();
            }
        }



        /// <summary>
        /// Returns true when a channel's bypass flag is not false and a source of that channel is
        /// routed to the other channel's danger or alert row with both ShouldAffectDo and
        /// LimitSuppressionEnabled set. Example: channel 1's Bypass1and2AffectsCok is true and DO 4
        /// lists a ticked channel-1 source with limit suppression on, so the result is true. Only
        /// DO 1, 2, 4 and 5 are examined.
        /// </summary>
        private bool HasCrossOverChannelProblems()
        {
            // When channel 1's Bypass1and2AffectsCok is not false, channel-1 sources in DO 4 and
            // DO 5 count.
            if (BypassAffectsCok1 != null && BypassAffectsCok1.Bypass1and2AffectsCok != false)
            {
                if (Do4Row.PossiblyImpactingDataSourceObjects.Any(x => x.ChannelNumber == 1 && x.ShouldAffectDo && x.AlarmSubpart.LimitSuppressionEnabled))
                {
                    return true;
                }

                if (Do5Row.PossiblyImpactingDataSourceObjects.Any(x => x.ChannelNumber == 1 && x.ShouldAffectDo && x.AlarmSubpart.LimitSuppressionEnabled))
                {
                    return true;
                }
            }

            if (BypassAffectsCok2 != null && BypassAffectsCok2.Bypass1and2AffectsCok != false)
            {
                if (Do4Row.PossiblyImpactingDataSourceObjects.Any(x => x.ChannelNumber == 2 && x.ShouldAffectDo && x.AlarmSubpart.LimitSuppressionEnabled))
                {
                    return true;
                }

                if (Do5Row.PossiblyImpactingDataSourceObjects.Any(x => x.ChannelNumber == 2 && x.ShouldAffectDo && x.AlarmSubpart.LimitSuppressionEnabled))
                {
                    return true;
                }
            }

            // Mirrored case: when Bypass4and5AffectsCok is not false, that channel's sources in DO
            // 1 and DO 2 count.
            if (BypassAffectsCok1 != null && BypassAffectsCok1.Bypass4and5AffectsCok != false)
            {
                if (Do1Row.PossiblyImpactingDataSourceObjects.Any(x => x.ChannelNumber == 1 && x.ShouldAffectDo && x.AlarmSubpart.LimitSuppressionEnabled))
                {
                    return true;
                }

                if (Do2Row.PossiblyImpactingDataSourceObjects.Any(x => x.ChannelNumber == 1 && x.ShouldAffectDo && x.AlarmSubpart.LimitSuppressionEnabled))
                {
                    return true;
                }
            }

            if (BypassAffectsCok2 != null && BypassAffectsCok2.Bypass4and5AffectsCok != false)
            {
                if (Do1Row.PossiblyImpactingDataSourceObjects.Any(x => x.ChannelNumber == 2 && x.ShouldAffectDo && x.AlarmSubpart.LimitSuppressionEnabled))
                {
                    return true;
                }
                if (Do2Row.PossiblyImpactingDataSourceObjects.Any(x => x.ChannelNumber == 2 && x.ShouldAffectDo && x.AlarmSubpart.LimitSuppressionEnabled))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Shared handler for bypass, row and limit-suppression changes. The check level is
        /// refreshed after the visibility because it reads that visibility.
        /// </summary>
        private void UpdateBypassCrossedChannelWarning()
        {
            CrossedChannelsWarningVisibility = HasCrossOverChannelProblems() ? Visibility.Visible : Visibility.Collapsed;
            UpdateCfgGroupCheckLevel();
        }

        /// <summary>
        /// Error outranks Warn, and Warn outranks Ok, so any row with check results gives Error
        /// even while the warning is shown. While cfgGroup is still null nothing happens;
        /// CreateConfigGroups calls this once to catch up.
        /// </summary>
        private void UpdateCfgGroupCheckLevel()
        {
            if (cfgGroup != null)
            {
                if (DigitalOutputMappingRows.Exists(x => x.CheckResultsAvailable))
                {
                    cfgGroup.CheckLevel = CheckLevel.Error;
                }
                else if (CrossedChannelsWarningVisibility == Visibility.Visible)
                {
                    cfgGroup.CheckLevel = CheckLevel.Warn;
                }
                else
                {
                    cfgGroup.CheckLevel = CheckLevel.Ok;
                }
            }
        }

        /// <summary>
        /// Virtual and called from the constructor, so an override runs before any subclass
        /// constructor body. It builds the rows, subscribes to changes, seeds the COK rows and
        /// fills the danger and alert rows.
        /// </summary>
        protected virtual void InitSources()
        {
            // In combined-channel mode both channels share Ba_ExternBlockingFct; otherwise each
            // channel has its own block.
            BlockAddress ba_ExternFct = FeederDi.IsCombinedChannel ?
                ProfileFunctions.Ba_ExternBlockingFct :
                ProfileFunctions.Ba_ExternBlockingFctCh1;

            BlockAddress ba_ExternFctCh2 = FeederDi.IsCombinedChannel ?
                ProfileFunctions.Ba_ExternBlockingFct :
                ProfileFunctions.Ba_ExternBlockingFctCh2;

            // Rows 1 to 3 are built with channel 1 and ba_ExternFct, rows 4 to 6 with channel 2
            // and ba_ExternFctCh2.
            Do1Row = new DigitalOutputMappingRow(1, "Danger", 1, DigitalOutputType.Danger, ba_ExternFct, true);
            Do2Row = new DigitalOutputMappingRow(2, "Alert", 1, DigitalOutputType.Alert, ba_ExternFct, true);
            Do3Row = new DigitalOutputMappingRow(3, "COK", 1, DigitalOutputType.COK, ba_ExternFct, true);
            Do4Row = new DigitalOutputMappingRow(4, "Danger", 2, DigitalOutputType.Danger, ba_ExternFctCh2, true);
            Do5Row = new DigitalOutputMappingRow(5, "Alert", 2, DigitalOutputType.Alert, ba_ExternFctCh2, true);
            Do6Row = new DigitalOutputMappingRow(6, "COK", 2, DigitalOutputType.COK, ba_ExternFctCh2, true);

            // This list fixes the order used for reading, writing, HasChanges, the check level and
            // the report.
            DigitalOutputMappingRows = new List<DigitalOutputMappingRow>() { Do1Row, Do2Row, Do3Row, Do4Row, Do5Row, Do6Row };

            foreach (var row in DigitalOutputMappingRows)
            {
                // The weak subscription keeps the handler from holding this view model alive
                // through the rows. DigRow_PropertyChanged filters the property names itself.
                PropertyChangedEventManager.AddHandler(row, DigRow_PropertyChanged, "");
                if (!FeederDi.IsCombinedChannel)
                {
                    // Only separate channels can cross, so row events feed the warning only in
                    // that mode.
                    row.CrossedChannelsBypassAffCok_Changed += UpdateBypassCrossedChannelWarning;
                }
            }

            foreach (var digitalOutputViewModel in DigitalOutputViewModels)
            {
                if (digitalOutputViewModel != null)
                {
                    foreach (var possImpactItem in digitalOutputViewModel.DigitalOutputImpactingSources)
                    {
                        // Watched so that enabling, disabling or renaming a source rebuilds the
                        // danger and alert lists.
                        PropertyChangedEventManager.AddHandler(possImpactItem.Subpart, DigitalOutSubpart_PropertyChanged, "");
                    }
                }
            }


            // Each COK row gets one fixed, ticked item for its channel, with no alarm subpart.
            // UpdateImpactingSources never touches DO 3 or DO 6, so this item stays. If a
            // channel's source view model is null, its COK row keeps the list it was built with.
            if (DigitalOutputViewModels[0] != null)
            {
                PossiblyImpactingDataSourceObject item;
                item = new PossiblyImpactingDataSourceObject(1, true, "lblCH1_x", new[] { "OK" }, DigitalOutputType.COK, null, false);
                Do3Row.PossiblyImpactingDataSourceObjects = new System.Collections.ObjectModel.ObservableCollection<PossiblyImpactingDataSourceObject>() { item };
            }

            if (DigitalOutputViewModels[1] != null)
            {
                PossiblyImpactingDataSourceObject item;
                item = new PossiblyImpactingDataSourceObject(2, true, "lblCH2_x", new[] { "OK" }, DigitalOutputType.COK, null, false);
                Do6Row.PossiblyImpactingDataSourceObjects = new System.Collections.ObjectModel.ObservableCollection<PossiblyImpactingDataSourceObject>() { item };
            }

            // Fills DO 1, 2, 4 and 5 from the sources that are currently available and enabled.
            UpdateImpactingSources();
        }

        /// <summary>
        /// Any other property change on a subpart is ignored, so it does not rebuild the lists.
        /// </summary>
        protected virtual void DigitalOutSubpart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // I need to know when other widgets change their labels or enable/disable themselves.
            if (e.PropertyName == "FunctionEnabled" || e.PropertyName == "FunctionAvailable" || e.PropertyName == "DisplayName")
            {
                UpdateImpactingSources();
            }
        }

        /// <summary>
        /// Collects every subpart that is both available and enabled from both source view models
        /// and splits them into danger and alert; subparts of other types are dropped. DO 1 and DO
        /// 4 get the same danger set, and DO 2 and DO 5 the same alert set. Which items are ticked
        /// depends on each row's DefaultAssociatedChannel and on earlier choices.
        /// </summary>
        protected virtual void UpdateImpactingSources()
        {
            var allSourcesDanger = new List<DigitalOutputImpactingSubpart>();

            var allSourcesAlert = new List<DigitalOutputImpactingSubpart>();

            foreach (var digitalOutputViewModel in DigitalOutputViewModels)
            {
                if (digitalOutputViewModel != null)
                {
                    foreach (var source in digitalOutputViewModel.DigitalOutputImpactingSources)
                    {
                        if (source.Subpart.FunctionAvailable && source.Subpart.FunctionEnabled)
                        {
                            switch (source.DigitalOutputType)
                            {
                                case DigitalOutputType.Alert:
                                    allSourcesAlert.Add(source);
                                    break;
                                case DigitalOutputType.Danger:
                                    allSourcesDanger.Add(source);
                                    break;
                            }
                        }
                    }
                }
            }

            // Each row's current list is passed in so user selections survive the rebuild; the
            // collection is replaced, not edited in place.
            var do1PossiblyImpactingDataSourceObjects = GeneratePossiblyImpactingDataSourceObjects(allSourcesDanger, Do1Row.DefaultAssociatedChannel, Do1Row.PossiblyImpactingDataSourceObjects);

            Do1Row.PossiblyImpactingDataSourceObjects = do1PossiblyImpactingDataSourceObjects;
            Do2Row.PossiblyImpactingDataSourceObjects = GeneratePossiblyImpactingDataSourceObjects(allSourcesAlert, Do2Row.DefaultAssociatedChannel, Do2Row.PossiblyImpactingDataSourceObjects);
            Do4Row.PossiblyImpactingDataSourceObjects = GeneratePossiblyImpactingDataSourceObjects(allSourcesDanger, Do4Row.DefaultAssociatedChannel, Do4Row.PossiblyImpactingDataSourceObjects);
            Do5Row.PossiblyImpactingDataSourceObjects = GeneratePossiblyImpactingDataSourceObjects(allSourcesAlert, Do5Row.DefaultAssociatedChannel, Do5Row.PossiblyImpactingDataSourceObjects);

            // Only DO 1's and DO 2's new items get the LimitSuppressionEnabled handler; together they
            // hold every danger and alert subpart. The weak event
            // manager keeps one subscription per call, and this runs again on every source change.
            foreach (var possImpactItem in do1PossiblyImpactingDataSourceObjects.Concat(Do2Row.PossiblyImpactingDataSourceObjects))
            {
                if (possImpactItem.AlarmSubpart != null)
                {
                    PropertyChangedEventManager.AddHandler(possImpactItem.AlarmSubpart, LimitSuppressionEnabled_Changed, "LimitSuppressionEnabled");
                }
            }
        }

        /// <summary>
        /// Hooked to the alarm subparts of DO 1 and DO 2 items; it recomputes both the warning and
        /// the check level.
        /// </summary>
        private void LimitSuppressionEnabled_Changed(object sender, PropertyChangedEventArgs e)
        {
            UpdateBypassCrossedChannelWarning();
        }


        /// <summary>
        /// Builds a new list with one item per source, in source order. The label key follows the
        /// subpart's measure channel, and any unlisted value counts as combined. An earlier item
        /// with the same type, channel number and display name passes on its ShouldAffectDo.
        /// Otherwise an item is ticked only when its channel equals defaultAssociatedChannel.
        /// Example: a new channel-2 danger source starts unticked in DO 1 (default 1) and ticked in
        /// DO 4 (default 2).
        /// </summary>
        public virtual System.Collections.ObjectModel.ObservableCollection<PossiblyImpactingDataSourceObject> GeneratePossiblyImpactingDataSourceObjects(List<DigitalOutputImpactingSubpart> sources, byte defaultAssociatedChannel, System.Collections.ObjectModel.ObservableCollection<PossiblyImpactingDataSourceObject> currentSources)
        {
            var outputList = new System.Collections.ObjectModel.ObservableCollection<PossiblyImpactingDataSourceObject>();

            foreach (var source in sources)
            {
                string key;

                switch (source.Subpart.UsedMeasureChannel)
                {
                    default:
                    case ChannelEnum.ChannelComb:
                        key = "lblCH1And2_x";
                        break;

                    case ChannelEnum.Channel1:
                        key = "lblCH1_x";
                        break;

                    case ChannelEnum.Channel2:
                        key = "lblCH2_x";
                        break;
                }

                // The match uses the display name, so a renamed subpart loses its earlier choice
                // and falls back to the default. If several items match, the first one wins.
                var alreadyChosenItem = currentSources.FirstOrDefault(x => x.DigitalOutputType == source.DigitalOutputType && x.ChannelNumber == source.ChannelNumber && x.AlarmSubpart.DisplayName == source.Subpart.DisplayName);

                var shouldAffectDo = alreadyChosenItem?.ShouldAffectDo ?? source.ChannelNumber == defaultAssociatedChannel;
                // AlarmSubpart is the source subpart here, which lets HasCrossOverChannelProblems
                // read LimitSuppressionEnabled on these items.
                outputList.Add(new PossiblyImpactingDataSourceObject(source.ChannelNumber, shouldAffectDo, key, source.Subpart.DisplayNameLblParts, source.DigitalOutputType, source.Subpart, true));
            }

            return outputList;
        }

        /// <summary>
        /// Built on the first read and cached, so every later read returns the same list. That
        /// first read is also what sets cfgGroup.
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

        IEnumerable<ProfileConfigGroup> _configGroups;


        /// <summary>
        /// Creates the single group. Its view gets this instance as DataContext, and its report
        /// comes from GetReportItems. The check level is set at once, because earlier updates were
        /// skipped while cfgGroup was null.
        /// </summary>
        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            var groups = new List<ProfileConfigGroup>();
            cfgGroup = new I18nProfileConfigGroup("DixonProfileModule", "lblDigitalOutpus", (o) => new DigitalOutputMappingView() { DataContext = o }, this, new DavGroupSummary(this, ".*") { Column = OverviewColumn.Processing, Type = GroupType.DigitalOutputMapping, Channel = ChannelEnum.ChannelComb }, GetReportItems);
            UpdateCfgGroupCheckLevel();
            groups.Add(cfgGroup);

            return groups;
        }


        /// <summary>
        /// For each row in pin order, adds a description, the type, one or more source entries and
        /// the circuit mode. PropsOrder is the pin times 10 plus a counter that is never reset, so
        /// it rises across the whole report. Example: DO 1 with one ticked source gives 11, 12, 13
        /// and 14; the counter is then 5, so DO 2 starts at 25.
        /// </summary>
        private List<ReportItem> GetReportItems(int hierarchie)
        {
            var reportItems = new List<ReportItem>();

            // Labels come from the shared resource dictionary, so they follow the loaded language.
            var descr = resDic.Value[nameof(Resources.lblDescription)] as string;
            var typ = resDic.Value[nameof(Resources.lblType)] as string;
            var sources = resDic.Value[nameof(Resources.lblSources_Or_)] as string;
            var mode = resDic.Value[nameof(Resources.lblCircuitMode)] as string;

            int propsOrder = 1;

            const int distance = 10;



            // Reads cfgGroup, so the report can only be built after CreateConfigGroups has run;
            // blockName comes from that same single group.
            int groupOrder = cfgGroup.UiOrder;
            string blockName = ConfigGroups.FirstOrDefault().DisplayName;

            var converter = new EnumItemDisplayNameConverter();

            foreach (var digitalOutMappingRow in DigitalOutputMappingRows)
            {
                string groupKey = "lblDigitalOut" + digitalOutMappingRow.OutputPin;

                string groupName = $"{blockName} - DO {digitalOutMappingRow.OutputPin}";

                reportItems.Add(new ReportItem() { Group = groupName, Description = descr, StringValue = digitalOutMappingRow.DoNamePrefix + digitalOutMappingRow.OutputUserDefinedWidgetLabel, GroupKey = groupKey, GroupOrder = groupOrder, PropsOrder = (int)digitalOutMappingRow.OutputPin * distance + propsOrder++ });

                reportItems.Add(new ReportItem() { Group = groupName, Description = typ, StringValue = converter.Convert(digitalOutMappingRow.OutputType), GroupKey = groupKey, GroupOrder = groupOrder, PropsOrder = (int)digitalOutMappingRow.OutputPin * distance + propsOrder++ });

                // A deferred query that Count, First and Skip each evaluate again.
                var selectedSources = digitalOutMappingRow.PossiblyImpactingDataSourceObjects.Where(x => x.ShouldAffectDo);
                // With no ticked source the report shows a dash.
                if (selectedSources.Count() == 0)
                {
                    reportItems.Add(new ReportItem() { Group = groupName, Description = sources, StringValue = "-", GroupKey = groupKey, GroupOrder = groupOrder, PropsOrder = (int)digitalOutMappingRow.OutputPin * distance + propsOrder++ });
                }
                else
                {
                    reportItems.Add(new ReportItem() { Group = groupName, Description = sources, StringValue = selectedSources.First().DisplayName, GroupKey = groupKey, GroupOrder = groupOrder, PropsOrder = (int)digitalOutMappingRow.OutputPin * distance + propsOrder++ });
                    int count = 0;
                    // Further sources get descriptions made of 0, 1, 2 and so on spaces, so each
                    // entry in the list has its own description.
                    foreach (var subsequentSelectedSource in selectedSources.Skip(1))
                    {
                        string order = new string(' ', count++);
                        reportItems.Add(new ReportItem() { Group = groupName, Description = order, StringValue = subsequentSelectedSource.DisplayName, GroupKey = groupKey, GroupOrder = groupOrder, PropsOrder = (int)digitalOutMappingRow.OutputPin * distance + propsOrder++ });
                    }
                }

                reportItems.Add(new ReportItem() { Group = groupName, Description = mode, StringValue = digitalOutMappingRow.SelectedCircuitMode.DisplayName, GroupKey = groupKey, GroupOrder = groupOrder, PropsOrder = (int)digitalOutMappingRow.OutputPin * distance + propsOrder++ });
            }

            return reportItems;
        }


        /// <summary>
        /// Reads the status meta data once and lets every row write its part into both the
        /// container and the meta data. It then adds status and notification flags at
        /// _ba_systemState and stores the meta data back, only after every edit to it.
        /// </summary>
        public void WriteToContainer(AtgContainer container, List<DixonMonitorFunctionProperty> allAvailableFunctions)
        {
            BsonDocument systemState = ProfileHelper.GetStatusMetaData(container);

            foreach (var digitalOutputMappingRow in DigitalOutputMappingRows)
            {
                digitalOutputMappingRow.WriteToContainer(container, systemState);
            }

            StatusHelper.WriteStatusMetaDataToContainer(systemState, _ba_systemState, allAvailableFunctions, false);
            WriteNotificationFlags(systemState, _ba_systemState, allAvailableFunctions);
            ProfileHelper.SetStatusMetaData(container, systemState);
        }

        /// <summary>
        /// Set OperationState and ResetButtonPressed flag in status meta data so that the UI shows a notification.
        /// The notification should be resettable from the UI
        /// </summary>
        /// <param name="bson"></param>
        /// <param name="_ba_systemState"></param>
        /// <param name="allAvailableFunctions"></param>
        protected virtual void WriteNotificationFlags(BsonDocument bson, BlockAddress _ba_systemState, List<DixonMonitorFunctionProperty> allAvailableFunctions = null)
        {
            StatusHelper.WriteNotificationFlags(bson, _ba_systemState, allAvailableFunctions, false);
        }

        /// <summary>
        /// After all rows are loaded, the warning and the check level are recomputed from the
        /// loaded selections.
        /// </summary>
        public void ReadFromContainer(AtgContainer container)
        {
            foreach (var digitalOutputMappingRow in DigitalOutputMappingRows)
            {
                digitalOutputMappingRow.ReadFromContainer(container);
            }

            UpdateBypassCrossedChannelWarning();
        }

        /// <summary>
        /// True when any of the six rows reports changes.
        /// </summary>
        public bool HasChanges
        {
            get { return DigitalOutputMappingRows.Exists(x => x.HasChanges); }
        }

        /// <summary>
        /// Localized name, looked up in the shared resource dictionary on each read.
        /// </summary>
        public string Name
        {
            get { return resDic.Value[nameof(Resources.lblDigitalOutpus)] as string; }
        }

        public AbstractConfigProfile Profile
        {
            get;
            set;
        }


        /// <summary>
        /// A label change raises all six overview properties, since the sender is not checked.
        /// HasChanges is raised again under the same name, so bindings to this view model's
        /// HasChanges update. A CheckResultsAvailable change refreshes the check level.
        /// </summary>
        void DigRow_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(DigitalOutputMappingRow.OutputUserDefinedWidgetLabel))
            {
                RaisePropertyChanged(nameof(Row1OverviewItem));
                RaisePropertyChanged(nameof(Row2OverviewItem));
                RaisePropertyChanged(nameof(Row3OverviewItem));
                RaisePropertyChanged(nameof(Row4OverviewItem));
                RaisePropertyChanged(nameof(Row5OverviewItem));
                RaisePropertyChanged(nameof(Row6OverviewItem));
            }

            if (e.PropertyName == nameof(DigitalOutputMappingRow.HasChanges))
            {
                RaisePropertyChanged(nameof(DigitalOutputMappingRow.HasChanges));
            }

            if(e.PropertyName == nameof(DigitalOutputMappingRow.CheckResultsAvailable))
            {
                UpdateCfgGroupCheckLevel();
            }
        }

        /// <summary>
        /// The six overview items carry Order 10 to 60; each returns its row's user-defined label,
        /// and DigRow_PropertyChanged raises their change events.
        /// </summary>
        [Important(true)]
        [Order(10)]
        [DisplayName("DO 1")]
        public string Row1OverviewItem
        {
            get
            {
                return Do1Row.OutputUserDefinedWidgetLabel;
            }
        }

        [Important(true)]
        [Order(20)]
        [DisplayName("DO 2")]
        public string Row2OverviewItem
        {
            get
            {
                return Do2Row.OutputUserDefinedWidgetLabel;
            }
        }

        [Important(true)]
        [Order(30)]
        [DisplayName("DO 3")]
        public string Row3OverviewItem
        {
            get
            {
                return Do3Row.OutputUserDefinedWidgetLabel;
            }
        }

        [Important(true)]
        [Order(40)]
        [DisplayName("DO 4")]
        public string Row4OverviewItem
        {
            get
            {
                return Do4Row.OutputUserDefinedWidgetLabel;
            }
        }

        [Important(true)]
        [Order(50)]
        [DisplayName("DO 5")]
        public string Row5OverviewItem
        {
            get
            {
                return Do5Row.OutputUserDefinedWidgetLabel;
            }
        }

        [Important(true)]
        [Order(60)]
        [DisplayName("DO 6")]
        public string Row6OverviewItem
        {
            get
            {
                return Do6Row.OutputUserDefinedWidgetLabel;
            }
        }

        /// <summary>
        /// Static and lazy: the i18n manager is fetched from the service locator on first use, and
        /// the resulting resource dictionary is shared by all instances.
        /// </summary>
        protected static System.Lazy<Ii18nManager> i18nManager = new System.Lazy<Ii18nManager>(() => CommonServiceLocator.ServiceLocator.Current.GetInstance<Ii18nManager>());
        protected static System.Lazy<System.Windows.ResourceDictionary> resDic = new System.Lazy<System.Windows.ResourceDictionary>(() => i18nManager.Value.GetResourceDictionary("DixonProfileModule"));
        /// <summary>
        /// Set only by CreateConfigGroups, so it stays null until ConfigGroups is first read.
        /// </summary>
        private CommonDeviceInterface.Profile.ProfileConfigGroup cfgGroup;
    }
}
