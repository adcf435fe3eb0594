/*
 * Holds one speed-status block as public fields marked IncludeInStream, each wrapped by a property
 * of the same type, except Overflow, whose UInt16 field is exposed as Boolean. Construction sets
 * defaults in initVars and then uses reflection on the runtime type to invoke a public
 * parameterless InitCustomCode if one exists. The properties read and write the fields directly,
 * so code using the field and code using the property always see the same value. No setter
 * validates anything or keeps Minspeed, Speed and Maxspeed in order.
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

    /// <summary>
    /// I18N names the resource set that the Description keys below are looked up in. BlockType
    /// attaches 44 to this class, while StatusDataSpeedExt carries 1310, so the two are distinct
    /// block kinds.
    /// </summary>
    [I18N("PelraVia")]
    [BlockType(44)]
    public class StatusDataSpeed : AbstractBlock, ByteSerializable
    {    
        /// <summary>
        /// The IncludeInStream attribute sits on the fields, not on the properties, so the field
        /// types and the order of declaration are what this class offers to attribute-driven
        /// streaming. StatusDataSpeedExt repeats these fifteen fields with the same types and in
        /// the same order.
        /// </summary>
        [IncludeInStream]
        public Int32 _Speed;
        [IncludeInStream]
        public Int32 _MinSpeed;
        [IncludeInStream]
        public Int32 _MaxSpeed;
        [IncludeInStream]
        public Int32 _DiffSpeed;
        [IncludeInStream]
        public Int32 _Acceleration;
        [IncludeInStream]
        public Int16 _SensMin;
        [IncludeInStream]
        public Int16 _SensMax;
        [IncludeInStream]
        public Int16 _TriggerLevelMin;
        [IncludeInStream]
        public Int16 _TriggerLevelMax;
        [IncludeInStream]
        public UInt16 _CurrentTeeth;
        [IncludeInStream]
        public UInt16 _Overflow;
        [IncludeInStream]
        public Byte _Standstill;
        [IncludeInStream]
        public Byte _SensorError;
        [IncludeInStream]
        public Byte _GapWarning;
        [IncludeInStream]
        public Byte _RotDirection;
        
        public StatusDataSpeed()
        {
            initVars();
            // initVars runs first, so InitCustomCode sees the defaults and may override them.
            // GetType() returns the runtime type, so a public parameterless InitCustomCode
            // declared on a derived class is found here and runs before that derived class's
            // constructor body. new Type[0] limits the lookup to the parameterless overload. When
            // no such method exists, mi is null and construction ends.
            MethodInfo mi = GetType().GetMethod("InitCustomCode",new Type[0]);
            if(mi != null)
            {
                mi.Invoke(this,null);
            }
        }
        
        /// <summary>
        /// Left empty, so every field starts at its CLR default of zero.
        /// </summary>
        private void initVars()
        { 
        }
        
        protected void CheckMarks()
        {
        }
        
        
            [Description("lblSpeedmrpm")]
         public Int32 Speed
        {
            set { this._Speed = value; }
            get { return this._Speed; }
        }
        
            [Description("lblMinimumspeedmrpm")]
         public Int32 Minspeed
        {
            set { this._MinSpeed = value; }
            get { return this._MinSpeed; }
        }
        
            [Description("lblMaximumspeedmrpm")]
         public Int32 Maxspeed
        {
            set { this._MaxSpeed = value; }
            get { return this._MaxSpeed; }
        }
        
            [Description("lblDifferencespeedmrpm")]
         public Int32 Diffspeed
        {
            set { this._DiffSpeed = value; }
            get { return this._DiffSpeed; }
        }
        
            [Description("lblAccelerationmrpm_Pro_S")]
         public Int32 Acceleration
        {
            set { this._Acceleration = value; }
            get { return this._Acceleration; }
        }
        
            /// <summary>
            /// The Description strings are resource keys resolved in the PelraVia resource
            /// set named by I18N, not display text.
            /// </summary>
            [Description("lblSensorminimumvoltage_Pro__Pro_Kanneventuellentfallenwenndieallgemeinemin_Pro_Maxfunktionbenutztwird")]
         public Int16 Sensmin
        {
            set { this._SensMin = value; }
            get { return this._SensMin; }
        }
        
            [Description("lblSensormaximumvoltage_Pro__Pro_Kanneventuellentfallenwenndieallgemeinemin_Pro_Maxfunktionbenutztwird")]
         public Int16 Sensmax
        {
            set { this._SensMax = value; }
            get { return this._SensMax; }
        }
        
            [Description("lblCurrenttriggerlevelminimumvoltage_Pro__Pro_Nurfuerservice")]
         public Int16 Triggerlevelmin
        {
            set { this._TriggerLevelMin = value; }
            get { return this._TriggerLevelMin; }
        }
        
            [Description("lblCurrenttriggerlevelmaximumvoltage_Pro__Pro_Nurfuerservice")]
         public Int16 Triggerlevelmax
        {
            set { this._TriggerLevelMax = value; }
            get { return this._TriggerLevelMax; }
        }
        
            [Description("lblCurrentnumberofteeth_Pro__Pro_Nurfuerservice")]
         public UInt16 Currentteeth
        {
            set { this._CurrentTeeth = value; }
            get { return this._CurrentTeeth; }
        }
        
            /// <summary>
            /// The stored field stays UInt16 and keeps its width. The property converts it to and
            /// from Boolean through StandartConversion, which decides how a stored value other than
            /// the ones it writes for true and false is read.
            /// </summary>
            [Description("lblSpeedoverflowspeed999999999")]
         public Boolean Overflow
        {
            set { this._Overflow = StandartConversion.Convert<UInt16>(value); }
            get { return StandartConversion.Convert<Boolean>(this._Overflow); }
        }
        
            /// <summary>
            /// Standstill, Sensorerror, Gapwarning and Rotdirection stay raw Byte values. Unlike
            /// Overflow they get no Boolean mapping, so callers see whatever byte is stored,
            /// including values above 1.
            /// </summary>
            [Description("lblStandstillflag")]
         public Byte Standstill
        {
            set { this._Standstill = value; }
            get { return this._Standstill; }
        }
        
            [Description("lblSensorerror")]
         public Byte Sensorerror
        {
            set { this._SensorError = value; }
            get { return this._SensorError; }
        }
        
            [Description("lblGapwarning_Pro__Pro_Kanneventuellentfallenwenndieallgemeinegapfunktionbenutztwird")]
         public Byte Gapwarning
        {
            set { this._GapWarning = value; }
            get { return this._GapWarning; }
        }
        
            [Description("lblRotationdirection")]
         public Byte Rotdirection
        {
            set { this._RotDirection = value; }
            get { return this._RotDirection; }
        }
    }
}
