/*
 * Holds a static-measurement block made of three nested configuration objects plus an output scale
 * and offset, all marked for byte serialization. The constructor sets defaults (fresh nested
 * objects, scale 1, offset 0). It then invokes a public parameterless InitCustomCode method if
 * reflection finds one on the runtime type. Properties are plain pass-throughs with no conversion.
 * Only Outputscale has a range check, and no property has an Active condition.
 */
using System;
using DravaRia.AtgCommunication;
using ByteSerializer;
using System.ComponentModel;
using CommonDAVFramework.Attributes;
using log4net;
using System.Reflection;

namespace PelraVia.GeneratedCode
{
    [I18N("PelraVia")]
    [BlockType(64)]
    public class MeasureStatic : AbstractBlock, ByteSerializable
    {
        #region Serializable Properties
        /// <summary>
        /// The three nested values are only created and exposed here; this class sets none of their
        /// members.
        /// </summary>
        [IncludeInStream()]
        public AcquisitionStatic _AcqStatic;
        [IncludeInStream()]
        public MeasurementStatic _MeasStatic;
        [IncludeInStream()]
        public LinTable _LinTable;
        [IncludeInStream()]
        public float _OutputScale;
        [IncludeInStream()]
        public float _OutputOffset;

        #endregion

        #region Constructor

        public MeasureStatic()
        {
        
            // Defaults come first, so InitCustomCode, if present, runs against initialized nested
            // objects and can adjust or replace them.
            initVars();
            
            // Uses the same lookup as MeasureSpeedExt: a public method with no parameters,
            // searched on the runtime type. If none is found, nothing further happens.
            MethodInfo mi = this.GetType().GetMethod("InitCustomCode", new Type[] { });
            if (mi != null)
            {
                mi.Invoke(this, null);
            }


        }

        #endregion
        
        #region Init Variables
        /// <summary>
        /// Sets variables to default value
        /// </summary>
        private void initVars()
        {            
            _AcqStatic = new AcquisitionStatic();
            _MeasStatic = new MeasurementStatic();
            _LinTable = new LinTable();
            // The default scale of 1 lies inside the 0.1 to 10 range that Outputscale declares.
            _OutputScale = 1;
            _OutputOffset = 0;

        }

        #endregion

        #region MagicMark/Peek

        /// <summary>
        /// The body is empty, which matches the fact that no property in this class carries an
        /// Active attribute.
        /// </summary>
        protected void CheckMarks()
        {
            
        }

        #endregion

        #region Enums
        /// <summary>
        /// Possible values for OutputTag
        /// </summary>
        public enum ValueIds : short
        {
            /// <summary>
            /// Measured Speed
            /// </summary>
             [Description("MEAS_VALUE_ID_SPEED")]
        	MEAS_VALUE_ID_SPEED = 1,
            /// <summary>
            /// SpeedStepsPer0PulsesOfSensor
            /// </summary>
             [Description("MEAS_VALUE_ID_0P")]
        	MEAS_VALUE_ID_0P = 4,
            /// <summary>
            /// SpeedStepsPerPpulsesOfSensor (every nth tooth, needs N length in mess 2)
            /// </summary>
             [Description("MEAS_VALUE_ID_PP")]
        	MEAS_VALUE_ID_PP = 2,
            /// <summary>
            /// Measured Displacement
            /// </summary>
             [Description("MEAS_VALUE_DISPLACEMENT")]
            MEAS_VALUE_DISPLACEMENT = 12,
            /// <summary>
            /// Measured minimal Displacement
            /// </summary>
             [Description("MEAS_VALUE_MIN_DISPLACEMENT")]
            MEAS_VALUE_MIN_DISPLACEMENT = 13,
            /// <summary>
            /// Measured maximal Displacement
            /// </summary>
             [Description("MEAS_VALUE_MAX_DISPLACEMENT")]
            MEAS_VALUE_MAX_DISPLACEMENT = 14,
            /// <summary>
            /// Measured orderorientated Speed of Speedsensor0
            /// </summary>
             [Description("MEAS_VALUE_ID_ORDER_OK_SPEED_0")]
        	MEAS_VALUE_ID_ORDER_OK_SPEED_0 = 128,
            /// <summary>
            /// Measured orderorientated Speed of Speedsensor1
            /// </summary>
             [Description("MEAS_VALUE_ID_ORDER_OK_SPEED_1")]
        	MEAS_VALUE_ID_ORDER_OK_SPEED_1 = 129,
            /// <summary>
            /// Measured orderorientated Speed of Speedsensor2
            /// </summary>
             [Description("MEAS_VALUE_ID_ORDER_OK_SPEED_2")]
        	MEAS_VALUE_ID_ORDER_OK_SPEED_2 = 130,
            /// <summary>
            /// Measured orderorientated Speed of Speedsensor3
            /// </summary>
             [Description("MEAS_VALUE_ID_ORDER_OK_SPEED_3")]
        	MEAS_VALUE_ID_ORDER_OK_SPEED_3 = 131,
            /// <summary>
            /// Measured orderorientated Speed of Speedsensor4
            /// </summary>
             [Description("MEAS_VALUE_ID_ORDER_OK_SPEED_4")]
        	MEAS_VALUE_ID_ORDER_OK_SPEED_4 = 132,
            /// <summary>
            /// Measured orderorientated Speed of Speedsensor5
            /// </summary>
             [Description("MEAS_VALUE_ID_ORDER_OK_SPEED_5")]
        	MEAS_VALUE_ID_ORDER_OK_SPEED_5 = 133,
            /// <summary>
            /// Measured orderorientated Speed of Speedsensor6
            /// </summary>
             [Description("MEAS_VALUE_ID_ORDER_OK_SPEED_6")]
        	MEAS_VALUE_ID_ORDER_OK_SPEED_6 = 134,        
        };
        #endregion

        #region Properties


        public AcquisitionStatic Acqstatic
        {
            get { return _AcqStatic; }
            set { _AcqStatic = value; }
        }

        public MeasurementStatic Measstatic
        {
            get { return _MeasStatic; }
            set { _MeasStatic = value; }
        }


        public LinTable Lintable
        {
            get { return _LinTable; }
            set { _LinTable = value; }
        }

		/// <summary>
		/// The range excludes zero and negative scales. The setter itself stores any value, so
		/// range enforcement rests with whatever reads the RangeValidator.
		/// </summary>
		[RangeValidator(Min = "0.1", Max = "10")]
        public float Outputscale
        {
            get { return _OutputScale; }
            set { _OutputScale = value; }
        }

        /// <summary>
        /// Outputoffset is stored and serialized like the other fields even though its label marks
        /// it as not in use. It has no range check.
        /// </summary>
        [Description("lblNotinuse")]
        public float Outputoffset
        {
            get { return _OutputOffset; }
            set { _OutputOffset = value; }
        }

        #endregion
    }
}
