/*
 * Holds the settings of block type 45, the thermocouple variant of the RTD block, adding a cold
 * junction compensation source and fixed value and a burnout sample counter. The constructor fills
 * defaults through initVars and then runs a public parameterless InitCustomCode found by
 * reflection, if the runtime type has one. Three properties carry Active conditions: Cjcfixvalue
 * names CJCFixSelected, and Deltatemp and Burnoutcounter name CustomSettingsActive. CheckMarks
 * hands each of these private methods to MagicMark once per property that names it.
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
    /// This class represents a block with block type id 45.
    /// </summary>
    [I18N("PelraVia")]
    [BlockType(45)]
    public class MeasureTempTC : AbstractBlock, ByteSerializable
    {

        /// <summary>
        /// The measurement value ids of this block
        /// </summary>
        public enum ValueIds : short
        {
            /// <summary>
            /// Id 3 is the voltage reading here, where the RTD block has no id 3 and uses 5 for its
            /// ohm value.
            /// </summary>
            [Description("MEAS_VALUE_ID_TEMPERATURE")]
            MEAS_VALUE_ID_TEMPERATURE = 1,
            [Description("MEAS_VALUE_ID_SAMPLE")]
            MEAS_VALUE_ID_SAMPLE = 2,
            [Description("MEAS_VALUE_ID_VOLT")]
            MEAS_VALUE_ID_VOLT = 3
        }

        [IncludeInStream]
        public BlockAddress _DataSource;

        [IncludeInStream]
        public TempProcessSensorType _DataSourceType;

        /// <summary>
        /// Source address for cold junction compensation. Its Description key limits the choice to
        /// an RTD or the fixed value below.
        /// </summary>
        [IncludeInStream]
        public BlockAddress _CJCSource;

        /// <summary>
        /// The fixed compensation value defaults to 25 in unit_degree_celsius.
        /// </summary>
        [IncludeInStream]
        public float _CJCFixValue;

        [IncludeInStream]
        public VoltageRange _VoltageRange;

        [IncludeInStream]
        public float _TemperatureOffset;

        [IncludeInStream]
        public BlockAddress _ResetMinMax;

        [IncludeInStream]
        public float _DeltaTemp;

        /// <summary>
        /// A sample count for the burnout test, kept as an int and defaulting to 1; nothing here
        /// rejects zero or negative counts.
        /// </summary>
        [IncludeInStream]
        public int _BurnoutCounter;

        [IncludeInStream]
        public float _StartValueMeasuringRange;

        [IncludeInStream]
        public float _EndValueMeasuringRange;

        public MeasureTempTC() 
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
            _DataSourceType = TempProcessSensorType.NO_SENSOR;
            _CJCSource = new BlockAddress();
            _CJCFixValue = 25f;
            _VoltageRange = new VoltageRange();
            _TemperatureOffset = 0f;
            _ResetMinMax = new BlockAddress();
            // The delta starts at 20, twenty times the RTD default of 1.
            _DeltaTemp = 20f;
            _BurnoutCounter = 1;
            _StartValueMeasuringRange = 20f;
            _EndValueMeasuringRange = 100f;
        }

        /// <summary>
        /// There are three calls for three Active conditions: one for Cjcfixvalue and two for
        /// Deltatemp and Burnoutcounter. Temperatureoffset has no Active condition in this block
        /// and so gets no call.
        /// </summary>
        protected void CheckMarks()
        {
            MagicMark.Peek<string>(CJCFixSelected);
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
        /// Cjcsource
        /// </summary>
        [Order(10)]
        [Group("Measurement")]
        [DisplayName("lblColdjunctioncompensation")]
        [Description("lblSelectthecoldjunctioncompensationonlyrtdorfixedvaluepossible")]
        public BlockAddress Cjcsource
        {
            get { return _CJCSource; }
            set { _CJCSource = value; }
        }


        /// <summary>
        /// Cjcfixvalue
        /// </summary>
        [Order(20)]
        [Group("Measurement")]
        [DisplayName("lblColdjunctioncompensationfixvalue")]
        [Description("lblFixvalueforcoldjunctioncompensation")]
        [Unit("unit_degree_celsius", "false")]
        [Active("!CJCFixSelected")]
        public float Cjcfixvalue
        {
            get { return _CJCFixValue; }
            set { _CJCFixValue = value; }
        }

        /// <summary>
        /// Voltagerange
        /// </summary>
        [Order(30)]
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
        [Order(40)]
        [Group("Measurement_O")]
        [DisplayName("lblTemperatureoffset")]
        [Description("lblOptionalcorrectiveoffsetvaluefortemperature")]
        [Unit("unit_degree_celsius", "false")]
        public float Temperatureoffset
        {
            // Unlike the RTD block, this offset carries no Active attribute.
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
        [Order(50)]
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
        /// Burnoutcounter
        /// </summary>
        [Order(60)]
        [Group("Measurement_O")]
        [DisplayName("lblCounterforburnouttest")]
        [Description("lblStartburnouttestatleastaftertheenterednumberofsamples")]
        [Active("!CustomSettingsActive")]
        public int Burnoutcounter
        {
            get { return _BurnoutCounter; }
            set { _BurnoutCounter = value; }
        }


        /// <summary>
        /// Startvaluemeasuringrange
        /// </summary>
        public float Startvaluemeasuringrange
        {
            // As in the RTD block, start and end are set independently with no check that start
            // stays below end.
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
        /// This returns "True" on every call, so the negated Active conditions on Deltatemp and
        /// Burnoutcounter always see the same value.
        /// </summary>
        private string CustomSettingsActive()
        {
            return true.ToString();
        }

        /// <summary>
        /// This also returns "True" unconditionally, so the negated condition on Cjcfixvalue always
        /// sees the same value.
        /// </summary>
        private string CJCFixSelected()
        {
            return true.ToString();
        }
    }
}
