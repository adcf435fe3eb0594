/*
 * Holds the calibration settings of a converter profile: the combined gain, offset and frequency
 * offset, and which calibration method is selected and which one the configuration records. The
 * constructor builds the manual, automatic and three-point methods, wires weak change handlers to
 * the input and measurement feeders and to the value list, and takes the change-detector baseline
 * last. Whenever the selected method reports a change starting with Gain or Offset, its values are
 * folded into Gain/Offset/FSensOffset, or CalcGain/CalcOffset for the automatic method.
 * ReadFromContainer and WriteToContainer move these values to and from the "Settings.UI" section
 * of the configuration. NeedCalibration combines the device calibration state, the configured
 * method and the profile's external changes, and feeds the cross-check warning.
 */
using CommonDAVFramework.Attributes;
using CommonDAVFramework.ViewModel;
using CommonServiceLocator;
using SpeedyConverterModule.Profile.CalibrationMethods;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Helper;
using System.Linq.Expressions;
using System.Windows.Controls;
using CommonUIInterface;
using System.Windows.Documents;

namespace SpeedyConverterModule.Profile
{
    /// <summary>
    /// Subclasses supply the recommendation rule and how the selected calibration type is written.
    /// </summary>
    [I18NAttribute("SpeedyConverterModule")]
    public abstract class AbstractSpeedyCalibrationViewModel : AbstractSpeedyDAVViewModel
    {
        /// <summary>
        /// Feeders whose property changes trigger a new recommendation and re-evaluation of
        /// NeedCalibration; they are also passed into the three-point and wizard methods.
        /// </summary>
        protected AbstractSpeedyInputViewModel FeederInput;
        protected AbstractSpeedyMeasurementViewModel FeederMeasurement;
        protected ChangeDetector<AbstractSpeedyCalibrationViewModel> _changeDetector;

        /// <summary>
        /// Set only through the change detector's callback; HasChanges also ORs in the selected
        /// method's own flag.
        /// </summary>
        private bool _hasChanges = false;
        private ManualCalibrationMethod _manualCalibrationMethod;
        private AutomaticCalibrationMethod _automaticCalibrationMethod;
        private TriplePointCalibrationMethod _multiPointCalibrationMethod;
        private float _offset;
        private float _fSensOffset;
        private float _calcoffset;

        /// <summary>
        /// Serializes the SelectedCalibrationMethod setter so unsubscribe, swap, subscribe and
        /// recompute happen as one step.
        /// </summary>
        private readonly object Mutex = new object();

        /// <summary>
        /// Always replaced by a copy in the setter, so a caller's list is never shared.
        /// </summary>
        private List<AbstractCalibrationMethod> _availableCalibrationMethods = new List<AbstractCalibrationMethod>();
        private AbstractCalibrationMethod _selectedCalibrationMethod;
        /// <summary>
        /// Neutral defaults: gain 1 and offset 0 are what UpdateGainAndOffset yields for an empty
        /// list too.
        /// </summary>
        private float _gain = 1.0f;
        private float _calcgain = 1.0f;
        /// <summary>
        /// Starts as NotAvailable, so NeedCalibration is true until a configuration is read or a
        /// method is set.
        /// </summary>
        private AbstractCalibrationMethod _configCalibrationMethod = new NotAvailableCalibrationMethod();
        private AbstractCalibrationMethod _recommendedCalibrationMethod;
        private FrameworkElement _subView;


        protected AbstractSpeedyCalibrationViewModel(AbstractSpeedyConfigProfile profile, AbstractSpeedyInputViewModel feederInput, AbstractSpeedyMeasurementViewModel feederMeasurement) : base()
        {
            // At this point the three method fields are still null, so the Profile setter skips
            // propagation; Init passes the profile to each method itself.
            Profile = profile;

            FeederInput = feederInput;
            // PropertyChangedEventManager holds these handlers weakly, so the feeders do not keep
            // this view model alive; the empty name subscribes to every property.
            PropertyChangedEventManager.AddHandler(FeederInput, FeederInput_PropertyChanged, "");
            

            FeederMeasurement = feederMeasurement;
            PropertyChangedEventManager.AddHandler(FeederMeasurement, FeederMeasurement_PropertyChanged, "");

            // Must run after the feeders are stored, because the three-point method is built from
            // them.
            Init();

            ValueListViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
            ValueListViewModel.Model = this;
            ValueListViewModel.Groupfilter = "Calibration";
            PropertyChangedEventManager.AddHandler(ValueListViewModel, ValueListViewModel_PropertyChanged, "CheckLevel");
            // The handler ignores its arguments, so calling it with nulls copies the current check
            // level once at start-up.
            ValueListViewModel_PropertyChanged(null, null);

            //set selectioncheckbox
            SetRecommendedCalibrationMethod();
            // Runs last so values set by the recommendation become the baseline rather than
            // counting as changes.
            InitChangeDetector();
        }

        protected override void RemoveAllHandler() { }

        /// <summary>
        /// Copies the value list's check level onto the first config group only; nothing happens if
        /// there are no groups.
        /// </summary>
        private void ValueListViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var configGroup = GetConfigGroups().FirstOrDefault();
            if (configGroup != null)
            {
                configGroup.CheckLevel = ValueListViewModel.CheckLevel;
            }
        }

        protected void InitChangeDetector()
        {
            // Gain, Offset and ConfigCalibrationMethod are tracked; SetOriginals is called again
            // after loading and after SetSelectedCalibrationMethod so those steps start from a
            // clean state.
            _changeDetector = new ChangeDetector<AbstractSpeedyCalibrationViewModel>(this);
            _changeDetector.SetHasChanges = x => HasChanges = x;
            _changeDetector.Add(x => x.Gain);
            _changeDetector.Add(x => x.Offset);
            _changeDetector.Add(x => x.ConfigCalibrationMethod);
            _changeDetector.SetOriginals();
        }

        

        /// <summary>
        /// Notification is raised only when the detector sets the flag; a change in the selected
        /// method's own HasChanges is not re-raised here.
        /// </summary>
        public bool HasChanges
        {
            get
            {
                if (SelectedCalibrationMethod != null)
                {
                    return _hasChanges || SelectedCalibrationMethod.HasChanges; 
                }
                return _hasChanges;
            }
            private set
            {
                _hasChanges = value;
                RaisePropertyChanged("HasChanges");
            }
        }

        private void Init()
        {
            // Rebuilt each time, so the list order is always manual, automatic, three-point.
            AvailableCalibrationMethods = new List<AbstractCalibrationMethod>();
            _manualCalibrationMethod = new ManualCalibrationMethod()
            {
                Profile = Profile
            };
            _automaticCalibrationMethod = new AutomaticCalibrationMethod()
            {
                Profile = Profile
            };
            _multiPointCalibrationMethod = new TriplePointCalibrationMethod(
                SpeedyProfile, FeederInput, FeederMeasurement);
            // Links the three-point method's view model back to the method that owns it.
            _multiPointCalibrationMethod.MultiPointCalibrationViewModel.CalibrationMethod = _multiPointCalibrationMethod;

            AvailableCalibrationMethods.Add(ManualCalibrationMethod);
            AvailableCalibrationMethods.Add(AutomaticCalibrationMethod);
            AvailableCalibrationMethods.Add(MultipointCalibrationMethod);
        }

        public ManualCalibrationMethod ManualCalibrationMethod
        {
            get { return _manualCalibrationMethod; }
            set
            {
                _manualCalibrationMethod = value;
                RaisePropertyChanged("ManualCalibrationMethod");
            }
        }

        public AutomaticCalibrationMethod AutomaticCalibrationMethod
        {
            get { return _automaticCalibrationMethod; }
            set
            {
                _automaticCalibrationMethod = value;
                RaisePropertyChanged("AutomaticCalibrationMethod");
            }
        }

        public TriplePointCalibrationMethod MultipointCalibrationMethod
        {
            get { return _multiPointCalibrationMethod; }
            set
            {
                _multiPointCalibrationMethod = value;
                RaisePropertyChanged("MultipointCalibrationMethod");
            }
        }

        /// <summary>
        /// Keeps the three methods on the same profile as this view model; propagation happens only
        /// once all three exist.
        /// </summary>
        public override CommonDeviceInterface.Profile.AbstractConfigProfile Profile
        {
            get => base.Profile;
            set
            {
                base.Profile = value;
                if (ManualCalibrationMethod != null && AutomaticCalibrationMethod != null &&
                    MultipointCalibrationMethod != null)
                {
                    ManualCalibrationMethod.Profile = value;
                    AutomaticCalibrationMethod.Profile = value;
                    MultipointCalibrationMethod.Profile = value;
                }
            }
        }


        /// <summary>
        /// Update the recommended calibration method and the calibration state when input properties changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FeederInput_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Sensor or cable changes can make a different method suitable, so the recommendation
            // is recomputed.
            if (e.PropertyName == "SelectedSensor" || e.PropertyName == "SelectedCable")
            {
                //searching cal methods
                SetRecommendedCalibrationMethod();
            }
            if (e.PropertyName == "HasChangesExt")
            {
                // NeedCalibration depends on external changes, so views are told to re-read it.
                RaisePropertyChanged("NeedCalibration");
            }
        }

        
        private void FeederMeasurement_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedMaterial" || e.PropertyName == "SelectedMeasuringRange")
            {
                //searching cal methods
                SetRecommendedCalibrationMethod();
            }

            // By operator precedence, Dac1Value always passes and Dac2Value only when a method is
            // selected; with no selection the sender is null, no type branch matches and nothing
            // changes.
            if (e.PropertyName == "Dac1Value" || (e.PropertyName == "Dac2Value" && SelectedCalibrationMethod != null))
            {
                // Simulates a Gain change so the combined values are recomputed from the selected
                // method.
                SelectedCalibrationMethod_PropertyChanged(SelectedCalibrationMethod, new PropertyChangedEventArgs("Gain"));
            }
            if (e.PropertyName == "HasChangesExt")
            {
                RaisePropertyChanged("NeedCalibration");
            }
        }

        /// <summary>
        /// Creates the calibration view once and binds it to this view model; GetView calls this
        /// lazily.
        /// </summary>
        private void InitView()
        {
            SubView = new CalibrationMethods.CalibrationViews
            {
                DataContext = this
            };
        }

        public override List<ReportItem> GetReportItems(int hierarchie)
        {
            const int groupOrder = 40;
            List<ReportItem> results = new List<ReportItem>();
            // When the device reports Calibrated or OldCalibrated, the report switches both the
            // selected and the configured method to a new Easy method and lists the device's
            // calculated gain and offset instead of this view model's values.
            if (SpeedyDevice != null && (SpeedyDevice.CalState == (int)SpeedyDevice.DevCalStates.OldCalibrated || SpeedyDevice.CalState == (int)SpeedyDevice.DevCalStates.Calibrated))
            {
                SelectedCalibrationMethod = new EasyCalibrationMethod();
                ConfigCalibrationMethod = SelectedCalibrationMethod;
                ResourceDictionary dict = i18nManager.GetResourceDictionary("SpeedyConverterModule");
                string calibration = dict["lblCalibration"] as string;
                ReportItem ri = new ReportItem { GroupOrder = groupOrder, GroupKey = calibration, Group = calibration, PropsOrder = 110, Description = dict["lblGain"] as string, StringValue = SpeedyDevice.CalUglCalcGain.ToString() };
                results.Add(ri);
                ri = new ReportItem() { GroupOrder = groupOrder, GroupKey = calibration, Group = calibration, PropsOrder = 120, Description = dict["lblOffset"] as string, StringValue = SpeedyDevice.CalUglCalcOffset.ToString() };
                results.Add(ri);
            }
            // Adds the items for properties in the Calibration, CalibrationSensor and
            // CalibrationCable groups, after the device values.
            results.AddRange(ReportItemCreator.GetReportItemList(this, DisplayName, "(Calibration)|(CalibrationSensor)|(CalibrationCable)", DisplayName, groupOrder, 100));
            return results;
        }

        public float Gain
        {
            get { return _gain; }
            set
            {
                _gain = value;
                RaisePropertyChanged("Gain");
            }
        }

        public float Offset
        {
            get { return _offset; }
            set
            {
                _offset = value;
                RaisePropertyChanged("Offset");
            }
        }

        public float FSensOffset
        {
            get { return _fSensOffset; }
            set
            {
                _fSensOffset = value;
                RaisePropertyChanged("FSensOffset");
            }
        }


        /// <summary>
        /// CalcGain and CalcOffset are filled only from the automatic method; Gain and Offset hold
        /// the values of the other methods.
        /// </summary>
        public float CalcGain
        {
            get { return _calcgain; }
            set
            {
                _calcgain = value;
                RaisePropertyChanged("CalcGain");
            }
        }

        public float CalcOffset
        {
            get { return _calcoffset; }
            set
            {
                _calcoffset = value;
                RaisePropertyChanged("CalcOffset");
            }
        }


        public bool CalcVisible
        {
            // Reference comparison with the instance built in Init, so only that automatic method
            // counts.
            get { return _selectedCalibrationMethod == _automaticCalibrationMethod; }
        }

        public bool CalcNotVisible
        {
            get { return !CalcVisible; }
        }

        public List<AbstractCalibrationMethod> AvailableCalibrationMethods
        {
            get { return _availableCalibrationMethods; }
            set
            { 
                // ToList copies the input, and a null value throws here.
                _availableCalibrationMethods = value.ToList();
                RaisePropertyChanged("AvailableCalibrationMethods");
            }
        }

        public AbstractCalibrationMethod SelectedCalibrationMethod
        {
            get { return _selectedCalibrationMethod; }
            set
            {
                lock (Mutex)
                {
                    if (_selectedCalibrationMethod != null)
                    {
                        // Detach from the old method first so its later changes no longer rewrite
                        // Gain and Offset.
                        PropertyChangedEventManager.RemoveHandler(_selectedCalibrationMethod, SelectedCalibrationMethod_PropertyChanged, "");
                    }
                    _selectedCalibrationMethod = value;
                    if (_selectedCalibrationMethod != null)
                    {
                        PropertyChangedEventManager.AddHandler(_selectedCalibrationMethod, SelectedCalibrationMethod_PropertyChanged,"");
                    }
                    RaisePropertyChanged("SelectedCalibrationMethod");
                    // Tooltip and calculation visibility derive from the selection, so they are
                    // re-raised with it.
                    RaisePropertyChanged("CalibrationTooltip");
                    RaisePropertyChanged("CalcVisible");
                    RaisePropertyChanged("CalcNotVisible");
                    // Recomputes the combined values at once from the newly selected method.
                    SelectedCalibrationMethod_PropertyChanged(SelectedCalibrationMethod, new PropertyChangedEventArgs("Gain"));
                }
            }
        }

        /// <summary>
        /// Eigenschaft für die Anzeige des aktuellen Kalibrierungseintrages in der Konfiguration ohne Auswirkungen auf die Übertragung
        /// </summary>
        [DisplayName("lblLastSelectedCalibration")]
        [Description("lblLastSelectedCalibration")]
        [Group("Calibration")]
        [Order(10)]
        [System.ComponentModel.ReadOnly(true)]
        public string CalibrationMethod { 
            get
            {
                // Any of the three calibrated device states overrides the configured method and
                // shows the Easy label; otherwise the configured method's name is shown, or null
                // when there is none.
                if (SpeedyDevice != null && (SpeedyDevice.CalState == (int)SpeedyDevice.DevCalStates.Calibrated 
                    || SpeedyDevice.CalState == (int)SpeedyDevice.DevCalStates.OldCalibrated 
                    || SpeedyDevice.CalState == (int)SpeedyDevice.DevCalStates.NotAvailableCalibrated))
                {
                    return i18nManager.GetResourceDictionary("SpeedyConverterModule")["lblEasyCalibration"] as string;
                }
                return ConfigCalibrationMethod?.CalibrationDisplayName;
            } 
        }


        public AbstractCalibrationMethod ConfigCalibrationMethod
        {

            get { return _configCalibrationMethod; }
            set
            {
                // CalibrationMethod and NeedCalibration both read this field, so they are
                // re-raised together.
                _configCalibrationMethod = value;
                RaisePropertyChanged("ConfigCalibrationMethod");
                RaisePropertyChanged("CalibrationMethod");
                RaisePropertyChanged("NeedCalibration");
            }
        }

        public void SetSelectedCalibrationMethod(AbstractCalibrationMethod selMethod)
        {
            // Matching is by SelectedCalibration value, not by reference, so another instance of
            // the same type selects the one in the list. First throws if none matches, and a null
            // argument throws too.
            SelectedCalibrationMethod = AvailableCalibrationMethods.First(m => m.SelectedCalibration == selMethod.SelectedCalibration);
            // The Gain and Offset just recomputed by the setter become the new baseline.
            _changeDetector.SetOriginals();
        }

        public AbstractCalibrationMethod ShowCalibrationMethod
        {
            // Each read builds a new wizard around the feeders, this view model and the profile.
            get { return new WizzardCalibrationMethod(FeederInput, FeederMeasurement, this, this.Profile); }
        }

        public string CalibrationTooltip
        {
            get
            {
                string ttKey = "";
                // Reference comparisons against the three built-in methods; any other selection,
                // such as Easy or null, yields an empty tooltip.
                if (SelectedCalibrationMethod == ManualCalibrationMethod)
                {
                    ttKey = "ttCalibrationManual";
                }
                else if (SelectedCalibrationMethod == AutomaticCalibrationMethod)
                {
                    ttKey = "ttCalibrationAuto";
                }
                else if (SelectedCalibrationMethod == MultipointCalibrationMethod)
                {
                    ttKey = "ttCalibrationMulti";
                }
                if (!string.IsNullOrEmpty(ttKey))
                {
                    return i18nManager.GetResourceDictionary("SpeedyConverterModule")[ttKey] as string;
                }
                return "";
            }
        }

        public AbstractCalibrationMethod RecommendedCalibrationMethod
        {
            get { return _recommendedCalibrationMethod; }
            set
            {
                _recommendedCalibrationMethod = value;
                RaisePropertyChanged("RecommendedCalibrationMethod");
            }
        }

        protected abstract void SetRecommendedCalibrationMethod();

        private void SelectedCalibrationMethod_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // StartsWith also catches names such as GainSensor or OffsetCable from the manual
            // method.
            if (e.PropertyName.StartsWith("Gain") || e.PropertyName.StartsWith("Offset"))
            {
                List<GainAndOffsetObject> values = new List<GainAndOffsetObject>();
                // The sender's type picks the branch, but values are read from the current
                // selection; if the cast fails the list stays empty and the update resets the
                // values to gain 1 and offset 0.
                if (sender is ManualCalibrationMethod)
                {
                    var manualCalibrationMethod = SelectedCalibrationMethod as ManualCalibrationMethod;
                    if (manualCalibrationMethod != null)
                    {
                        // Sensor part: gain, offset and frequency offset.
                        values.Add(new GainAndOffsetObject()
                        {
                            Gain = manualCalibrationMethod.GainSensor, 
                            Offset = manualCalibrationMethod.OffsetSensor,
                            FreqOffset = manualCalibrationMethod.CalFSensOffset
                        });
                        // Cable part: only gain and frequency offset; its Offset keeps its
                        // default.
                        values.Add(new GainAndOffsetObject()
                        {
                            Gain = manualCalibrationMethod.GainCable,
                            FreqOffset = manualCalibrationMethod.CalFSensCableOffset
                        });
                    }
                    // For example, sensor gain 1.02 and cable gain 0.98 give Gain 0.9996, while
                    // offsets and frequency offsets are added.
                    UpdateGainAndOffset(values);
                }
                else if (sender is AutomaticCalibrationMethod)
                {
                    var automaticCalibrationMethod = SelectedCalibrationMethod as AutomaticCalibrationMethod;
                    if (automaticCalibrationMethod != null)
                    {
                        values.Add(new GainAndOffsetObject()
                        {
                            Gain = automaticCalibrationMethod.Gain, 
                            Offset = automaticCalibrationMethod.Offset
                        });
                    }
                    // The automatic result goes to CalcGain/CalcOffset, leaving Gain, Offset and
                    // FSensOffset untouched.
                    UpdateGainAndOffset(values, true);
                }
                else if (sender is AbstractMultiPointCalibrationMethod)
                {
                    var multiPointCalibrationMethod = SelectedCalibrationMethod as AbstractMultiPointCalibrationMethod;
                    if (multiPointCalibrationMethod != null)
                    {
                        values.Add(new GainAndOffsetObject()
                        {
                            Gain = multiPointCalibrationMethod.Gain, 
                            Offset = multiPointCalibrationMethod.Offset
                        });
                    }
                    UpdateGainAndOffset(values);
                }

            }
        }

        /// <summary>
        /// Gains multiply and offsets add across all entries; with no entries the result is gain 1,
        /// offset 0, frequency offset 0.
        /// </summary>
        private void UpdateGainAndOffset(List<GainAndOffsetObject> gainsAndOffsets, bool calcValues = false)
        {
            var gain = 1.0f;
            var offset = 0.0f;
            var offsetFreq = 0.0f;

            foreach (GainAndOffsetObject o in gainsAndOffsets)
            {
                gain *= o.Gain;
                offset += o.Offset;
                offsetFreq += o.FreqOffset;
            }

            if (calcValues)
            {
                CalcGain = gain;
                CalcOffset = offset;
            }
            else
            {
                Gain = gain;
                Offset = offset;
                // FSensOffset is written only outside calc mode, since the automatic method
                // supplies no frequency offset.
                FSensOffset = offsetFreq;
            }
        }


        [DisplayName("SubView")]
        [Group("Calibration")]
        [Order(40)]
        public FrameworkElement SubView
        {
            get { return _subView; }
            set
            {
                _subView = value;
                RaisePropertyChanged("SubView");
            }
        }

        public override string GroupNameId => "lblCalibration";

        /// <summary>
        /// The view is created on first request and reused afterwards.
        /// </summary>
        public override FrameworkElement GetView(object param)
        {
            if (SubView == null)
            {
                InitView();
            }
            return SubView;
        }

        public override void ReadFromContainer(AbstractSpeedyConfig config)
        {
            const string configPath = "Settings.UI";
            // An empty or missing document leaves all values untouched, but the baseline is still
            // reset at the end.
            if (config.BSon != null && config.BSon.Elements.Count > 0)
            {
                try
                {
                    Gain = config.BSon.GetElementValue<float>(configPath + ".CalUglSensGain");
                    Offset = config.BSon.GetElementValue<float>(configPath + ".CalUglSensOffset");
                    FSensOffset = config.BSon.GetElementValue<float>(configPath + ".CalFSensOffset");
                    // Normal, Automatic and Multi select one of the available methods; any other
                    // value leaves the choice to the recommendation.
                    int selectedCalibration = config.GetSelectedCalibration();
                    if (selectedCalibration == (int)AbstractCalibrationMethod.CalbrationType.Normal ||
                        selectedCalibration == (int)AbstractCalibrationMethod.CalbrationType.Automatic ||
                        selectedCalibration == (int)AbstractCalibrationMethod.CalbrationType.Multi)
                    {
                        // This sets the field directly, so no change notification is raised and
                        // values are not recombined; Gain and Offset stay as read from the
                        // configuration, and later edits in the method update them. First throws
                        // if no available method matches, and the catch below logs it.
                        if (_selectedCalibrationMethod != null)
                        {
                            PropertyChangedEventManager.RemoveHandler(_selectedCalibrationMethod, SelectedCalibrationMethod_PropertyChanged, "");
                        }
                        _selectedCalibrationMethod = AvailableCalibrationMethods.First(c => c.SelectedCalibration.Equals(selectedCalibration));
                        PropertyChangedEventManager.AddHandler(_selectedCalibrationMethod, SelectedCalibrationMethod_PropertyChanged, "");

                    }
                    else
                    {
                        SetRecommendedCalibrationMethod();
                    }
                    if (selectedCalibration == (int)AbstractCalibrationMethod.CalbrationType.Easy)
                    {
                        // Easy and None have no entry in AvailableCalibrationMethods, so fresh
                        // instances stand for them.
                        ConfigCalibrationMethod = new EasyCalibrationMethod();
                    }
                    else if (selectedCalibration == (int)AbstractCalibrationMethod.CalbrationType.None)
                    {
                        ConfigCalibrationMethod = new NotAvailableCalibrationMethod();
                    }
                    else
                    {
                        // Find returns null when no method matches, which the next check turns
                        // into NotAvailable.
                        ConfigCalibrationMethod = AvailableCalibrationMethods.Find(c => c.SelectedCalibration.Equals(selectedCalibration));
                    }
                    if (ConfigCalibrationMethod == null)
                    {
                        ConfigCalibrationMethod = new NotAvailableCalibrationMethod();
                    }
                    foreach (var calibrationMethod in AvailableCalibrationMethods)
                    {
                        // Each method loads its own settings on the UI thread; Invoke blocks until
                        // that is done.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            calibrationMethod.ReadFromContainer(config);
                        });
                    }
                }
                catch (Exception ex)
                {
                    // An exception, such as First finding no match, skips the remaining loading
                    // steps and is only logged.
                    Log.Error(ex, ex);
                }
            }
            // Runs whether or not loading worked, so the loaded state is not reported as a change.
            _changeDetector.SetOriginals();
        }

        public override void WriteToContainer(AbstractSpeedyConfig config)
        {
            if(Log.IsDebugEnabled) Log.Debug(">" + MethodBase.GetCurrentMethod().Name);
            const string path = "Settings.UI";
            // For the manual method, Gain and FSensOffset already include the cable part (see
            // UpdateGainAndOffset), and the cable entries below are written as the neutral 1 and
            // 0.
            config.BSon.SetElement(path + ".CalUglSensGain", Gain);
            config.BSon.SetElement(path + ".CalUglSensOffset", Offset);
            config.BSon.SetElement(path + ".CalFSensOffset", FSensOffset);
            //Cable
            config.BSon.SetElement(path + ".CalUglCableGain", 1.0f);
            config.BSon.SetElement(path + ".CalFSensCableOffset", 0.0f);

            // The three-point method writes its own part of the configuration before the subclass
            // records the selected type.
            MultipointCalibrationMethod.InitConfigRestoreLinPoints(config);

            WriteSelectedCalibration(config);

            if (Log.IsDebugEnabled) Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
        }

        protected abstract void WriteSelectedCalibration(AbstractSpeedyConfig config);

        public virtual bool AllCalibrationMethodsEnabled
        {
            get { return false; }
        }

        public bool NeedCalibration
        {
            get
            {
                // A device in a calibrated state whose profile has no external changes needs
                // nothing; with a null profile this test fails and the checks below decide.
                if (SpeedyDevice != null &&
                    (Profile?.HasChangesExt == false) &&
                    (SpeedyDevice.CalState == (int)SpeedyDevice.DevCalStates.Calibrated ||
                     SpeedyDevice.CalState == (int)SpeedyDevice.DevCalStates.OldCalibrated ||
                     SpeedyDevice.CalState == (int)SpeedyDevice.DevCalStates.NotAvailableCalibrated))
                {
                    return false;
                }
                // With no configured method, or NotAvailable, calibration is always needed.
                if (ConfigCalibrationMethod == null ||
                    ConfigCalibrationMethod is NotAvailableCalibrationMethod)
                {
                    return true;
                }
                // Otherwise only external changes require it, and a null profile counts as none;
                // e.g. an uncalibrated device with a manual method and external changes returns
                // true.
                return Profile?.HasChangesExt ?? false;
            }
        }

        [CrossCheckMethod]
        public CheckResult CheckConfigChanges()
        {
            // Null means no finding; otherwise a warning points at CalibrationMethod so the view
            // can mark that field.
            CheckResult result = null;
            if (NeedCalibration)
            {
                result = new CheckResult
                {
                    Message = i18nManager.GetResourceDictionary("SpeedyConverterModule")["msgCalibrationNeeded"] as string,
                    Level = CheckLevel.Warn,
                };
                result.PropertyInfos.Add(
                    PropertyHelper.GetProperty<string>(() => CalibrationMethod));
            }
            return result;
        }

        /// <summary>
        /// Both getters read SpeedyDevice.CalState, which this class does not observe, so outside
        /// code calls this to re-raise them.
        /// </summary>
        public void ForceUpdateOfCalStateProperties()
        {
            RaisePropertyChanged("NeedCalibration");
            RaisePropertyChanged("CalibrationMethod");
        }
    }
}
