/*
 * Repeats the fifteen speed-status fields of StatusDataSpeed in the same order and appends two
 * Int32 delta-RPM trigger thresholds, under its own block type. The fields, properties, reflective
 * InitCustomCode hook and UInt16-to-Boolean Overflow property behave as they do in
 * StatusDataSpeed. An implicit conversion builds a new StatusDataSpeed by copying the fifteen
 * shared fields, so code written for the shorter block accepts this one without a cast. The two
 * trigger thresholds are lost in that conversion.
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
    /// BlockType 1310 differs from the 44 on StatusDataSpeed, so this is a separate block kind even
    /// though its first fifteen fields match that class field for field.
    /// </summary>
    [I18N("PelraVia")]
    [BlockType(1310)]
    public class StatusDataSpeedExt : AbstractBlock, ByteSerializable
    {    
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
        /// <summary>
        /// These two fields come after every field that StatusDataSpeed declares, so the shared
        /// fields keep the same order and relative position in both classes. Inserting a new field
        /// above this point would break that match.
        /// </summary>
        [IncludeInStream]
        public Int32 _DeltaRPMTriggerMin;
        [IncludeInStream]
        public Int32 _DeltaRPMTriggerMax;
        
        public StatusDataSpeedExt()
        {
            initVars();
            // Same reflective hook as in StatusDataSpeed: if the runtime type has a public
            // parameterless InitCustomCode, it runs after initVars and before any derived
            // constructor body.
            MethodInfo mi = GetType().GetMethod("InitCustomCode",new Type[0]);
            if(mi != null)
            {
                mi.Invoke(this,null);
            }
        }
        
        /// <summary>
        /// Empty, so all seventeen fields start at zero, including both trigger thresholds.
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
            /// The stored field is still the two-byte UInt16 used by StatusDataSpeed. Only the
            /// property converts it to and from Boolean through StandartConversion.
            /// </summary>
            [Description("lblSpeedoverflowspeed999999999")]
         public Boolean Overflow
        {
            set { this._Overflow = StandartConversion.Convert<UInt16>(value); }
            get { return StandartConversion.Convert<Boolean>(this._Overflow); }
        }
        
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
        
            /// <summary>
            /// Nothing here keeps Deltarpmtriggermin below Deltarpmtriggermax or relates either
            /// value to Speed. Both setters store whatever value they are given.
            /// </summary>
            [Description("lblCurrentlowertriggerthresholdvaluefornextdeltarpmeventmrpm")]
         public Int32 Deltarpmtriggermin
        {
            set { this._DeltaRPMTriggerMin = value; }
            get { return this._DeltaRPMTriggerMin; }
        }
        
            [Description("lblCurrentuppertriggerthresholdvaluefornextdeltarpmeventmrpm")]
         public Int32 Deltarpmtriggermax
        {
            set { this._DeltaRPMTriggerMax = value; }
            get { return this._DeltaRPMTriggerMax; }
        }
        
        
        /// <summary>
        /// Implicit cast operator
        /// </summary>
        /// <param name="orig">Block to cast from</param>
        /// <returns>Casted proxy</returns>
        public static implicit operator StatusDataSpeed(StatusDataSpeedExt orig)
        {
            // The result is a new StatusDataSpeed, not a view onto orig. Its constructor,
            // including its own InitCustomCode lookup, runs first, and the copies below then
            // overwrite those values, so later changes to either object do not reach the other. A
            // null orig throws NullReferenceException at the first field read. Because the
            // conversion is implicit, assigning a StatusDataSpeedExt to a StatusDataSpeed variable
            // silently drops _DeltaRPMTriggerMin and _DeltaRPMTriggerMax.
            StatusDataSpeed retVal = new StatusDataSpeed();
            retVal._Speed = orig._Speed;
            retVal._MinSpeed = orig._MinSpeed;
            retVal._MaxSpeed = orig._MaxSpeed;
            retVal._DiffSpeed = orig._DiffSpeed;
            retVal._Acceleration = orig._Acceleration;
            retVal._SensMin = orig._SensMin;
            retVal._SensMax = orig._SensMax;
            retVal._TriggerLevelMin = orig._TriggerLevelMin;
            retVal._TriggerLevelMax = orig._TriggerLevelMax;
            retVal._CurrentTeeth = orig._CurrentTeeth;
            // _Overflow is copied as the raw UInt16 rather than through the Boolean property, so
            // StandartConversion cannot change its value on the way.
            retVal._Overflow = orig._Overflow;
            retVal._Standstill = orig._Standstill;
            retVal._SensorError = orig._SensorError;
            retVal._GapWarning = orig._GapWarning;
            retVal._RotDirection = orig._RotDirection;
            // A field added to both classes needs its own copy line above. Any StatusDataSpeed
            // field not copied keeps the value its constructor gave it.
            return retVal;
        }
    }
}
