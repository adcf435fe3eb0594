/*
 * Holds a manager status block: an InternalState array, two temperature thresholds in degrees
 * Celsius, and two durations in seconds. All are public IncludeInStream fields behind plain
 * properties. initVars sets non-zero defaults, and a public parameterless InitCustomCode found on
 * the runtime type runs afterwards, so it can change them.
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
    [BlockType(4)]
    public class StatusManager : AbstractBlock, ByteSerializable
    {    
        [IncludeInStream]
        public InternalState[] _InternalState;
        [IncludeInStream]
        public Single _TemperatureAlarm;
        [IncludeInStream]
        public Single _TemperatureShutdown;
        [IncludeInStream]
        public UInt32 _OutputValidTime_Sec;
        [IncludeInStream]
        public UInt32 _StatusOKDelay;
        
        public StatusManager()
        {
            initVars();
            MethodInfo mi = GetType().GetMethod("InitCustomCode",new Type[0]);
            if(mi != null)
            {
                mi.Invoke(this,null);
            }
        }
        
        private void initVars()
        { 
            // Defaults are 16 InternalState entries requested through ArrayHelper, an alarm
            // threshold of 65.0, a shutdown threshold of 70.0, and 15 seconds for both durations.
            // The alarm default sits 5 degrees below shutdown, but no setter keeps that order:
            // setting Temperaturealarm to 75 while shutdown is 70 is stored as is.
            _InternalState = ArrayHelper.InitArray<InternalState>(16);
            _TemperatureAlarm = 65.0f;
            _TemperatureShutdown = 70.0f;
            _OutputValidTime_Sec = 15;
            _StatusOKDelay = 15;
        }
        
        protected void CheckMarks()
        {
        }
        
        
         /// <summary>
         /// Assigning Internalstate replaces the whole array, so its length can differ from the 16
         /// requested in initVars.
         /// </summary>
         public InternalState[] Internalstate
        {
            set { this._InternalState = value; }
            get { return this._InternalState; }
        }
        
            [Description("lblModuletemperaturealertalarm")]
            [Unit("unit_degree_celsius", "false")]
         public Single Temperaturealarm
        {
            set { this._TemperatureAlarm = value; }
            get { return this._TemperatureAlarm; }
        }
        
            [Description("lblModuletemperatureshutdownalarm")]
            [Unit("unit_degree_celsius", "false")]
         public Single Temperatureshutdown
        {
            set { this._TemperatureShutdown = value; }
            get { return this._TemperatureShutdown; }
        }
        
            [Description("lblTimeafterbinaryoutputsandcurrentoutputsarevalidafterreset")]
            [Unit("unit_second", "false")]
         public UInt32 Outputvalidtime_Sec
        {
            // UInt32 seconds cannot be negative, and the setter accepts 0 like any other value.
            set { this._OutputValidTime_Sec = value; }
            get { return this._OutputValidTime_Sec; }
        }
        
            [Description("lblTimetoindicatethatcardwillturntonormaloperatingstateagaincok")]
            [Unit("unit_second", "false")]
         public UInt32 Statusokdelay
        {
            set { this._StatusOKDelay = value; }
            get { return this._StatusOKDelay; }
        }
    }
}
