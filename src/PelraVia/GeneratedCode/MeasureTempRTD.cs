/*
 * Holds the settings of block type 46: a source address and sensor type, a voltage range, a
 * temperature offset, a reset address, a delta for the burnout test and the two ends of the
 * measuring range. The constructor sets defaults through initVars and then runs a public
 * parameterless InitCustomCode found by reflection, if the runtime type has one. Two properties
 * carry Active conditions naming CustomSettingsActive. CheckMarks passes that private method to
 * MagicMark once for each of them.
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
    /// This class represents a block with block type id 46.
    /// </summary>
    [I18N("PelraVia")]
    [BlockType(46)]
    public class MeasureTempRTD : AbstractBlock, ByteSerializable
    {

        /// <summary>
        /// The measurement value ids of this block
        /// </summary>
        public enum ValueIds : short
        {
            /// <summary>
            /// No ids 3 or 4 are defined here; id 5 is the ohm reading, where the thermocouple
            /// block uses 3 for volts instead.
            /// </summary>
            [Description("MEAS_VALUE_ID_TEMPERATURE")]
            MEAS_VALUE_ID_TEMPERATURE = 1,
            [Description("MEAS_VALUE_ID_SAMPLE")]
            MEAS_VALUE_ID_SAMPLE = 2,
            [Description("MEAS_VALUE_ID_OHM")]
            MEAS_VALUE_ID_OHM = 5
        }

        /// <summary>
        /// Each BlockAddress starts as a new instance in initVars, so it is not null after
        /// construction.
        /// </summary>
        [IncludeInStream]
        public BlockAddress _DataSource;

        [IncludeInStream]
        public TempProcessSensorType _DataSourceType;

        [IncludeInStream]
        public VoltageRange _VoltageRange;

        [IncludeInStream]
        public float _TemperatureOffset;

        [IncludeInStream]
        public BlockAddress _ResetMinMax;

        [IncludeInStream]
        public float _DeltaTemp;

        [IncludeInStream]
        public float _StartValueMeasuringRange;

        [IncludeInStream]
        public float _EndValueMeasuringRange;

        public MeasureTempRTD() 
        {
            initVars();
            var m = this.GetType().GetMethod("InitCustomCode", new Type[] { });
            if (m != null)
                m.Invoke(this, null);
        }

        /// <summary>
        /// Init class variables
        /// </summary>
        private void initVars()
        {
            _DataSource = new BlockAddress();
            // NO_SENSOR is the starting sensor type until a caller or InitCustomCode sets another.
            _DataSourceType = TempProcessSensorType.NO_SENSOR;
            _VoltageRange = new VoltageRange();
            _TemperatureOffset = 0f;
            _ResetMinMax = new BlockAddress();
            // The burnout delta starts at 1 here, against 20 in the thermocouple block, and the
            // measuring range starts as 20 to 100.
            _DeltaTemp = 1f;
            _StartValueMeasuringRange = 20f;
            _EndValueMeasuringRange = 100f;
        }

        /// <summary>
        /// There is one Peek per property whose Active condition names CustomSettingsActive:
        /// Temperatureoffset and Deltatemp. A new condition would match this pattern with another
        /// call.
        /// </summary>
        protected void CheckMarks()
        {
            MagicMark.Peek<string>(CustomSettingsActive);
            MagicMark.Peek<string>(CustomSettingsActive);
        }

        /// <summary>
        /// Datasource
        /// </summary>
        public BlockAddress Datasource
        {
            get { return _DataSource; }
            set { _DataSource = value; }
        }

        /// <summary>
        /// Datasourcetype
        /// </summary>
        [Description("lblTypeofsensordatasourcepointsto")]
        public TempProcessSensorType Datasourcetype
        {
            get { return _DataSourceType; }
            set { _DataSourceType = value; }
        }


        /// <summary>
        /// Voltagerange
        /// </summary>
        [Order(10)]
        [Group("Measurement")]
        [DisplayName("lblVoltagerange")]
        [Description("lblVoltagerangeofsensormodel")]
        public VoltageRange Voltagerange
        {
            get { return _VoltageRange; }
            set { _VoltageRange = value; }
        }


        /// <summary>
        /// Temperatureoffset
        /// </summary>
        [Order(20)]
        [Group("Measurement_O")]
        [DisplayName("lblTemperatureoffset")]
        [Description("lblOptionalcorrectiveoffsetvaluefortemperature")]
        [Unit("unit_degree_celsius", "false")]
        [Active("!CustomSettingsActive")]
        public float Temperatureoffset
        {
            // The Active expression negates CustomSettingsActive, which always returns "True".
            get { return _TemperatureOffset; }
            set { _TemperatureOffset = value; }
        }

        /// <summary>
        /// Resetminmax
        /// </summary>
        [Description("lblResetdependingondigitalin")]
        public BlockAddress Resetminmax
        {
            get { return _ResetMinMax; }
            set { _ResetMinMax = value; }
        }


        /// <summary>
        /// Deltatemp
        /// </summary>
        [Order(30)]
        [Group("Measurement_O")]
        [DisplayName("lblDeltatempforburnouttest")]
        [Description("lblStartburnouttestwhentheinputtemperaturemakesastepgreaterthantheenteredvalue")]
        [Active("!CustomSettingsActive")]
        public float Deltatemp
        {
            get { return _DeltaTemp; }
            set { _DeltaTemp = value; }
        }


        /// <summary>
        /// Startvaluemeasuringrange
        /// </summary>
        public float Startvaluemeasuringrange
        {
            // Start and end are independent floats; no code here keeps start below end, so only
            // the defaults guarantee the 20 < 100 order.
            get { return _StartValueMeasuringRange; }
            set { _StartValueMeasuringRange = value; }
        }


        /// <summary>
        /// Endvaluemeasuringrange
        /// </summary>
        public float Endvaluemeasuringrange
        {
            get { return _EndValueMeasuringRange; }
            set { _EndValueMeasuringRange = value; }
        }




        /// <summary>
        /// This returns the string "True" on every call, since bool.ToString yields "True" for
        /// true, so the Active conditions naming it always see the same value.
        /// </summary>
        private string CustomSettingsActive()
        {
            return true.ToString();
        }
    }
}
