/*
 * Shared base for functions: it holds the name, the function id and the translated display texts,
 * and it declares the container read and write operations and the flags that subclasses must
 * supply. The constructor registers DisplayName and Description with the i18n manager, so those
 * values arrive through their public setters rather than the constructor. ConvertToInt and
 * ConvertToFloat apply the scaling used when values are converted for the container.
 */
using DravaRia.AtgCommunication;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using GenericUIModule;
using log4net;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace WendyProfileModule.Interfaces
{
    public abstract class AbstractFunction :
        IFunction
    {
        private string _name;
        private string _displayName;
        private string _description;
        private ushort _funcId;
        /// <summary>
        /// One logger, keyed to AbstractFunction, is shared by all derived classes.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private string _srcInfo;
        public abstract bool LimitA_Active { get; }

        public abstract bool LimitB_Active { get; }
        public abstract bool Hysteresis_Active { get; }
        public abstract bool Latch_Active { get; }
        public abstract bool Function_Not_Off { get; }

        /// <summary>
        /// Writes the function's settings for one output and returns the address of the block it
        /// used through result; ReadFromContainer returns the stored limits, hysteresis and delay
        /// through its out parameters.
        /// </summary>
        public abstract void WriteToContainer(AtgContainer configContainer, byte outputPin, byte number, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, bool limitSuppression, double limitA, double limitB, double hysteresis, float alarmDelay, out BlockAddress result);
        public abstract void ReadFromContainer(AtgContainer configContainer, byte number, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, bool limitSuppression, out double limitA, out double limitB, out double hysteresis, out float alarmDelay, out BlockAddress result);
        public abstract void WriteStatusMetaData(AtgContainer configContainer, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, byte chNumber, byte gaugeNumber, BlockAddress _ba_Monitoring);

        public AbstractFunction(
            string name ,
            string moduleKey,
            string displayNameId,
            string descriptionId,
            ushort funcId)
        {
            var i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            // Registers DisplayName and Description to be filled from the given module and string
            // ids, so both stay unset until the manager supplies them.
            i18nManager.RegisterPropertyUpdate(this, moduleKey, displayNameId, x => x.DisplayName);
            i18nManager.RegisterPropertyUpdate(this, moduleKey, descriptionId, x => x.Description);
            // FuncId has a private setter, so it is fixed once it is set here.
            FuncId = funcId;
            _name = name;
            _srcInfo = "" ;
        }

        public string Name
        {
            get { return _name; }
        }
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public ushort FuncId
        {
            get { return _funcId ; }
            // Only the constructor assigns it.
            private set { _funcId = value; }
        }

        public string SrcInfo
        {
            get
            {
                return this._srcInfo;
            }
            set
            {
                this._srcInfo = value;
            }
        }

        

        /// <summary>
        /// Defaults to false; derived classes override it when they use an alarm delay.
        /// </summary>
        public virtual bool AlarmDelay_Active
        {
            get { return false; }
        }

        [SuppressMessage("Microsoft.Design", "CA1031")]

        protected static int ConvertToInt(double input, double scale, double offset)
        {
            double result = input;
            try
            {
                result *= scale;
                result += offset;
            }
            catch (Exception ex)
            {
                // If an exception is caught it is logged, and the value computed up to that point
                // is still converted and returned.
                Log.Error(ex, ex);
            }
            return (int)result;

        }

        [SuppressMessage("Microsoft.Design", "CA1031")]

        protected static float ConvertToFloat(double input, double scale, double offset)
        {
            double result = input;
            try
            {
                result *= scale; 
                result += offset;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex);
            }
            return (float)result;
        }
    }
}
