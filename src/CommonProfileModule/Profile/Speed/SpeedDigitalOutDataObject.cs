/*
 * Holds the editable settings of one digital output of a speed profile and moves them to and from
 * an AtgContainer. The constructor takes a number from 1 to 4 and the feeder measurements, then
 * fills three lists: data sources (every feeder paired with each of its scalar sources), functions
 * (filtered by the selected source's type) and circuit modes. It also fixes the block addresses
 * and applies defaults. WriteToContainer stores the chosen source and function in BasisInfo, lets
 * the function write its logic, then points the DigitalOut block and optional LEDs at the address
 * the function returns. ReadFromContainer reverses this and, unless ProfileHelper.checkInactive()
 * is true, throws when a block differs from what a write would produce. The selected source sets
 * the limit ranges, which feed MaxHysteresis, the tooltips and the checks in Validate.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonProfileModule.Profile.Speed.Functions;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using log4net;
using Prism.Mvvm;
using WendyBaseInterface.WendyProfile;
using System.Linq.Expressions;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;

namespace CommonProfileModule.Profile.Speed
{
    /// <summary>
    /// One instance per output number. A ChangeDetector compares eight bound properties against a
    /// baseline taken at construction and after each read, and reports through HasChanges.
    /// </summary>
    public class SpeedDigitalOutDataObject : BindableBase
    {
        /// <summary>
        /// Both paths are formatted with _number, so output 3 reads and writes "Speed.DO3.DataScr"
        /// and "Speed.DO3.Function" in the BasisInfo block.
        /// </summary>
        private const string SELECTED_DATA_SCR_PATH = "Speed.DO{0}.DataScr";
        private const string SELECTED_FCT_PATH = "Speed.DO{0}.Function";

        /// <summary>
        /// Number of this DataObject
        /// <example>1</example>
        /// </summary>
        protected byte _number;

        /// <summary>
        /// OutputPin on Hardware (DigitalOut-number may be different)
        /// <example>X1 = 1, X2 = 2, X3 = 4, X4 = 5</example>
        /// </summary>
        private byte _outputPin;
        /// <summary>
        /// Upper bound for the constructor's number check; that check runs only when IsDigitalOut
        /// is true.
        /// </summary>
        private const int maxCntOfSpeedDigitalOutDataObject = 4;

        /// <summary>
        /// Block address of DigitalOut Block
        /// </summary>
        private BlockAddress _ba_digital_out;

        /// <summary>
        /// Block address of Display Block (RedLed1)
        /// </summary>
        private BlockAddress _ba_red_led1;

        /// <summary>
        /// Block address of Display Block (RedLed2)
        /// </summary>
        private BlockAddress _ba_red_led2;

        /// <summary>
        /// Block address of BasisInfo Block
        /// </summary>
        private BlockAddress _ba_basisInfo;

        /// <summary>
        /// Block address of SystemState Block
        /// </summary>
        private BlockAddress _ba_systemState;

        /// <summary>
        /// I18N for manual
        /// </summary>
        protected Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

        /// <summary>
        /// Feeders whose scalar sources make up AvailableDataSources; the constructor subscribes to
        /// each so source or range changes reach item_PropertyChanged.
        /// </summary>
        protected IScalarMeasurement[] feederMeasurements;

        /// <summary>
        /// Master function instances. UpdateAvailableFunctions copies these same objects into
        /// AvailableFunctions on every refilter, so a previously selected function can still be
        /// found there with Contains.
        /// </summary>
        private List<AbstractFunction> _stdFunctions = new List<AbstractFunction>();

        /// <summary>
        /// Readonly and refilled in place by InitDataSources, so anything bound to it keeps the
        /// same collection object.
        /// </summary>
        private readonly ObservableCollection<Tuple<IScalarMeasurement, AbstractScalarSource>> _availableDataSources =
            new ObservableCollection<Tuple<IScalarMeasurement, AbstractScalarSource>>();

        private ObservableCollection<AbstractFunction> _availableFunctions = new ObservableCollection<AbstractFunction>();
        /// <summary>
        /// Filled once in SetDefaultValues; ReadFromContainer picks its selection by matching the
        /// DigitalOut block's circuit mode.
        /// </summary>
        private ObservableCollection<CircuitModeI18NWrapper> _availableCircuitMode = new ObservableCollection<CircuitModeI18NWrapper>();

        /// <summary>
        /// The init order matters. InitDataSources sets SelectedDataSource, which calls
        /// UpdateAvailableFunctions and needs _stdFunctions, so InitStdFunctions runs first.
        /// SetDefaultValues writes through LimitBNum and HysteresisNum, so
        /// InitNumericValueGetterSetter must come before it. InitChangeDetector runs last so its
        /// baseline holds the defaults.
        /// </summary>
        public SpeedDigitalOutDataObject(byte number, IScalarMeasurement[] feeder)
        {
            // A derived class returning false skips both argument checks; an output number outside
            // 1 to 4 then leaves _outputPin at 0 and _ba_digital_out unset.
            if (IsDigitalOut == true)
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

            // _number must be set before the switch below and before InitBlockAddrs, which both
            // branch on it.
            _number = number;
            feederMeasurements = feeder;
            // PropertyChangedEventManager holds the handler weakly, and the empty property name
            // subscribes to every property change of the feeder.
            foreach (IScalarMeasurement sm in feederMeasurements)
                PropertyChangedEventManager.AddHandler(sm, item_PropertyChanged, "");

            // Numbers 1 and 2 map to the same pin; numbers 3 and 4 shift up by one, so number 3
            // gives pin 4 and number 4 gives pin 5.
            switch (_number)
            {
                case 1:
                    _outputPin = 1; break;
                case 2:
                    _outputPin = 2; break;
                case 3:
                case 4:
                    _outputPin = (byte)(_number + 1); break;
            }

            InitStdFunctions();
            InitDataSources();
            InitBlockAddrs();
            InitNumericValueGetterSetter();
            SetDefaultValues();
            // The header shows the hardware pin, not the output number, so output 3 is labeled
            // with 4.
            Header = string.Format(i18nManager.GetResourceDictionary("CommonProfileModule")["lblDout_X"] as string, _outputPin);
            InitChangeDetector();
        }

        /// <summary>
        /// The detector gets the eight tracked properties as expressions and a callback through
        /// which it sets HasChanges.
        /// </summary>
        protected void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<SpeedDigitalOutDataObject>(this);

            _changeDetector.SetHasChanges = x =>
            {
                HasChanges = x;
            };

            _changeDetector.Add(x => x.SelectedDataSource);
            _changeDetector.Add(x => x.SelectedFunction);
            _changeDetector.Add(x => x.InnerLimitA);
            _changeDetector.Add(x => x.InnerLimitB);
            _changeDetector.Add(x => x.InnerHysteresis);
            _changeDetector.Add(x => x.SelectedCircuitMode);
            _changeDetector.Add(x => x.Led1);
            _changeDetector.Add(x => x.Led2);

            // Takes the baseline from the current values; item_PropertyChanged and
            // ReadFromContainer call this again so that reloads and rebuilt lists do not count as
            // user changes.
            _changeDetector.SetOriginals();
        }

        protected ChangeDetector<SpeedDigitalOutDataObject> _changeDetector;

        private bool _hasChanges;

        /// <summary>
        /// Only the change detector's callback sets this, through the private setter.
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
        /// Called once from the constructor, so each circuit mode is added once. Limit A is not set
        /// and keeps its field value of 0.
        /// </summary>
        private void SetDefaultValues()
        {
            // These write text through the getter-setters bound to InnerLimitB and InnerHysteresis
            // rather than through the properties themselves.
            LimitBNum.Value = "3600";
            HysteresisNum.Value = "1";

            Led1 = false;
            Led2 = false;

            // CLOSED is added first, so FirstOrDefault below makes it the default circuit mode.
            AvailableCircuitMode.Add(new CircuitModeI18NWrapper(PelraVia.GeneratedCode.CircuitMode.CLOSED, "CommonProfileModule"));
            AvailableCircuitMode.Add(new CircuitModeI18NWrapper(PelraVia.GeneratedCode.CircuitMode.OPEN, "CommonProfileModule"));

            SelectedCircuitMode = AvailableCircuitMode.FirstOrDefault();
        }

        /// <summary>
        /// Handles changes from any feeder. A changed ScalarSources list rebuilds the data sources
        /// and resets the change baseline. A range change on the selected measurement resets that
        /// side's ranges.
        /// </summary>
        private void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The baseline is reset right after the rebuild, because reselecting a source can
            // change the function too.
            if (e.PropertyName.Equals("ScalarSources"))
            {
                InitDataSources();
                _changeDetector.SetOriginals();
            }

            // The sender is always one of feederMeasurements, since handlers are attached only to
            // them in the constructor, so the cast holds.
            if (SelectedDataSource != null && ((IScalarMeasurement)sender).Equals(SelectedDataSource.Item1))
            {
                if (SelectedDataSource != null)
                {
                    // The ranges are set to the same fixed constants that GetMinRange and
                    // GetMaxRange return for these source names; the measurement's own
                    // MinRangeSpeed or MaxRangeSpeed value is not read here.
                    if (SelectedDataSource.Item2.Name.Equals("Speed") || SelectedDataSource.Item2.Name.Equals("Ch 1/2"))
                    {
                        if (e.PropertyName.Equals("MinRangeSpeed") == true)
                        {
                            RaisePropertyChanged("InnerLimitA");
                            RaisePropertyChanged("InnerLimitB");
                            MinRangeA = 0;
                            MinRangeB = 0;
                        }
                        if (e.PropertyName.Equals("MaxRangeSpeed") == true)
                        {
                            RaisePropertyChanged("InnerLimitA");
                            RaisePropertyChanged("InnerLimitB");
                            MaxRangeA = 999999;
                            MaxRangeB = 999999;
                        }
                    }
                }
                // Acceleration sources get the symmetric range -1000000 to 1000000 on both limits,
                // again as fixed constants.
                if (SelectedDataSource != null && SelectedDataSource.Item2.Name.Equals("Acceleration"))
                {
                    if (e.PropertyName.Equals("MinRangeAcc") == true)
                    {
                        RaisePropertyChanged("InnerLimitA");
                        RaisePropertyChanged("InnerLimitB");
                        MinRangeA = -1000000;
                        MinRangeB = -1000000;
                    }
                    if (e.PropertyName.Equals("MaxRangeAcc") == true)
                    {
                        RaisePropertyChanged("InnerLimitA");
                        RaisePropertyChanged("InnerLimitB");
                        MaxRangeA = 1000000;
                        MaxRangeB = 1000000;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the cross product of feeders and their sources in feeder order. For example, two
        /// feeders with 3 and 2 sources give 5 tuples: the first feeder's 3, then the second's 2.
        /// </summary>
        private void InitDataSources()
        {
            // The selection is saved before Clear so it can be restored once the list is rebuilt.
            var temp = SelectedDataSource;
            AvailableDataSources.Clear();
            foreach (var v in from x in feederMeasurements
                              from y in x.ScalarSources
                              select Tuple.Create(x, y))
            {
                AvailableDataSources.Add(v);
            }
            // Tuple equality compares both items, so the old selection survives when the same
            // measurement and source are still present. Otherwise the first tuple is chosen, or
            // null when no feeder has sources; either way the setter updates the ranges and
            // functions.
            SelectedDataSource = temp != null && AvailableDataSources.Contains(temp) ? temp : AvailableDataSources.FirstOrDefault();
        }

        /// <summary>
        /// Shared blocks have fixed addresses. The DigitalOut address depends on the output number,
        /// and its second argument equals the output pin (1, 2, 4, 5).
        /// </summary>
        private void InitBlockAddrs()
        {
            _ba_systemState = new BlockAddress((byte)25, (byte)1, (short)0);
            _ba_red_led1 = new BlockAddress((byte)9, 3, (short)0);
            _ba_red_led2 = new BlockAddress((byte)9, 4, (short)0);
            _ba_basisInfo = new BlockAddress((byte)10, 1, 0);

            switch (_number)
            {
                case 1:
                    _ba_digital_out = new BlockAddress((byte)8, 1, (short)0);
                    break;
                case 2:
                    _ba_digital_out = new BlockAddress((byte)8, 2, (short)0);
                    break;
                case 3:
                    _ba_digital_out = new BlockAddress((byte)8, 4, (short)0);
                    break;
                case 4:
                    _ba_digital_out = new BlockAddress((byte)8, 5, (short)0);
                    break;
            }
        }

        /// <summary>
        /// The order of this list is the order shown in AvailableFunctions, since the filters below
        /// keep it.
        /// </summary>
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
        /// Rebuilds AvailableFunctions from the selected source's type and restores or replaces the
        /// selected function. Derived classes can override it; the SelectedDataSource setter calls
        /// it for every non-null source.
        /// </summary>
        protected virtual void UpdateAvailableFunctions()
        {
            // nothing to do
            if (SelectedDataSource == null && SelectedFunction == null)
            {
                return;
            }
            // The previous function is saved before Clear so it can be kept when it is still
            // offered.
            var temp = SelectedFunction;
            AvailableFunctions.Clear();
            if (SelectedDataSource != null)
            {
                // An Off measurement allows only FunctionOff, which is selected by id 0; the
                // return skips the reselection logic below.
                if (SelectedDataSource.Item1 is IScalarMeasurementOff)
                {
                    AvailableFunctions.Add(_stdFunctions.Where(x => x is FunctionOff).First());
                    SelectedFunction = AvailableFunctions.FirstOrDefault(f => f.FuncId == 0);
                    return;
                }
                if (SelectedDataSource.Item2 is NumericScalarSource)
                {
                    foreach (var res in _stdFunctions.Where(x => x is AbstractNumericFunction))
                    {
                        AvailableFunctions.Add(res);
                    }
                    // Extra functions come from the source object, not from _stdFunctions, and are
                    // added after the numeric standard functions.
                    if (SelectedDataSource.Item2 is ExtendedNumericScalarSource)
                    {
                        foreach (var extraFunction in ((ExtendedNumericScalarSource)SelectedDataSource.Item2).ExtraFunctions)
                        {
                            AvailableFunctions.Add(extraFunction);
                        }
                    }
                }
                if (SelectedDataSource.Item2 is BinaryScalarSource)
                {
                    foreach (var res in _stdFunctions.Where(x => x is AbstractBinaryFunction))
                    {
                        AvailableFunctions.Add(res);
                    }
                }
            }
            // Contains matches the exact object from _stdFunctions or the source's extra
            // functions; a null previous selection never matches, so the default below is applied.
            if (!AvailableFunctions.Contains(temp))
            {
                if (SelectedDataSource != null)
                {
                    // When the previous function is no longer offered, a binary source falls back
                    // to the function with id 10 and other sources to id 0. FirstOrDefault gives
                    // null when no function has that id.
                    if (SelectedDataSource.Item2 is BinaryScalarSource)
                    {
                        SelectedFunction = AvailableFunctions.FirstOrDefault(f => f.FuncId == 10);
                        return;
                    }

                    SelectedFunction = AvailableFunctions.FirstOrDefault(f => f.FuncId == 0);
                }
            }
            else
            {
                // Reselects by FuncId so the setter runs again and raises FuncDesc and the LED
                // reset for id 0.
                SelectedFunction = AvailableFunctions.FirstOrDefault(f => f.FuncId == temp.FuncId);
            }
        }

        /// <summary>
        /// Each getter-setter is bound to one numeric property through an expression; Validate
        /// calls their Validate methods and FuncDesc reads their text Value.
        /// </summary>
        private void InitNumericValueGetterSetter()
        {
            var creator = ServiceLocator.Current.GetInstance<IElementListCreator>();
            LimitANum = creator.CreateSingleNumericValueGetterSetter<SpeedDigitalOutDataObject>(this, x => x.InnerLimitA);
            LimitBNum = creator.CreateSingleNumericValueGetterSetter<SpeedDigitalOutDataObject>(this, x => x.InnerLimitB);
            HysteresisNum = creator.CreateSingleNumericValueGetterSetter<SpeedDigitalOutDataObject>(this, x => x.InnerHysteresis);
        }

        /// <summary>
        /// Needs a non-null SelectedDataSource, SelectedFunction and SelectedCircuitMode, since all
        /// three are dereferenced. The source and function ids go into BasisInfo first so that
        /// ReadFromContainer can find them again. Then the function writes its logic and returns,
        /// in result, the address that the DigitalOut block and the enabled LEDs are wired to.
        /// </summary>
        public virtual void WriteToContainer(AtgContainer configContainer, bool limitSuppression)
        {
            var digitalOut = configContainer.GetBlock<DigitalOut>(_ba_digital_out);
            var redLed1 = configContainer.GetBlock<Display>(_ba_red_led1);
            var redLed2 = configContainer.GetBlock<Display>(_ba_red_led2);
            var basisInfo = configContainer.GetBlock<BasisInfo>(_ba_basisInfo);

            // The source is stored as its block address converted to an unsigned integer, which
            // ReadFromContainer compares against each available source.
            basisInfo.SetValue(string.Format(SELECTED_DATA_SCR_PATH, _number), SelectedDataSource.Item2.Source.ToUInt());
            basisInfo.SetValue(string.Format(SELECTED_FCT_PATH, _number), SelectedFunction.FuncId);

            if (Log.IsDebugEnabled)
            {
                Log.Debug(String.Format("write: SelectedDataSource: Item1 (ScalarMeasurement): {0}, Item2 (ScalarSource): {1}, {2}",
               SelectedDataSource.Item1.DisplayName, SelectedDataSource.Item2.DisplayName, SelectedDataSource.Item2.Source));
            }

            BlockAddress result;
            SelectedFunction.WriteToContainer(configContainer, OutputPin, _number, SelectedDataSource.Item1, SelectedDataSource.Item2, limitSuppression, InnerLimitA, InnerLimitB,
                                              InnerHysteresis, 0, out result);

            if (Log.IsDebugEnabled)
            {
                Log.Debug(String.Format("result after Write: : {0}", result));
            }

            // The DigitalOut block is always rewritten. A display block is written only when its
            // LED flag is set, so a cleared flag leaves that block as it was.
            SetDigitalOut(digitalOut, result, SelectedCircuitMode.EnumEntry, basisInfo);
            if (Led1)
            {
                SetLed(redLed1, result);
            }
            if (Led2)
            {
                SetLed(redLed2, result);
            }

            // Status metadata is written last, after the function and outputs are settled.
            WriteStatusMetaDataToContainer(configContainer);
        }

        /// <summary>
        /// Adds one status entry for this output: the pin, an i18n key and a parameter list that
        /// starts with the pin as text. For example, pin 4 with FunctionOff gives (4,
        /// "lblDout_X_Off", ["4"]).
        /// </summary>
        private void WriteStatusMetaDataToContainer(AtgContainer configContainer)
        {
            var metaData = ProfileHelper.GetStatusMetaData(configContainer);

            var dOutParamList = new List<string>();
            dOutParamList.Add(OutputPin.ToString());
            dOutParamList.AddRange(GetAdditionalDOutParams(SelectedDataSource.Item1));

            var dOutList = new List<Tuple<int, string, List<string>>>();
            dOutList.Add(new Tuple<int, string, List<string>>(OutputPin, GetDOutKey(SelectedDataSource.Item1), dOutParamList));

            StatusHelper.WriteStatusMetaDataToContainer(metaData, _ba_systemState, dOutList);

            ProfileHelper.SetStatusMetaData(configContainer, metaData);
        }

        /// <summary>
        /// Receives the measurement (Item1) despite the parameter name. An Off function takes
        /// precedence over the measurement's own key. A measurement without IDigitalOutNameSettings
        /// yields an empty key.
        /// </summary>
        private string GetDOutKey(object selectedDataSource)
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

        /// <summary>
        /// Uses the same conditions as GetDOutKey, so a measurement's extra parameters appear only
        /// when it also supplies the key.
        /// </summary>
        private List<string> GetAdditionalDOutParams(object selectedDataSource)
        {
            if (!(SelectedFunction is FunctionOff) && selectedDataSource is IDigitalOutNameSettings)
            {
                return ((IDigitalOutNameSettings)selectedDataSource).ParamsList.Select(p => p.ToString()).ToList();
            }
            return new List<string>();
        }

        /// <summary>
        /// When ProfileHelper.checkInactive() is false, a missing path, an unknown id or a block
        /// that differs from what WriteToContainer would produce throws ProfileConstandException.
        /// Otherwise each lookup falls back to its Off entry. The data source must be chosen before
        /// the function, because its setter rebuilds AvailableFunctions.
        /// </summary>
        public virtual void ReadFromContainer(AtgContainer configContainer, bool limitSuppression)
        {
            var digitalOut = configContainer.GetBlock<DigitalOut>(_ba_digital_out);
            var redLed1 = configContainer.GetBlock<Display>(_ba_red_led1);
            var redLed2 = configContainer.GetBlock<Display>(_ba_red_led2);
            var basisInfo = configContainer.GetBlock<BasisInfo>(_ba_basisInfo);

            // Stays 0 when the path is missing in inactive mode, so the lookup below matches only
            // a source whose address converts to 0.
            uint dataScrAddrAsUInt = 0;
            if (basisInfo.PathExist(string.Format(SELECTED_DATA_SCR_PATH, _number)) == false)
            {
                if (!ProfileHelper.checkInactive())
                {
                    throw new ProfileConstandException(string.Format(SELECTED_DATA_SCR_PATH, _number));
                }
            }
            else
            {
                dataScrAddrAsUInt = basisInfo.GetValue<uint>(string.Format(SELECTED_DATA_SCR_PATH, _number));
            }


            // The fallback uses First, so in inactive mode the list must contain a
            // ScalarMeasurementOff entry or First throws.
            if (AvailableDataSources.Any(x => x.Item2.Source.ToUInt() == dataScrAddrAsUInt) == false)
            {

                if (!ProfileHelper.checkInactive())
                {
                    throw new ProfileConstandException(string.Format(SELECTED_DATA_SCR_PATH, _number));
                }

                // set SelectedDataSource to Off
                SelectedDataSource = AvailableDataSources.First(x => x.Item1 is ScalarMeasurementOff);
            }
            else
                SelectedDataSource = AvailableDataSources.First(x => x.Item2.Source.ToUInt() == dataScrAddrAsUInt);

            // read back actual Measurement-Values (only Redundant-Speed-Measurements)
            if (SelectedDataSource.Item1 is RedundantScalarMeasurement)
                ((RedundantScalarMeasurement)SelectedDataSource.Item1).ReadFromContainer(configContainer);

            if (Log.IsDebugEnabled)
            {
                Log.Debug(String.Format("read: SelectedDataSource: Item1 (ScalarMeasurement): {0}, Item2 (ScalarSource): {1}, {2}",
                SelectedDataSource.Item1.DisplayName, SelectedDataSource.Item2.DisplayName, SelectedDataSource.Item2.Source));
            }

            // Like the source id, this stays 0 when the path is missing in inactive mode, which
            // selects the function with id 0.
            ushort fctId = 0;
            if (basisInfo.PathExist(string.Format(SELECTED_FCT_PATH, _number)) == false)
            {
                if (!ProfileHelper.checkInactive())
                {
                    throw new ProfileConstandException(string.Format(SELECTED_FCT_PATH, _number));
                }
            }
            else
            {
                fctId = basisInfo.GetValue<ushort>(string.Format(SELECTED_FCT_PATH, _number));
            }
            // The search runs over the functions offered for the source just selected, so a stored
            // id that belongs to another source type counts as unknown.
            if (AvailableFunctions.Any(x => x.FuncId == fctId) == false)
            {
                if (!ProfileHelper.checkInactive())
                {
                    throw new ProfileConstandException(string.Format(SELECTED_FCT_PATH, _number));
                }

                // set SelectedFunction to OFF
                SelectedFunction = AvailableFunctions.First(x => x.FuncId == 0);
            }
            else
                SelectedFunction = AvailableFunctions.First(x => x.FuncId == fctId);

            double limitA, limitB, hysteresis;
            BlockAddress source;
            float frequency;
            // The function fills the limits, the hysteresis and the source address that
            // WriteToContainer would have produced. The frequency value is read but not used here.
            SelectedFunction.ReadFromContainer(configContainer, _number, SelectedDataSource.Item1, SelectedDataSource.Item2, limitSuppression,
                                               out limitA, out limitB, out hysteresis, out frequency, out source);
            InnerLimitA = limitA;
            InnerLimitB = limitB;
            InnerHysteresis = hysteresis;
            // The circuit mode comes from the DigitalOut block and is matched against the two
            // wrapped enum entries.
            SelectedCircuitMode = AvailableCircuitMode.FirstOrDefault(c => c.EnumEntry == digitalOut.Circuitmode);
            CheckDigitalOut(digitalOut, source, SelectedCircuitMode.EnumEntry, basisInfo);
            // A returned source equal to BlockAddress(0,0,0) forces the flag false. Otherwise the
            // LED counts as enabled when its entry 1 is fed from that same source, which is the
            // entry SetLed writes.
            Led1 = source.Equals(new BlockAddress(0, 0, 0)) ? false : redLed1.Ledout[1].Datasource.Equals(source);
            if (Led1)
            {
                CheckLed(redLed1, source);
            }
            Led2 = source.Equals(new BlockAddress(0, 0, 0)) ? false : redLed2.Ledout[1].Datasource.Equals(source);
            if (Led2)
            {
                CheckLed(redLed2, source);
            }

            // Reading counts as the new unchanged state.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Does nothing here; derived classes can override it.
        /// </summary>
        public virtual void ResetChangeDetector()
        {

        }

        /// <summary>
        /// Every value except the data source and circuit mode is fixed: bypass on, inversion off.
        /// CheckDigitalOut compares the same five fields, so a change here needs the same change
        /// there.
        /// </summary>
        protected void SetDigitalOut(DigitalOut digitalOut, BlockAddress dataSource, CircuitMode circuitMode, BasisInfo basisInfo)
        {
            digitalOut.Datasource = dataSource;
            digitalOut.Circuitmode = circuitMode;
            digitalOut.Enablebypass = true;
            digitalOut.Bypassfct = GetExternalBlockingAddress(basisInfo);
            digitalOut.Enableinvertout = false;
        }

        /// <summary>
        /// Throws on the first field that differs from what SetDigitalOut writes, naming that
        /// field. Derived classes can override it.
        /// </summary>
        protected virtual void CheckDigitalOut(DigitalOut digitalOut, BlockAddress dataSource, CircuitMode circuitMode, BasisInfo basisInfo)
        {
            if (ProfileHelper.checkInactive())
            {
                return;
            }

            if (digitalOut.Datasource != dataSource) throw new ProfileConstandException("DigitalOut.Datasource");
            if (digitalOut.Circuitmode != circuitMode) throw new ProfileConstandException("DigitalOut.Circuitmode");
            if (!digitalOut.Enablebypass) throw new ProfileConstandException("DigitalOut.Enablebypass");
            if (digitalOut.Bypassfct != GetExternalBlockingAddress(basisInfo)) throw new ProfileConstandException("DigitalOut.Bypassfct");
            if (digitalOut.Enableinvertout) throw new ProfileConstandException("DigitalOut.Enableinvertout");
        }

        /// <summary>
        /// Derived classes can override this to supply another bypass source. The base version
        /// ignores basisInfo and returns the static bypass address from SpeedDigitalInViewModel.
        /// </summary>
        protected virtual BlockAddress GetExternalBlockingAddress(BasisInfo basisInfo)
        {
            return SpeedDigitalInViewModel._ba_FunctionBypass;
        }

        /// <summary>
        /// The LED is off by default. Entry 1 switches it on from the output's source, and entry 2
        /// uses the LED_CHAN_OFF pattern fed from the status manager's bypass value. The exception
        /// texts in CheckLed call entry 1 mid priority and entry 2 high priority.
        /// </summary>
        protected void SetLed(Display led, BlockAddress dataSource)
        {
            var ledPatternCore = new LEDStateConst();
            led.Defaultledpattern = ledPatternCore._LED_CHAN_OFF;

            led.Ledout[1].Ledpattern = ledPatternCore._LED_CHAN_ON;
            led.Ledout[1].Datasource = dataSource;

            led.Ledout[2].Ledpattern = ledPatternCore.LED_CHAN_OFF;
            led.Ledout[2].Datasource = AbstractMonitorSpeedProfile._ba_StatusManager_BypassValue;
        }

        /// <summary>
        /// Compares the same members that SetLed writes, including the two distinct off-pattern
        /// members _LED_CHAN_OFF and LED_CHAN_OFF. When the source equals BlockAddress(0,0,0),
        /// nothing is checked.
        /// </summary>
        protected void CheckLed(Display led, BlockAddress dataSource)
        {
            if (ProfileHelper.checkInactive())
            {
                return;
            }
            if (!dataSource.Equals(new BlockAddress(0, 0, 0)))
            {
                var ledPatternCore = new LEDStateConst();
                if (led.Defaultledpattern != ledPatternCore._LED_CHAN_OFF) throw new ProfileConstandException("Led.Defaultledpattern");

                if (led.Ledout[1].Ledpattern != ledPatternCore._LED_CHAN_ON) throw new ProfileConstandException("Led.Ledout[LED_PRIORITY_MID].Ledpattern");
                if (led.Ledout[1].Datasource != dataSource) throw new ProfileConstandException("Led.Ledout[LED_PRIORITY_MID].Datasource");

                if (led.Ledout[2].Ledpattern != ledPatternCore.LED_CHAN_OFF) throw new ProfileConstandException("Led.Ledout[LED_PRIORITY_HIGH].Ledpattern");
                if (led.Ledout[2].Datasource != AbstractMonitorSpeedProfile._ba_StatusManager_BypassValue) throw new ProfileConstandException("Led.Ledout[LED_PRIORITY_HIGH].Datasource");
            }
        }

        /// <summary>
        /// Set once by the constructor from the output pin.
        /// </summary>
        public string Header
        {
            get { return _header; }
            set
            {
                _header = value;
                RaisePropertyChanged("Header");
            }
        }

        /// <summary>
        /// Read-only hardware pin, fixed in the constructor from the output number.
        /// </summary>
        public byte OutputPin
        {
            get { return _outputPin; }
        }

        public ObservableCollection<Tuple<IScalarMeasurement, AbstractScalarSource>> AvailableDataSources
        {
            get { return _availableDataSources; }
        }

        private string _header;

        private Tuple<IScalarMeasurement, AbstractScalarSource> _selectedDataSource;

        [Selection(nameof(AvailableDataSources), "SelectedDataSourceMeasurement")]
        [Group("DigitalOut")]
        public Tuple<IScalarMeasurement, AbstractScalarSource> SelectedDataSource
        {
            // Changing the source resets both ranges from the source name and then refilters the
            // functions. Setting null leaves the previous function list in place.
            get { return _selectedDataSource; }
            set
            {
                _selectedDataSource = value;
                RaisePropertyChanged("SelectedDataSource");
                // Each range setter also raises MaxHysteresis and the tooltips, so all derived
                // displays follow the new source. For example, an Acceleration source gives
                // -1000000 to 1000000 for both limits.
                MinRangeA = GetMinRange(_selectedDataSource);
                MaxRangeA = GetMaxRange(_selectedDataSource);
                MinRangeB = GetMinRange(_selectedDataSource);
                MaxRangeB = GetMaxRange(_selectedDataSource);
                if (value != null)
                    UpdateAvailableFunctions();
            }
        }

        /// <summary>
        /// Chooses the lower limit bound from the source's Name string: Speed and Ch 1/2 give 0,
        /// Acceleration gives -1000000. A source with any other name, or null, also gives 0.
        /// </summary>
        private double GetMinRange(Tuple<IScalarMeasurement, AbstractScalarSource> t)
        {
            if (t != null)
            {
                if (t.Item2.Name.Equals("Speed") || t.Item2.Name.Equals("Ch 1/2")) {
                    return 0;
                }
                else if (t.Item2.Name.Equals("Acceleration"))
                {
                    return -1000000;
                }
            }
            return 0;
        }

        /// <summary>
        /// Speed and Ch 1/2 give 999999 and Acceleration gives 1000000. Any other name, or null,
        /// gives 0, making the range 0 to 0, which CheckRanges reports when a limit is active.
        /// </summary>
        private double GetMaxRange(Tuple<IScalarMeasurement, AbstractScalarSource> t)
        {
            if (t != null)
            {
                if (t.Item2.Name.Equals("Speed") || t.Item2.Name.Equals("Ch 1/2"))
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

        [Selection(nameof(AvailableFunctions), nameof(IFunction.DisplayName))]
        [Group("DigitalOut")]
        public AbstractFunction SelectedFunction
        {
            // A FuncId of 0 clears both LED flags, so WriteToContainer leaves the display blocks
            // alone. FuncDesc is raised for every change, including null.
            get { return _selectedFunction; }
            set
            {
                _selectedFunction = value;
                RaisePropertyChanged("SelectedFunction");

                if (_selectedFunction != null)
                {
                    if (_selectedFunction.FuncId == 0)
                    {
                        // clear LED when Function is 'OFF'
                        Led1 = false;
                        Led2 = false;
                    }
                }
                RaisePropertyChanged("FuncDesc");
            }
        }

        private double _InnerLimitA;

        /// <summary>
        /// The setter also notifies the B-side range and tooltip names so that bindings on limit B
        /// are re-evaluated. TooltipHyst is notified because MaxHysteresis depends on the limits.
        /// </summary>
        [ActiveAttribute("!LimitAActive")]
        [DisplayName("lblLimitA")]
        [Description("!TooltipLimitA")]
        [UnitAttribute("!ScalarSourceUnit", "false")]
        [RangeValidatorAttribute(Min = "!MinRangeA", Max = "!MaxRangeA")]
        public double InnerLimitA
        {
            get { return _InnerLimitA; }
            set
            {
                _InnerLimitA = value;
                RaisePropertyChanged("InnerLimitA");
                RaisePropertyChanged("TooltipHyst");
                RaisePropertyChanged("MinRangeB");
                RaisePropertyChanged("MaxRangeB");
                RaisePropertyChanged("TooltipLimitB");
            }
        }

        private AbstractNumericValueGetterSetter _LimitANum;
        /// <summary>
        /// Created by InitNumericValueGetterSetter and bound to InnerLimitA; Validate checks it
        /// only when the function's LimitA_Active is set.
        /// </summary>
        public AbstractNumericValueGetterSetter LimitANum
        {
            get { return _LimitANum; }
            set { _LimitANum = value; }
        }

        /// <summary>
        /// For example, a Speed source gives "0 - 999999" followed by the unit's localized name.
        /// </summary>
        public string TooltipLimitA
        {
            get
            {
                return string.Format("{0} - {1} {2}", MinRangeA, MaxRangeA, UnitDescription);
            }
        }

        private double _InnerLimitB;

        /// <summary>
        /// Mirrors InnerLimitA, notifying the A-side range and tooltip names in return.
        /// </summary>
        [ActiveAttribute("!LimitBActive")]
        [DisplayName("lblLimitB")]
        [Description("!TooltipLimitB")]
        [UnitAttribute("!ScalarSourceUnit", "false")]
        [RangeValidatorAttribute(Min = "!MinRangeB", Max = "!MaxRangeB")]
        public double InnerLimitB
        {
            get { return _InnerLimitB; }
            set
            {
                _InnerLimitB = value;
                RaisePropertyChanged("InnerLimitB");
                RaisePropertyChanged("TooltipHyst");
                RaisePropertyChanged("MinRangeA");
                RaisePropertyChanged("MaxRangeA");
                RaisePropertyChanged("TooltipLimitA");
            }
        }

        private AbstractNumericValueGetterSetter _LimitBNum;
        public AbstractNumericValueGetterSetter LimitBNum
        {
            get { return _LimitBNum; }
            set { _LimitBNum = value; }
        }

        /// <summary>
        /// Built from the B-side ranges, which always equal the A-side ones because the
        /// SelectedDataSource setter and item_PropertyChanged set both together.
        /// </summary>
        public string TooltipLimitB
        {
            get
            {
                return string.Format("{0} - {1} {2}", MinRangeB, MaxRangeB, UnitDescription);
            }
        }

        private double _InnerHysteresis;

        /// <summary>
        /// The lower bound is fixed at 0 and the upper bound is MaxHysteresis, which depends on the
        /// selected function and the limits.
        /// </summary>
        [ActiveAttribute("!HysteresisActive")]
        [DisplayName("lblHysteresis")]
        [Description("!TooltipHyst")]
        [UnitAttribute("!ScalarSourceUnit", "false")]
        [RangeValidatorAttribute(Min = "0", Max = "!MaxHysteresis")]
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
            get { return _HysteresisNum; }
            set { _HysteresisNum = value; }
        }

        /// <summary>
        /// The upper bound shown is MaxHysteresis, computed when the tooltip is read.
        /// </summary>
        public string TooltipHyst
        {
            get
            {
                return string.Format("{0} - {1} {2}", 0, MaxHysteresis, UnitDescription);
            }
        }

        /// <summary>
        /// Controls whether WriteToContainer wires the first display LED; ReadFromContainer derives
        /// it from the display block.
        /// </summary>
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

        /// <summary>
        /// Defaults to the first entry (CLOSED) and is written to the DigitalOut block as its
        /// EnumEntry.
        /// </summary>
        private CircuitModeI18NWrapper _selectedcircuitMode;

        [Selection(nameof(AvailableCircuitMode), nameof(CircuitModeI18NWrapper.DisplayName))]
        [Group("DigitalOut")]
        public CircuitModeI18NWrapper SelectedCircuitMode
        {
            get { return _selectedcircuitMode; }
            set
            {
                _selectedcircuitMode = value;
                RaisePropertyChanged("SelectedCircuitMode");
            }
        }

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
        /// A numeric source gives measurement, source, function and limit B text, plus an optional
        /// hysteresis. For example, with measurement M, source S, function F, LimitBNum text "3600"
        /// and hysteresis "1", a FunctionGreaterThan gives "M-S F (3600 +1)". Other sources give
        /// "M-S", and an empty string is returned until both selections exist.
        /// </summary>
        public string FuncDesc
        {
            get
            {
                if (SelectedDataSource != null && SelectedFunction != null)
                {
                    if (SelectedDataSource.Item2 is NumericScalarSource)
                    {
                        return string.Format("{0}-{1} {2} ({3}{4})", SelectedDataSource.Item1.DisplayName, SelectedDataSource.Item2.DisplayName,
                                             SelectedFunction.DisplayName, LimitBNum.Value, GetFunctionDescription());
                    }
                    return string.Format("{0}-{1}", SelectedDataSource.Item1.DisplayName, SelectedDataSource.Item2.DisplayName);
                }
                return "";
            }
        }

        private double _minRangeA;

        private double _maxRangeA;

        /// <summary>
        /// Returns nothing for empty or exactly "0" text, so "0.0" still produces a suffix. Any
        /// function that is a FunctionGreaterThan gets "+"; all others get "-".
        /// </summary>
        private string GetFunctionDescription()
        {
            if (string.IsNullOrEmpty(HysteresisNum.Value) || (HysteresisNum.Value.Equals("0")))
                return "";
            return string.Format(" {0}{1}", SelectedFunction is FunctionGreaterThan ? "+" : "-", HysteresisNum.Value);
        }

        public string Group
        {
            get { return "^DigitalOut$"; }
        }
        /// <summary>
        /// Read by the constructor before any field of this class is set, so an override must not
        /// depend on state set in a derived constructor.
        /// </summary>
        public virtual bool IsDigitalOut
        {
            get { return true; }
        }

        /// <summary>
        /// All four range setters are private and are set only from the source name; each also
        /// raises MaxHysteresis and the matching tooltip.
        /// </summary>
        public double MinRangeA
        {
            get { return _minRangeA; }
            private set
            {
                _minRangeA = value;
                RaisePropertyChanged("MinRangeA");
                RaisePropertyChanged("MaxHysteresis");
                RaisePropertyChanged("TooltipLimitA");
                RaisePropertyChanged("TooltipHyst");
            }
        }

        public double MaxRangeA
        {
            get { return _maxRangeA; }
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

        public double _maxRangeB;

        public double MinRangeB
        {
            get { return _minRangeB; }
            private set
            {
                _minRangeB = value;
                RaisePropertyChanged("MinRangeB");
                RaisePropertyChanged("MaxHysteresis");
                RaisePropertyChanged("TooltipLimitB");
                RaisePropertyChanged("TooltipHyst");
            }
        }

        public double MaxRangeB
        {
            get { return _maxRangeB; }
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
        /// Upper bound for the hysteresis, rounded to 3 decimals; the is checks also match
        /// subclasses. Greater-than with limit B 3600 and min 0 gives 3599. Less-than with max
        /// 999999 gives 996398. Window-outside with A 100 and B 200 gives 99. Window-inside takes
        /// the smaller distance from A to the minimum and from B to the maximum.
        /// </summary>
        public double MaxHysteresis
        {
            get
            {
                if (SelectedFunction != null)
                {
                    // greater Th
                    if (SelectedFunction is FunctionGreaterThan)
                    {
                        return Math.Round(Math.Abs(InnerLimitB - MinRangeB - 1),3);
                    }
                    else if (SelectedFunction is FunctionLessThan)
                    {
                        return Math.Round(Math.Abs(MaxRangeB - InnerLimitB - 1), 3);
                    }
                    else if (SelectedFunction is FunctionWindowOutside)
                    {
                        return Math.Round(Math.Abs(InnerLimitB - InnerLimitA - 1), 3);
                    }
                    else if (SelectedFunction is FunctionWindowInside)
                    {
                        var hA = Math.Round(Math.Abs(InnerLimitA - MinRangeA - 1), 3);
                        var hB = Math.Round(Math.Abs(MaxRangeB - InnerLimitB - 1), 3);
                        return Math.Min(hA, hB);
                    }
                }
                // Any other or no function gets 20 percent of the B range, for example 199999.8
                // for a Speed source. Math.Abs keeps every result non-negative even when a limit
                // lies outside its range.
                return Math.Round(Math.Abs((MaxRangeB - MinRangeB) * 0.2),3);
            }
        }

        /// <summary>
        /// Falls back to "unit_none" when no source is selected, so UnitDescription and the
        /// tooltips always have a unit id to look up.
        /// </summary>
        public string ScalarSourceUnit
        {
            get
            {
                if (SelectedDataSource == null)
                    return "unit_none";
                return SelectedDataSource.Item2.UnitId;
            }
        }

        public string UnitDescription
        {
            get { return i18nManager.GetUnitName(ScalarSourceUnit); }
        }

        /// <summary>
        /// Shared by all instances and named after this class.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Collects the source and range check first, then validates only the numeric fields the
        /// selected function marks active. CheckResultAvailable tells whether anything was found.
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

        /// <summary>
        /// The Active attributes on InnerLimitB and InnerHysteresis refer to these properties by
        /// name; with no function selected, both are false.
        /// </summary>
        public bool LimitBActive => SelectedFunction != null && SelectedFunction.LimitB_Active;
        public bool HysteresisActive => SelectedFunction != null && SelectedFunction.Hysteresis_Active;

        /// <summary>
        /// Returns null when either selection is missing or the function is FunctionOff. A speed
        /// measurement whose channel is off, or a combined measurement with inactive channels,
        /// gives a message naming those channels, for example "1, 2". When both apply, the combined
        /// check replaces the first result.
        /// </summary>
        public CheckResult CheckSelectedDataSource()
        {
            CheckResult result = null;
            if (SelectedDataSource != null && SelectedFunction != null)
            {
                if (SelectedFunction is FunctionOff)
                {
                    return null;
                }
                if (SelectedDataSource.Item1 is AbstractSpeedMeasurementViewModel)
                {
                    var smViewModel = (AbstractSpeedMeasurementViewModel)SelectedDataSource.Item1;
                    if (smViewModel.ChannelOff)
                    {
                        result = new CheckResult();
                        result.Message = string.Format(PropertyHelper.GetLocalizedString("lblDataSourceOff", "CommonProfileModule"), smViewModel.ChannelNo);
                        result.PropertyInfos.Add(PropertyHelper.GetProperty(() => SelectedDataSource));
                    }
                }
                if (SelectedDataSource.Item1 is ISpeedCombinedScalarMeasurement)
                {
                    var speedComb = (ISpeedCombinedScalarMeasurement)SelectedDataSource.Item1;
                    if (!speedComb.ChannelsActive)
                    {
                        result = new CheckResult();
                        result.Message = string.Format(PropertyHelper.GetLocalizedString("lblDataSourceOff", "CommonProfileModule"),
                                                       string.Join(", ", speedComb.InactiveChannels.ToArray()));
                        result.PropertyInfos.Add(PropertyHelper.GetProperty(() => SelectedDataSource));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// A source problem takes precedence, and the range checks run only when there is none.
        /// Each later failing check overwrites the earlier one, so only the last failure is
        /// reported. Equal limits fail too: A 500 and B 500 report that B must be greater than A.
        /// </summary>
        public CheckResult CheckRanges()
        {
            CheckResult result = CheckSelectedDataSource();
            if (result == null && SelectedFunction != null)
            {
                if (SelectedFunction.LimitA_Active && MinRangeA >= MaxRangeA)
                {
                    result = this.GetCheckResult(() => MaxRangeA, () => MinRangeA);
                }
                if (SelectedFunction.LimitB_Active && MinRangeB >= MaxRangeB)
                {
                    result = this.GetCheckResult(() => MaxRangeB, () => MinRangeB);
                }
                if (SelectedFunction.LimitA_Active && SelectedFunction.LimitB_Active && InnerLimitB <= InnerLimitA)
                {
                    result = this.GetCheckResult(() => InnerLimitB, () => InnerLimitA);
                }
            }
            return result;

        }

        /// <summary>
        /// Fills the lblMustBeGreaterThan resource with the localized display names, first then
        /// second, and attaches both properties (second listed first) so the check can be linked to
        /// both fields.
        /// </summary>
        private CheckResult GetCheckResult<T>(Expression<Func<T>> first, Expression<Func<T>> second)
        {
            var firstName = PropertyHelper.GetDisplayName(first, "CommonProfileModule");
            var secondName = PropertyHelper.GetDisplayName(second, "CommonProfileModule");

            return new CheckResult
            {
                Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThan", "CommonProfileModule"), firstName, secondName),
                PropertyInfos = { PropertyHelper.GetProperty(second), PropertyHelper.GetProperty(first) }
            };
        }
    }
}
