/*
 * Configures a two-source vibration measurement combination, block type 74, with two input
 * addresses, one weighting factor per source and a numeric calculation selector. initVars creates
 * both addresses, while the factors and Calculation are not set there and start at 0. The
 * properties pass values straight to the fields without change notifications.
 */
using DravaRia.AtgCommunication;
using ByteSerializer;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using System;
using System.ComponentModel;

namespace PelraVia.GeneratedCode
{
    [BlockType(74)]
    [I18N("PelraVia")]
    //--- DO NOT CHANGE ANY CODE BELOW BY HAND ------------
    // This code is generated. Any changes will get lost, when regenerating it!
    public class MeasureCombVib : AbstractBlock, ByteSerializable
    {
		[IncludeInStream]
        public BlockAddress _DataSource1;
        [IncludeInStream]
        public BlockAddress _DataSource2;
        [IncludeInStream]
        public float _Factor1;
        [IncludeInStream]
        public float _Factor2;
        [IncludeInStream]
        public int _Calculation;
        public MeasureCombVib()
        {
            initVars();

            //call custom "InitCustomCode" function if it was added
            var InitCustomCode = GetType().GetMethod("InitCustomCode", new Type[0]);
            if (InitCustomCode != null) InitCustomCode.Invoke(this, null);
        }
        
        private void initVars()
        {
            // New BlockAddress objects keep Datasource1 and Datasource2 non-null after
            // construction.
            _DataSource1 = new BlockAddress();
            _DataSource2 = new BlockAddress();
		}
        
        protected void CheckMarks() {
        }

            
        public BlockAddress Datasource1
        {
            get { return _DataSource1; }
            set { _DataSource1 = value; }
        }

        public BlockAddress Datasource2
        {
            get { return _DataSource2; }
            set { _DataSource2 = value; }
        }

        /// <summary>
        /// RangeValidator bounds each factor to -1 through 1, so negative factors are allowed, but
        /// the setter itself stores any float without checking it.
        /// </summary>
        [RangeValidator(Min="-1", Max="1")]
        public float Factor1
        {
            get { return _Factor1; }
            set { _Factor1 = value; }
        }

        [RangeValidator(Min="-1", Max="1")]
        public float Factor2
        {
            get { return _Factor2; }
            set { _Factor2 = value; }
        }

        /// <summary>
        /// Calculation is a raw int, not an enum, and this class does not state which numbers are
        /// valid.
        /// </summary>
        public int Calculation
        {
            get { return _Calculation; }
            set { _Calculation = value; }
        }

	    /// <summary>
	    /// The six ids run from 1 through 6 with explicit values, so inserting a member does not
	    /// shift the existing numbers.
	    /// </summary>
	    public enum ValueIds : short
	    {
	        [Description("MEAS_VALUE_ID_OPVECTMAX")]
	        MEAS_VALUE_ID_OPVECTMAX = 1,
	        [Description("MEAS_VALUE_ID_PPSQRTMAX")]
	        MEAS_VALUE_ID_PPSQRTMAX = 2,
	        [Description("MEAS_VALUE_ID_PPABSMAX")]
	        MEAS_VALUE_ID_PPABSMAX = 3,
	        [Description("MEAS_VALUE_ID_0PADD")]
	        MEAS_VALUE_ID_0PADD = 4,
	        [Description("MEAS_VALUE_ID_PPADD")]
	        MEAS_VALUE_ID_PPADD = 5,
	        [Description("MEAS_VALUE_ID_RMSADD")]
	        MEAS_VALUE_ID_RMSADD = 6
	    }
        }

            
        //--- DO NOT CHANGE ANY CODE ABOVE THIS LINE ------------
}
