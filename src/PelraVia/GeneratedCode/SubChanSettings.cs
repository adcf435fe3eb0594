/*
 * Holds per-sub-channel settings for input gain, supply current and the sensor-OK voltage range.
 * These are public IncludeInStream fields whose property setters raise Prism property-change
 * notifications. The class derives from BindableBase rather than AbstractBlock and carries no
 * BlockType.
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
    using Prism.Mvvm;

    [I18N("PelraVia")]
    public class SubChanSettings : BindableBase , ByteSerializable
    {    
        [IncludeInStream]
        public SensorPGA _InputGain;
        [IncludeInStream]
        public IdacCurrentSetting _Supply;
        [IncludeInStream]
        public VoltageRange _SensorOK;
        
        public SubChanSettings()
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
            // Defaults are GAIN_1, UA_0 and a new VoltageRange, so _SensorOK is non-null after
            // construction until a setter assigns null.
            _InputGain = SensorPGA.GAIN_1;
            _Supply = IdacCurrentSetting.UA_0;
            _SensorOK = new VoltageRange();
        }
        
        protected void CheckMarks()
        {
        }
        
        
            [Description("lblSeedatasheetads1248")]
         public SensorPGA Inputgain
        {
            // Each setter raises the notification even when the value is unchanged. The name
            // string must match the property name exactly for bindings to update. Writing the
            // field directly raises nothing.
            set { this._InputGain = value; RaisePropertyChanged("Inputgain"); }
            get { return this._InputGain; }
        }
        
            [Description("lblDependsonsensortype")]
            [Unit("µA", "false")]
         public IdacCurrentSetting Supply
        {
            set { this._Supply = value; RaisePropertyChanged("Supply"); }
            get { return this._Supply; }
        }
        
            [Unit("mV", "false")]
         public VoltageRange Sensorok
        {
            // Only replacing the VoltageRange raises Sensorok here. Changing members of the
            // existing instance raises nothing from this class.
            set { this._SensorOK = value; RaisePropertyChanged("Sensorok"); }
            get { return this._SensorOK; }
        }
    }
}
