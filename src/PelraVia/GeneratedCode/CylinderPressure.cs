/*
 * Holds the settings for data block 1407, cylinder pressure. For each of two chambers there is an
 * AcqPressure object and a float constant, followed by a Decimation rate, a SpeedSettingsExt
 * object and ten further floats. All sixteen are public fields marked with
 * IncludeInStreamAttribute. Construction runs initVars to create the non-float members and only
 * then looks for an InitCustomCode hook by reflection. Every property just reads or writes its own
 * field, with no checks and no notifications, and the nested ValueIds enum lists 21 short IDs,
 * each with a Description key.
 */
namespace PelraVia.GeneratedCode {
    using System;
    using System.CodeDom;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Reflection;
    using System.Resources;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using ByteSerializer;
    using DravaRia.AtgCommunication;
    using CommonDAVFramework.Attributes;
    using CommonDAVFramework;
    
    
    /// <summary>
    /// data structure for Cylinder_Pressure (blockID: 1407)  
    /// </summary>
    [I18NAttribute("PelraVia")]
    [BlockTypeAttribute(1407)]
    public class CylinderPressure : AbstractBlock, ByteSerializable {
        
        /// <summary>
        /// optional
        /// </summary>
        [IncludeInStreamAttribute()]
        public AcqPressure _AcqChamber1;
        
        /// <summary>
        /// optional
        /// </summary>
        [IncludeInStreamAttribute()]
        public float _ConstantValueChamber1;
        
        /// <summary>
        /// optional
        /// </summary>
        [IncludeInStreamAttribute()]
        public AcqPressure _AcqChamber2;
        
        /// <summary>
        /// optional
        /// </summary>
        [IncludeInStreamAttribute()]
        public float _ConstantValueChamber2;
        
        /// <summary>
        /// optional
        /// </summary>
        [IncludeInStreamAttribute()]
        public Decimation _DecimationRate;
        
        /// <summary>
        /// optional
        /// </summary>
        [IncludeInStreamAttribute()]
        public SpeedSettingsExt _SpeedSettings;
        
        /// <summary>
        /// optional
        /// </summary>
        [IncludeInStreamAttribute()]
        public float _PistonAngle;
        
        /// <summary>
        /// optional
        /// </summary>
        [IncludeInStreamAttribute()]
        public float _PistonArea;
        
        /// <summary>
        /// optional
        /// </summary>
        [IncludeInStreamAttribute()]
        public float _RodAreaCrankSide;
        
        /// <summary>
        /// optional
        /// </summary>
        [IncludeInStreamAttribute()]
        public float _RodAreaHeadSide;
        
        /// <summary>
        /// optional
        /// </summary>
        [IncludeInStreamAttribute()]
        public float _AmbientPressure;
        
        /// <summary>
        /// optional
        /// </summary>
        [IncludeInStreamAttribute()]
        public float _CrankLength;
        
        /// <summary>
        /// optional
        /// </summary>
        [IncludeInStreamAttribute()]
        public float _ConnectionRodLength;
        
        /// <summary>
        /// optional
        /// </summary>
        [IncludeInStreamAttribute()]
        public float _Weight;
        
        /// <summary>
        /// optional
        /// </summary>
        [IncludeInStreamAttribute()]
        public float _Offsetforce;
        
        /// <summary>
        /// optional
        /// </summary>
        [IncludeInStreamAttribute()]
        public float _UpperCutoffFreqForDegreesOfRodReversal;
        
        /// <summary>
        /// Short-backed IDs numbered 1 to 21 without gaps and with no member for 0, so casting 0 or
        /// any value above 21 gives an unnamed value. The chamber 1 group (2 to 8) and the chamber
        /// 2 group (9 to 15) list the same seven items in the same order, so an item's chamber 2 ID
        /// is its chamber 1 ID plus 7. For example, MAX_PRESSURE_CHAMBER1 = 2 pairs with
        /// MAX_PRESSURE_CHAMBER2 = 9, and COMPRESSION_RATIO 8 pairs with 15. Each Description text
        /// equals the member name, so looking an ID up by its description gives the same string as
        /// ToString.
        /// </summary>
        public enum ValueIds : short {
            
            /// <summary>
            /// GR_VAL_TACHO_FREQUENCY
            /// </summary>
            [Description("CYLINDER_PRESSURE_VALUE_ID_TACHO_FREQUENCY")]
            CYLINDER_PRESSURE_VALUE_ID_TACHO_FREQUENCY = 1,
            
            /// <summary>
            /// GR_VAL_MAX_PRESSURE_CHAMBER1
            /// </summary>
            [Description("CYLINDER_PRESSURE_VALUE_ID_MAX_PRESSURE_CHAMBER1")]
            CYLINDER_PRESSURE_VALUE_ID_MAX_PRESSURE_CHAMBER1 = 2,
            
            /// <summary>
            /// GR_VAL_MAX_PRESSURE_POS_CHAMBER1
            /// </summary>
            [Description("CYLINDER_PRESSURE_VALUE_ID_MAX_PRESSURE_POS_CHAMBER1")]
            CYLINDER_PRESSURE_VALUE_ID_MAX_PRESSURE_POS_CHAMBER1 = 3,
            
            /// <summary>
            /// GR_VAL_MIN_PRESSURE_CHAMBER1
            /// </summary>
            [Description("CYLINDER_PRESSURE_VALUE_ID_MIN_PRESSURE_CHAMBER1")]
            CYLINDER_PRESSURE_VALUE_ID_MIN_PRESSURE_CHAMBER1 = 4,
            
            /// <summary>
            /// GR_VAL_MIN_PRESSURE_POS_CHAMBER1
            /// </summary>
            [Description("CYLINDER_PRESSURE_VALUE_ID_MIN_PRESSURE_POS_CHAMBER1")]
            CYLINDER_PRESSURE_VALUE_ID_MIN_PRESSURE_POS_CHAMBER1 = 5,
            
            /// <summary>
            /// GR_VAL_DISCHARGE_PRESSURE_CHAMBER1
            /// </summary>
            [Description("CYLINDER_PRESSURE_VALUE_ID_DISCHARGE_PRESSURE_CHAMBER1")]
            CYLINDER_PRESSURE_VALUE_ID_DISCHARGE_PRESSURE_CHAMBER1 = 6,
            
            /// <summary>
            /// GR_VAL_SUCTION_PRESSURE_CHAMBER1
            /// </summary>
            [Description("CYLINDER_PRESSURE_VALUE_ID_SUCTION_PRESSURE_CHAMBER1")]
            CYLINDER_PRESSURE_VALUE_ID_SUCTION_PRESSURE_CHAMBER1 = 7,
            
            /// <summary>
            /// GR_VAL_COMPRESSION_RATIO_CHAMBER1
            /// </summary>
            [Description("CYLINDER_PRESSURE_VALUE_ID_COMPRESSION_RATIO_CHAMBER1")]
            CYLINDER_PRESSURE_VALUE_ID_COMPRESSION_RATIO_CHAMBER1 = 8,
            
            /// <summary>
            /// GR_VAL_MAX_PRESSURE_CHAMBER2
            /// </summary>
            [Description("CYLINDER_PRESSURE_VALUE_ID_MAX_PRESSURE_CHAMBER2")]
            CYLINDER_PRESSURE_VALUE_ID_MAX_PRESSURE_CHAMBER2 = 9,
            
            /// <summary>
            /// GR_VAL_MAX_PRESSURE_POS_CHAMBER2
            /// </summary>
            [Description("CYLINDER_PRESSURE_VALUE_ID_MAX_PRESSURE_POS_CHAMBER2")]
            CYLINDER_PRESSURE_VALUE_ID_MAX_PRESSURE_POS_CHAMBER2 = 10,
            
            /// <summary>
            /// GR_VAL_MIN_PRESSURE_CHAMBER2
            /// </summary>
            [Description("CYLINDER_PRESSURE_VALUE_ID_MIN_PRESSURE_CHAMBER2")]
            CYLINDER_PRESSURE_VALUE_ID_MIN_PRESSURE_CHAMBER2 = 11,
            
            /// <summary>
            /// GR_VAL_MIN_PRESSURE_POS_CHAMBER2
            /// </summary>
            [Description("CYLINDER_PRESSURE_VALUE_ID_MIN_PRESSURE_POS_CHAMBER2")]
            CYLINDER_PRESSURE_VALUE_ID_MIN_PRESSURE_POS_CHAMBER2 = 12,
            
            /// <summary>
            /// GR_VAL_DISCHARGE_PRESSURE_CHAMBER2
            /// </summary>
            [Description("CYLINDER_PRESSURE_VALUE_ID_DISCHARGE_PRESSURE_CHAMBER2")]
            CYLINDER_PRESSURE_VALUE_ID_DISCHARGE_PRESSURE_CHAMBER2 = 13,
            
            /// <summary>
            /// GR_VAL_SUCTION_PRESSURE_CHAMBER2
            /// </summary>
            [Description("CYLINDER_PRESSURE_VALUE_ID_SUCTION_PRESSURE_CHAMBER2")]
            CYLINDER_PRESSURE_VALUE_ID_SUCTION_PRESSURE_CHAMBER2 = 14,
            
            /// <summary>
            /// GR_VAL_COMPRESSION_RATIO_CHAMBER2
            /// </summary>
            [Description("CYLINDER_PRESSURE_VALUE_ID_COMPRESSION_RATIO_CHAMBER2")]
            CYLINDER_PRESSURE_VALUE_ID_COMPRESSION_RATIO_CHAMBER2 = 15,
            
            /// <summary>
            /// GR_VAL_MAX_ROD_LOAD
            /// </summary>
            [Description("CYLINDER_PRESSURE_VALUE_ID_MAX_ROD_LOAD")]
            CYLINDER_PRESSURE_VALUE_ID_MAX_ROD_LOAD = 16,
            
            /// <summary>
            /// GR_VAL_MAX_ROD_LOAD_POS
            /// </summary>
            [Description("CYLINDER_PRESSURE_VALUE_ID_MAX_ROD_LOAD_POS")]
            CYLINDER_PRESSURE_VALUE_ID_MAX_ROD_LOAD_POS = 17,
            
            /// <summary>
            /// GR_VAL_MIN_ROD_LOAD
            /// </summary>
            [Description("CYLINDER_PRESSURE_VALUE_ID_MIN_ROD_LOAD")]
            CYLINDER_PRESSURE_VALUE_ID_MIN_ROD_LOAD = 18,
            
            /// <summary>
            /// GR_VAL_MIN_ROD_LOAD_POS
            /// </summary>
            [Description("CYLINDER_PRESSURE_VALUE_ID_MIN_ROD_LOAD_POS")]
            CYLINDER_PRESSURE_VALUE_ID_MIN_ROD_LOAD_POS = 19,
            
            /// <summary>
            /// GR_VAL_DEGREES_OF_ROD_REVERSAL
            /// </summary>
            [Description("CYLINDER_PRESSURE_VALUE_ID_DEGREES_OF_ROD_REVERSAL")]
            CYLINDER_PRESSURE_VALUE_ID_DEGREES_OF_ROD_REVERSAL = 20,
            
            /// <summary>
            /// GR_VAL_STATUS
            /// </summary>
            [Description("CYLINDER_PRESSURE_VALUE_ID_STATUS")]
            CYLINDER_PRESSURE_VALUE_ID_STATUS = 21,
        }
        
        /// <summary>
        /// Calls initVars before the reflective InitCustomCode lookup, so that hook sees the
        /// created objects and anything it sets is kept rather than overwritten. Only a public
        /// method of that name taking no parameters is found. Without one, the constructor ends
        /// right after initVars.
        /// </summary>
        public CylinderPressure() {
            this.initVars();
            System.Reflection.MethodInfo InitCustomCode = this.GetType().GetMethod("InitCustomCode", new System.Type[0]);
            if ((InitCustomCode != null)) {
                // If the hook throws, the exception comes back from Invoke wrapped, and
                // construction does not complete.
                InitCustomCode.Invoke(this, null);
            }
        }
        
        /// <summary>
        /// Gives the four non-float members their starting values. The twelve float fields are left
        /// alone and stay 0.0f until set.
        /// </summary>
        private void initVars() {
            // Each chamber gets its own new AcqPressure, created by a separate call, so setting up
            // one chamber's object does not touch the other's.
            this._AcqChamber1 = new AcqPressure();
            this._AcqChamber2 = new AcqPressure();
            this._DecimationRate = ((Decimation)(0));
            this._SpeedSettings = new SpeedSettingsExt();
        }
        
        /// <summary>
        /// The body is empty, so this block defines no checks of its own and calling it has no
        /// effect.
        /// </summary>
        protected void CheckMarks() {
        }
        
        /// <summary>
        /// optional
        /// </summary>
        public AcqPressure Acqchamber1 {
            get {
                return this._AcqChamber1;
            }
            // Stores the given value as is, with no null or range check, replacing the object made
            // in initVars. The field is public, so writing _AcqChamber1 directly has the same
            // effect.
            set {
                this._AcqChamber1 = value;
            }
        }
        
        /// <summary>
        /// optional
        /// </summary>
        public float Constantvaluechamber1 {
            // Returns 0.0f until a value is set, since initVars leaves the float fields untouched.
            get {
                return this._ConstantValueChamber1;
            }
            // Any float is accepted here, including negative values, NaN or infinities, because
            // nothing checks the range.
            set {
                this._ConstantValueChamber1 = value;
            }
        }
        
        /// <summary>
        /// optional
        /// </summary>
        public AcqPressure Acqchamber2 {
            get {
                return this._AcqChamber2;
            }
            // Works the same way as for chamber 1: the value is stored without any check,
            // replacing the object from initVars.
            set {
                this._AcqChamber2 = value;
            }
        }
        
        /// <summary>
        /// optional
        /// </summary>
        public float Constantvaluechamber2 {
            get {
                return this._ConstantValueChamber2;
            }
            set {
                this._ConstantValueChamber2 = value;
            }
        }
        
        /// <summary>
        /// optional
        /// </summary>
        public Decimation Decimationrate {
            // Returns the value set by the cast of 0 in initVars until a setter or direct field
            // write changes it.
            get {
                return this._DecimationRate;
            }
            // Stores the value as given. Nothing here checks that it is one of the values
            // Decimation defines.
            set {
                this._DecimationRate = value;
            }
        }
        
        /// <summary>
        /// optional
        /// </summary>
        public SpeedSettingsExt Speedsettings {
            get {
                return this._SpeedSettings;
            }
            // Replaces the SpeedSettingsExt created in initVars, with no null or other check.
            set {
                this._SpeedSettings = value;
            }
        }
        
        /// <summary>
        /// optional
        /// </summary>
        public float Pistonangle {
            get {
                return this._PistonAngle;
            }
            // No unit conversion, wrapping or range check happens here; the angle is kept exactly
            // as given.
            set {
                this._PistonAngle = value;
            }
        }
        
        /// <summary>
        /// optional
        /// </summary>
        public float Pistonarea {
            get {
                return this._PistonArea;
            }
            // Kept as given. Nothing here ties the piston area to the two rod areas, so no
            // relation between them is enforced.
            set {
                this._PistonArea = value;
            }
        }
        
        /// <summary>
        /// optional
        /// </summary>
        public float Rodareacrankside {
            get {
                return this._RodAreaCrankSide;
            }
            // The crank-side and head-side rod areas are separate fields, and setting one leaves
            // the other unchanged.
            set {
                this._RodAreaCrankSide = value;
            }
        }
        
        /// <summary>
        /// optional
        /// </summary>
        public float Rodareaheadside {
            get {
                return this._RodAreaHeadSide;
            }
            set {
                this._RodAreaHeadSide = value;
            }
        }
        
        /// <summary>
        /// optional
        /// </summary>
        public float Ambientpressure {
            get {
                return this._AmbientPressure;
            }
            // Stored as given, with no range check, like every other float in this block.
            set {
                this._AmbientPressure = value;
            }
        }
        
        /// <summary>
        /// optional
        /// </summary>
        public float Cranklength {
            get {
                return this._CrankLength;
            }
            // Crank length and connection rod length are stored independently, and nothing here
            // checks one against the other.
            set {
                this._CrankLength = value;
            }
        }
        
        /// <summary>
        /// optional
        /// </summary>
        public float Connectionrodlength {
            get {
                return this._ConnectionRodLength;
            }
            set {
                this._ConnectionRodLength = value;
            }
        }
        
        /// <summary>
        /// optional
        /// </summary>
        public float Weight {
            get {
                return this._Weight;
            }
            // Any float is stored unchanged, including zero or a negative value.
            set {
                this._Weight = value;
            }
        }
        
        /// <summary>
        /// optional
        /// </summary>
        public float Offsetforce {
            get {
                return this._Offsetforce;
            }
            set {
                this._Offsetforce = value;
            }
        }
        
        /// <summary>
        /// optional
        /// </summary>
        public float Uppercutofffreqfordegreesofrodreversal {
            get {
                return this._UpperCutoffFreqForDegreesOfRodReversal;
            }
            // This is the last of the sixteen stream-marked fields. A zero left from construction
            // is returned until a value is set here or through the public field.
            set {
                this._UpperCutoffFreqForDegreesOfRodReversal = value;
            }
        }
    }
}
