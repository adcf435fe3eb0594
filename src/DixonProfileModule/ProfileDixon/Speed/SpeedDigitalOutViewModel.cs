/*
 * Keeps seven speed digital-output objects as one configuration page: it builds them, gathers
 * their change, LED and validation state, and moves their settings to and from an AtgContainer.
 * Every output's PropertyChanged event goes to Output_PropertyChanged. That handler recomputes
 * HasChanges, gives an LED back to the default output when no output holds it, re-validates, and
 * sets the config group's check level. ReadFromContainer loads the limit-suppression flag before
 * the outputs, because each output's read receives it, and then takes the loaded state as the new
 * baseline. WriteToContainer writes the flag and each output, then merges the output names into
 * the container's status metadata. GetReportItems turns the outputs into report rows ordered by
 * pin.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using DravaRia.AtgCommunication;
using BsonParser;
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using log4net;
using Prism.Mvvm;
using WendyProfileModule;
using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using WendyProfilModule.Groups;
using WendyProfileModule.Interfaces;

namespace DixonProfileModule.ProfileDixon.Speed
{
    /// <summary>
    /// View model for the digital-output group; its ConfFct, Led1 and Led2 strings carry display
    /// attributes for the group summary.
    /// </summary>
    [I18NAttribute("DixonProfileModule")]
    public class SpeedDigitalOutViewModel : BindableBase
    {
        /// <summary>
        /// Serves both as the BasisInfo path for the flag and as the name raised on change, so the
        /// notification matches the LimitSuppressionEnabled property.
        /// </summary>
        private const string LIMIT_SUPPRESSION_ENABLED = "LimitSuppressionEnabled";
        protected IEnumerable<IScalarMeasurement> _feederMeasurements;
        private static readonly ILog Log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Tracks only LimitSuppressionEnabled; each output tracks its own changes and reports them
        /// through its HasChanges property.
        /// </summary>
        private ChangeDetector<SpeedDigitalOutViewModel> _changeDetector;
        protected Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

        /// <summary>
        /// Passed unchanged to every StatusHelper call in WriteToContainer.
        /// </summary>
        private readonly BlockAddress _ba_systemState = new BlockAddress(25, 1, 0);

        /// <summary>
        /// Set only by InitConfigGroups; SetCheckFailed and GetReportItems reach it after going
        /// through ConfigGroups, which creates it when needed.
        /// </summary>
        private ProfileConfigGroup cfgGroup;

        protected AbstractDigitalInProcessingPart<DixonMonitorFunctionProperty> feederDI;
        private List<ProfileConfigGroup> _configGroups = new List<ProfileConfigGroup>();
        private readonly SensorInputViewModel _input1;
        private readonly SensorInputViewModel _input2;
        /// <summary>
        /// Stays true until ReadFromContainer finds an entry for it.
        /// </summary>
        private bool _limitSuppressionEnabled = true;
        /// <summary>
        /// Own flag from the change detector; HasChanges combines it with _hasChangesOutputs.
        /// </summary>
        private bool _hasChanges;
        private bool _hasChangesOutputs;
        private ObservableCollection<string> _checkresults = new ObservableCollection<string>();
        protected List<SpeedDigitalOutDataObject> _outputs;

        /// <summary>
        /// A null feeder becomes an empty sequence. Inputs and measurements are stored before
        /// InitOutputs because the output objects are built from them, and the change detector is
        /// made last so its originals see the finished state.
        /// </summary>
        public SpeedDigitalOutViewModel(AbstractDigitalInProcessingPart<DixonMonitorFunctionProperty> _feederDI, SensorInputViewModel _input1, SensorInputViewModel _input2, IEnumerable<IScalarMeasurement> feeder = null)
        {
            this._input1 = _input1;
            this._input2 = _input2;
            _feederMeasurements = feeder ?? Enumerable.Empty<IScalarMeasurement>();
            feederDI = _feederDI;
            InitOutputs();
            InitChangeDetector();
        }



        protected void InitOutputs()
        {
            // Outputs count as redundant only when the feeder is a SpeedDigitalInViewModel; any
            // other feeder, or null, gives false.
            bool isRedundant = feederDI is SpeedDigitalInViewModel ? (feederDI as SpeedDigitalInViewModel).IsRedundant : false;
            // Each output receives its own array made from the measurements. Only the gap-voltage
            // outputs get the two sensor inputs. The last entry is the default output and starts
            // with both LEDs, so each LED has an owner from the start.
            _outputs = new List<SpeedDigitalOutDataObject>
                {
                    new GapVoltageSpeedDigitalOutDataObject(1, 1, _feederMeasurements.ToArray(), isRedundant, _input1, _input2),
                    new GapVoltageSpeedDigitalOutDataObject(2, 2, _feederMeasurements.ToArray(), isRedundant, _input1, _input2),
                    new SpeedDigitalOutDataObjectCok(3, 3, _feederMeasurements.ToArray(), isRedundant),
                    new GapVoltageSpeedDigitalOutDataObject(4, 3, _feederMeasurements.ToArray(), isRedundant, _input1, _input2),
                    new GapVoltageSpeedDigitalOutDataObject(5, 4, _feederMeasurements.ToArray(), isRedundant, _input1, _input2),
                    new SpeedDigitalOutDataObjectCok(6, 6, _feederMeasurements.ToArray(), isRedundant),
                    new SpeedDigitalOutDataObjectDefault(7, 5, _feederMeasurements.ToArray(), isRedundant){Led1 = true, Led2 = true}
                };
            foreach (var output in _outputs)
            {
                // The empty property name subscribes to every property. The weak event manager
                // keeps the outputs from holding this view model alive.
                PropertyChangedEventManager.AddHandler(output, Output_PropertyChanged, string.Empty);
            }
        }



        protected void Output_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasChanges")
            {
                // Recomputed over all outputs rather than taken from the sender, so one output
                // clearing its flag cannot hide pending changes in another.
                _hasChangesOutputs = _outputs.Any(x => x.HasChanges);
                RaisePropertyChanged("HasChanges");
            }
            if (e.PropertyName == "SelectedFunction")
            {
                // ConfFct is built from each output's SelectedFunction, so its summary text must
                // refresh.
                RaisePropertyChanged("ConfFct");
            }
            if (e.PropertyName == "Led1")
            {
                // When the last holder turns Led1 off, the default output takes it back. Setting
                // it raises a nested Led1 event into this handler, and there Any is already true,
                // so the fallback does not repeat.
                if (!Outputs.Any(o => o.Led1))
                {
                    var @default = Outputs.Find(o => o is SpeedDigitalOutDataObjectDefault);
                    if (@default != null)
                        @default.Led1 = true;
                }
                RaisePropertyChanged("Led1");
            }
            if (e.PropertyName == "Led2")
            {
                // Same fallback for Led2: the default output takes the LED when no output holds
                // it.
                if (!Outputs.Any(o => o.Led2))
                {
                    var @default = Outputs.Find(o => o is SpeedDigitalOutDataObjectDefault);
                    if (@default != null)
                        @default.Led2 = true;
                }
                RaisePropertyChanged("Led2");
            }
            // Re-validation and the check-level update run after the property-specific handling
            // above.
            if (e.PropertyName != "CheckResultAvailable")
                Validate();
            SetCheckFailed();
        }

        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<SpeedDigitalOutViewModel>(this);
            // Own-property changes reach HasChanges through its protected setter.
            _changeDetector.SetHasChanges = x => { HasChanges = x; };
            _changeDetector.Add(x => x.LimitSuppressionEnabled);
            // Records the current LimitSuppressionEnabled as the original value to compare
            // against.
            _changeDetector.SetOriginals();
        }

        public bool HasChanges
        {
            // True if either this view model or any output has unsaved changes. The setter stores
            // only the own flag and raises a notification only when that flag actually changes.
            get { return _hasChanges || _hasChangesOutputs; }
            protected set
            {
                if (_hasChanges != value)
                {
                    _hasChanges = value;
                    RaisePropertyChanged("HasChanges");
                }
            }
        }

        protected void InitConfigGroups()
        {
            _configGroups = new List<ProfileConfigGroup>();
            // The group renders through SpeedDigitalOutConfigView with this view model as
            // DataContext. Its summary matches every property with ".*", and it calls
            // GetReportItems to build report rows.
            cfgGroup = new I18nProfileConfigGroup("DixonProfileModule", "lblDigitalOutputs",
                x => new SpeedDigitalOutConfigView { DataContext = x }, this,
                new DavGroupSummary(this, ".*") { Column = OverviewColumn.Output, Type = GroupType.DigitalOutput, Channel = ChannelEnum.Channel1 },GetReportItems);
            _configGroups.Add(cfgGroup);
        }

        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                // The field starts as an empty list, so the first access builds the group, and
                // later accesses reuse it.
                if (_configGroups == null || !_configGroups.Any())
                {
                    InitConfigGroups();
                }
                return _configGroups;
            }
        }

        public void WriteToContainer(AtgContainer configContainer,List<DixonMonitorFunctionProperty> allAvailableFunctions)
        {
            // Block (10, 1) of BasisInfo is the same block ReadFromContainer reads the flag from.
            configContainer.GetBlock<BasisInfo>(10, 1).SetValue(LIMIT_SUPPRESSION_ENABLED, LimitSuppressionEnabled);

            List<Tuple<int, string, List<string>>> digitalOutDoName=new List<Tuple<int, string, List<string>>>();

            foreach (var output in Outputs)
            {
                // Every output writes its own settings and receives the current suppression flag.
                output.WriteToContainer(configContainer, LimitSuppressionEnabled);
                var namesOutput = output.GetDoName();
                // Outputs that return no name tuple are left out of the status output list.
                if (namesOutput != null)
                {
                    digitalOutDoName.Add(namesOutput);
                }
            }
            // The metadata is read once, changed in place by the three StatusHelper calls, and
            // written back last; writing it back earlier would lose those changes.
            var metadata = ProfileHelper.GetStatusMetaData(configContainer);
            StatusHelper.WriteStatusMetaDataToContainer(metadata, _ba_systemState, allAvailableFunctions);
            StatusHelper.WriteNotificationFlags(metadata, _ba_systemState, allAvailableFunctions);
            StatusHelper.WriteDigitalOutputsContainer(metadata, _ba_systemState, digitalOutDoName);
            ProfileHelper.SetStatusMetaData(configContainer, metadata);


        }
        public void ReadFromContainer(AtgContainer configContainer)
        {
            var doGeneral = configContainer.GetBlock<BasisInfo>(10, 1);
            // When the entry is missing, the current value is kept and a warning is logged.
            if (doGeneral.PathExist(LIMIT_SUPPRESSION_ENABLED))
                LimitSuppressionEnabled = doGeneral.GetValue<bool>(LIMIT_SUPPRESSION_ENABLED);
            else
                Log.Warn("No entry found in BasisInfo for " + LIMIT_SUPPRESSION_ENABLED);
            // Runs after the flag is loaded because each output's read uses it.
            foreach (var speedDigitalOutDataObject in Outputs)
            {
                speedDigitalOutDataObject.ReadFromContainer(configContainer, LimitSuppressionEnabled);
            }
            // Applies the same LED fallback as Output_PropertyChanged. ResetChangeDetector then
            // makes the fallback part of the loaded state, so it does not show as a user change.
            if (!Outputs.Any(o => o.Led1))
            {
                var @default = Outputs.Find(o => o is SpeedDigitalOutDataObjectDefault);
                if (@default != null)
                {
                    @default.Led1 = true;
                    @default.ResetChangeDetector();
                }
            }
            if (!Outputs.Any(o => o.Led2))
            {
                var @default = Outputs.Find(o => o is SpeedDigitalOutDataObjectDefault);
                if (@default != null)
                {
                    @default.Led2 = true;
                    @default.ResetChangeDetector();
                }
            }
            // The loaded suppression flag becomes the baseline for change detection. The results
            // are then validated and the check level is updated.
            _changeDetector.SetOriginals();
            Validate();
            SetCheckFailed();
            
        }

        public string Name
        {
            // Localized group label, read from the module's resource dictionary on each access.
            get { return i18nManager.GetResourceDictionary("DixonProfileModule")["lblDigitalOutputs"] as string; }
        }

        public List<SpeedDigitalOutDataObject> Outputs
        {
            get { return _outputs; }
        }

        public bool LimitSuppressionEnabled
        {
            get { return _limitSuppressionEnabled; }
            set 
            { 
                // No equality check, so every assignment raises a notification, including the one
                // made while reading from the container.
                _limitSuppressionEnabled = value;
                RaisePropertyChanged(LIMIT_SUPPRESSION_ENABLED);
            }
        }

        [Important(true)]
        [DisplayName("lblConfFct")]
        [Group("DigitalOut")]
        [Order(10)]
        public string ConfFct
        {
            get
            {
                // Lists the pins of non-default outputs whose selected function is present and not
                // off. For example, if only the outputs with OutputPin 1 and 4 qualify, the result
                // is "1,4"; if none do, it is an empty string.
                return
                    string.Join(",",
                                Outputs.Where(o => !(o is SpeedDigitalOutDataObjectDefault) && o.SelectedFunction != null && o.SelectedFunction.Function_Not_Off).Select(o => o.OutputPin.ToString()).ToArray());
            }
        }

        [Important(true)]
        [DisplayName("lblLed1")]
        [Group("DigitalOut")]
        [Order(20)]
        public string Led1
        {
            get
            {
                // Takes the first output holding Led1. When none holds it, or its pin is 0 or
                // less, the "not OK" text is shown, formatted with channel 1.
                var pin = 0;
                if (Outputs.Any(o => o.Led1))
                    pin = Outputs.First(o => o.Led1).OutputPin;
                if (pin <= 0)
                    return string.Format(i18nManager.GetResourceDictionary("DixonProfileModule")["lblChXNotOK"] as string, 1);
                return string.Format(i18nManager.GetResourceDictionary("DixonProfileModule")["lblOutputPin"] as string, pin);
            }
        }

        [Important(true)]
        [DisplayName("lblLed2")]
        [Group("DigitalOut")]
        [Order(30)]
        public string Led2
        {
            get
            {
                // Same lookup for Led2; the "not OK" text is formatted with channel 2.
                var pin = 0;
                if (Outputs.Any(o => o.Led2))
                    pin = Outputs.First(o => o.Led2).OutputPin;
                if (pin <= 0)
                    return string.Format(i18nManager.GetResourceDictionary("DixonProfileModule")["lblChXNotOK"] as string, 2);
                return string.Format(i18nManager.GetResourceDictionary("DixonProfileModule")["lblOutputPin"] as string, pin);
            }
        }

        public ObservableCollection<string> CheckResults
        {
            get
            { 
                return _checkresults; 
            }
            set
            {
                // Replacing the collection notifies bindings; Validate then clears and refills
                // whichever collection is current.
                _checkresults = value;
                RaisePropertyChanged("CheckResults");
            }
        }

        protected void Validate()
        {
            // The list is rebuilt from scratch each time. Only outputs flagged IsDigitalOut are
            // checked, and each message is prefixed with the output's Header.
            CheckResults.Clear();
            foreach (var item in _outputs.Where(o => o.IsDigitalOut))
            {
                foreach (var err in item.Validate())
                {
                    CheckResults.Add($"{item.Header}: {err.Message}");
                }
            }
            RaisePropertyChanged("CheckResults");
            RaisePropertyChanged("CheckResultsAvailable");
        }
        public bool CheckResultsAvailable
        {
            get 
            {
                return CheckResults.Any();
            }
            // The value is derived from CheckResults, so assignments are ignored.
            set{}
        }
        private void SetCheckFailed()
        {
            // Reading ConfigGroups creates cfgGroup if needed, so it is non-null here. The group
            // shows Error while any check result exists, otherwise Ok.
            if (ConfigGroups.FirstOrDefault()!=null)
                cfgGroup.CheckLevel = CheckResultsAvailable ? CheckLevel.Error : CheckLevel.Ok;
        }

        private List<ReportItem> GetReportItems(int hierarchie)
        {
            var reportItems = new List<ReportItem>();
            ResourceDictionary dictLanguage;

            dictLanguage = i18nManager.GetResourceDictionary("DixonProfileModule");

            string lblDataSource = dictLanguage["lblDataSource"] as string;
            string lblSelectedFunction = dictLanguage["lblSelectedFunction"] as string;
            string lblLimit = dictLanguage["lblLimit"] as string;
            string lblHysteresis = dictLanguage["lblHysteresis"] as string;
            string lblCircuitMode = dictLanguage["lblCircuitMode"] as string;
            string lblLed1 = dictLanguage["lblLed1"] as string;
            string lblLed2 = dictLanguage["lblLed2"] as string;

            string key;

            // The counter runs across all outputs and is never reset, so row order grows steadily.
            // For example, pin 2 yields 21 and 22 for its first two rows; if the counter has
            // reached 5 at pin 4, that row gets 45.
            var lblPropOrder = 1;
            int eventCount = 10;

            foreach (var o in Outputs.Where(o => o.IsDigitalOut))
            {
                // All rows of one output share a key built from its pin number.
                key = "lblDigitalOut" + o.OutputPin.ToString();
            
                reportItems.Add(new ReportItem()
                {
                    Group = ConfigGroups.FirstOrDefault()?.DisplayName,
                    Description = o.Header,
                    StringValue = "",
                    GroupKey = key,
                    GroupOrder = cfgGroup.UiOrder,
                    PropsOrder = o.OutputPin * eventCount + lblPropOrder++,

                });
                // The data source is shown as the two parts' display names joined by a hyphen.
                reportItems.Add(new ReportItem()
                {
                    Group = ConfigGroups.FirstOrDefault()?.DisplayName,
                    Description = lblDataSource,
                    StringValue = $"{o.SelectedDataSource.Item1.DisplayName}-{o.SelectedDataSource.Item2.DisplayName}",
                    GroupKey = key,
                    GroupOrder = cfgGroup.UiOrder,
                    PropsOrder = o.OutputPin * eventCount + lblPropOrder++,
                });

                // Function, limit and hysteresis rows appear only for numeric scalar sources.
                if (o.SelectedDataSource.Item2 is NumericScalarSource)
                {
                    reportItems.Add(new ReportItem()
                    {
                        Group = ConfigGroups.FirstOrDefault()?.DisplayName,
                        Description = lblSelectedFunction,
                        StringValue = o.SelectedFunction.DisplayName,
                        GroupKey = key,
                        GroupOrder = cfgGroup.UiOrder,
                        PropsOrder = o.OutputPin * eventCount + lblPropOrder++,
                    });

                    // A limit row is added only when the function is not off, while the hysteresis
                    // row below depends only on HysteresisActive.
                    if (o.SelectedFunction.Function_Not_Off)
                    {
                        reportItems.Add(new ReportItem()
                        {
                            Group = ConfigGroups.FirstOrDefault()?.DisplayName,
                            Description = lblLimit,
                            StringValue = o.LimitBNum.Value,
                            GroupKey = key,
                            Unit = o.SelectedDataSource.Item2.Unit,
                            GroupOrder = cfgGroup.UiOrder,
                            PropsOrder = o.OutputPin * eventCount + lblPropOrder++,
                        });
                    }
                    if (o.HysteresisActive)
                    {
                        reportItems.Add(new ReportItem()
                        {
                            Group = ConfigGroups.FirstOrDefault()?.DisplayName,
                            Description = lblHysteresis,
                            StringValue = o.HysteresisNum.Value,
                            GroupKey = key,
                            Unit = o.SelectedDataSource.Item2.Unit,
                            GroupOrder = cfgGroup.UiOrder,
                            PropsOrder = o.OutputPin * eventCount + lblPropOrder++,
                        });
                    }
                }

                // Circuit mode and LED rows are added whenever the function is not off, whatever
                // the source type.
                if (o.SelectedFunction.Function_Not_Off)
                {
                    reportItems.Add(new ReportItem()
                    {
                        Group = ConfigGroups.FirstOrDefault()?.DisplayName,
                        Description = lblCircuitMode,
                        StringValue = o.SelectedCircuitMode.DisplayName,
                        GroupKey = key,
                        GroupOrder = cfgGroup.UiOrder,
                        PropsOrder = o.OutputPin * eventCount + lblPropOrder++,
                    });
                    // LED rows appear only for outputs that hold the LED, and always read as the
                    // localized "yes".
                    if (o.Led1)
                    {
                        reportItems.Add(new ReportItem()
                        {
                            Group = ConfigGroups.FirstOrDefault()?.DisplayName,
                            Description = lblLed1,
                            StringValue = dictLanguage["lblYes"] as string,
                            GroupKey = key,
                            GroupOrder = cfgGroup.UiOrder,
                            PropsOrder = o.OutputPin * eventCount + lblPropOrder++,
                        });
                    }
                    if (o.Led2)
                    {
                        reportItems.Add(new ReportItem()
                        {
                            Group = ConfigGroups.FirstOrDefault()?.DisplayName,
                            Description = lblLed2,
                            StringValue = dictLanguage["lblYes"] as string,
                            GroupKey = key,
                            GroupOrder = cfgGroup.UiOrder,
                            PropsOrder = o.OutputPin * eventCount + lblPropOrder++,
                        });
                    }
                }
            }


            // The suppression row uses a key without a pin. Its order is 6 × 10 plus the
            // still-running counter, for example 60 + 12 = 72 when the counter has reached 12.
            key = "lblDigitalOut";
            string stringValue = LimitSuppressionEnabled ? dictLanguage["lblYes"] as string : dictLanguage["lblNo"] as string;

            reportItems.Add(new ReportItem()
            {
                Group = ConfigGroups.FirstOrDefault()?.DisplayName,
                Description = dictLanguage["lblLimitSuppression"] as string,
                StringValue = stringValue,
                GroupKey = key,
                GroupOrder = cfgGroup.UiOrder,
                PropsOrder = 6 * eventCount + lblPropOrder++,
            });

            return reportItems;
        }
    }
}
