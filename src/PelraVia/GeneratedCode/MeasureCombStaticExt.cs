/*
 * Mirrors MeasureCombStatic field for field and in the same order, but is registered as block type
 * 1419 and takes its calculation mode from CalculationTypeExt instead of CalculationType. It holds
 * two input addresses, an invert flag, two angles, a shift and intersection-point settings.
 * Construction fills defaults in initVars and then calls any public parameterless InitCustomCode
 * on the runtime type. After that, the accessors just pass values to and from the fields and raise
 * no change events.
 */
using DravaRia.AtgCommunication;
using ByteSerializer;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using System;
using System.ComponentModel;
using System.Text;

namespace PelraVia.GeneratedCode
{
    [BlockType(1419)]
    [I18N("PelraVia")]
    //--- DO NOT CHANGE ANY CODE BELOW BY HAND ------------
    // This code is generated. Any changes will get lost, when regenerating it!
    public class MeasureCombStaticExt : AbstractBlock, ByteSerializable
    {
		[IncludeInStream]
        public BlockAddress _DataSource1;
        [IncludeInStream]
        public BlockAddress _DataSource2;
        [IncludeInStream]
        public CalculationTypeExt _CalcType;
        [IncludeInStream]
        public int _Invert;
        [IncludeInStream]
        public float _Angle1;
        [IncludeInStream]
        public float _Angle2;
        [IncludeInStream]
        public float _Shift;
        [IncludeInStream]
        public short _AutomodeIntersectionPoint;
        [IncludeInStream]
        public short _SetIntersectionPoint;
        [IncludeInStream]
        public float _ManualIntersectionPoint;
        public MeasureCombStaticExt()
        {
            initVars();

            //call custom "InitCustomCode" function if it was added
            var InitCustomCode = GetType().GetMethod("InitCustomCode", new Type[0]);
            // The hook is looked up by reflection on every construction, and if none exists the
            // defaults from initVars stay unchanged.
            if (InitCustomCode != null) InitCustomCode.Invoke(this, null);
        }
        
        private void initVars()
        {
            _DataSource1 = new BlockAddress();
            _DataSource2 = new BlockAddress();
            // The default is CalculationTypeExt.DIFF. This is a different enum type from the one
            // MeasureCombStatic uses, so copying a value between the two blocks needs an explicit
            // cast.
            _CalcType = CalculationTypeExt.DIFF;
            // The automatic flag starts at 1 and the set flag at 0, and Manualintersectionpoint is
            // left at 0.0.
            _AutomodeIntersectionPoint = 1;
            _SetIntersectionPoint = 0;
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

        public CalculationTypeExt Calctype
        {
            get { return _CalcType; }
            set { _CalcType = value; }
        }

        /// <summary>
        /// Invert is kept as an int field and shown as a bool, and StandartConversion handles both
        /// directions.
        /// </summary>
        public bool Invert 
        {
            get { return StandartConversion.Convert<bool>(_Invert); }
            set { _Invert = StandartConversion.Convert<int>(value); }
        }

        public float Angle1
        {
            get { return _Angle1; }
            set { _Angle1 = value; }
        }

        public float Angle2
        {
            get { return _Angle2; }
            set { _Angle2 = value; }
        }

        public float Shift
        {
            get { return _Shift; }
            set { _Shift = value; }
        }

        /// <summary>
        /// Both intersection flags are stored as short and exposed as bool, and a RangeValidator
        /// allows only 0 through 1.
        /// </summary>
        [RangeValidator(Min="0", Max="1")]
        public bool Automodeintersectionpoint 
        {
            get { return StandartConversion.Convert<bool>(_AutomodeIntersectionPoint); }
            set { _AutomodeIntersectionPoint = StandartConversion.Convert<short>(value); }
        }

        [RangeValidator(Min="0", Max="1")]
        public bool Setintersectionpoint 
        {
            get { return StandartConversion.Convert<bool>(_SetIntersectionPoint); }
            set { _SetIntersectionPoint = StandartConversion.Convert<short>(value); }
        }

        [Unit("unit_millimeter", "false")]
        public float Manualintersectionpoint
        {
            get { return _ManualIntersectionPoint; }
            set { _ManualIntersectionPoint = value; }
        }

	    /// <summary>
	    /// These are the same explicit ids, 12, 13 and 14, as in MeasureCombStatic, and because
	    /// they are explicit, member order does not change the numbers.
	    /// </summary>
	    public enum ValueIds : short
	    {
	        [Description("MEAS_VALUE_DISPLACEMENT")]
	        MEAS_VALUE_DISPLACEMENT = 12,
	        [Description("MEAS_VALUE_MIN_DISPLACEMENT")]
	        MEAS_VALUE_MIN_DISPLACEMENT = 13,
	        [Description("MEAS_VALUE_MAX_DISPLACEMENT")]
	        MEAS_VALUE_MAX_DISPLACEMENT = 14
	    }
        }

            
        //--- DO NOT CHANGE ANY CODE ABOVE THIS LINE ------------
}
