/*
 * Holds the same nine status values as StatusDataStatic, in the same order, followed by an Int16
 * validity flag and an Int16 reserved field. All are public IncludeInStream fields with matching
 * properties. Construction leaves every field at zero and then invokes a public parameterless
 * InitCustomCode on the runtime type if there is one. Unlike the speed pair, neither of these two
 * classes defines a conversion between them, so moving data into a StatusDataStatic means copying
 * it field by field.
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
    /// BlockType 1309 separates this layout from the nine-field StatusDataStatic block, which
    /// carries 76.
    /// </summary>
    [I18N("PelraVia")]
    [BlockType(1309)]
    public class StatusDataStaticExt : AbstractBlock, ByteSerializable
    {    
        [IncludeInStream]
        public UInt32 _RestartTime;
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
        /// <summary>
        /// The validity flag is stored as a two-byte Int16, not as a bool. This keeps the field
        /// width fixed, and the property converts the value to and from Boolean.
        /// </summary>
        [IncludeInStream]
        public Int16 _IsMeasureResultValid;
        /// <summary>
        /// No code here sets _Reserved, so it stays zero unless InitCustomCode or a caller writes
        /// it.
        /// </summary>
        [IncludeInStream]
        public Int16 _Reserved;
        
        public StatusDataStaticExt()
        {
            initVars();
            // If the runtime type has a public parameterless InitCustomCode, it runs here after
            // the zero defaults are in place.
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
        
         /// <summary>
         /// Reading converts the stored Int16 through StandartConversion, and that conversion
         /// decides how values other than the ones written for true and false are read. Writing
         /// narrows the Boolean back to Int16 through the same helper.
         /// </summary>
         public Boolean Ismeasureresultvalid
        {
            set { this._IsMeasureResultValid = StandartConversion.Convert<Int16>(value); }
            get { return StandartConversion.Convert<Boolean>(this._IsMeasureResultValid); }
        }
        
         public Int16 Reserved
        {
            set { this._Reserved = value; }
            get { return this._Reserved; }
        }
    }
}
