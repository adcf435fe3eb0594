/*
 * Holds the settings of block type 3, a dynamic vibration block, as two nested objects for
 * acquisition and for measurement. Everything else it configures lives inside those two objects.
 * The constructor gives both a new instance through initVars and then runs a public parameterless
 * InitCustomCode found by reflection, if the runtime type has one. CheckMarks is empty because no
 * property here names an Active condition. ValueIds lists the numeric ids of the block's measured
 * values, many of them arranged in regular numeric patterns.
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
    /// This class represents a block with block type id 3.
    /// </summary>
    [I18N("PelraVia")]
    [BlockType(3)]
    public class MeasureVibDyn : AbstractBlock, ByteSerializable
    {

        /// <summary>
        /// This starts as a new instance, but the public setter assigns whatever reference it gets,
        /// without copying and without a null check.
        /// </summary>
        [IncludeInStream]
        public AcquisitionVibDyn _AcqVibDyn;

        [IncludeInStream]
        public MeasurementVibDyn _MeasVibDyn;

        /// <summary>
        /// The measurement value ids of this block
        /// </summary>
        public enum ValueIds : short
        {
            /// <summary>
            /// SPEED 1, PP 2, 0P 4 and the displacement ids 12 to 14 carry the same numbers as in
            /// the static block type 1300. MEAS_VALUE_AVERAGE_DISPLACEMENT at 15 is absent here.
            /// </summary>
            [Description("MEAS_VALUE_ID_SPEED")]
            MEAS_VALUE_ID_SPEED = 1,
            [Description("MEAS_VALUE_ID_0P")]
            MEAS_VALUE_ID_0P = 4,
            [Description("MEAS_VALUE_ID_PP")]
            MEAS_VALUE_ID_PP = 2,
            [Description("MEAS_VALUE_ID_RMS")]
            MEAS_VALUE_ID_RMS = 3,
            /// <summary>
            /// The sample and the two error ids take 5, 6 and 7, filling the gap between RMS at 3
            /// and PEAK at 8.
            /// </summary>
            [Description("MEAS_VALUE_FFT_SAMPLE")]
            MEAS_VALUE_FFT_SAMPLE = 5,
            [Description("MEAS_VALUE_ID_SENSERROR")]
            MEAS_VALUE_ID_SENSERROR = 6,
            [Description("MEAS_VALUE_ID_SIGERROR")]
            MEAS_VALUE_ID_SIGERROR = 7,
            /// <summary>
            /// PEAK, PHASE, PEAK_REF and PHASE_REF take offsets 0 to 3 from a base of 8. The NA to
            /// NE groups below repeat the same four offsets.
            /// </summary>
            [Description("MEAS_VALUE_ID_PEAK")]
            MEAS_VALUE_ID_PEAK = 8,
            [Description("MEAS_VALUE_ID_PHASE")]
            MEAS_VALUE_ID_PHASE = 9,
            [Description("MEAS_VALUE_ID_PEAK_REF")]
            MEAS_VALUE_ID_PEAK_REF = 10,
            [Description("MEAS_VALUE_ID_PHASE_REF")]
            MEAS_VALUE_ID_PHASE_REF = 11,
            [Description("MEAS_VALUE_DISPLACEMENT")]
            MEAS_VALUE_DISPLACEMENT = 12,
            [Description("MEAS_VALUE_MIN_DISPLACEMENT")]
            MEAS_VALUE_MIN_DISPLACEMENT = 13,
            [Description("MEAS_VALUE_MAX_DISPLACEMENT")]
            MEAS_VALUE_MAX_DISPLACEMENT = 14,
            /// <summary>
            /// Each lettered group's base is 24 + 16k for k = 0..4, giving NA 24, NB 40, NC 56, ND
            /// 72 and NE 88. For example, ND has k = 3, so its base is 24 + 48 = 72 and
            /// ND_PHASE_REF is 72 + 3 = 75.
            /// </summary>
            [Description("MEAS_VALUE_ID_NA_PEAK")]
            MEAS_VALUE_ID_NA_PEAK = 24,
            [Description("MEAS_VALUE_ID_NA_PHASE")]
            MEAS_VALUE_ID_NA_PHASE = 25,
            [Description("MEAS_VALUE_ID_NA_PEAK_REF")]
            MEAS_VALUE_ID_NA_PEAK_REF = 26,
            [Description("MEAS_VALUE_ID_NA_PHASE_REF")]
            MEAS_VALUE_ID_NA_PHASE_REF = 27,
            [Description("MEAS_VALUE_ID_NB_PEAK")]
            MEAS_VALUE_ID_NB_PEAK = 40,
            [Description("MEAS_VALUE_ID_NB_PHASE")]
            MEAS_VALUE_ID_NB_PHASE = 41,
            [Description("MEAS_VALUE_ID_NB_PEAK_REF")]
            MEAS_VALUE_ID_NB_PEAK_REF = 42,
            [Description("MEAS_VALUE_ID_NB_PHASE_REF")]
            MEAS_VALUE_ID_NB_PHASE_REF = 43,
            [Description("MEAS_VALUE_ID_NC_PEAK")]
            MEAS_VALUE_ID_NC_PEAK = 56,
            [Description("MEAS_VALUE_ID_NC_PHASE")]
            MEAS_VALUE_ID_NC_PHASE = 57,
            [Description("MEAS_VALUE_ID_NC_PEAK_REF")]
            MEAS_VALUE_ID_NC_PEAK_REF = 58,
            [Description("MEAS_VALUE_ID_NC_PHASE_REF")]
            MEAS_VALUE_ID_NC_PHASE_REF = 59,
            [Description("MEAS_VALUE_ID_ND_PEAK")]
            MEAS_VALUE_ID_ND_PEAK = 72,
            [Description("MEAS_VALUE_ID_ND_PHASE")]
            MEAS_VALUE_ID_ND_PHASE = 73,
            [Description("MEAS_VALUE_ID_ND_PEAK_REF")]
            MEAS_VALUE_ID_ND_PEAK_REF = 74,
            [Description("MEAS_VALUE_ID_ND_PHASE_REF")]
            MEAS_VALUE_ID_ND_PHASE_REF = 75,
            [Description("MEAS_VALUE_ID_NE_PEAK")]
            MEAS_VALUE_ID_NE_PEAK = 88,
            [Description("MEAS_VALUE_ID_NE_PHASE")]
            MEAS_VALUE_ID_NE_PHASE = 89,
            [Description("MEAS_VALUE_ID_NE_PEAK_REF")]
            MEAS_VALUE_ID_NE_PEAK_REF = 90,
            [Description("MEAS_VALUE_ID_NE_PHASE_REF")]
            MEAS_VALUE_ID_NE_PHASE_REF = 91,
            /// <summary>
            /// The ORDER_OK_SPEED ids match the 1300 block, 128 + n for n = 0..6, with suffix 3
            /// giving 131.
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

        public MeasureVibDyn() 
        {
            initVars();
            // The lookup finds only a public method with no parameters on the runtime type, and it
            // runs after initVars, so it can replace either nested object.
            var m = this.GetType().GetMethod("InitCustomCode", new Type[] { });
            if (m != null)
                m.Invoke(this, null);
        }

        /// <summary>
        /// Init class variables
        /// </summary>
        private void initVars()
        {
            _AcqVibDyn = new AcquisitionVibDyn();
            _MeasVibDyn = new MeasurementVibDyn();
        }

        /// <summary>
        /// Empty, as no property in this block carries an Active attribute naming a condition
        /// method.
        /// </summary>
        protected void CheckMarks()
        {
        }

        /// <summary>
        /// Acqvibdyn
        /// </summary>
        public AcquisitionVibDyn Acqvibdyn
        {
            get { return _AcqVibDyn; }
            set { _AcqVibDyn = value; }
        }


        /// <summary>
        /// Measvibdyn
        /// </summary>
        public MeasurementVibDyn Measvibdyn
        {
            get { return _MeasVibDyn; }
            set { _MeasVibDyn = value; }
        }

    }

}
