using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonServiceLocator;
using DixonProfileModule.Common;
using DixonProfileModule.ProfileDixon.Speed.Functions;
using log4net;
using DravaRia.AtgCommunication;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using PelraVia.GeneratedCode;
using CommonDAVFramework.Attributes;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;
using System;
using System.Reflection;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;
using CommonUIInterface.Extensions;

namespace DixonProfileModule.ProfileDixon.Speed
{
    /// <summary>
    /// Settings for one digital output: chosen data source, switching function, limits A and B,
    /// hysteresis, circuit mode and two LED flags. It writes them to and reads them from the
    /// configuration container and validates them for the editor.
    /// </summary>
    public class SpeedDigitalOutDataObject : BindableBase
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly Lazy<Ii18nManager> _i18nManager;
        private readonly Lazy<I18NResourceDictionary> _resources;

        private const String SELECTED_DATA_SCR_PATH = "Speed.DO{0}.DataScr";
        private const String SELECTED_FCT_PATH = "Speed.DO{0}.Function";
        private const String SELECTED_LED_PATH = "Speed.DO{0}.Led{1}";

        protected const string LIMIT_B_DEFAULT = "3600";

        private List<AbstractFunction> _stdFunctions; // List of all standard functions
        private readonly byte _number;
        private const int maxCntOfSpeedDigitalOutDataObject = 4;
        private BlockAddress _ba_digital_out;
        private BlockAddress _ba_red_led1;
        private BlockAddress _ba_red_led2;
        private BlockAddress _ba_basisInfo;
        protected IScalarMeasurement[] feederMeasurements;
        protected ChangeDetector<SpeedDigitalOutDataObject> _changeDetector;

        /// <summary>
        /// One row of the speed digital outputs: number 1..4 is the output (pins 1, 2, 4 and 5),
        /// checked only while IsDigitalOut is true; transferID is the row's place in the output
        /// list.
        /// </summary>
        public SpeedDigitalOutDataObject(byte transferID, byte number, IScalarMeasurement[] feeder, bool isRedundantProfile)
        {
            if (IsDigitalOut)
            {
                if (number <= 0 || number > maxCntOfSpeedDigitalOutDataObject)
                {
                    Log.Error("Invalid SpeedDigitalOutDataObject Number!");
                    throw new ArgumentException("Invalid SpeedDigitalOutDataObject Number!");
                }

                if (feeder.Length < 1)
                {
                    Log.Error("There should be at least one feeder!");
                    throw new ArgumentException("There should be at least one feeder!");
                }
            }

            TransferID = transferID;
            IsRedundantProfile = isRedundantProfile;
            _number = number;
            feederMeasurements = feeder;
            _i18nManager = new Lazy<Ii18nManager>(() => ServiceLocator.Current.GetInstance<Ii18nManager>());
            _resources = new Lazy<I18NResourceDictionary>(() => new I18NResourceDictionary() { ModuleId = "TorvoZo" });
            _stdFunctions = new List<AbstractFunction>();
            _availableDataSources = new ObservableCollection<Tuple<IScalarMeasurement, AbstractScalarSource>>();
            _availableFunctions = new ObservableCollection<AbstractFunction>();
            _availableCircuitMode = new ObservableCollection<CircuitModeI18NWrapper>();
            foreach (IScalarMeasurement sm in feederMeasurements)
            {
                PropertyChangedEventManager.AddHandler(sm, Item_PropertyChanged, "");
            }

            // Output 3 is pin 4 and output 4 is pin 5: pin 3 is the channel-OK output.
            switch (_number)
            {
                case 1:
                    OutputPin = 1;
                    break;
                case 2:
                    OutputPin = 2;
                    break;
                case 3:
                case 4:
                    OutputPin = (byte)(_number + 1);
                    break;
            }

            // Functions come before the data sources, because selecting a source rebuilds the
            // offered functions; the value getter/setters before the defaults that set them.
            InitStdFunctions();
            InitDataSources();
            InitBlockAddrs();
            InitNumericValueGetterSetter();
            SetDefaultValues();
            Header = string.Format(Resources["lblDout_X"] as string, OutputPin);
            InitChangeDetector();
        }

        protected Ii18nManager I18nManager
        {
            get { return _i18nManager.Value; }
        }

        protected I18NResourceDictionary Resources
        {
            get { return _resources.Value; }
        }

        /// <summary>
        /// Tracks the user-editable values. HasChanges follows any difference from the values
        /// stored by SetOriginals.
        /// </summary>
        protected void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<SpeedDigitalOutDataObject>(this);
            _changeDetector.SetHasChanges = x => HasChanges = x;

            _changeDetector.Add(x => x.SelectedDataSource);
            _changeDetector.Add(x => x.SelectedFunction);
            _changeDetector.Add(x => x.InnerLimitA);
            _changeDetector.Add(x => x.InnerLimitB);
            _changeDetector.Add(x => x.InnerHysteresis);
            _changeDetector.Add(x => x.SelectedCircuitMode);
            _changeDetector.Add(x => x.Led1);
            _changeDetector.Add(x => x.Led2);

            _changeDetector.SetOriginals();
        }

        public byte TransferID { get; }

        public bool IsRedundantProfile { get; }

        private bool _hasChanges;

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
        /// The two circuit modes are added here and the first one is selected. Calling this twice
        /// would add them twice.
        /// </summary>
        private void SetDefaultValues()
        {
            LimitBNum.Value = LIMIT_B_DEFAULT;
            HysteresisNum.Value = "1";
            Led1 = false;
            Led2 = false;
            AvailableCircuitMode.Add(new CircuitModeI18NWrapper(CircuitMode.OPEN, "TorvoZo"));
            AvailableCircuitMode.Add(new CircuitModeI18NWrapper(CircuitMode.CLOSED, "TorvoZo"));
            SelectedCircuitMode = AvailableCircuitMode.FirstOrDefault();
        }

        /// <summary>
        /// Reacts to changes on the feeder measurements. A new ScalarSources list rebuilds the
        /// offered sources and resets the change baseline. A range change on the selected
        /// measurement pins the limit ranges back to the fixed values that GetMinRange and
        /// GetMaxRange give for that source name.
        /// </summary>
        private void Item_PropertyChanged(Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("ScalarSources"))
            {
                InitDataSources();
                _changeDetector.SetOriginals();
            }

            // highly experimental - fixing all values for max. ranges
            if (this.SelectedDataSource != null && ((IScalarMeasurement)sender).Equals(this.SelectedDataSource.Item1))
            {
                if (this.SelectedDataSource != null)
                {
                    if (((SelectedDataSource.Item2.Name).Equals("Speed")) || (SelectedDataSource.Item2.Name).Equals("Ch 1/2"))
                    {
                        if (e.PropertyName.Equals("MinRangeSpeed"))
                        {
                            RaisePropertyChanged("InnerLimitA");
                            RaisePropertyChanged("InnerLimitB");
                            MinRangeA = 0;
                            MinRangeB = 0;
                        }
                        if (e.PropertyName.Equals("MaxRangeSpeed"))
                        {
                            RaisePropertyChanged("InnerLimitA");
                            RaisePropertyChanged("InnerLimitB");
                            MaxRangeA = 999999;
                            MaxRangeB = 999999;

                        }
                    }
                }


                if (this.SelectedDataSource != null)
                {
                    if ((SelectedDataSource.Item2.Name).Equals("Acceleration"))
                    {
                        if (e.PropertyName.Equals("MinRangeAcc"))
                        {
                            RaisePropertyChanged("InnerLimitA");
                            RaisePropertyChanged("InnerLimitB");
                            MinRangeA = -1000000;
                            MinRangeB = -1000000;
                        }
                        if (e.PropertyName.Equals("MaxRangeAcc"))
                        {
                            RaisePropertyChanged("InnerLimitA");
                            RaisePropertyChanged("InnerLimitB");
                            MaxRangeA = 1000000;
                            MaxRangeB = 1000000;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the source list from every feeder measurement and leaves out OffScalarSource
        /// entries. The previous selection is kept when it is still in the list, otherwise the
        /// first entry is taken, or null when the list is empty.
        /// </summary>
        private void InitDataSources()
        {
            var oldSelected = SelectedDataSource;
            AvailableDataSources.Clear();

            foreach (var x in feederMeasurements.SelectMany(x => x.ScalarSources.Where(y => !(y is OffScalarSource)).Select(y => Tuple.Create(x, y))))
            {
                AvailableDataSources.Add(x);
            }
            // Contains compares Tuple instances by their items, so a rebuilt tuple holding the
            // same measurement and source still matches.
            SelectedDataSource = (oldSelected != null && AvailableDataSources.Contains(oldSelected)) ? oldSelected : AvailableDataSources.FirstOrDefault();
        }

        private void InitBlockAddrs()
        {
            _ba_red_led1 = new BlockAddress(9, 3, 0);
            _ba_red_led2 = new BlockAddress(9, 4, 0);
            _ba_basisInfo = new BlockAddress(10, 1, 0);

            // Output numbers 1 to 4 map to digital out blocks 1, 2, 4 and 5. Any other number
            // leaves _ba_digital_out unset.
            switch (_number)
            {
                case 1:
                    _ba_digital_out = new BlockAddress(8, 1, 0);
                    break;
                case 2:
                    _ba_digital_out = new BlockAddress(8, 2, 0);
                    break;
                case 3:
                    _ba_digital_out = new BlockAddress(8, 4, 0);
                    break;
                case 4:
                    _ba_digital_out = new BlockAddress(8, 5, 0);
                    break;
                default:
                    break;
            }
        }

        private void InitStdFunctions()
        {
            _stdFunctions.Clear();
            _stdFunctions.Add(new FunctionOff());
            _stdFunctions.Add(new FunctionGreaterThan());
            _stdFunctions.Add(new FunctionGreaterThanLatch());
            _stdFunctions.Add(new FunctionLessThan());
            _stdFunctions.Add(new FunctionLessThanLatch());
            _stdFunctions.Add(new FunctionWindowInside());
            _stdFunctions.Add(new FunctionWindowInsideLatch());
            _stdFunctions.Add(new FunctionWindowOutside());
            _stdFunctions.Add(new FunctionWindowOutsideLatch());
            _stdFunctions.Add(new FunctionWorkNormal());
            _stdFunctions.Add(new FunctionWorkInverse());
        }

        /// <summary>
        /// Rebuilds the offered functions for the current source type. The previous function is
        /// kept when it is still offered. Otherwise FuncId 10 is chosen for binary sources and
        /// FuncId 0 for everything else.
        /// </summary>
        protected virtual void UpdateAvailableFunctions()
        {
            if (SelectedDataSource == null && SelectedFunction == null)
            {
                return;
            }

            var tempFct = SelectedFunction;
            AvailableFunctions.Clear();
            if (SelectedDataSource != null)
            {
                // An off measurement offers only FunctionOff.
                if (SelectedDataSource.Item1 is IScalarMeasurementOff)
                {
                    AvailableFunctions.Add(_stdFunctions.Where(x => x is FunctionOff).First());
                    // update / init
                    SelectedFunction = AvailableFunctions.FirstOrDefault(f => f.FuncId == 0);
                    return;
                }
                if (SelectedDataSource.Item2 is NumericScalarSource)
                {
                    foreach (var func in _stdFunctions.Where(x => x is AbstractNumericFunction))
                    {
                        AvailableFunctions.Add(func);
                    }

                    //Add Scalar Specific functions
                    switch (SelectedDataSource.Item2)
                    {
                        case ExtendedNumericScalarSource vo:
                            foreach (var func in vo.ExtraFunctions)
                            {
                                AvailableFunctions.Add(func);
                            }
                            break;
                        default:
                            break;
                    }
                }
                if (SelectedDataSource.Item2 is BinaryScalarSource)
                {
                    foreach (var func in _stdFunctions.Where(x => x is AbstractBinaryFunction))
                    {
                        AvailableFunctions.Add(func);
                    }
                }
                
            }
            // Contains uses the function instances, so this works because _stdFunctions keeps the
            // same objects between rebuilds.
            if (AvailableFunctions.Contains(tempFct))
            {
                SelectedFunction = AvailableFunctions.FirstOrDefault(f => f.FuncId == tempFct.FuncId);
            }
            else
            {
                // With no source selected the list stays empty and SelectedFunction keeps its old
                // value.
                if (SelectedDataSource != null)
                {
                    if (SelectedDataSource.Item2 is BinaryScalarSource)
                    {
                        SelectedFunction = AvailableFunctions.FirstOrDefault(f => f.FuncId == 10);
                    }
                    else
                    {
                        SelectedFunction = AvailableFunctions.FirstOrDefault(f => f.FuncId == 0);
                    }
                }
            }
        }

        private void InitNumericValueGetterSetter()
        {
            var elemCreatorHelper = ServiceLocator.Current.GetInstance<IElementListCreator>();
            LimitANum = elemCreatorHelper.CreateSingleNumericValueGetterSetter(this, x => x.InnerLimitA); // limit A
            LimitBNum = elemCreatorHelper.CreateSingleNumericValueGetterSetter(this, x => x.InnerLimitB); // limit B
            HysteresisNum = elemCreatorHelper.CreateSingleNumericValueGetterSetter(this, x => x.InnerHysteresis);
        }

        /// <summary>
        /// The order matters here. The source and function ids go to BasisInfo first. Then the
        /// function writes its blocks and returns the result address that the digital out and the
        /// LEDs are wired to. SelectedDataSource, SelectedFunction and SelectedCircuitMode must not
        /// be null here.
        /// </summary>
        public virtual void WriteToContainer(AtgContainer configContainer, bool limitSuppression)
        {
            DigitalOut digital_out = configContainer.GetBlock<DigitalOut>(_ba_digital_out);
            Display led1 = configContainer.GetBlock<Display>(_ba_red_led1);
            Display led2 = configContainer.GetBlock<Display>(_ba_red_led2);
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(_ba_basisInfo);

            basisInfo.SetValue(string.Format(SELECTED_DATA_SCR_PATH, _number), SelectedDataSource.Item2.Source.ToUInt());
            basisInfo.SetValue(string.Format(SELECTED_FCT_PATH, _number), SelectedFunction.FuncId);

            if (Log.IsDebugEnabled)
            {
                Log.Debug($"write: SelectedDataSource: Item1 (ScalarMeasurement): {SelectedDataSource.Item1.DisplayName}, Item2 (ScalarSource): {SelectedDataSource.Item2.DisplayName}, {SelectedDataSource.Item2.Source}");
            }

            BlockAddress result;
            SelectedFunction.WriteToContainer(configContainer, OutputPin, _number, SelectedDataSource.Item1, SelectedDataSource.Item2, limitSuppression, InnerLimitA, InnerLimitB, InnerHysteresis, 0, out result);
            if (Log.IsDebugEnabled)
            {
                Log.Debug($"result after Write: : {result}");
            }

            
            SetDigitalOut(digital_out, result, SelectedCircuitMode.EnumEntry);
            // Log events are added only when both the component and the index of the data source
            // are non-zero. Event 1 is logged for output on and event 2 for output off.
            if (digital_out.Datasource.Component != 0 && digital_out.Datasource.Index != 0)
            {
                var block = LogEvtHelper.AddLogEvt(configContainer, digital_out.Datasource);
                LogEvtHelper.AddLogEvt(configContainer, block, 3, LogChannelType.NA, LogEvtHelper.GetEventIdDoOn(OutputPin), 1);
                LogEvtHelper.AddLogEvt(configContainer, block, 3, LogChannelType.NA, LogEvtHelper.GetEventIdDoOff(OutputPin), 2);
            }
            

            // LED flags are written only when set. A cleared LED leaves its block and BasisInfo
            // entry untouched, and reading a missing entry gives false.
            if (Led1)
            {
                SetLed(led1, result);
                basisInfo.SetValue(String.Format(SELECTED_LED_PATH, _number, 1), true);
            }
            if (Led2)
            {
                SetLed(led2, result);
                basisInfo.SetValue(String.Format(SELECTED_LED_PATH, _number, 2), true);
            }
        }

        public virtual Tuple<int, String, List<String>> GetDoName()
        {
            List<String> paramList = new List<String>() { OutputPin.ToString() };
            paramList.AddRange(GetAdditionalDOutParams(SelectedDataSource.Item1));
            return new Tuple<int, string, List<string>>(OutputPin, GetDOutKey(SelectedDataSource.Item1), paramList);
        }

        /// <summary>
        /// An empty key means no name: the function is not off and the measurement gives no name
        /// settings.
        /// </summary>
        private String GetDOutKey(object selectedDataSource)
        {
            if (SelectedFunction is FunctionOff)
            {
                return "lblDout_X_Off";
            }
            else if (selectedDataSource is IDigitalOutNameSettings)
            {
                return ((IDigitalOutNameSettings)selectedDataSource).I18NKey;
            }
            return "";
        }

        private List<String> GetAdditionalDOutParams(object selectedDataSource)
        {
            if (!(SelectedFunction is FunctionOff))
            {
                if (selectedDataSource is IDigitalOutNameSettings)
                {
                    return ((IDigitalOutNameSettings)selectedDataSource).ParamsList.Select(p => p.ToString()).ToList();
                }
            }

            return new List<string>();
        }

        public virtual void ReadFromContainer(AtgContainer configContainer, bool limitSuppression)
        {
            DigitalOut digital_out = configContainer.GetBlock<DigitalOut>(_ba_digital_out);
            Display led1 = configContainer.GetBlock<Display>(_ba_red_led1);
            Display led2 = configContainer.GetBlock<Display>(_ba_red_led2);
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(_ba_basisInfo);

            uint dataScrAddrAsUInt = 0;
            if (!basisInfo.PathExist(String.Format(SELECTED_DATA_SCR_PATH, _number)))
            {
                // A missing path is only an error for an active profile. For an inactive one the
                // address stays 0.
                if (!ProfileHelper.checkInactive()) throw new ProfileConstandException(string.Format(SELECTED_DATA_SCR_PATH, _number));
            }
            else
            {
                dataScrAddrAsUInt = basisInfo.GetValue<uint>(String.Format(SELECTED_DATA_SCR_PATH, _number));
            }
            var profileVersion = basisInfo.GetValue<string>("Profile.Version");

            // This flags one profile case that gets its own handling. The profile version is
            // "0.0", the profile is not redundant and the stored source is the rotational
            // direction block. In this case a missing data source or function is tolerated, and
            // limits and LEDs are not read back.
            var isLowPulsF0DigOut = profileVersion == "0.0" && !IsRedundantProfile
                && dataScrAddrAsUInt == RotationalDirectionBinaryMeasurement.RotDirBlockAddress.ToUInt(); // only for the lowpuls do f0 speed digital out: see CTG-4086

            // The stored source address must match one of the offered sources. When the profile is
            // inactive, the first available source is taken instead of throwing.
            if (!AvailableDataSources.Any(x => x.Item2.Source.ToUInt() == dataScrAddrAsUInt))
            {
                if (!ProfileHelper.checkInactive())
                {
                    if (isLowPulsF0DigOut)
                    {
                        // A null source here means the later limit and LED read must stay skipped.
                        // The isLowPulsF0DigOut guard below does that, since it dereferences
                        // SelectedDataSource.
                        SelectedDataSource = null;
                    }
                    else
                    {
                        throw new ProfileConstandException(string.Format(SELECTED_DATA_SCR_PATH, _number));
                    }
                }
                else
                {
                    SelectedDataSource = AvailableDataSources.FirstOrDefault();
                }

            }
            else
            {
                SelectedDataSource = AvailableDataSources.First(x => x.Item2.Source.ToUInt() == dataScrAddrAsUInt);
            }

            if (SelectedDataSource?.Item1 is RedundantScalarMeasurement redSpeedPulsMeasurement)
            {
                redSpeedPulsMeasurement.ReadFromContainer(configContainer);
            }
            if (Log.IsDebugEnabled)
            {
                Log.Debug($"read: SelectedDataSource: Item1 (ScalarMeasurement): {SelectedDataSource?.Item1.DisplayName}, Item2 (ScalarSource): {SelectedDataSource?.Item2.DisplayName}, {SelectedDataSource?.Item2.Source}");
            }

            ushort fctId = 0;
            if (!basisInfo.PathExist(String.Format(SELECTED_FCT_PATH, _number)))
            {
                if (!ProfileHelper.checkInactive()) throw new ProfileConstandException(string.Format(SELECTED_FCT_PATH, _number));
            }
            else
            {
                fctId = basisInfo.GetValue<ushort>(String.Format(SELECTED_FCT_PATH, _number));
            }

            // AvailableFunctions must already be filled for the chosen source. Setting
            // SelectedDataSource above triggers UpdateAvailableFunctions when the source is
            // non-null, so the source has to be read before the function.
            if (!AvailableFunctions.Any(x => x.FuncId == fctId))
            {
                if (!ProfileHelper.checkInactive() && !isLowPulsF0DigOut)
                {
                    throw new ProfileConstandException(string.Format(SELECTED_FCT_PATH, _number));
                }
                else
                {
                    // This requires a function with FuncId 0 in the list. First throws if there is
                    // none.
                    SelectedFunction = AvailableFunctions.First(x => x.FuncId == 0);
                }
            }
            else
            {
                SelectedFunction = AvailableFunctions.First(x => x.FuncId == fctId);
            }
            
            
            // SelectedFunction.ReadFromContainer gives back the block address of the evaluated
            // signal in result. The digital out and LED checks compare against that address.
            if (!isLowPulsF0DigOut)
            {
                double innerLimitA, innerLimitB, innerHyst;
                BlockAddress result;
                float setPointAHyst;
                SelectedFunction.ReadFromContainer(configContainer, _number, SelectedDataSource.Item1, SelectedDataSource.Item2, limitSuppression, out innerLimitA, out innerLimitB, out innerHyst, out setPointAHyst, out result);
                InnerLimitA = innerLimitA;
                InnerLimitB = innerLimitB;
                InnerHysteresis = innerHyst;
                // FirstOrDefault returns null when the stored circuit mode is not one of the two
                // offered modes. The next line then dereferences it.
                SelectedCircuitMode = AvailableCircuitMode.FirstOrDefault(c => c.EnumEntry == digital_out.Circuitmode);
                CheckDigitalOut(digital_out, result, SelectedCircuitMode.EnumEntry);

                // Profile version "0.0" has no stored LED flags. An LED counts as selected when
                // its mid-priority output is wired to this output's result, and a zero result
                // address never counts as selected.
                if (profileVersion == "0.0") // led script version 0 led try workaround else read led_state from DIAB
                {
                    Led1 = !result.Equals(new BlockAddress(0, 0, 0)) && led1.Ledout[1].Datasource.Equals(result);
                    Led2 = !result.Equals(new BlockAddress(0, 0, 0)) && led2.Ledout[1].Datasource.Equals(result);
                }
                else
                {
                    // Newer profiles store the LED choice in BasisInfo. A missing entry reads as
                    // false.
                    Led1 = basisInfo.GetValueOrFallback<bool>(String.Format(SELECTED_LED_PATH, _number, 1), false);
                    Led2 = basisInfo.GetValueOrFallback<bool>(String.Format(SELECTED_LED_PATH, _number, 2), false);
                }

                if (Led1)
                {
                    CheckLed(led1, result);
                }
                if (Led2)
                {
                    CheckLed(led2, result);
                }
            }
            // Whatever was just read becomes the baseline, so a fresh load never reports changes.
            _changeDetector.SetOriginals();
        }

        public virtual void ResetChangeDetector()
        {
        }

        /// <summary>
        /// Every output gets bypass enabled, pointed at the external blocking function, and no
        /// inverted output. CheckDigitalOut expects exactly these values.
        /// </summary>
        protected void SetDigitalOut(DigitalOut digitalOut, BlockAddress dataSource, CircuitMode circuitMode)
        {
            digitalOut.Datasource = dataSource;
            digitalOut.Circuitmode = circuitMode;
            digitalOut.Enablebypass = true;
            digitalOut.Bypassfct = GetExternalBlockingAddress();
            digitalOut.Enableinvertout = false;
        }

        /// <summary>
        /// The counterpart to SetDigitalOut. It is enforced only for active profiles, and any
        /// difference throws with the name of the field.
        /// </summary>
        protected void CheckDigitalOut(DigitalOut digitalOut, BlockAddress dataSource, CircuitMode circuitMode)
        {
            if (!ProfileHelper.checkInactive())
            {
                if (digitalOut.Datasource != dataSource) throw new ProfileConstandException("DigitalOut.Datasource");
                if (digitalOut.Circuitmode != circuitMode) throw new ProfileConstandException("DigitalOut.Circuitmode");
                if (!digitalOut.Enablebypass) throw new ProfileConstandException("DigitalOut.Enablebypass");
                if (digitalOut.Bypassfct != GetExternalBlockingAddress()) throw new ProfileConstandException("DigitalOut.Bypassfct");
                if (digitalOut.Enableinvertout) throw new ProfileConstandException("DigitalOut.Enableinvertout");
            }
        }

        /// <summary>
        /// A redundant profile always uses the function bypass. Otherwise outputs 1 and 2 use the
        /// channel 1 blocking and outputs 3 and 4 use channel 2.
        /// </summary>
        protected virtual BlockAddress GetExternalBlockingAddress()
        {
            if (IsRedundantProfile)
            {
                return SpeedDigitalInViewModel._ba_FunctionBypass;
            }
            switch (_number)
            {
                case 1:
                case 2:
                    return DixonSpeedDigitalInViewModel._ba_ExternBlockingCh1Fct;
                case 3:
                case 4:
                    return DixonSpeedDigitalInViewModel._ba_ExternBlockingCh2Fct;
                default:
                    return SpeedDigitalInViewModel._ba_FunctionBypass;
            }
        }

        /// <summary>
        /// Index 1 is the mid-priority output, lit by this output's result. Index 2 is the
        /// high-priority output, which follows the bypass value. Both are checked by CheckLed.
        /// </summary>
        protected void SetLed(Display led, BlockAddress dataSource)
        {
            LEDStateConst ledState = new LEDStateConst();
            led.Defaultledpattern = ledState._LED_CHAN_OFF;
            led.Ledout[1].Ledpattern = ledState._LED_CHAN_ON;
            led.Ledout[1].Datasource = dataSource;
            led.Ledout[2].Ledpattern = ledState.LED_CHAN_OFF;
            led.Ledout[2].Datasource = AbstractMonitorSpeedProfile._ba_StatusManager_BypassValue;
        }

        protected void CheckLed(Display led, BlockAddress dataSource)
        {
            // A zero result address skips the check, for example after a function that produced no
            // signal.
            if (!ProfileHelper.checkInactive() && !dataSource.Equals(new BlockAddress(0, 0, 0)))
            {
                LEDStateConst ledState = new LEDStateConst();
                if (led.Defaultledpattern != ledState._LED_CHAN_OFF) throw new ProfileConstandException("Led.Defaultledpattern");
                if (led.Ledout[1].Ledpattern != ledState._LED_CHAN_ON) throw new ProfileConstandException("Led.Ledout[LED_PRIORITY_MID].Ledpattern");
                if (led.Ledout[1].Datasource != dataSource) throw new ProfileConstandException("Led.Ledout[LED_PRIORITY_MID].Datasource");
                if (led.Ledout[2].Ledpattern != ledState.LED_CHAN_OFF) throw new ProfileConstandException("Led.Ledout[LED_PRIORITY_HIGH].Ledpattern");
                if (led.Ledout[2].Datasource != AbstractMonitorSpeedProfile._ba_StatusManager_BypassValue) throw new ProfileConstandException("Led.Ledout[LED_PRIORITY_HIGH].Datasource");
            }
        }

        private string _header;

        public string Header
        {
            get { return _header; }
            set
            {
                _header = value;
                RaisePropertyChanged("Header");
            }
        }

        public byte OutputPin { get; }

        private readonly ObservableCollection<Tuple<IScalarMeasurement, AbstractScalarSource>> _availableDataSources;

        public ObservableCollection<Tuple<IScalarMeasurement, AbstractScalarSource>> AvailableDataSources
        {
            get { return _availableDataSources; }
        }

        private Tuple<IScalarMeasurement, AbstractScalarSource> _selectedDataSource;

        /// <summary>
        /// The setter works in this order: UpdateLimitsToValid sees the old and new source before
        /// the switch, then the ranges are recalculated, and the functions are rebuilt only for a
        /// non-null source.
        /// </summary>
        [Group("DigitalOut")]
        [Selection("AvailableDataSources", "SelectedDataSourceMeasurement")]
        public Tuple<IScalarMeasurement, AbstractScalarSource> SelectedDataSource
        {
            get { return _selectedDataSource; }
            set
            {// clean limits when datasource change
                UpdateLimitsToValid(value, _selectedDataSource);
                _selectedDataSource = value;
                RaisePropertyChanged("SelectedDataSource");
                
                MinRangeA = GetMinRange(_selectedDataSource);
                MaxRangeA = GetMaxRange(_selectedDataSource);
                MinRangeB = GetMinRange(_selectedDataSource);
                MaxRangeB = GetMaxRange(_selectedDataSource);

                if (value != null)
                {
                    UpdateAvailableFunctions();
                }
                
            }
        }

        /// <summary>
        /// Speed sources range from 0 to 999999 and acceleration from -1000000 to 1000000. Any
        /// other or null source gives 0 to 0, which CheckRanges reports as invalid while a limit is
        /// active.
        /// </summary>
        protected virtual double GetMinRange(Tuple<IScalarMeasurement, AbstractScalarSource> t)
        {
            if (t != null)
            {
                if ((t.Item2.Name.Equals("Speed")) || (t.Item2.Name.Equals("Ch 1/2")))
                {
                    return 0;
                }
                else if (t.Item2.Name.Equals("Acceleration"))
                {
                    return -1000000;
                }
            }
            return 0;
        }

        protected virtual double GetMaxRange(Tuple<IScalarMeasurement, AbstractScalarSource> t)
        {
            if (t != null)
            {
                if ((t.Item2.Name.Equals("Speed")) || (t.Item2.Name.Equals("Ch 1/2")))
                {
                    return 999999;
                }
                else if (t.Item2.Name.Equals("Acceleration"))
                {
                    return 1000000;
                }
            }
            return 0;
        }

        private ObservableCollection<AbstractFunction> _availableFunctions;

        public ObservableCollection<AbstractFunction> AvailableFunctions
        {
            get { return _availableFunctions; }
            private set
            {
                _availableFunctions = value;
                RaisePropertyChanged("AvailableFunctions");
            }
        }

        private AbstractFunction _selectedFunction;

        [Group("DigitalOut")]
        [Selection("AvailableFunctions", "DisplayName")]
        public AbstractFunction SelectedFunction
        {
            get { return _selectedFunction; }
            set
            {
                _selectedFunction = value;
                RaisePropertyChanged("SelectedFunction");

                // fix LEDs to false on selection of FctOff
                if (_selectedFunction != null && _selectedFunction.FuncId == 0)
                {
                    Led1 = false;
                    Led2 = false;
                }
                RaisePropertyChanged("FuncDesc");
            }
        }

        private double _InnerLimitA;
        [RangeValidator(Min = "!MinRangeA", Max = "!MaxRangeA")]
        [Unit("!ScalarSourceUnit")]
        [Description("!TooltipLimitA")]
        [DisplayName("lblLimitA")]
        [Active("!LimitAActive")]
        public double InnerLimitA
        {
            get { return _InnerLimitA; }
            set
            {
                _InnerLimitA = value;
                RaisePropertyChanged("InnerLimitA");
                RaisePropertyChanged("TooltipHyst");
                // The B range and the hysteresis tooltip depend on limit A through MaxHysteresis,
                // so they have to be refreshed as well.
                RaisePropertyChanged("MinRangeB"); // b depends on a !
                RaisePropertyChanged("MaxRangeB");
                RaisePropertyChanged("TooltipLimitB");
            }
        }

        public AbstractNumericValueGetterSetter LimitANum { get; set; }

        public string TooltipLimitA
        {
            get { return $"{MinRangeA} - {MaxRangeA} {UnitDescription}"; }
        }

        private double _InnerLimitB;
        [RangeValidator(Min = "!MinRangeB", Max = "!MaxRangeB")]
        [Unit("!ScalarSourceUnit")]
        [Description("!TooltipLimitB")]
        [DisplayName("lblLimitB")]
        [Active("!LimitBActive")]
        public double InnerLimitB
        {
            get { return _InnerLimitB; }
            set
            {
                _InnerLimitB = value;
                RaisePropertyChanged("InnerLimitB");
                RaisePropertyChanged("TooltipHyst");
                RaisePropertyChanged("MinRangeA"); // a depends on b !
                RaisePropertyChanged("MaxRangeA");
                RaisePropertyChanged("TooltipLimitA");
            }
        }

        private AbstractNumericValueGetterSetter _LimitBNum;
        public AbstractNumericValueGetterSetter LimitBNum
        {
            get
            {
                return _LimitBNum;
            }

            set
            {
                _LimitBNum = value;
            }
        }

        public string TooltipLimitB
        {
            get { return $"{MinRangeB} - {MaxRangeB} {UnitDescription}"; }
        }

        private double _InnerHysteresis;

        [RangeValidator(Min = "0", Max = "!MaxHysteresis")]
        [Unit("!ScalarSourceUnit")]
        [Description("!TooltipHyst")]
        [DisplayName("lblHysteresis")]
        [Active("!HysteresisActive")]
        public double InnerHysteresis
        {
            get { return _InnerHysteresis; }
            set
            {
                _InnerHysteresis = value;
                RaisePropertyChanged("InnerHysteresis");
            }
        }

        private AbstractNumericValueGetterSetter _HysteresisNum;
        public AbstractNumericValueGetterSetter HysteresisNum
        {
            get
            {
                return _HysteresisNum;
            }

            set
            {
                _HysteresisNum = value;
            }
        }

        public string TooltipHyst
        {
            get { return $"0 - {MaxHysteresis} {UnitDescription}"; }
        }

        private bool _led1;

        [Group("DigitalOut")]
        public bool Led1
        {
            get { return _led1; }
            set
            {
                _led1 = value;
                RaisePropertyChanged("Led1");
            }
        }

        private bool _led2;

        [Group("DigitalOut")]
        public bool Led2
        {
            get { return _led2; }
            set
            {
                _led2 = value;
                RaisePropertyChanged("Led2");
            }
        }

        private CircuitModeI18NWrapper _selectedcircuitMode;
        [Group("DigitalOut")]
        [Selection("AvailableCircuitMode", "DisplayName")]
        public CircuitModeI18NWrapper SelectedCircuitMode
        {
            get { return _selectedcircuitMode; }
            set
            {
                _selectedcircuitMode = value;
                RaisePropertyChanged("SelectedCircuitMode");
            }
        }
        private ObservableCollection<CircuitModeI18NWrapper> _availableCircuitMode;
        public ObservableCollection<CircuitModeI18NWrapper> AvailableCircuitMode
        {
            get { return _availableCircuitMode; }
            private set
            {
                _availableCircuitMode = value;
                RaisePropertyChanged("AvailableCircuitMode");
            }
        }

        /// <summary>
        /// The summary uses the text value of LimitBNum, not InnerLimitB. Binary sources show only
        /// the measurement and source names.
        /// </summary>
        public String FuncDesc
        {
            get
            {
                if (SelectedDataSource != null && SelectedFunction != null)
                {
                    if (SelectedDataSource.Item2 is NumericScalarSource)
                        return $"{SelectedDataSource.Item1.DisplayName}-{SelectedDataSource.Item2.DisplayName} {SelectedFunction.DisplayName} ({LimitBNum.Value}{GetFunctionDescription()})";
                    else
                        return $"{SelectedDataSource.Item1.DisplayName}-{SelectedDataSource.Item2.DisplayName}";
                }
                return "";
            }
        }

        private String GetFunctionDescription()
        {
            if (string.IsNullOrEmpty(HysteresisNum.Value)
                || HysteresisNum.Value.Equals("0"))
            {
                return "";
            }

            // The sign is "+" only for FunctionGreaterThan. Every other function shows "-".
            return $" {(SelectedFunction is FunctionGreaterThan ? "+" : "-")}{HysteresisNum.Value}";
        }

        public String Group => "^DigitalOut$";

        public virtual bool IsDigitalOut
        {
            get { return true; }
        }

        public virtual bool IsChannelOkRow
        {
            get { return false; }
        }

        private double _minRangeA;
        public double MinRangeA
        {
            get
            {
                return _minRangeA;
            }
            private set
            {
                _minRangeA = value;
                RaisePropertyChanged("MinRangeA");
                RaisePropertyChanged("MaxHysteresis");
                RaisePropertyChanged("TooltipLimitA");
                RaisePropertyChanged("TooltipHyst");
            }
        }

        private double _maxRangeA;
        public double MaxRangeA
        {
            get
            {
                return _maxRangeA;
            }
            private set
            {
                _maxRangeA = value;
                RaisePropertyChanged("MaxRangeA");
                RaisePropertyChanged("MaxHysteresis");
                RaisePropertyChanged("TooltipLimitA");
                RaisePropertyChanged("TooltipHyst");
            }
        }
        public double _minRangeB;

        public double MinRangeB
        {
            get
            {
                return _minRangeB;
            }
            private set
            {
                _minRangeB = value;
                RaisePropertyChanged("MinRangeB");
                RaisePropertyChanged("MaxHysteresis");
                RaisePropertyChanged("TooltipLimitB");
                RaisePropertyChanged("TooltipHyst");
            }
        }

        public double _maxRangeB;

        public double MaxRangeB
        {
            get
            {
                return _maxRangeB;
            }
            private set
            {
                _maxRangeB = value;
                RaisePropertyChanged("MaxRangeB");
                RaisePropertyChanged("MaxHysteresis");
                RaisePropertyChanged("TooltipLimitB");
                RaisePropertyChanged("TooltipHyst");
            }
        }

        /// <summary>
        /// Upper bound for the hysteresis range check. For "greater than" with limit B 100 and
        /// MinRangeB 0 it is |100 - 0 - 1| = 99, so the hysteresis cannot push the switch-back
        /// point under the range minimum. For "less than" it uses the distance to MaxRangeB in the
        /// same way.
        /// </summary>
        public double MaxHysteresis
        {
            get
            {
                if (SelectedFunction != null)
                {
                    // Greater Than
                    if (SelectedFunction is FunctionGreaterThan)
                    {
                        // The Abs call means a limit below MinRangeB + 1 still gives a positive
                        // bound instead of a negative one.
                        return Math.Round(Math.Abs(InnerLimitB - MinRangeB - 1), 3);
                    }

                    // Less Than
                    if (SelectedFunction is FunctionLessThan)
                    {
                        return Math.Round(Math.Abs(MaxRangeB - InnerLimitB - 1), 3);
                    }

                    // WindowOutside
                    if (SelectedFunction is FunctionWindowOutside)
                    {
                        // The window outside bound depends on both limits. With A 10 and B 50 it
                        // is |50 - 10 - 1| = 39.
                        return Math.Round(Math.Abs(InnerLimitB - InnerLimitA - 1), 3);
                    }

                    //WindowInside
                    if (SelectedFunction is FunctionWindowInside)
                    {
                        // Window inside takes the smaller of the two margins, A to the minimum and
                        // B to the maximum. The hysteresis must fit on both sides.
                        var max1 = Math.Round(Math.Abs(InnerLimitA - MinRangeA - 1), 3);
                        var max2 = Math.Round(Math.Abs(MaxRangeB - InnerLimitB - 1), 3);
                        return Math.Min(max1, max2);
                    }
                }

                // Any other function, or no function, falls back to 20% of the B range. With a
                // speed source (0 to 999999) that gives 199999.8.
                return Math.Round(Math.Abs((MaxRangeB - MinRangeB) * 0.2), 3);
            }
        }

        public string ScalarSourceUnit
        {
            get
            {
                if (SelectedDataSource == null)
                {
                    return "unit_none";
                }
                return SelectedDataSource.Item2.UnitId;
            }
        }

        public string UnitDescription
        {
            get { return I18nManager.GetUnitName(ScalarSourceUnit); }
        }

        /// <summary>
        /// This collects the range check result, the per-limit validation for the active limits
        /// only, and a missing source error. CheckResultAvailable is set from the count.
        /// </summary>
        public ObservableCollection<CheckResult> Validate()
        {
            var result = new ObservableCollection<CheckResult>();

            var rangeResult = CheckRanges();

            if (rangeResult != null)
            {
                result.Add(rangeResult);
            }

            if (SelectedFunction != null && SelectedFunction.LimitA_Active)
                LimitANum.Validate(result);

            if (SelectedFunction != null && SelectedFunction.LimitB_Active)
                LimitBNum.Validate(result);

            if (SelectedFunction != null && SelectedFunction.Hysteresis_Active)
                HysteresisNum.Validate(result);

            if (SelectedDataSource == null)
            {
                string strDataSource = Resources["lblDataSource"] as string;
                CheckResult checkResult = new CheckResult();
                checkResult.Message = String.Format(PropertyHelper.GetLocalizedString("lbl0MustBeSelected", "TorvoZo"), strDataSource);
                checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => SelectedDataSource));
                result.Add(checkResult);
            }

            CheckResultAvailable = result.Count > 0;
            return result;
        }

        private bool _checkResultsAvailable;
        public bool CheckResultAvailable
        {
            get { return _checkResultsAvailable; }
            set
            {
                _checkResultsAvailable = value;
                RaisePropertyChanged("CheckResultAvailable");
            }
        }

        public bool LimitBActive
        {
            get
            {
                return SelectedFunction != null && SelectedFunction.LimitB_Active;
            }
        }

        public bool HysteresisActive
        {
            get
            {
                return SelectedFunction != null && SelectedFunction.Hysteresis_Active;
            }
        }

        protected virtual void UpdateLimitsToValid(Tuple<IScalarMeasurement, AbstractScalarSource> newValue, Tuple<IScalarMeasurement, AbstractScalarSource> oldValue)
        {
            // do nothing
        }

        protected virtual CheckResult CheckSelectedDataSource()
        {
            CheckResult checkResult = null;

            if (SelectedDataSource != null && SelectedFunction != null)
            {
                // An off function needs no active channel, so it is never reported.
                if (SelectedFunction is FunctionOff) return null;

                if (SelectedDataSource.Item1 is AbstractSpeedMeasurementViewModel)
                {
                    AbstractSpeedMeasurementViewModel speedMeasurement = (AbstractSpeedMeasurementViewModel)SelectedDataSource.Item1;
                    if (speedMeasurement.ChannelOff)
                    {
                        checkResult = new CheckResult();
                        checkResult.Message = String.Format(PropertyHelper.GetLocalizedString("lblDataSourceOff", "TorvoZo"), speedMeasurement.ChannelNo);
                        checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => SelectedDataSource));

                    }
                }

                if (SelectedDataSource.Item1 is ISpeedCombinedScalarMeasurement)
                {
                    ISpeedCombinedScalarMeasurement csm = (ISpeedCombinedScalarMeasurement)SelectedDataSource.Item1;
                    if (!csm.ChannelsActive)
                    {
                        checkResult = new CheckResult();
                        checkResult.Message = String.Format(PropertyHelper.GetLocalizedString("lblDataSourceOff", "TorvoZo"), String.Join(", ", csm.InactiveChannels.ToArray()));
                        checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => SelectedDataSource));
                    }
                }
            }

            return checkResult;
        }

        /// <summary>
        /// Only one result is returned. A later failing check replaces an earlier one, so the limit
        /// order (B must be greater than A) takes priority.
        /// </summary>
        public CheckResult CheckRanges()
        {
            CheckResult checkResult = CheckSelectedDataSource();

            if (checkResult == null)
            {
                if (SelectedFunction != null)
                {
                    if (SelectedFunction.LimitA_Active && MinRangeA >= MaxRangeA)
                    {
                        checkResult = GetCheckResult(() => MaxRangeA, () => MinRangeA);
                    }

                    if (SelectedFunction.LimitB_Active && MinRangeB >= MaxRangeB)
                    {
                        checkResult = GetCheckResult(() => MaxRangeB, () => MinRangeB);
                    }

                    if (SelectedFunction.LimitA_Active && SelectedFunction.LimitB_Active && InnerLimitB <= InnerLimitA)
                    {
                        checkResult = GetCheckResult(() => InnerLimitB, () => InnerLimitA);
                    }
                }
            }
            return checkResult;
        }

        private CheckResult GetCheckResult<T>(Expression<Func<T>> first, Expression<Func<T>> second)
        {
            String firstName = PropertyHelper.GetDisplayName<T>(first, "TorvoZo");
            String secondName = PropertyHelper.GetDisplayName<T>(second, "TorvoZo");

            CheckResult checkResult = new CheckResult()
            {
                Message = String.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThan", "TorvoZo"), firstName, secondName),
                PropertyInfos = { PropertyHelper.GetProperty(second), PropertyHelper.GetProperty(first) }
            };

            return checkResult;
        }
    }
}
