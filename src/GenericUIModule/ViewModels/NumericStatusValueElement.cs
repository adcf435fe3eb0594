/*
 * Holds a numeric status value that is either a constant or read from a numeric data source,
 * applying optional scaling and then offset to each new reading. HandleChange decodes a status
 * block through the source, stores the adjusted value or NaN for invalid data, and then updates
 * the recorded numeric type from the source. NumDataType reports float whenever scaling or offset
 * is set. Decimal places, unit id and unit range are stored alongside the value.
 */
using System;
using System.Collections.Generic;
using log4net;

namespace GenericUIModule.ViewModels
{
    public class NumericStatusValueElement : AbstractStatusValueElement<double>
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(NumericStatusValueElement));

        private uint minimalDecimalPlaces;

        private uint decimalPlaces = 3;

	    /// <summary>
	    /// Stays typeof(object) for a constant unless the numType constructor sets it; with a data
	    /// source it follows the source's NumericDataType.
	    /// </summary>
	    private Type _NumDataType = typeof(object);

	    /// <summary>
	    /// Protected so subclasses can read it; a null Scaling or Offset means that step is skipped
	    /// in HandleChange.
	    /// </summary>
	    protected double? Scaling;

        protected double? Offset;

        private INummericDataSource dataSource;

        /// <summary>
        /// Delegates to the plain constant constructor first, then replaces the default object
        /// type.
        /// </summary>
        public NumericStatusValueElement(string name, ushort? uid, double constant, Type numType, uint decimalPlaces = 3, uint minDecimalPlaces = 0)
            : this(name, uid, constant, decimalPlaces, minDecimalPlaces)
        {
            _NumDataType = numType;
        }

        public NumericStatusValueElement(string name, ushort? uid, double constant, uint decimalPlaces = 3,uint minDecimalPlaces = 0)
            : base(name, uid, constant)
        {
            this.decimalPlaces = decimalPlaces;
            this.minimalDecimalPlaces = minDecimalPlaces;
        }

        /// <summary>
        /// Scaling and offset default to null, which leaves values unscaled.
        /// </summary>
        public NumericStatusValueElement(string name, ushort? uid, INummericDataSource dataSource, double? scaling = null, double? offset = null, bool onlyIfActive = false, double? trendingDuration = null, uint decimalPlaces = 3, uint minDecimalPlaces = 0, bool? importantValue = null)
            : base(name, uid, onlyIfActive, trendingDuration, importantValue)
        {
            this.dataSource = dataSource;
            this.decimalPlaces = decimalPlaces;
            this.minimalDecimalPlaces = minDecimalPlaces;
            Scaling = scaling;
            Offset = offset;

            // Records the source's type up front; HandleChange reads it again after each update.
            if (dataSource != null) _NumDataType = dataSource.NumericDataType;
        }

        public uint DecimalPlaces
        {
            get { return decimalPlaces; }
            set { }
        }

        public uint MinimalDecimalPlaces
        {
            get { return minimalDecimalPlaces; }
            set { }
        }

	    public Type NumDataType 
		{ 
			get
			{
			    // With either adjustment set, the reported type is float regardless of the source
			    // type.
			    if (Scaling != null || Offset != null)
			    {
			        return typeof (float);
			    }
			    return _NumDataType;
			} 
		}

        public override IEnumerable<IDataSource> NeededDataSourcesInactive
        {
            get { return (dataSource != null && !OnlyIfActive)? new List<IDataSource> {dataSource} : new List<IDataSource>(); }
        }

        public override IEnumerable<IDataSource> NeededDataSourcesActive
        {
            get { return (dataSource != null)? new List<IDataSource> {dataSource} : new List<IDataSource>(); }
        }

        private ushort? unitId;

        public ushort? UnitId
        {
            get { return unitId; }
            set { unitId = value; }
        }

        private double? unitRangeMin;

        public double? UnitRangeMin
        {
            get { return unitRangeMin; }
            set { unitRangeMin = value; }
        }

        private double? unitRangeMax;

        public double? UnitRangeMax
        {
            get { return unitRangeMax; }
            set { unitRangeMax = value; }
        }

        public override bool IsConstandValue
        {
            get { return dataSource == null; }
        }

        public override void HandleChange(object block)
        {
            if (dataSource != null)
            {
                double value = 0;
                DataStateEnum type;
                type = dataSource.HandleStatusUpdata(out value, block);
                switch (type)
                {
                    case DataStateEnum.NewData:
                        // Scaling is applied before offset: raw 10 with Scaling 0.5 and Offset 2
                        // gives 10 * 0.5 + 2 = 7.
                        if (Scaling != null)
                            value *= (double)Scaling;
                        if (Offset != null)
                            value += (double)Offset;
                        Value = value;
                        break;
                    case DataStateEnum.InvalidData:
                        // Invalid readings become NaN rather than keeping the previous value or
                        // storing what the source wrote.
                        Value = double.NaN;
                        break;
                    case DataStateEnum.UnchangedData:
                    case DataStateEnum.UnknownData:
                    default:
                        break;
                }

                var asNumericSource = dataSource;
                if (asNumericSource != null)
                {
                    // Read again after every update, whatever the data state, so a source whose
                    // type changes at run time shows up in NumDataType unless scaling or offset
                    // overrides it.
                    _NumDataType = asNumericSource.NumericDataType;
                }
            }
        }
    }
}
