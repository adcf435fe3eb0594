/*
 * Keeps the measurement settings of a sensor profile (measuring range, detuning, output
 * sensitivity and target material) and moves them between a view model and the BSON document of an
 * AbstractSpeedyConfig. Init wires the view model to an input view model and a value list, then
 * runs the derived class hooks. ReadFromContainer pulls values out of the document, resolving the
 * material first from the component database and then from the document itself. The write helpers
 * fill in default linearization, DAC reference and calibration entries. GradientList is a rolling
 * window of up to ten (X, Y) readings with slope, sign change, plateau and spread statistics, and
 * a few small holder classes carry adjustment and wait state.
 */
using BsonParser;
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonDeviceInterface;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonServiceLocator;
using CommonUIInterfaces.UiMessages;
using DeviceUtilityConfigureModule;
using SpeedyBaseInterface;
using SpeedyBaseInterface.Linearization;
using WendyBaseInterface.WendyProfile;

namespace SpeedyConverterModule.Profile
{
    /// <summary>
    /// Bundles one adjustment step: the voltage reading at that moment, its VoltageResult and the
    /// linearization point it belongs to.
    /// </summary>
    internal class AdjustmentResult
    {
        public AdjustmentResult(float _voltageValue, VoltageResult _res, GenericUIModule.Views.LinearizationPoint point)
        {
            this.CurrentVoltageValue = _voltageValue;
            this.Result = _res;
            this.Point1 = point;
        }
        public float CurrentVoltageValue { get; set; }
        public VoltageResult Result { get; set; }

        public GenericUIModule.Views.LinearizationPoint Point1 { get; set; }
    }

    /// <summary>
    /// Rolling window of readings: once it holds MAX_CAPACITY items, each new item pushes out the
    /// oldest, so the statistics below only ever see the ten most recent values.
    /// </summary>
    public class GradientList : System.Collections.ObjectModel.Collection<GradientValues>
    {
        public const int MAX_CAPACITY = 10;
        public const int HALF_CAPACITY = 5;
        /// <summary>
        /// Holds the readings. Adds, counts and every statistic go through this list, not through
        /// the storage of the base Collection.
        /// </summary>
        readonly System.Collections.Generic.List<GradientValues> innerList;

        public GradientList()
        {
            innerList = new System.Collections.Generic.List<GradientValues>();
        }

        /// <summary>
        /// The index argument is ignored and the item is always appended at the end. With ten items
        /// already stored, adding an eleventh removes index 0 first, so the count stays at 10.
        /// </summary>
        protected override void InsertItem(int index, GradientValues item)
        {
            if (innerList.Count >= MAX_CAPACITY)
                innerList.RemoveAt(0);
            innerList.Add(item);
        }

        /// <summary>
        /// Reports the size of innerList, matching what InsertItem and Clear work on.
        /// </summary>
        public int Count 
        {
            get { return innerList.Count; }        
        }

        public void Clear()
        {
            innerList.Clear();
        }

        /// <summary>
        /// Averages the slopes between neighbouring readings. For (0,0), (1,2), (2,6) the slopes
        /// are 2 and 4, so the result is 3. Fewer than two readings give 0.
        /// </summary>
        public float GetMeanM()
        {
            if (Count < 2)
                return 0;

            lock (innerList)
            {
                float mean = 0;
                for (int i = 0; i < Count - 1; i++)
                    mean += innerList[i].GetM(innerList[i + 1]);
                return mean / (innerList.Count - 1);
            }
        }

        /// <summary>
        /// Counts how often the slope flips between positive and negative across consecutive pairs.
        /// A zero slope, including the 0 that GetM returns for equal X values, never counts as a
        /// flip. Fewer than three readings give 0.
        /// </summary>
        public int GetSignChanges()
        {
            if (Count < 3)
                return 0;

            int count = 0;
            for (int i = 0; i < Count - 2; i++)
            {
                float m1 = innerList[i].GetM(innerList[i + 1]);
                float m2 = innerList[i+1].GetM(innerList[i + 2]);
                if ((m1 > 0.0f && m2 < 0.0f) || (m1 < 0.0f && m2 > 0.0f))
                    count++;
            }

            return count;
        }

        /// <summary>
        /// Returns the length of the run of equal neighbouring Y values that ends at the newest
        /// reading. Any differing pair resets the count. For Y = 1, 2, 2, 2, 2 the first pair
        /// resets it and the three equal pairs after it give 3. Fewer than five readings give 0.
        /// </summary>
        public int GetEqualValueCount()
        {
            if (Count < 5)
                return 0;

            int count = 0;
            for(int i = 0; i < Count-1; i++)
            {
                float oldY = innerList[i].Y;
                float newY = innerList[i + 1].Y;

                // Values count as equal within an absolute tolerance of 0.00001.
                if (CommonDeviceInterface.FloatHelper.CompareAlmostEqual(oldY, newY, 0.00001f))
                    count++;
                else
                    count = 0;
            }

            return count;
        }


        /// <summary>
        /// Walks from the newest pair towards the oldest and returns true as soon as more than
        /// amount consecutive pairs differ by less than limit. With amount 2, three close pairs in
        /// a row are needed. The run may sit anywhere in the window, because a large difference
        /// only resets the counter and the walk goes on.
        /// </summary>
        public bool GetLastDiffYBelowLimit(int amount, float limit = 0.01f)
        {
            if (Count < 2)
                return false;


            int errorCouter = 0;
            for (int i = Count - 1; i > 0; i--)
            {
                float newY = innerList[i].Y;
                if (Math.Abs(innerList[i - 1].Y - newY) < limit)
                {
                    errorCouter++;
                }
                else
                {
                    errorCouter = 0;
                }
                if (errorCouter > amount)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns 0 for fewer than five readings, so callers cannot tell this apart from a true
        /// mean of 0. All readings are summed and divided by the full count.
        /// </summary>
        public double GetMeanValue()
        {
            if (Count < 5)
                return 0;

            lock (innerList)
            {
                double sum = 0;
                for (int i = 0; i < Count; i++)
                    sum += innerList[i].Y;
                return sum / Count;
            }
        }

        /// <summary>
        /// Returns the square root of the mean squared deviation from GetMeanValue, dividing by the
        /// full count. For Y = 1, 1, 1, 3, 4 the mean is 2, the squared deviations add up to 8, 8 /
        /// 5 = 1.6 and the result is about 1.265.
        /// </summary>
        public double GetVariance()
        {
            double meanValue = GetMeanValue();
            // A mean of 0 covers both the case of fewer than five readings and a true zero mean,
            // and both return 0 without computing anything.
            if (meanValue == 0)
                return 0;

            lock (innerList)
            { 
                double variance = 0;
                for (int i = 0; i < Count; i++)
                    variance += Math.Pow(innerList[i].Y - meanValue, 2) / Count;
                return Math.Sqrt(variance);
            }
        }
    }
    /// <summary>
    /// One reading, with X as the position and Y as the value.
    /// </summary>
    public class GradientValues
    {
        public float X { get; set; }
        public float Y { get; set; }

        /// <summary>
        /// Slope from the point (X1, Y1) to this reading. For this reading at (3, 7) and the point
        /// (1, 3), the result is (7 - 3) / (3 - 1) = 2. Equal X values return 0 instead of dividing
        /// by zero.
        /// </summary>
        public float GetM(float X1, float Y1)
        {
            return (X - X1) != 0 ? (Y - Y1) / (X - X1) : 0f;
        }
        public float GetM(GradientValues other)
        {
            return (X - other.X) != 0 ? (Y - other.Y) / (X - other.X) : 0f;
        }

        public GradientValues(float _X, float _Y)
        {
            X = _X;
            Y = _Y;
        }
    }

    /// <summary>
    /// Pairs an AutoResetEvent with the adjustment type it is waiting for, so the code that signals
    /// the event and the code that waits on it share one object.
    /// </summary>
    class WaitForVoltageObject
    {
        public AutoResetEvent StopTimerResetEvent { get; set; }

        public AdjustmentType AdjustmentType { get; set; }

        public WaitForVoltageObject() { }
    }

    /// <summary>
    /// Simple pair of lower and upper bounds. The parameterless constructor leaves both at 0.
    /// </summary>
    class MinMaxValues
    {
        public MinMaxValues()
        { }
        public MinMaxValues(double min, double max)
        {
            Min = min;
            Max = max;
        }
        public double Min { get; set; }
        public double Max { get; set; }
    }

    /// <summary>
    /// Common ViewModel for measurement view of speedy and compact sensor
    /// </summary>
    [I18NAttribute("SpeedyConverterModule")]
    public abstract class AbstractSpeedyMeasurementViewModel : AbstractSpeedyDAVViewModel
    {
        /// <summary>
        /// Prefix for ui setting in container
        /// </summary>
        public const string PREFIX_UI = "Settings.UI";
        /// <summary>
        /// Prefix for config restore container
        /// </summary>
        public const string PREFIX_CONFIG_RESTORE = "Settings.ConfigRestore";
        /// <summary>
        /// Prefix for debug entries in container
        /// </summary>
        public const string PREFIX_DEBUG = "Settings.Debug";
        /// <summary>
        /// Input ViewModel
        /// </summary>
        protected AbstractSpeedyInputViewModel InputViewModel;
        /// <summary>
        /// Message provider
        /// </summary>
        protected IMsgProvider _msgProvider;
        /// <summary>
        /// Value holder for HasChanges
        /// </summary>
        private bool _hasChanges;
        /// <summary>
        /// Second change flag, separate from _hasChanges, raised under its own property name.
        /// </summary>
        private bool _hasChangesExt;
        /// <summary>
        /// Value holder for SelectedMaterial
        /// </summary>
        protected MaterialComponent _selectedMaterial;

        /// <summary>
        /// Initializes ChangeDetector for changes in this viewModel
        /// </summary>
        protected abstract void InitChangeDetector();
        /// <summary>
        /// Checks if selected material is a custom one and returns it
        /// </summary>
        /// <param name="materialToCheck"></param>
        /// <returns>Checked material</returns>
        protected abstract MaterialComponent GetCheckedMaterial(MaterialComponent materialToCheck);
        /// <summary>
        /// Resets container changes
        /// </summary>
        protected abstract void ResetChanges();
        /// <summary>
        /// Writes changes done in this viewmodel to container
        /// </summary>
        /// <param name="config">Config to write changes to</param>
        /// <param name="force">Flag for forcing write</param>
        public abstract void WriteToContainer(AbstractSpeedyConfig config, bool force = false);
        /// <summary>
        /// Retrieve min and max range for selected measuring range
        /// </summary>
        /// <param name="speedyCfgDataKey"></param>
        /// <returns>Tuple with min and max for selected measuring range</returns>
        public abstract Tuple<float, float> GetMRangeMinMax(SpeedyCfgDataKey speedyCfgDataKey = null);
        /// <summary>
        /// Gets or sets selected measuring range
        /// </summary>
        public abstract MeasuringRangeSelect SelectedMeasuringRange { get; set; }
        /// <summary>
        /// Gets material name of told setting 
        /// </summary>
        public abstract string Material { get; }
        /// <summary>
        /// Gets or sets the selected detuning value
        /// </summary>
        public abstract DetuningSelect SelectedDetuning{ get; set; }

        /// <summary>
        /// Only stores the owning profile. Derived classes call Init afterwards to wire services
        /// and handlers.
        /// </summary>
        protected AbstractSpeedyMeasurementViewModel(AbstractSpeedyConfigProfile parent)
        {
            Profile = parent;
        }

        /// <summary>
        /// The order of steps matters. The input view model and the value list have to be set
        /// before InitCommands and InitDefaults run, and InitChangeDetector comes last, after the
        /// defaults and the first CheckLevel sync have been applied.
        /// </summary>
        protected void Init(AbstractSpeedyDAVViewModel feeder)
        {
            //Get messageprovider
            _msgProvider = ServiceLocator.Current.GetInstance<IMsgProvider>();
            // The value list shows this view model's properties filtered to the "Measurement"
            // group, which matches the GroupAttribute on OutputType.
            ValueListViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
            ValueListViewModel.Model = this;
            ValueListViewModel.Groupfilter = "Measurement";
            // The feeder is cast with "as", so any view model that is not an
            // AbstractSpeedyInputViewModel leaves InputViewModel null.
            InputViewModel = feeder as AbstractSpeedyInputViewModel;
            // An empty property name subscribes to every property change of the input view model.
            // PropertyChangedEventManager keeps only a weak reference to this handler.
            PropertyChangedEventManager.AddHandler(InputViewModel, (InputViewModel_PropertyChanged), "");
            InitCommands();
            InitDefaults();

            PropertyChangedEventManager.AddHandler(ValueListViewModel, ValueListViewModel_PropertyChanged, "CheckLevel");
            // Called once by hand so that the current CheckLevel reaches the config group before
            // any change event fires.
            ValueListViewModel_PropertyChanged(null, null);
            InitChangeDetector();
        }

        /// <summary>
        /// Unsubscribes exactly the two handlers that Init registered, with the same property
        /// filters.
        /// </summary>
        protected override void RemoveAllHandler()
        {
            PropertyChangedEventManager.RemoveHandler(InputViewModel, (InputViewModel_PropertyChanged), "");
            PropertyChangedEventManager.RemoveHandler(ValueListViewModel, ValueListViewModel_PropertyChanged, "CheckLevel");
        }

        /// <summary>
        /// Copies the value list's CheckLevel onto the first config group. Sender and event
        /// arguments are not used, which allows the direct call with nulls in Init. Nothing happens
        /// when there is no group.
        /// </summary>
        private void ValueListViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ProfileConfigGroup group = GetConfigGroups().FirstOrDefault();

            if (group != null)
                group.CheckLevel = ValueListViewModel.CheckLevel;
        }

        /// <summary>
        /// Hook for derived classes. The base class ignores changes on the input view model.
        /// </summary>
        protected virtual void InputViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// Gets or sets flag if profile has changes
        /// </summary>
        public bool HasChanges
        {
            get { return _hasChanges; }
            // Only derived classes can set the flag. Every assignment raises a notification, even
            // when the value does not change.
            protected set
            {
                _hasChanges = value;
                RaisePropertyChanged("HasChanges");
            }
        }

        public bool HasChangesExt
        {
            get { return _hasChangesExt; }
            protected set
            {
                _hasChangesExt = value;
                RaisePropertyChanged("HasChangesExt");
            }
        }

        /// <summary>
        /// Initialize command object of viewmodel
        /// </summary>
        protected virtual void InitCommands()
        {
        }

        /// <summary>
        /// Initialize default values for members of viewmodel
        /// </summary>
        protected virtual void InitDefaults()
        {
        }
        #region IGroupable
        /// <summary>
        /// Groupname of viewmodel
        /// </summary>
        public override string GroupNameId
        {
            get { return "lblMeasurement"; }
        }
        /// <summary>
        /// Retrieves a list of reportitems
        /// </summary>
        /// <param name="hierarchie">Hierarchie level to be shown in reports</param>
        /// <returns>List of ReportItem</returns>
        public override List<ReportItem> GetReportItems(int hierarchie)
        {
            // Builds the report entries for this view model by reflection over this object, under
            // its display name.
            return ReportItemCreator.GetReportItemList(this, DisplayName, "(Measurement)", DisplayName, 30, 100);
        }
        #endregion
        /// <summary>
        /// Gets material component thats used in config
        /// </summary>
        /// <param name="bson"></param>
        /// <param name="componentId"></param>
        /// <returns>Material component</returns>
        protected MaterialComponent GetUsedComponent(BsonDocument bson, Guid componentId)
        {
            //get material from database for id
            MaterialComponent material =
                _componentDatabase.GetComponent<MaterialComponent>(c => c.ID == componentId).FirstOrDefault();

            //if material is null that is material from config and could be targetmat (CustomTarget0x) or material with custom target
            if (material == null)
            {
                material = _componentDatabase.ReadFromBson<MaterialComponent>(bson, PREFIX_CONFIG_RESTORE + ".TargetMatGUID");
                material.Sensitivity = bson.GetElementValue<float>(PREFIX_CONFIG_RESTORE + ".TrgtSens");
                material.Name_US = bson.GetElementValue<string>(PREFIX_CONFIG_RESTORE + ".TrgtUSName");
                material.MaterialNumber = bson.GetElementValue<string>(PREFIX_CONFIG_RESTORE + ".TargetMatNo");
                // NameNew comes from the UI prefix, while the other fields come from the
                // ConfigRestore prefix.
                material.NameNew = bson.GetElementValue<string>(PREFIX_UI + ".TargetMat");
            }
            //check if material has changed
            return GetCheckedMaterial(material);
        }

        #region Container operations
        /// <summary>
        /// Reads viewmodel values from container
        /// </summary>
        /// <param name="config">Config to read from</param>
        public override void ReadFromContainer(AbstractSpeedyConfig config)
        {
            // With no BSON document nothing is read, but ResetChanges still runs at the end.
            if (config.BSon != null)
            {
                try
                {
                    if (config.BSon != null)
                    {
                        // An empty document is skipped the same way, which keeps the current
                        // values.
                        if (config.BSon.Elements.Count > 0)
                        {
                            // The stored factor is scaled by 10 and cast to the enum, so a factor
                            // of 0.5 becomes enum value 5.
                            SelectedMeasuringRange = (MeasuringRangeSelect)(config.BSon.GetElementValue<float>("Settings.UI.MeasuringRangeFactor") * 10f); 
                            SelectedDetuning = (DetuningSelect)config.BSon.GetElementValue<int>("Settings.UI.Detune");
                            // Output sensitivity is stored as a voltage. Only an exact float match
                            // with 7.87 maps to value 1, and every other value maps to 0. These
                            // are the two values the RangeValidator on OutputType allows.
                            OutputType = (OuputSensitivitySelect)(config.BSon.GetElementValue<float>("Settings.UI.UOut") == 7.87f ? 1:0);
                            ReadSelectedMaterial(config);                            
                        }
                    }
                }
                catch (Exception exc)
                {
                    // The exception is logged and rethrown, so ResetChanges is skipped when
                    // reading fails.
                    Log.Error(exc, exc);
                    throw;
                }
            }

            ResetChanges();
        }

        /// <summary>
        /// Write EasyCalibration Data to Config
        /// </summary>
        /// <param name="config"></param>
        /// <param name="easyCalibrationData"></param>
        /// <param name="baseDac"></param>
        public static void WriteEasyCalibrationValues(
            AbstractSpeedyConfig config, 
            EasyCalibration easyCalibrationData, 
            BaseDac baseDac)
        {
            var easyCalibrationDebugObjectKey = PREFIX_DEBUG; 
            config.BSon.SetElement($"{easyCalibrationDebugObjectKey}.ECalDac1", easyCalibrationData.ECalDac1);
            config.BSon.SetElement($"{easyCalibrationDebugObjectKey}.ECalDac2", easyCalibrationData.ECalDac2);

            var easyCalibrationCalibrationObjectKey = PREFIX_DEBUG + ".Calibration";
            config.BSon.SetElement($"{easyCalibrationCalibrationObjectKey}.FSensTol", easyCalibrationData.FsensTol);
            config.BSon.SetElement($"{easyCalibrationCalibrationObjectKey}.UglTol", easyCalibrationData.UglTol);
            config.BSon.SetElement($"{easyCalibrationCalibrationObjectKey}.FTFSensCal", easyCalibrationData.FTFSensCal);
            config.BSon.SetElement($"{easyCalibrationCalibrationObjectKey}.FTUglCal", easyCalibrationData.FTUglCal);

            // Values resulting from the measurement at DAC1
            var easyCalibrationCalibration1ObjectKey = PREFIX_DEBUG + ".Calibration.1";
            // The DAC values are stored as floats, to match the other entries in the block.
            config.BSon.SetElement($"{easyCalibrationCalibration1ObjectKey}.Dac1Value", (float)baseDac.Dac1);
            config.BSon.SetElement($"{easyCalibrationCalibration1ObjectKey}.Dac2Value", (float)baseDac.Dac2);
            config.BSon.SetElement($"{easyCalibrationCalibration1ObjectKey}.FSens", easyCalibrationData.Fsens1);
            config.BSon.SetElement($"{easyCalibrationCalibration1ObjectKey}.Ugl", easyCalibrationData.Ugl1);
            config.BSon.SetElement($"{easyCalibrationCalibration1ObjectKey}.SensAMG", easyCalibrationData.SensAMG1);
            config.BSon.SetElement($"{easyCalibrationCalibration1ObjectKey}.SensANG", easyCalibrationData.SensANG1);
            config.BSon.SetElement($"{easyCalibrationCalibration1ObjectKey}.SensAMO", easyCalibrationData.SensAMO1);
            config.BSon.SetElement($"{easyCalibrationCalibration1ObjectKey}.SensANO", easyCalibrationData.SensANO1);

            // Values resulting from the measurement at DAC2
            var easyCalibrationCalibration2ObjectKey = PREFIX_DEBUG + ".Calibration.2";
            config.BSon.SetElement($"{easyCalibrationCalibration2ObjectKey}.Dac1Value", 0.0f);
            config.BSon.SetElement($"{easyCalibrationCalibration2ObjectKey}.Dac2Value", 0.0f);
            config.BSon.SetElement($"{easyCalibrationCalibration2ObjectKey}.FSens", 0.0f);
            // Unlike its neighbours, Ugl is written as an integer 0 here, not as 0.0f.
            config.BSon.SetElement($"{easyCalibrationCalibration2ObjectKey}.Ugl", 0);
            config.BSon.SetElement($"{easyCalibrationCalibration2ObjectKey}.SensAMG", 0.0f);
            config.BSon.SetElement($"{easyCalibrationCalibration2ObjectKey}.SensANG", 0.0f);
            config.BSon.SetElement($"{easyCalibrationCalibration2ObjectKey}.SensAMO", 0.0f);
            config.BSon.SetElement($"{easyCalibrationCalibration2ObjectKey}.SensANO", 0.0f);
        }

        #endregion
        /// <summary>
        /// Gets or sets selected material
        /// </summary>
        public MaterialComponent SelectedMaterial
        {
            get { return _selectedMaterial; }
            // Raises a notification for Material as well, since that value depends on the selected
            // material.
            set
            {
                _selectedMaterial = value;
                RaisePropertyChanged("SelectedMaterial");
                RaisePropertyChanged("Material");
            }
        }

        /// <summary>
        /// Reads material from container
        /// </summary>
        /// <param name="config">Config to read from</param>
        protected void ReadSelectedMaterial(AbstractSpeedyConfig config)
        {
            //Guid of selected material
            Guid selectedGuid = Guid.Parse(config.BSon.GetElementValue<string>("Settings.ConfigRestore.TargetMatGUID"));
            // The config version decides whether a material that is not in the database may be
            // rebuilt from the document.
            int configVersion = config.BSon.GetElementValue<UInt16>("Settings.Debug.ConfigVersion");

            //try to get material from database for this guid
            _selectedMaterial =
                _componentDatabase.GetComponent<MaterialComponent>(e => e.ID == selectedGuid).FirstOrDefault();
            
            //if material is not found through database get used component from container
            if (_selectedMaterial == null)
            {
                //only perform change of material due to missing in database for version 3.0 and greater. Materials
                //in older versions cannot be added to database since component ids will be newly assigned.
                //to avoid messages version check has to be made
                if (configVersion >= AbstractSpeedyConfigProfile.SPEEDY_CONFIG_VERSION_3)
                    _selectedMaterial = GetUsedComponent(config.BSon, Guid.Parse(config.BSon.GetElementValue<string>("Settings.ConfigRestore.TargetMatGUID")));
                else
                {
                    //Get resource wording
                    string lblCustomComponentPrefix =
                        i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblCustomComponentPrefix"] as
                            string;
                    string lblSelectedMaterial =
                        i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblSelectedMaterial"] as string;

                    string lblUnknown = i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblUnknown"] as string;
                    string lblError = i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblError"] as string;

                    // Shows a modal error dialog before the exception, so the user sees why
                    // loading the profile stops.
                    _msgProvider.ShowModalMsg(lblError, $"{lblCustomComponentPrefix} {lblSelectedMaterial} {lblUnknown}", ButtonSetEnum.Ok, ErrorLevelEnum.Error);

                    //we cannot continue with reading of container, since material is not resolvable throw exception
                    throw new ProfileConstandException("Material");
                }
            }            

            // The field is assigned directly, so the setter's notifications do not run. Only
            // "SelectedMaterial" is raised here, not "Material".
            RaisePropertyChanged("SelectedMaterial");
        }

        /// <summary>
        /// Writes viewmodel data to container
        /// </summary>
        /// <param name="config">Config to write to</param>
        public override void WriteToContainer(AbstractSpeedyConfig config)
        {
            // Delegates to the abstract overload without forcing the write.
            WriteToContainer(config, false);
        }

        /// <summary>
        /// Copies each linearization point of the profile into Settings.UI.Lin.Value.{i}.O and .I,
        /// using its position in the sequence as i, starting at 0.
        /// </summary>
        protected void WriteDefaultLinearizationValues(AbstractSpeedyConfig config)
        {
            string strAvgInputVoltage = "Settings.UI.Lin.Value.{0}.I";
            string strAvgOutputCurrent = "Settings.UI.Lin.Value.{0}.O";

            var linearizationData = SpeedyProfile.GetLinearizationData();
            // A null or empty set of linearization data throws, so an incomplete table is never
            // written.
            if (linearizationData != null && linearizationData.Any())
            {
                for (int i = 0; i < linearizationData.Count(); i++)
                {
                    config.BSon.SetElement(string.Format(strAvgOutputCurrent, i), linearizationData.ElementAt(i).Output);
                    config.BSon.SetElement(string.Format(strAvgInputVoltage, i), linearizationData.ElementAt(i).Input);
                }
            }
            else
            {
                throw new NullReferenceException($"No linearization data found for {(Profile as SpeedyConfigProfile)?.SpeedyCfgDataKey}");
            }
        }

        /// <summary>
        /// Writes three DAC reference points, numbered 1 to 3, across the measuring range returned
        /// by GetMRangeMinMax. Point 1 gets the maximum with -18, point 2 the midpoint with -10,
        /// and point 3 the minimum with -2. For a range of (0, 2) the positions are 2, 1 and 0.
        /// </summary>
        public void WriteDefaultLinearizationPoints(AbstractSpeedyConfig config, SpeedyCfgDataKey speedyCfgDataKey = null)
        {
            if (Log.IsDebugEnabled)
                Log.DebugFormat(">{0}(speedyCfgDataKey.OutputType: {1})", MethodBase.GetCurrentMethod().Name, speedyCfgDataKey?.OutputType);

            string strRefOut = "Settings.ConfigRestore.Dac.{0}.Pos";
            string strRefIn = "Settings.ConfigRestore.Dac.{0}.Volt";

            var mRange = GetMRangeMinMax(speedyCfgDataKey);
            config.BSon.SetElement(string.Format(strRefOut, 1), mRange.Item2);
            config.BSon.SetElement(string.Format(strRefIn, 1), -18.0f);

            // Midpoint of the range: half the span plus the minimum.
            config.BSon.SetElement(string.Format(strRefOut, 2), ((mRange.Item2 - mRange.Item1) / 2.0f) + mRange.Item1);
            config.BSon.SetElement(string.Format(strRefIn, 2), -10.0f);

            config.BSon.SetElement(string.Format(strRefOut, 3), mRange.Item1);
            config.BSon.SetElement(string.Format(strRefIn, 3), -2.0f);

            if (Log.IsDebugEnabled)
                Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Sensor type flags. All of them are false here, and derived classes override the ones
        /// that apply.
        /// </summary>
        public virtual bool IsBentlySensor => false;
        public virtual bool IsPR6424 => false;
        public virtual bool IsPR6425 => false;
        public virtual bool IsPR6426 => false;
        public virtual bool IsZalnevikSpecial => false;
        public virtual bool IsCustom002Special => false;
        public virtual bool IsEZ1160 => false;
        public virtual bool IsEZ1320 => false;

        /// <summary>
        /// Gets or sets the selected sensitivity
        /// </summary>
        [DisplayName("lblSelectedOutputSensitivity")]
        [Description("ttOutputSensitivity")]
        [GroupAttribute("Measurement")]
        [OrderAttribute(40)]
        [RangeValidator(Min = "0", Max = "1")]
        public OuputSensitivitySelect OutputType
        {
            get
            {
                return _outputType;
            }
            set
            {
                _outputType = value;
                RaisePropertyChanged("OutputType");
            }
        }

        /// <summary>
        /// Backing field for OutputType. It is set both through the property and by
        /// ReadFromContainer.
        /// </summary>
        private OuputSensitivitySelect _outputType;

        /// <summary>
        /// Returns false only when DETUNE2 is selected and neither IsBentlySensor nor
        /// IsCustom002Special is true. Every other detuning value is always allowed.
        /// </summary>
        public bool IsAllowedDetuneSensorCombination()
        {
            return SelectedDetuning != DetuningSelect.DETUNE2 || IsBentlySensor || IsCustom002Special;
        }
    }
}
