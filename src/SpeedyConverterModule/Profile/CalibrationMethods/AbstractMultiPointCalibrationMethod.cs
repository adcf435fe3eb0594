/*
 * Multi-point calibration state for a converter profile. It keeps gain, offset and the cable and
 * sensor corrections alongside a list of calibration points held by a
 * MultipointCalibrationViewModel, and moves them between that state and a configuration's BSon
 * document. The constructor wires weak event handlers, so view-model edits are mirrored into this
 * object's properties, and sensor or output-type changes make the derived class rebuild its
 * default points. ReadFromContainer loads the points and calibration values, reads the
 * linearization table back only to log it, and then takes a change-detector snapshot.
 * WriteToContainer writes the points, picks neutral or current calibration values according to the
 * device's calibration state, and ends by writing a linearization table whose text is kept in
 * LastSendLinPoints for comparison on the next read.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using GenericUIModule.Views;
using log4net;
using SpeedyBaseInterface.Linearization;

namespace SpeedyConverterModule.Profile.CalibrationMethods
{
        /// <summary>
        /// Derived classes supply the default points and the calculated linearization table and
        /// implement UpdateDefaultPoints; this base class owns persistence, validation state and
        /// event wiring.
        /// </summary>
        [I18N("SpeedyConverterModule")]
        public abstract class AbstractMultiPointCalibrationMethod : AbstractCalibrationMethod
        {
                private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
                /// <summary>
                /// Separate named logger, used only to record whether the linearization table read
                /// back from a config matches the one last written.
                /// </summary>
                private static readonly ILog ConfigLog = LogManager.GetLogger("MultiPointLogger");
                /// <summary>
                /// Key templates for the restore points, where {0} is the 1-based point number;
                /// point 1 uses Settings.ConfigRestore.Dac.1.Pos and
                /// Settings.ConfigRestore.Dac.1.Volt.
                /// </summary>
                private static readonly string SETTINGS_CONFIGRESTORE_DAC_X_POS = "Settings.ConfigRestore.Dac.{0}.Pos";
                private static readonly string SETTINGS_CONFIGRESTORE_DAC_X_VOLT = "Settings.ConfigRestore.Dac.{0}.Volt";
                /// <summary>
                /// BSon paths of the five calibration values; write paths fill them either with
                /// neutral values (gains 1, offsets 0) or with the current property values.
                /// </summary>
                private static readonly string PATH_TO_CALUGLSENSGAIN = "Settings.UI.CalUglSensGain";
                private static readonly string PATH_TO_CALUGLSENSOFFSET = "Settings.UI.CalUglSensOffset";
                private static readonly string PATH_TO_CALUGLCABLEGAIN = "Settings.UI.CalUglCableGain";
                private static readonly string PATH_TO_CALFSENSCABLEOFFSET = "Settings.UI.CalFSensCableOffset";
                private static readonly string PATH_TO_CALFSENSOFFSET = "Settings.UI.CalFSensOffset";

                /// <summary>
                /// Created by InitChangeDetector; SetOriginals is called again after every
                /// ReadFromContainer, so the loaded values become the baseline for HasChanges.
                /// </summary>
                private ChangeDetector<AbstractMultiPointCalibrationMethod> _changeDetector;
                private int _numberOfPoints;
                /// <summary>
                /// Gains start at 1 and offsets at 0, the same neutral values that
                /// SetInitialConfigSettings writes.
                /// </summary>
                private float _gain = 1;
                private float _offset;
                private float _calFSensOffset;
                private float _calUglCableGain = 1;
                private float _calFSensCableOffset;
                private float _desiredTemperature = 0f;
                private bool _hasChanges;
                /// <summary>
                /// Resolved from the service locator in InitDavViewModel and filtered there to the
                /// Calibration group.
                /// </summary>
                private IValueListViewModel _calibrationViewModel;
                private MultipointCalibrationViewModel _multiPointCalibrationViewModel;
                /// <summary>
                /// True except during WriteToContainer(config, readWriteContext) when the context
                /// clears it; while true, WriteToContainer skips the device calibration-state
                /// switch.
                /// </summary>
                private bool _ignoreCalState = true;
                /// <summary>
                /// Text of the last linearization table written, as zero-padded Input-Output pairs
                /// each followed by a comma; it starts empty, so a read only matches after a write
                /// has set it.
                /// </summary>
                private string _lastSendLinPoints = "";

                /// <summary>
                /// Order matters here: the Profile setter writes into
                /// MultiPointCalibrationViewModel, so the view model must exist first, and the
                /// change-detector snapshot is taken only after Profile is set. The point count
                /// defaults to 2.
                /// </summary>
                protected AbstractMultiPointCalibrationMethod(AbstractSpeedyConfigProfile profile, AbstractSpeedyInputViewModel feederInput, AbstractSpeedyMeasurementViewModel feederMeasurement, int numberOfPpoints = 2)
                {
                        NumberOfPoints = numberOfPpoints;

                        MultiPointCalibrationViewModel = new MultipointCalibrationViewModel(1, CommonDeviceInterface.Profile.ChannelEnum.Channel1, numberOfPpoints);
                        // The weak event managers attach handlers without the sources keeping this
                        // object alive; an empty property name subscribes to every property
                        // change.
                        CollectionChangedEventManager.AddHandler(MultiPointCalibrationViewModel.Points, Points_CollectionChanged);
                        PropertyChangedEventManager.AddHandler(MultiPointCalibrationViewModel, this.MultiPointCalibrationViewModel_PropertyChanged, "");

                        // feederInput is not stored; only its SelectedSensor changes are observed.
                        PropertyChangedEventManager.AddHandler(feederInput, this.FeederInput_PropertyChanged, "");

                        FeederMeasurement = feederMeasurement;
                        PropertyChangedEventManager.AddHandler(FeederMeasurement, this.FeederMeasurement_PropertyChanged, "");

                        this.Profile = profile;

                        InitChangeDetector();
                        // Hooks the validation result of the Calibration value list into
                        // IsCheckFailed.
                        InitDavViewModel();
                }

                /// <summary>
                /// Copies a changed calibration value from the view model into the matching
                /// property here. The copy runs one way only, because these setters do not write
                /// back to the view model; other property names are ignored.
                /// </summary>
                private void MultiPointCalibrationViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
                {
                        if (e.PropertyName == "CalUglSensGain")
                                Gain = MultiPointCalibrationViewModel.CalUglSensGain;
                        else if (e.PropertyName == "CalUglSensOffset")
                                Offset = MultiPointCalibrationViewModel.CalUglSensOffset;
                        else if (e.PropertyName == "CalFSensOffset")
                                CalFSensOffset = MultiPointCalibrationViewModel.CalFSensOffset;
                        else if (e.PropertyName == "CalUglCableGain")
                                CalUglCableGain = MultiPointCalibrationViewModel.CalUglCableGain;
                        else if (e.PropertyName == "CalFSensCableOffset")
                                CalFSensCableOffset = MultiPointCalibrationViewModel.CalFSensCableOffset;
                }

                /// <summary>
                /// Fixed at construction; the read and write loops below iterate over
                /// MultiPointCalibrationViewModel.MaxNumberOfPoints, not over this value.
                /// </summary>
                public int NumberOfPoints
                {
                        get { return _numberOfPoints; }
                        private set
                        {
                                _numberOfPoints = value;
                        }
                }

                /// <summary>
                /// Builds a detector over this instance whose SetHasChanges callback drives
                /// HasChanges, then records the current values as the originals.
                /// </summary>
                protected void InitChangeDetector()
                {
                        _changeDetector = new ChangeDetector<AbstractMultiPointCalibrationMethod>(this)
                        {
                                SetHasChanges = (x) => { HasChanges = x; }
                        };
                        _changeDetector.SetOriginals();
                }

                /// <summary>
                /// Set through the change-detector callback; PropertyChanged is raised on every
                /// set, even when the value is the same.
                /// </summary>
                public override bool HasChanges
                {
                        get { return _hasChanges; }
                        protected set
                        {
                                _hasChanges = value;
                                RaisePropertyChanged(nameof(HasChanges));
                        }
                }

                /// <summary>
                /// The regex ^Calibration$ limits the generic value list to properties whose group
                /// is exactly Calibration, such as Gain and Offset, which are both hidden with
                /// Visible(false).
                /// </summary>
                private void InitDavViewModel()
                {
                        _calibrationViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
                        _calibrationViewModel.Groupfilter = "^Calibration$";
                        _calibrationViewModel.Model = this;
                        // Any property change on the value list recomputes IsCheckFailed from its
                        // CheckLevel.
                        PropertyChangedEventManager.AddHandler(_calibrationViewModel, this.ValueListViewModel_PropertyChanged, "");
                }

                public IValueListViewModel CalibrationViewModel
                {
                        get
                        {
                                return _calibrationViewModel;
                        }

                        set
                        {
                                _calibrationViewModel = value;
                                RaisePropertyChanged(nameof(CalibrationViewModel));
                        }
                }

                /// <summary>
                /// Only CheckLevel.Error counts as failed; any other level sets IsCheckFailed to
                /// false.
                /// </summary>
                private void ValueListViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
                {
                        IsCheckFailed = CalibrationViewModel.CheckLevel == CheckLevel.Error;
                }

                /// <summary>
                /// Recomputes IsCheckFailed from the point groups whenever the point collection
                /// changes. This handler and ValueListViewModel_PropertyChanged both assign
                /// IsCheckFailed, so whichever event ran last decides the value.
                /// </summary>
                private void Points_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
                {
                        IsCheckFailed = MultiPointCalibrationViewModel.ConfigGroups.Any((c) => c.CheckLevel == CheckLevel.Error);
                }

                /// <summary>
                /// A change of the output type here, or of the selected sensor below, asks the
                /// derived class to rebuild its default points and update the view model.
                /// </summary>
                private void FeederMeasurement_PropertyChanged(object sender, PropertyChangedEventArgs e)
                {
                        if (e.PropertyName == "OutputType")
                        {
                                this.UpdateDefaultPoints(true);
                        }
                }

                private void FeederInput_PropertyChanged(object sender, PropertyChangedEventArgs e)
                {
                        if (e.PropertyName == "SelectedSensor")
                        {
                                this.UpdateDefaultPoints(true);
                        }
                }

                /// <summary>
                /// Implemented by derived classes; true asks them to push the new points to the
                /// view model as well.
                /// </summary>
                public abstract void UpdateDefaultPoints(bool updateViewModel = false);

                protected AbstractSpeedyMeasurementViewModel FeederMeasurement
                {
                        get;
                        private set;
                }

                /// <summary>
                /// Produces the table that SetInitialLinearizationSettings writes whenever no table
                /// is passed in.
                /// </summary>
                public abstract IEnumerable<LinearizationDataEntry> CalculateLinearization(bool ignoreMultipointPoints);

                /// <summary>
                /// Rescales each entry's Output from the voltage span of two calibration points
                /// onto the ISO/API span, keeping each Input. Point voltages are in volts and are
                /// turned into millivolts by multiplying by 1000, and only absolute values are
                /// used, so signs are dropped. The two points must differ in absolute voltage,
                /// otherwise the decimal division throws DivideByZeroException.
                /// </summary>
                public IEnumerable<LinearizationDataEntry> CalculateLinearization(LinearizationPoint linPoint_Min, LinearizationPoint linPoint_Max, short U_min_ISO_API, short U_max_ISO_API,
                        IEnumerable<LinearizationDataEntry> ISO_API_In)
                {
                        if (Log.IsDebugEnabled)
                        {
                                Log.DebugFormat(">{0}(linPoint_Min: {1}/{2}, linPoint_Max: {3}/{4}, U_min_ISO: {5}, U_max_ISO: {6})",
                                        System.Reflection.MethodBase.GetCurrentMethod().Name, linPoint_Min.PositionInMm, linPoint_Min.Voltage, linPoint_Max.PositionInMm, linPoint_Max.Voltage, U_min_ISO_API, U_max_ISO_API);
                        }

                        // Span and midpoint of the target range; the midpoint sum is divided as an
                        // integer before the cast, so an odd sum loses its half, for example 0 and
                        // 9999 give 4999.
                        decimal U_Gain_ISO_API = (decimal)(Math.Abs(U_max_ISO_API) - Math.Abs(U_min_ISO_API));
                        decimal U_Mid_ISO_API = (decimal)((Math.Abs(U_max_ISO_API) + Math.Abs(U_min_ISO_API)) / 2);
                        // Span and midpoint of the measured points in millivolts; 0.5 V and 4.5 V
                        // give U_Gain_MMM 4000 and U_Mid_MMM 2500.
                        decimal U_Gain_MMM = (Math.Abs((decimal)linPoint_Max.Voltage) * 1000 - Math.Abs((decimal)linPoint_Min.Voltage) * 1000);
                        decimal U_Mid_MMM = (Math.Abs((decimal)linPoint_Max.Voltage) * 1000 + Math.Abs((decimal)linPoint_Min.Voltage) * 1000) / 2;
                        if (Log.IsDebugEnabled)
                        {
                                Log.DebugFormat("E_ISO_API: {0}, U_Mid_ISO_API: {1}, E_2Punkt: {2}, U_mid_2Punkt: {3}", U_Gain_ISO_API, U_Mid_ISO_API, U_Gain_MMM, U_Mid_MMM);
                        }

                        List<LinearizationDataEntry> ret = new List<LinearizationDataEntry>();
                        foreach (LinearizationDataEntry linPnt in ISO_API_In)
                        {
                                // Linear map around the two midpoints: with the example above and
                                // ISO/API 0..10000 (span 10000, midpoint 5000), Output 2500 maps
                                // to 5000, 4500 to 10000, and 400 to -250.
                                decimal U_2point = (((decimal)linPnt.Output - U_Mid_MMM) / U_Gain_MMM * U_Gain_ISO_API) + U_Mid_ISO_API;
                                // Non-positive results become 0, so -250 gives 0; other results
                                // are rounded with banker's rounding, so 12.5 gives 12. A result
                                // above 65535 makes the decimal-to-ushort conversion throw
                                // OverflowException.
                                ret.Add(new LinearizationDataEntry() { Input = linPnt.Input, Output = (ushort)(U_2point > 0 ? Math.Round(U_2point, 0) : 0) });
                                if (Log.IsDebugEnabled)
                                {
                                        Log.DebugFormat("U_ISO.Input: {0}, U_ISO.Output: {1} --> U_2Punkt.Output: {2}", linPnt.Input, linPnt.Output, U_2point);
                                }
                        }

                        if (Log.IsDebugEnabled)
                        {
                                Log.DebugFormat("<{0}", System.Reflection.MethodBase.GetCurrentMethod().Name);
                        }
                        return ret;
                }

                /// <summary>
                /// The texts to be shown on the dialog buttons/labels
                /// </summary>
                public override string CalibrationDisplayNameId
                {
                        get { return "lblMultiPointCalibration"; }
                }
                public override string CalibrationInfoTextId
                {
                        get { return "lblCalibrationInfoMulti"; }
                }
                /// <summary>
                /// What calibration mode is selected
                /// </summary>
                public override int SelectedCalibration
                {
                        get { return (int)CalibrationModeEnum.MultiPointCalibrationMode; }
                }

                /// <summary>
                /// The points that are stored on the config EEPROM
                /// </summary>
                public abstract IEnumerable<LinearizationPoint> GetDefaultPoints();
                /// <summary>
                /// Holds the points and the five calibration values edited in the UI; it is created
                /// and subscribed to in the constructor.
                /// </summary>
                public MultipointCalibrationViewModel MultiPointCalibrationViewModel
                {
                        get { return _multiPointCalibrationViewModel; }
                        set
                        {
                                _multiPointCalibrationViewModel = value;
                                RaisePropertyChanged(nameof(MultiPointCalibrationViewModel));
                        }
                }

                /// <summary>
                /// Setting the profile also hands it to the point view model, which therefore must
                /// already exist.
                /// </summary>
                public override CommonDeviceInterface.Profile.AbstractConfigProfile Profile
                {
                        get
                        {
                                return base.Profile;
                        }

                        set
                        {
                                base.Profile = value;
                                this.MultiPointCalibrationViewModel.Profile = value;
                                RaisePropertyChanged(nameof(Profile));
                        }
                }

                /// <summary>
                /// The Calibration group puts Gain and Offset into the filtered value list although
                /// they are hidden; their values arrive from the view model or from
                /// ReadFromContainer.
                /// </summary>
                [DisplayName("lblGain"), Group("Calibration"), Order(10), Visible(false)]
                public float Gain
                {
                        get { return _gain; }
                        set
                        {
                                _gain = value;
                                RaisePropertyChanged(nameof(Gain));
                        }
                }

                [DisplayName("lblOffset"), Group("Calibration"), Order(20), Visible(false)]
                public float Offset
                {
                        get { return _offset; }
                        set
                        {
                                _offset = value;
                                RaisePropertyChanged(nameof(Offset));
                        }
                }

                public float CalFSensOffset
                {
                        get { return _calFSensOffset; }
                        set
                        {
                                _calFSensOffset = value;
                                RaisePropertyChanged(nameof(CalFSensOffset));
                        }
                }

                public float CalUglCableGain
                {
                        get { return _calUglCableGain; }
                        set
                        {
                                _calUglCableGain = value;
                                RaisePropertyChanged(nameof(CalUglCableGain));
                        }
                }

                public float CalFSensCableOffset
                {
                        get { return _calFSensCableOffset; }
                        set
                        {
                                _calFSensCableOffset = value;
                                RaisePropertyChanged(nameof(CalFSensCableOffset));
                        }
                }

                /// <summary>
                /// Not read or written by this class's container methods.
                /// </summary>
                public float DesiredTemperature
                {
                        get { return _desiredTemperature; }
                        set
                        {
                                _desiredTemperature = value;
                                RaisePropertyChanged(nameof(DesiredTemperature));
                        }
                }

                /// <summary>
                /// Loads state only when the BSon document exists and has elements. The point list
                /// is rebuilt with line numbers 1..MaxNumberOfPoints, and then the five calibration
                /// values are read.
                /// </summary>
                public override void ReadFromContainer(AbstractSpeedyConfig config)
                {
                        if (config.BSon != null)
                        {
                                try
                                {
                                        if ((config.BSon != null) && (config.BSon.Elements.Count > 0))
                                        {
                                                // Because the list is cleared first, a failure part
                                                // way through leaves a short list, which the catch
                                                // below refills.
                                                MultiPointCalibrationViewModel.Points.Clear();

                                                for (int i = 1; i <= MultiPointCalibrationViewModel.MaxNumberOfPoints; i++)
                                                {
                                                        float position = config.BSon.GetElementValue<float>(String.Format(SETTINGS_CONFIGRESTORE_DAC_X_POS, i));
                                                        float voltage = config.BSon.GetElementValue<float>(String.Format(SETTINGS_CONFIGRESTORE_DAC_X_VOLT, i));
                                                        // The 1-based line number set here is the key that
                                                        // WriteToContainer and InitConfigRestoreLinPoints
                                                        // use to look points up.
                                                        MultiPointCalibrationViewModel.Points.Add(new LinearizationPoint(2) { LineNumber = i, PositionInMm = position, Voltage = voltage });
                                                }

                                                // These setters raise PropertyChanged but do not
                                                // themselves update the view model.
                                                Gain = config.BSon.GetElementValue<float>(PATH_TO_CALUGLSENSGAIN);
                                                Offset = config.BSon.GetElementValue<float>(PATH_TO_CALUGLSENSOFFSET);
                                                CalFSensOffset = config.BSon.GetElementValue<float>(PATH_TO_CALFSENSOFFSET);
                                                CalUglCableGain = config.BSon.GetElementValue<float>(PATH_TO_CALUGLCABLEGAIN);
                                                CalFSensCableOffset = config.BSon.GetElementValue<float>(PATH_TO_CALFSENSCABLEOFFSET);

                                                // <Lin
                                                StringBuilder usedTargetLinPoints = new StringBuilder("");
                                                // Reads back up to 21 linearization entries (indices
                                                // 0..20) only to log them; nothing read here is
                                                // stored.
                                                string usedTargetOutputValue = "Settings.UI.Lin.Value.{0}.O";
                                                string usedTargetInputValue = "Settings.UI.Lin.Value.{0}.I";
                                                // Each index is tried on its own, so a failed read
                                                // is logged and the loop continues with the next
                                                // index instead of stopping.
                                                for (int i = 0; i < 21; i++)
                                                {
                                                        try
                                                        {
                                                                ushort targetOutputValue = config.BSon.GetElementValue<ushort>(String.Format(usedTargetOutputValue, i));
                                                                ushort targetInputValue = config.BSon.GetElementValue<ushort>(String.Format(usedTargetInputValue, i));
                                                                // Uses the same zero-padded Input-Output format as
                                                                // SetInitialLinearizationSettings, so Input 12 and
                                                                // Output 345 give 00012-00345, which lets the two
                                                                // texts be compared.
                                                                usedTargetLinPoints.AppendFormat("{0:00000}-{1:00000},", targetInputValue, targetOutputValue);
                                                        }
                                                        catch (Exception)
                                                        {
                                                                ConfigLog.Info($"no more LinPoints!");
                                                        }
                                                }

                                                // The comparison uses the text before the marker is
                                                // appended, and its result goes only to the
                                                // MultiPointLogger debug output.
                                                usedTargetLinPoints.Append(usedTargetLinPoints.ToString().Equals(LastSendLinPoints) ? "\r\nEqual" : "\r\nNOT Equal");
                                                ConfigLog.DebugFormat("Recv: {0}", usedTargetLinPoints.ToString());
                                        }
                                }
                                catch (Exception ex)
                                {
                                        // Only a warning is logged; values assigned before the
                                        // failure keep their new values.
                                        Log.Warn(ex);

                                        // Refills the point list when the failure left it short,
                                        // so later writes find a point for every line number.
                                        if (MultiPointCalibrationViewModel.Points.Count < MultiPointCalibrationViewModel.MaxNumberOfPoints)
                                        {
                                                MultiPointCalibrationViewModel.InitPoints();
                                        }
                                }
                        }

                        // Runs even when BSon is null or empty, making the current values the
                        // baseline for HasChanges.
                        _changeDetector.SetOriginals();
                }

                /// <summary>
                /// Defaults to true; it is false only inside WriteToContainer(config,
                /// readWriteContext) when the context's IgnoreCurrentDeviceState is false.
                /// </summary>
                public bool IgnoreCalState
                {
                        get { return _ignoreCalState; }
                        private set
                        {
                                _ignoreCalState = value;
                        }
                }

                /// <summary>
                /// Passes the context's flag through IgnoreCalState for the length of one write.
                /// The finally block restores true even if the write throws, so a direct call to
                /// the one-argument overload always sees true.
                /// </summary>
                public override void WriteToContainer(AbstractSpeedyConfig config, IReadWriteContext readWriteContext)
                {
                        try
                        {

                                if (readWriteContext != null)
                                {
                                        IgnoreCalState = readWriteContext.IgnoreCurrentDeviceState;
                                }

                                this.WriteToContainer(config);

                        }
                        finally
                        {
                                IgnoreCalState = true; // Reset to default value
                        }
                }

                /// <summary>
                /// Writes the restore points, then calibration values chosen by device state, then
                /// a linearization table. It expects a point for every line number
                /// 1..MaxNumberOfPoints, because FirstOrDefault returns null for a missing one and
                /// reading its PositionInMm then throws NullReferenceException.
                /// </summary>
                public override void WriteToContainer(AbstractSpeedyConfig config)
                {
                        if (Log.IsDebugEnabled)
                        {
                                Log.DebugFormat(">{0}", MethodBase.GetCurrentMethod().Name);
                        }

                        // ConfigRestoreLinPoints
                        for (int i = 1; i <= MultiPointCalibrationViewModel.MaxNumberOfPoints; i++)
                        {
                                LinearizationPoint linPoint = MultiPointCalibrationViewModel.Points.FirstOrDefault((p) => p.LineNumber == i);
                                config.BSon.SetElement(String.Format(SETTINGS_CONFIGRESTORE_DAC_X_POS, i), linPoint.PositionInMm);
                                config.BSon.SetElement(String.Format(SETTINGS_CONFIGRESTORE_DAC_X_VOLT, i), linPoint.Voltage);
                                if (Log.IsDebugEnabled)
                                {
                                        Log.DebugFormat("i: {2}: linPoint.PositionInMm: {0}, linPoint.Voltage: {1}", linPoint.PositionInMm, linPoint.Voltage, i);
                                }
                        }

                        // ISO-API/MinimumModeLinearisation
                        IEnumerable<LinearizationDataEntry> linearizationData = null;

                        // Null when the profile's editor device context is not a SpeedyDevice, in
                        // which case the else branch writes the current values.
                        SpeedyDevice speedyDevice = this.Profile.EditorDeviceContext as SpeedyDevice;
                        if (Log.IsDebugEnabled)
                        {
                                Log.DebugFormat("speedyDevice != null: {0}, !IgnoreCalState: {1}, speedyDevice?.CalState: {2}", (speedyDevice != null), (!IgnoreCalState), speedyDevice?.CalState);
                        }

                        // Only when a device is present and IgnoreCalState is false does the
                        // device's calibration state decide what is written.
                        if ((speedyDevice != null) && !IgnoreCalState)
                        {
                                switch (speedyDevice.CalState)
                                {
                                        // In the raw, initialised and auto-calibrated states, the
                                        // calibration values are reset to neutral (gain 1, offsets
                                        // 0), the restore points are rewritten, and the profile's
                                        // linearization data replaces the calculated table.
                                        case (int)DeviceCalTypeState.CAL_STATE_RAW: //Just an inserted device
                                        case (int)DeviceCalTypeState.CAL_STATE_INIT: //Initialized, no calibration done
                                        case (int)DeviceCalTypeState.CAL_STATE_AUTO_CALIBRATION: //After an automatic calibration
                                                SetInitialConfigSettings(config);
                                                SetScatterCompSettings(config);

                                                linearizationData = SpeedyProfile.GetLinearizationData();
                                                break;

                                        // Think we must not write the linearization again if we did not change it
                                        case (int)DeviceCalTypeState.CAL_STATE_ADVANCED: // The state after sending session scatter linearization
                                                // HasChangesExt is read from the profile, not from
                                                // this object's HasChanges. Without changes, this
                                                // branch writes no calibration values, and
                                                // linearizationData stays null, so
                                                // SetInitialLinearizationSettings still writes the
                                                // calculated table.
                                                if (!Profile.HasChangesExt) // If we did not change anything, we can leave the UI values in the device
                                                {
                                                        // No need to set BSon values - no need to send anything to device 
                                                }
                                                else // We must set the UI values again, since we changed them, and we must ignore the current device state
                                                {
                                                        SetInitialConfigSettings(config);
                                                        SetScatterCompSettings(config);

                                                        linearizationData = SpeedyProfile.GetLinearizationData();
                                                }
                                                break;

                                        // Any other state writes the current values the same way
                                        // as the else branch below, and the linearization is
                                        // calculated.
                                        default: // If we do not know what's going on, we just write the current UI values to restore the default UI values
                                                config.BSon.SetElement(PATH_TO_CALUGLSENSGAIN, Gain);
                                                config.BSon.SetElement(PATH_TO_CALUGLSENSOFFSET, Offset);
                                                config.BSon.SetElement(PATH_TO_CALFSENSOFFSET, CalFSensOffset);
                                                config.BSon.SetElement(PATH_TO_CALUGLCABLEGAIN, CalUglCableGain);
                                                config.BSon.SetElement(PATH_TO_CALFSENSCABLEOFFSET, CalFSensCableOffset);

                                                SetScatterCompSettings(config);
                                                break;
                                }
                        }
                        else
                        {
                                config.BSon.SetElement(PATH_TO_CALUGLSENSGAIN, Gain);
                                config.BSon.SetElement(PATH_TO_CALUGLSENSOFFSET, Offset);
                                config.BSon.SetElement(PATH_TO_CALFSENSOFFSET, CalFSensOffset);
                                config.BSon.SetElement(PATH_TO_CALUGLCABLEGAIN, CalUglCableGain);
                                config.BSon.SetElement(PATH_TO_CALFSENSCABLEOFFSET, CalFSensCableOffset);
                                SetScatterCompSettings(config);
                        }

                        // linearizationData is non-null only in the branches that took the
                        // profile's data; null makes the callee call
                        // CalculateLinearization(false).
                        SetInitialLinearizationSettings(config, false, linearizationData);

                        if (Log.IsDebugEnabled)
                        {
                                Log.DebugFormat("<{0}", MethodBase.GetCurrentMethod().Name);
                        }
                }

                /// <summary>
                /// Set by SetInitialLinearizationSettings after each table write, and compared
                /// against the read-back text in ReadFromContainer.
                /// </summary>
                public string LastSendLinPoints
                {
                        get { return _lastSendLinPoints; }
                        set
                        {
                                _lastSendLinPoints = value;
                                RaisePropertyChanged(nameof(LastSendLinPoints));
                        }
                }

                /// <summary>
                /// Writes the current restore points and neutral calibration values (gains 1,
                /// offsets 0) into the config without changing this object's properties.
                /// </summary>
                public void SetInitialConfigSettings(AbstractSpeedyConfig config)
                {
                        if (Log.IsDebugEnabled)
                        {
                                Log.DebugFormat(">{0}", MethodBase.GetCurrentMethod().Name);
                        }

                        InitConfigRestoreLinPoints(config);
                        config.BSon.SetElement(PATH_TO_CALUGLSENSGAIN, 1f);
                        config.BSon.SetElement(PATH_TO_CALUGLSENSOFFSET, 0f);
                        config.BSon.SetElement(PATH_TO_CALFSENSOFFSET, 0f);
                        config.BSon.SetElement(PATH_TO_CALUGLCABLEGAIN, 1f);
                        config.BSon.SetElement(PATH_TO_CALFSENSCABLEOFFSET, 0f);

                        if (Log.IsDebugEnabled)
                        {
                                Log.DebugFormat("<{0}", MethodBase.GetCurrentMethod().Name);
                        }
                }

                /// <summary>
                /// Like SetInitialConfigSettings, but writes the current property values instead of
                /// neutral ones; nothing in this class calls it.
                /// </summary>
                public void RestoreConfigSettings(AbstractSpeedyConfig config)
                {
                        if (Log.IsDebugEnabled)
                        {
                                Log.DebugFormat(">{0}", MethodBase.GetCurrentMethod().Name);
                        }

                        InitConfigRestoreLinPoints(config);
                        config.BSon.SetElement(PATH_TO_CALUGLSENSGAIN, Gain);
                        config.BSon.SetElement(PATH_TO_CALUGLSENSOFFSET, Offset);
                        config.BSon.SetElement(PATH_TO_CALFSENSOFFSET, CalFSensOffset);
                        config.BSon.SetElement(PATH_TO_CALUGLCABLEGAIN, CalUglCableGain);
                        config.BSon.SetElement(PATH_TO_CALFSENSCABLEOFFSET, CalFSensCableOffset);

                        if (Log.IsDebugEnabled)
                        {
                                Log.DebugFormat("<{0}", MethodBase.GetCurrentMethod().Name);
                        }
                }

                /// <summary>
                /// Calls InitPoints when the point list is null or holds fewer than
                /// MaxNumberOfPoints entries, then writes each point looked up by its 1-based line
                /// number.
                /// </summary>
                public void InitConfigRestoreLinPoints(AbstractSpeedyConfig config)
                {
                        if (Log.IsDebugEnabled)
                        {
                                Log.DebugFormat(">{0}", MethodBase.GetCurrentMethod().Name);
                        }

                        if ((MultiPointCalibrationViewModel.Points == null) || (MultiPointCalibrationViewModel.Points.Count < MultiPointCalibrationViewModel.MaxNumberOfPoints))
                        {
                                MultiPointCalibrationViewModel.InitPoints();
                        }

                        for (int i = 1; i <= MultiPointCalibrationViewModel.MaxNumberOfPoints; i++)
                        {
                                LinearizationPoint linPoint = MultiPointCalibrationViewModel.Points.FirstOrDefault((p) => p.LineNumber == i);
                                config.BSon.SetElement(String.Format(SETTINGS_CONFIGRESTORE_DAC_X_POS, i), linPoint.PositionInMm);
                                config.BSon.SetElement(String.Format(SETTINGS_CONFIGRESTORE_DAC_X_VOLT, i), linPoint.Voltage);
                        }

                        if (Log.IsDebugEnabled)
                        {
                                Log.DebugFormat("<{0}", MethodBase.GetCurrentMethod().Name);
                        }
                }

                /// <summary>
                /// Writes a linearization table under the 0-based keys Settings.UI.Lin.Value.{i}.O
                /// and Settings.UI.Lin.Value.{i}.I and records its text in LastSendLinPoints.
                /// ignoreMultipointPoints matters only when no table is supplied and the derived
                /// CalculateLinearization is called.
                /// </summary>
                public void SetInitialLinearizationSettings(AbstractSpeedyConfig config, bool ignoreMultipointPoints, IEnumerable<LinearizationDataEntry> customLinearizationPoints = null)
                {
                        if (Log.IsDebugEnabled)
                        {
                                Log.DebugFormat(">{0}(customLinearizationPoints == null: {1})", System.Reflection.MethodBase.GetCurrentMethod().Name, customLinearizationPoints == null);
                        }
                        var sb = new StringBuilder($"");
                        string usedTargetOutputValue = "Settings.UI.Lin.Value.{0}.O";
                        string usedTargetInputValue = "Settings.UI.Lin.Value.{0}.I";

                        if (customLinearizationPoints == null)
                        {
                                customLinearizationPoints = CalculateLinearization(ignoreMultipointPoints);
                        }

                        // Write linearization entries
                        for (int i = 0; i < customLinearizationPoints.Count(); i++)
                        {
                                // Count() and ElementAt(i) go through the sequence again on each
                                // use unless it is a list.
                                config.BSon.SetElement(String.Format(usedTargetOutputValue, i), customLinearizationPoints.ElementAt(i).Output);
                                config.BSon.SetElement(String.Format(usedTargetInputValue, i), customLinearizationPoints.ElementAt(i).Input);
                                sb.AppendFormat("{0:00000}-{1:00000},", customLinearizationPoints.ElementAt(i).Input, customLinearizationPoints.ElementAt(i).Output);
                        }

                        if (Log.IsDebugEnabled)
                        {
                                // The key is only logged here, never written.
                                if (SpeedyCfgDataKey != null)
                                {
                                        Log.DebugFormat("LinKey: {0}", SpeedyCfgDataKey.ToString());
                                }
                                Log.DebugFormat("LinPoints: {0}", sb.ToString());
                        }

                        // Stored even for an empty table, which gives an empty string.
                        LastSendLinPoints = sb.ToString();

                        if (Log.IsDebugEnabled)
                        {
                                Log.DebugFormat("<{0}", MethodBase.GetCurrentMethod().Name);
                        }
                }

                /// <summary>
                /// Delegates to the view model with the argument 0.
                /// </summary>
                public override List<CommonAdministrativeInterface.Reporting.ReportItem> GetReportItems()
                {
                        return MultiPointCalibrationViewModel.GetReportItems(0);
                }
        }
}
