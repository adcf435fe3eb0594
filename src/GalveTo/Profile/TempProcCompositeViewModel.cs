/*
 * Groups two composite calculation entries, numbered 1 and 2 and built from the same feeder
 * measurements, into one calculation section of the profile. It listens to both entries: its
 * HasChanges is true when any entry has changes, and the entries' check levels are merged into the
 * config group's level. The config group, with its view and report callback, is created on first
 * access of ConfigGroups. Reading and writing a container is delegated to each entry in turn.
 */
using CommonAdministrativeInterface.Reporting;
using CommonDeviceInterface.Profile;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using WendyProfilModule.Groups;
using WendyProfileModule.Interfaces;

namespace GalveTo.Profile
{
    public class TempProcCompositeViewModel : BindableBase
    {
        /// <summary>
        /// Stays null until ConfigGroups is first read, so check-level changes before that are not
        /// forwarded.
        /// </summary>
        private I18nProfileConfigGroup cfgGroup;
        private List<ProfileConfigGroup> _configGroups;
        private readonly IEnumerable<TempProcCompositeValueViewModel> _compositeValues;
        private bool hasChanges = false;

        public TempProcCompositeViewModel(IEnumerable<IScalarMeasurement> feeder = null)
        {
            // Two fixed entries that share the feeder and differ only by their number.
            _compositeValues = new List<TempProcCompositeValueViewModel>()
            {
                new TempProcCompositeValueViewModel(feeder, 1),
                new TempProcCompositeValueViewModel(feeder, 2)
            };
            foreach (TempProcCompositeValueViewModel compVal in this.CompositeValues)
            {
                // An empty property name delivers every change notification; the handler picks the
                // names it needs.
                PropertyChangedEventManager.AddHandler(compVal, CompositeValue_PropertyChanged, "");
            }
        }

        private void CompositeValue_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(TempProcCompositeValueViewModel.HasChanges):
                    UpdateHasChanges();
                    break;
                case nameof(TempProcCompositeValueViewModel.CheckLevel):
                    if (this.cfgGroup != null)
                    {
                        // Merges the levels of all entries with CheckResult.GetWorst, not just the
                        // level of the entry that changed.
                        this.cfgGroup.CheckLevel = CommonDAVFramework.Helper.CheckResult.GetWorst(CompositeValues.Select(x => x.CheckLevel));
                    }
                    break;
                default:
                    break;
            }
        }

        protected virtual FrameworkElement CreateView()
        {
            // The view is bound to this view model and is created once, when the config group is
            // built.
            return new TempProcCompositeView() { DataContext = this };
        }

        protected virtual List<ReportItem> GetReportItems(int hierarchie)
        {
            List<ReportItem> reportItems = new List<ReportItem>();
            foreach (TempProcCompositeValueViewModel vm in this.CompositeValues)
            {
                // Every entry reports against the first config group; reading ConfigGroups here
                // builds it if it does not exist yet.
                reportItems.AddRange(vm.GetReportItems(ConfigGroups.FirstOrDefault()));
            }
            return reportItems;
        }

        protected void InitConfigGroups()
        {
            // One calculation group whose view comes from CreateView and whose report items come
            // from GetReportItems, passed as a callback.
            _configGroups = new List<ProfileConfigGroup>();

            // Create formula section
            cfgGroup = new I18nProfileConfigGroup(
                "GalveTo",
                "lblCalculation",
                CreateView(),
                new WendyGroupSummary(new List<SimpleSummaryProp>())
                {
                    Type = GroupType.Measuring,
                    Channel = ChannelEnum.NoChannel,
                    Column = OverviewColumn.Processing,
                    MeasureName = "lblCalculation"
                },
                GetReportItems
                );
            _configGroups.Add(cfgGroup);
        }

        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                // Built on first access and reused afterwards.
                if (_configGroups == null)
                {
                    this.InitConfigGroups();
                }
                return _configGroups;
            }
        }

        public IEnumerable<TempProcCompositeValueViewModel> CompositeValues => _compositeValues;

        private void UpdateHasChanges()
        {
            // Sets the property, so a HasChanges notification is raised when the value differs.
            HasChanges = CompositeValues.Any(x => x.HasChanges);
        }

        public bool HasChanges
        {
            get { return hasChanges; }
            set
            {
                // Assignment and notification happen only when the value actually differs.
                if (hasChanges != value)
                {
                    SetProperty(ref hasChanges, value);
                }
            }
        }

        /// <summary>
        /// Write the resulting parameter from all compositeValues in the given container
        /// </summary>
        public void WriteToContainer(DravaRia.AtgCommunication.AtgContainer configContainer)
        {
            // Entries are written in order, entry 1 first.
            foreach (var compVal in CompositeValues)
            {
                compVal.WriteToContainer(configContainer);
            }
        }

        /// <summary>
        /// Read the result-measurement blockaddresses from all compositeValues from the given container
        /// </summary>
        public void ReadFromContainer(DravaRia.AtgCommunication.AtgContainer configContainer)
        {
            // Each entry reads its own values from the same container, entry 1 first.
            foreach (var compositeValue in CompositeValues)
            {
                compositeValue.ReadFromContainer(configContainer);
            }
        }
    }
}
