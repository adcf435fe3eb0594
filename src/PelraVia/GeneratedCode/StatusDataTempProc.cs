/*
 * Holds one status block: a UInt32 time followed by five groups of three Single values, each
 * ordered minimum, current, maximum. The groups cover voltage, current, resistance, temperature
 * and a mapped process value. Fields start at zero, and a public parameterless InitCustomCode
 * found on the runtime type by reflection may then set them. Unit attributes tag the first four
 * groups with mV, milliampere, ohm and degree Celsius keys. The process group carries no Unit.
 */
namespace PelraVia.GeneratedCode
{
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using CommonDAVFramework.Attributes;
    using CommonDAVFramework.Helper;
    using DravaRia.AtgCommunication;
    using ByteSerializer;

    [I18N("PelraVia")]
    [BlockType(51)]
    public class StatusDataTempProc : AbstractBlock, ByteSerializable
    {    
        /// <summary>
        /// _CurrTime is UInt32 here but Int32 in StatusDataStatic. Code that moves the value
        /// between the two classes must handle the change of sign range.
        /// </summary>
        [IncludeInStream]
        public UInt32 _CurrTime;
        [IncludeInStream]
        public Single _MinVoltageValue;
        [IncludeInStream]
        public Single _VoltageValue;
        [IncludeInStream]
        public Single _MaxVoltageValue;
        [IncludeInStream]
        public Single _MinCurrentValue;
        [IncludeInStream]
        public Single _CurrentValue;
        [IncludeInStream]
        public Single _MaxCurrentValue;
        [IncludeInStream]
        public Single _MinResistorValue;
        [IncludeInStream]
        public Single _ResistorValue;
        [IncludeInStream]
        public Single _MaxResistorValue;
        [IncludeInStream]
        public Single _MinTemperatureValue;
        [IncludeInStream]
        public Single _TemperatureValue;
        [IncludeInStream]
        public Single _MaxTemperatureValue;
        [IncludeInStream]
        public Single _MinProcessValue;
        [IncludeInStream]
        public Single _ProcessValue;
        [IncludeInStream]
        public Single _MaxProcessValue;
        
        public StatusDataTempProc()
        {
            // The reflective InitCustomCode hook runs after the empty initVars, so any defaults it
            // sets win over the zero values.
            initVars();
            MethodInfo mi = GetType().GetMethod("InitCustomCode",new Type[0]);
            if(mi != null)
            {
                mi.Invoke(this,null);
            }
        }
        
        private void initVars()
        { 
        }
        
        protected void CheckMarks()
        {
        }
        
        
            [Description("lblCurrenttime")]
         public UInt32 Currtime
        {
            set { this._CurrTime = value; }
            get { return this._CurrTime; }
        }
        
            /// <summary>
            /// The voltage group uses the literal unit string mV, while the other groups use keys
            /// such as unit_milliampere. Both styles appear side by side in this class.
            /// </summary>
            [Description("lblMinimumvoltage")]
            [Unit("mV", "false")]
         public Single Minvoltagevalue
        {
            // No setter checks that Minvoltagevalue <= Voltagevalue <= Maxvoltagevalue. For
            // example, writing 5 to Minvoltagevalue while Voltagevalue is 3 stores both values
            // unchanged. The same holds for every other group.
            set { this._MinVoltageValue = value; }
            get { return this._MinVoltageValue; }
        }
        
            [Description("lblVoltage")]
            [Unit("mV", "false")]
         public Single Voltagevalue
        {
            set { this._VoltageValue = value; }
            get { return this._VoltageValue; }
        }
        
            [Description("lblMaximumvoltage")]
            [Unit("mV", "false")]
         public Single Maxvoltagevalue
        {
            set { this._MaxVoltageValue = value; }
            get { return this._MaxVoltageValue; }
        }
        
            [Description("lblMinimumcurrent")]
            [Unit("unit_milliampere", "false")]
         public Single Mincurrentvalue
        {
            set { this._MinCurrentValue = value; }
            get { return this._MinCurrentValue; }
        }
        
            [Description("lblCurrent")]
            [Unit("unit_milliampere", "false")]
         public Single Currentvalue
        {
            set { this._CurrentValue = value; }
            get { return this._CurrentValue; }
        }
        
            [Description("lblMaximumcurrent")]
            [Unit("unit_milliampere", "false")]
         public Single Maxcurrentvalue
        {
            set { this._MaxCurrentValue = value; }
            get { return this._MaxCurrentValue; }
        }
        
            [Description("lblMinimumresistor")]
            [Unit("unit_ohm", "false")]
         public Single Minresistorvalue
        {
            set { this._MinResistorValue = value; }
            get { return this._MinResistorValue; }
        }
        
            [Description("lblResistor")]
            [Unit("unit_ohm", "false")]
         public Single Resistorvalue
        {
            set { this._ResistorValue = value; }
            get { return this._ResistorValue; }
        }
        
            [Description("lblMaximumresistor")]
            [Unit("unit_ohm", "false")]
         public Single Maxresistorvalue
        {
            set { this._MaxResistorValue = value; }
            get { return this._MaxResistorValue; }
        }
        
            /// <summary>
            /// Single keeps about seven significant decimal digits. A temperature such as 21.5 is
            /// held exactly, but 1234567.8 stored in any of these fields reads back as 1234568.
            /// </summary>
            [Description("lblMinimumtemperature")]
            [Unit("unit_degree_celsius", "false")]
         public Single Mintemperaturevalue
        {
            set { this._MinTemperatureValue = value; }
            get { return this._MinTemperatureValue; }
        }
        
            [Description("lblTemperature")]
            [Unit("unit_degree_celsius", "false")]
         public Single Temperaturevalue
        {
            set { this._TemperatureValue = value; }
            get { return this._TemperatureValue; }
        }
        
            [Description("lblMaximumtemperature")]
            [Unit("unit_degree_celsius", "false")]
         public Single Maxtemperaturevalue
        {
            set { this._MaxTemperatureValue = value; }
            get { return this._MaxTemperatureValue; }
        }
        
            /// <summary>
            /// The process group has Description keys but no Unit attribute, unlike the four groups
            /// before it.
            /// </summary>
            [Description("lblMinimummappedprocessvalue")]
         public Single Minprocessvalue
        {
            set { this._MinProcessValue = value; }
            get { return this._MinProcessValue; }
        }
        
            [Description("lblMappedprocessvalue")]
         public Single Processvalue
        {
            set { this._ProcessValue = value; }
            get { return this._ProcessValue; }
        }
        
            /// <summary>
            /// This is the last field in the block. Like every setter here, it stores its value
            /// without relating it to Minprocessvalue or Processvalue.
            /// </summary>
            [Description("lblMaximummappedprocessvalue")]
         public Single Maxprocessvalue
        {
            set { this._MaxProcessValue = value; }
            get { return this._MaxProcessValue; }
        }
    }
}
