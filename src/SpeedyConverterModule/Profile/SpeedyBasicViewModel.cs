/*
 * Presents a Speedy configuration's basic device information (name, machine, area, plant) and its
 * read-only last-change details, for editing in a value list, for change tracking and for reports.
 * ReadFromContainer pulls the values out of the config's DeviceInfo BSON elements and resets the
 * change baseline. WriteToContainer puts the editable values back and stamps the user, the time
 * and the version. A ChangeDetector watches the four editable properties and pushes its result
 * into HasChanges. The value list's CheckLevel is copied onto the first config group whenever it
 * changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using CommonAdministrativeInterface.Reporting;
using CommonAdministrativeInterface.UserAuthorisation;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using CommonUIInterface.DateAndTime;
using CommonUIInterface.Properties;

namespace SpeedyConverterModule.Profile
{
    [I18N("SpeedyConverterModule")]
    public class SpeedyBasicViewModel : AbstractSpeedyDAVViewModel
    {
        /// <summary>
        /// Compares the four editable properties against a snapshot taken by SetOriginals; it is
        /// created in InitChangeDetector, so it is null until the constructor reaches that step.
        /// </summary>
        protected ChangeDetector<SpeedyBasicViewModel> _changeDetector;
        private bool _hasChanges;

        private string _name;
        private string _machineName;
        private string _area;
        private string _plant;
        private string _userLastChange;
        private string _dateLastChange;
        private string _machineStudioVersion;

        public SpeedyBasicViewModel()
        {
            // The value list shows this object's properties filtered to the "Basic" group, which
            // matches the Group attribute on every property below.
            ValueListViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
            ValueListViewModel.Model = this;
            ValueListViewModel.Groupfilter = "Basic";
            // The default name comes from the shared resource dictionary and is set before
            // InitChangeDetector, so it becomes part of the original snapshot rather than counting
            // as a change.
            Name = i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblSpeedy"] as string;

            
            // Registered through PropertyChangedEventManager, so only CheckLevel changes are
            // forwarded and the value list holds the handler weakly.
            PropertyChangedEventManager.AddHandler(ValueListViewModel, ValueListViewModel_PropertyChanged,
                nameof(ValueListViewModel.CheckLevel));
            
            // Called once by hand with null arguments, which the handler ignores, so the first
            // config group takes the current CheckLevel before any change event occurs.
            ValueListViewModel_PropertyChanged(null, null);
            // Runs last so the snapshot holds the values set above.
            InitChangeDetector();
        }


        protected override void RemoveAllHandler()
        {
        }
        /// <summary>
        /// Copies CheckLevel onto the first config group only; if GetConfigGroups yields nothing,
        /// the call does nothing.
        /// </summary>
        private void ValueListViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ProfileConfigGroup group = GetConfigGroups().FirstOrDefault();
            if (group != null)
            {
                group.CheckLevel = ValueListViewModel.CheckLevel;
            }
        }

        protected void InitChangeDetector()
        {
            // SetHasChanges is the callback through which the detector reports its state; it goes
            // through the property so that bindings are notified.
            _changeDetector = new ChangeDetector<SpeedyBasicViewModel>(this);
            _changeDetector.SetHasChanges = x => HasChanges = x;

            // Only these four are tracked; setting the three read-only properties in
            // ReadFromContainer or WriteToContainer never counts as an edit.
            _changeDetector.Add(x => x.Name);
            _changeDetector.Add(x => x.MachineName);
            _changeDetector.Add(x => x.Area);
            _changeDetector.Add(x => x.Plant);

            _changeDetector.SetOriginals();
        }

        public bool HasChanges
        {
            get => _hasChanges;
            // The private setter raises PropertyChanged on each assignment, even when the value is
            // unchanged.
            private set
            {
                _hasChanges = value;
                RaisePropertyChanged();
            }
        }


        public override string GroupNameId
        {
            get
            {
                // A resource key, not display text.
                return "lblBasic";
            }
        }

        public override List<ReportItem> GetReportItems(int hierarchie)
        {
            // Base items are built one hierarchy level deeper than the value passed in.
            List<ReportItem> ret = base.GetReportItems(hierarchie + 1);

            ResourceDictionary sharedDictionary = i18nManager.GetResourceDictionary("SharedDictionaries_Gobal");

            const string group = "Administration";
            const string groupKey = "aaaFirstGroup";

            // Rows are ordered by PropsOrder: the four editable values get 10, 20, 30 and 40. An
            // empty value is shown as "-", but a null value does not equal "" and passes through
            // as null.
            const int cBaseOrderItems = 10;
            ret.Add(new ReportItem
            {
                Description = sharedDictionary["lblName"] as string,
                StringValue = Name != "" ? Name : "-",
                Group = group,
                GroupKey = groupKey,
                GroupOrder = 10,
                PropsOrder = cBaseOrderItems + 0
            });

            ret.Add(new ReportItem
            {
                Description = sharedDictionary["lblMachine"] as string,
                StringValue = MachineName != "" ? MachineName : "-",
                Group = group,
                GroupKey = groupKey,
                GroupOrder = 10,
                PropsOrder = cBaseOrderItems + 10
            });

            ret.Add(new ReportItem
            {
                Description = sharedDictionary["lblArea"] as string,
                StringValue = Area != "" ? Area : "-",
                Group = group,
                GroupKey = groupKey,
                GroupOrder = 10,
                PropsOrder = cBaseOrderItems + 20
            });

            ret.Add(new ReportItem
            {
                Description = sharedDictionary["lblPlant"] as string,
                StringValue = Plant != "" ? Plant : "-",
                Group = group,
                GroupKey = groupKey,
                GroupOrder = 10,
                PropsOrder = cBaseOrderItems + 30
            });

            // Logging rows start at 50: the user gets 50, the last change 60, and the version row
            // below also uses 60. These rows have no "-" substitution, so empty values are
            // reported as they are.
            const int cBaseOrderLogging = 50;
            ret.Add(new ReportItem
            {
                Description = sharedDictionary["lblUser"] as string,
                StringValue = UserLastChange,
                Group = group,
                GroupKey = groupKey,
                GroupOrder = 10,
                PropsOrder = cBaseOrderLogging + 0
            });

            ret.Add(new ReportItem
            {
                Description = sharedDictionary["lblLastChange"] as string,
                StringValue = DateLastChange,
                Group = group,
                GroupKey = groupKey,
                GroupOrder = 10,
                PropsOrder = cBaseOrderLogging + 10
            });

            ret.Add(new ReportItem
            {
                Description = sharedDictionary["lblMachineStudioVersion"] as string,
                StringValue = MachineStudioVersion,
                Group = group,
                GroupKey = groupKey,
                GroupOrder = 10,
                PropsOrder = cBaseOrderLogging + 10
            });

            return ret;
        }


        public override void ReadFromContainer(AbstractSpeedyConfig config)
        {
            // An unset LastChangeDate (DateTime.MinValue) is shown as an empty string instead of a
            // formatted minimum date.
            if (config.LastChangeDate == default(DateTime))
                DateLastChange = string.Empty;
            else
                DateLastChange = DateAndTimeFormater.ToDisplayDateTime(config.LastChangeDate, DateTimeFormatEnum.DateAndTime);

            UserLastChange = config.LastChangeBy;

            string group = "DeviceInfo";

            // With no BSON, or an empty one, the editable properties and the version keep what
            // they held before, for example the localized default name from the constructor.
            if (config.BSon != null && config.BSon.Elements.Count > 0)
            {
                try
                {
                    // Keys are "DeviceInfo." plus the field name, for example
                    // "DeviceInfo.DeviceName"; WriteToContainer writes the same keys.
                    Name = config.BSon.GetElementValue<string>(group + ".DeviceName");
                    MachineName = config.BSon.GetElementValue<string>(group + ".Machine");
                    Area = config.BSon.GetElementValue<string>(group + ".Area");
                    Plant = config.BSon.GetElementValue<string>(group + ".Plant");

                    // Only the version has a fallback: a missing element yields "-".
                    MachineStudioVersion =
                        config.BSon.GetElementValueOrFallback<string>(group + ".ConfigurationVersion", "-");
                }
                catch (Exception e)
                {
                    // A failure is logged and swallowed. Properties assigned before the throwing
                    // read keep their new values, and later ones keep their old values.
                    Log.Error(e, e);
                }
            }

            // Runs whether or not the read succeeded, so the values now held become the baseline
            // and loaded values do not count as edits.
            _changeDetector.SetOriginals();
        }


        /// <summary>
        /// Writes the four editable values, then stamps who made the change, when, and with which
        /// assembly version. It does not reset the change baseline.
        /// </summary>
        public override void WriteToContainer(AbstractSpeedyConfig config)
        {
            string group = "DeviceInfo";

            // Requires config.BSon to be non-null.
            config.BSon.SetElement(group + ".DeviceName", Name);
            config.BSon.SetElement(group + ".Machine", MachineName);
            config.BSon.SetElement(group + ".Area", Area);
            config.BSon.SetElement(group + ".Plant", Plant);

            UserLastChange = ServiceLocator.Current.GetInstance<ICurrentUser>().NamesOnly;
            config.BSon.SetElement(group + ".UserLastChange", UserLastChange);
            // Stored as a Windows file time (100-nanosecond ticks since 1601 UTC) in a 64-bit
            // integer, not as formatted text.
            config.BSon.SetElement(group + ".DateLastChange", DateTime.UtcNow.ToFileTimeUtc());
            // The display text is formatted from config.LastChangeDate, not from the timestamp
            // written on the line above.
            DateLastChange = DateAndTimeFormater.ToDisplayDateTime(config.LastChangeDate, DateTimeFormatEnum.DateAndTime);

            MyAssemblyInfo assemblyInfo = new MyAssemblyInfo();
            // ConfigurationVersion is the key that ReadFromContainer reads into
            // MachineStudioVersion.
            config.BSon.SetElement(group + ".ConfigurationVersion", assemblyInfo.InformationalVersion);
        }


        #region Name

        /// <summary>
        /// These attributes drive the value list: DisplayName and Description hold resource keys,
        /// Group must match the "Basic" filter, and Order places the row.
        /// </summary>
        [DisplayName("lblName")]
        [Description("lblName")]
        [Group("Basic")]
        [Order(10)]
        [Cardinality(64, "ascii")]
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region MachineName

        /// <summary>
        /// Order 30 follows Name's 10; no property in this class uses 20.
        /// </summary>
        [DisplayName("lblMachine")]
        [Description("lblMachine")]
        [Group("Basic")]
        [Order(30)]
        [Cardinality(64, "ascii")]
        public string MachineName
        {
            get => _machineName;
            set
            {
                _machineName = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region Area

        [DisplayName("lblArea")]
        [Description("lblArea")]
        [Group("Basic")]
        [Order(40)]
        [Cardinality(64, "ascii")]
        public string Area
        {
            get => _area;
            set
            {
                _area = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region Plant

        [DisplayName("lblPlant")]
        [Description("lblPlant")]
        [Group("Basic")]
        [Order(50)]
        [Cardinality(64, "ascii")]
        public string Plant
        {
            get => _plant;
            set
            {
                _plant = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region UserLastChange

        /// <summary>
        /// ReadOnly(true) marks this and the two properties below as display-only.
        /// ReadFromContainer and WriteToContainer fill them, not the user.
        /// </summary>
        [DisplayName("lblUser")]
        [Description("lblUser")]
        [Group("Basic")]
        [Order(60)]
        [ReadOnly(true)]
        public string UserLastChange
        {
            get => _userLastChange;
            set
            {
                _userLastChange = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region DateLastChange

        [DisplayName("lblLastChange")]
        [Description("lblLastChange")]
        [Group("Basic")]
        [Order(70)]
        [ReadOnly(true)]
        public string DateLastChange
        {
            get => _dateLastChange;
            set
            {
                _dateLastChange = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region MachineStudioVersion

        /// <summary>
        /// Filled from DeviceInfo.ConfigurationVersion, or "-" when that element is missing.
        /// </summary>
        [DisplayName("lblMachineStudioVersion")]
        [Description("lblMachineStudioVersion")]
        [Group("Basic")]
        [Order(80)]
        [ReadOnly(true)]
        public string MachineStudioVersion
        {
            get => _machineStudioVersion;
            set
            {
                _machineStudioVersion = value;
                RaisePropertyChanged();
            }
        }

        #endregion
    }
}
