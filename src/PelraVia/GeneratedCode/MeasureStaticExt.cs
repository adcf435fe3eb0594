/*
 * Holds the settings of block type 1300 as three nested settings objects plus output scale and
 * offset, three angles, an evaluation id and a reserved short, each field marked IncludeInStream
 * for the byte serializer. The constructor first gives every field except _Reserved a default
 * through initVars. It then uses reflection to run a public parameterless InitCustomCode if the
 * runtime type has one, so that method sees the defaults and can overwrite them. Properties only
 * read and write their backing fields; limits and units are stated as attributes and are not
 * checked in the setters.
 */
using System;
using ByteSerializer;
using System.ComponentModel;
using DravaRia.AtgCommunication;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;

namespace PelraVia.GeneratedCode
{
    /// <summary>
    /// This class represents a block with block type id 1300.
    /// </summary>
    [I18N("PelraVia")]
    [BlockType(1300)]
    public class MeasureStaticExt : AbstractBlock, ByteSerializable
    {
        /// <summary>
        /// initVars gives this a new instance, so it is not null after construction, but the public
        /// setter stores whatever it is given, null included.
        /// </summary>
        [IncludeInStream]
        public AcquisitionStatic _AcqStatic;

        [IncludeInStream]
        public MeasurementStatic _MeasStatic;

        [IncludeInStream]
        public LinTable _LinTable;

        /// <summary>
        /// The measurement value ids of this block
        /// </summary>
        public enum ValueIds : short
        {
            /// <summary>
            /// Ids are matched by numeric value, not by position: MEAS_VALUE_ID_0P is 4 although it
            /// is listed before MEAS_VALUE_ID_PP at 2. The short base type limits new ids to
            /// -32768..32767.
            /// </summary>
            [Description("MEAS_VALUE_ID_SPEED")]
            MEAS_VALUE_ID_SPEED = 1,
            [Description("MEAS_VALUE_ID_0P")]
            MEAS_VALUE_ID_0P = 4,
            [Description("MEAS_VALUE_ID_PP")]
            MEAS_VALUE_ID_PP = 2,
            [Description("MEAS_VALUE_DISPLACEMENT")]
            MEAS_VALUE_DISPLACEMENT = 12,
            [Description("MEAS_VALUE_MIN_DISPLACEMENT")]
            MEAS_VALUE_MIN_DISPLACEMENT = 13,
            [Description("MEAS_VALUE_MAX_DISPLACEMENT")]
            MEAS_VALUE_MAX_DISPLACEMENT = 14,
            [Description("MEAS_VALUE_AVERAGE_DISPLACEMENT")]
            MEAS_VALUE_AVERAGE_DISPLACEMENT = 15,
            /// <summary>
            /// The seven ORDER_OK_SPEED ids rise by one from 128, so suffix n maps to 128 + n; for
            /// example, suffix 6 gives 134.
            /// </summary>
            [Description("MEAS_VALUE_ID_ORDER_OK_SPEED_0")]
            MEAS_VALUE_ID_ORDER_OK_SPEED_0 = 128,
            [Description("MEAS_VALUE_ID_ORDER_OK_SPEED_1")]
            MEAS_VALUE_ID_ORDER_OK_SPEED_1 = 129,
            [Description("MEAS_VALUE_ID_ORDER_OK_SPEED_2")]
            MEAS_VALUE_ID_ORDER_OK_SPEED_2 = 130,
            [Description("MEAS_VALUE_ID_ORDER_OK_SPEED_3")]
            MEAS_VALUE_ID_ORDER_OK_SPEED_3 = 131,
            [Description("MEAS_VALUE_ID_ORDER_OK_SPEED_4")]
            MEAS_VALUE_ID_ORDER_OK_SPEED_4 = 132,
            [Description("MEAS_VALUE_ID_ORDER_OK_SPEED_5")]
            MEAS_VALUE_ID_ORDER_OK_SPEED_5 = 133,
            [Description("MEAS_VALUE_ID_ORDER_OK_SPEED_6")]
            MEAS_VALUE_ID_ORDER_OK_SPEED_6 = 134
        }

        public MeasureStaticExt() 
        {
            initVars();
            // An empty Type array matches only a public method with no parameters, and the search
            // runs on the runtime type from GetType, so a derived class can supply the method.
            var m = this.GetType().GetMethod("InitCustomCode", new Type[] { });
            if (m != null)
                m.Invoke(this, null);
        }

        /// <summary>
        /// Init class variables
        /// </summary>
        private void initVars()
        {
            _AcqStatic = new AcquisitionStatic();
            _MeasStatic = new MeasurementStatic();
            _LinTable = new LinTable();
            // Scale 1 lies inside the 0.1 to 10 range declared on Outputscale, and each angle
            // starts at 0, the lower bound of its declared range.
            _OutputScale = 1f;
            _OutputOffset = 0f;
            _PistonAngle = 0f;
            _TriggerAngle = 0f;
            _ToleranceAngle = 0f;
            // _Reserved is not set here and keeps the short default 0.
            _EvaluationID = EvaluationIDs.EVID_SPEED;
        }

        /// <summary>
        /// Empty because no property here carries an Active condition, unlike the temperature
        /// blocks, which pass their condition methods to MagicMark.
        /// </summary>
        protected void CheckMarks()
        {
        }

        /// <summary>
        /// Acqstatic
        /// </summary>
        public AcquisitionStatic Acqstatic
        {
            get { return _AcqStatic; }
            set { _AcqStatic = value; }
        }



        /// <summary>
        /// Measstatic
        /// </summary>
        public MeasurementStatic Measstatic
        {
            get { return _MeasStatic; }
            set { _MeasStatic = value; }
        }

        /// <summary>
        /// Lintable
        /// </summary>
        public LinTable Lintable
        {
            get { return _LinTable; }
            set { _LinTable = value; }
        }


        /// <summary>
        /// The RangeValidator on Outputscale declares 0.1 to 10, but neither this field nor the
        /// setter enforces it, so direct writes can leave it outside that range.
        /// </summary>
        [IncludeInStream]
        public float _OutputScale;
        /// <summary>
        /// Outputscale
        /// </summary>
        [RangeValidator(Min = "0.1", Max = "10")]
        public float Outputscale
        {
            get { return _OutputScale; }
            set { _OutputScale = value; }
        }


        [IncludeInStream]
        public float _OutputOffset;
        /// <summary>
        /// Outputoffset
        /// </summary>
        [Description("lblNotinuse")]
        public float Outputoffset
        {
            get { return _OutputOffset; }
            set { _OutputOffset = value; }
        }

        /// <summary>
        /// Declared 0 to 359 in unit_grad on the property, so a full turn of 360 falls outside the
        /// declared range.
        /// </summary>
        [IncludeInStream]
        public float _PistonAngle;
        /// <summary>
        /// Pistonangle
        /// </summary>
        [Unit("unit_grad", "false")]
        [RangeValidator(Min = "0", Max = "359")]
        public float Pistonangle
        {
            get { return _PistonAngle; }
            set { _PistonAngle = value; }
        }

        [IncludeInStream]
        public float _TriggerAngle;
        /// <summary>
        /// Triggerangle
        /// </summary>
        [Unit("unit_grad", "false")]
        [RangeValidator(Min = "0", Max = "359")]
        public float Triggerangle
        {
            get { return _TriggerAngle; }
            set { _TriggerAngle = value; }
        }

        [IncludeInStream]
        public float _ToleranceAngle;
        /// <summary>
        /// Toleranceangle
        /// </summary>
        [Unit("unit_grad", "false")]
        [RangeValidator(Min = "0", Max = "10")]
        public float Toleranceangle
        {
            get { return _ToleranceAngle; }
            set { _ToleranceAngle = value; }
        }

        [IncludeInStream]
        public EvaluationIDs _EvaluationID;
        /// <summary>
        /// Evaluationid
        /// </summary>
        public EvaluationIDs Evaluationid
        {
            get { return _EvaluationID; }
            set { _EvaluationID = value; }
        }


        /// <summary>
        /// This field is streamed like the others but gets no value in initVars, so it stays 0
        /// unless InitCustomCode or a caller sets it.
        /// </summary>
        [IncludeInStream]
        public short _Reserved;
        /// <summary>
        /// Reserved
        /// </summary>
        public short Reserved
        {
            get { return _Reserved; }
            set { _Reserved = value; }
        }

    }

}
