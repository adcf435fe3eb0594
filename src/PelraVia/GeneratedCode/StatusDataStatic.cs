/*
 * Holds one status block of nine values: a UInt32 restart time, an Int32 current time and seven
 * Single readings. Each value is a public field marked IncludeInStream and mirrored by a property
 * of the same type that adds no conversion, validation or change notification. Construction runs
 * the empty initVars, so every field starts at zero. It then invokes a public parameterless
 * InitCustomCode on the runtime type if one exists.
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
    /// BlockType 76 here and 1309 on StatusDataStaticExt keep the two layouts apart. The Ext class
    /// repeats these nine fields in this order and appends two Int16 fields.
    /// </summary>
    [I18N("PelraVia")]
    [BlockType(76)]
    public class StatusDataStatic : AbstractBlock, ByteSerializable
    {    
        [IncludeInStream]
        public UInt32 _RestartTime;
        /// <summary>
        /// _CurrTime is a signed Int32, while _RestartTime is a UInt32. Values above Int32.MaxValue
        /// therefore fit only in _RestartTime.
        /// </summary>
        [IncludeInStream]
        public Int32 _CurrTime;
        [IncludeInStream]
        public Single _Displacement;
        [IncludeInStream]
        public Single _Peak2Peak;
        [IncludeInStream]
        public Single _Zero2Peak;
        [IncludeInStream]
        public Single _TachoFrequency;
        [IncludeInStream]
        public Single _VoltageDC;
        [IncludeInStream]
        public Single _DispMin;
        [IncludeInStream]
        public Single _DispMax;
        
        public StatusDataStatic()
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
        }
        
        protected void CheckMarks()
        {
        }
        
        
            /// <summary>
            /// Restarttime is the only property in this class with a Description key. Anything that
            /// reads that attribute finds none on the other eight properties.
            /// </summary>
            [Description("lblGuidelaytime")]
         public UInt32 Restarttime
        {
            set { this._RestartTime = value; }
            get { return this._RestartTime; }
        }
        
         public Int32 Currtime
        {
            set { this._CurrTime = value; }
            get { return this._CurrTime; }
        }
        
         public Single Displacement
        {
            set { this._Displacement = value; }
            get { return this._Displacement; }
        }
        
         public Single Peak2peak
        {
            set { this._Peak2Peak = value; }
            get { return this._Peak2Peak; }
        }
        
         public Single Zero2peak
        {
            set { this._Zero2Peak = value; }
            get { return this._Zero2Peak; }
        }
        
         public Single Tachofrequency
        {
            set { this._TachoFrequency = value; }
            get { return this._TachoFrequency; }
        }
        
         public Single Voltagedc
        {
            set { this._VoltageDC = value; }
            get { return this._VoltageDC; }
        }
        
         /// <summary>
         /// Nothing keeps Dispmin at or below Displacement or Dispmax. Each setter stores its value
         /// without looking at the others.
         /// </summary>
         public Single Dispmin
        {
            set { this._DispMin = value; }
            get { return this._DispMin; }
        }
        
         public Single Dispmax
        {
            set { this._DispMax = value; }
            get { return this._DispMax; }
        }
    }
}
