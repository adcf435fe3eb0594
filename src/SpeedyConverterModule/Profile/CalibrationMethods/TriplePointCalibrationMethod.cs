/*
 * Calibrates with three points placed at the maximum, middle and minimum of the feeder
 * measurement's range, with fixed voltages per point. Default points are built lazily on the first
 * read of DefaultPoints, or on demand by UpdateDefaultPoints, which can also push them into the
 * multipoint view model. CalculateLinearization takes its points either from these defaults or
 * from the view model. It maps the profile's base table onto two segments meeting at the middle
 * point, then splices the segments at the last base entry below the middle voltage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using GenericUIModule.Views;
using log4net;
using SpeedyBaseInterface.Linearization;
using SpeedyConverterModule.Profile.CustomProfile;
using CommonDAVFramework.Attributes;

namespace SpeedyConverterModule.Profile.CalibrationMethods;

[I18N("SpeedyConverterModule")]
public class TriplePointCalibrationMethod : AbstractMultiPointCalibrationMethod
{
	private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

	/// <summary>
	/// Null until the first DefaultPoints read or an UpdateDefaultPoints call. The setter replaces
	/// the list without rebuilding it.
	/// </summary>
	private List<LinearizationPoint> _defaultPoints;

	public List<LinearizationPoint> DefaultPoints
	{
		get
		{
			if (_defaultPoints == null)
			{
				UpdateDefaultPoints();
			}
			return _defaultPoints;
		}
		set
		{
			_defaultPoints = value;
			RaisePropertyChanged("DefaultPoints");
		}
	}

	/// <summary>
	/// The 3 passed to the base constructor is the number of points, which is also the loop bound
	/// in UpdateDefaultPoints.
	/// </summary>
	public TriplePointCalibrationMethod(AbstractSpeedyConfigProfile profile, AbstractSpeedyInputViewModel feederInput, AbstractSpeedyMeasurementViewModel feederMeasurement)
		: base(profile, feederInput, feederMeasurement, 3)
	{
	}

	public override void UpdateDefaultPoints(bool updateViewModel = false)
	{
		if (Log.IsDebugEnabled)
		{
			Log.DebugFormat(">{0}->UpdateViewModel: {1}", MethodBase.GetCurrentMethod().Name, updateViewModel);
		}
		Tuple<float, float> mRangeMinMax = base.FeederMeasurement.GetMRangeMinMax(base.SpeedyCfgDataKey);
		float maxPosition = mRangeMinMax.Item2;
		// The midpoint of the range, e.g. min 0 and max 100 give 50.
		float midPosition = mRangeMinMax.Item1 + (mRangeMinMax.Item2 - mRangeMinMax.Item1) / 2f;
		float minPosition = mRangeMinMax.Item1;
		if (Log.IsDebugEnabled)
		{
			Log.DebugFormat("mRangeMax: {0}, mRangeMin: {1} mit OutputType = {2})", maxPosition, minPosition, base.FeederMeasurement.OutputType);
		}
		// The maximum position gets -18 V (or -17.87 V when OutputType is not 0), the middle -10
		// V, and the minimum -2 V (or -2.13 V). LineNumber 1 to 3 is how CalculateLinearization
		// finds each point again.
		_defaultPoints = new List<LinearizationPoint>
		{
			new LinearizationPoint(2)
			{
				PositionInMm = maxPosition,
				Voltage = ((base.FeederMeasurement.OutputType == 0) ? (-18f) : (-17.87f)),
				LineNumber = 1
			},
			new LinearizationPoint(2)
			{
				PositionInMm = midPosition,
				Voltage = -10f,
				LineNumber = 2
			},
			new LinearizationPoint(2)
			{
				PositionInMm = minPosition,
				Voltage = ((base.FeederMeasurement.OutputType == 0) ? (-2f) : (-2.13f)),
				LineNumber = 3
			}
		};
		if (updateViewModel)
		{
			// View-model points are numbered from 1, so i + 1 matches the LineNumber given to
			// _defaultPoints[i].
			for (int i = 0; i < base.NumberOfPoints; i++)
			{
				base.MultiPointCalibrationViewModel.UpdatePointPosition(i + 1, _defaultPoints[i].Voltage, _defaultPoints[i].PositionInMm);
			}
		}
		if (Log.IsDebugEnabled)
		{
			Log.DebugFormat("<{0}", MethodBase.GetCurrentMethod().Name);
		}
	}

	public override IEnumerable<LinearizationPoint> GetDefaultPoints()
	{
		return DefaultPoints;
	}

	public override IEnumerable<LinearizationDataEntry> CalculateLinearization(bool ignoreMultipointPoints)
	{
		if (Log.IsDebugEnabled)
		{
			Log.DebugFormat(">{0}", MethodBase.GetCurrentMethod().Name);
		}
		IEnumerable<LinearizationDataEntry> linearizationData = base.SpeedyProfile.GetLinearizationData();
		LinearizationPoint minPoint;
		LinearizationPoint midPoint;
		LinearizationPoint maxPoint;
		if (ignoreMultipointPoints)
		{
			minPoint = DefaultPoints.Find((LinearizationPoint p) => p.LineNumber == 3);
			midPoint = DefaultPoints.Find((LinearizationPoint p) => p.LineNumber == 2);
			maxPoint = DefaultPoints.Find((LinearizationPoint p) => p.LineNumber == 1);
		}
		else
		{
			minPoint = base.MultiPointCalibrationViewModel.Points.FirstOrDefault((LinearizationPoint p) => p.LineNumber == 3);
			midPoint = base.MultiPointCalibrationViewModel.Points.FirstOrDefault((LinearizationPoint p) => p.LineNumber == 2);
			maxPoint = base.MultiPointCalibrationViewModel.Points.FirstOrDefault((LinearizationPoint p) => p.LineNumber == 1);
		}
		// These are the fixed point voltages times 1000. For example, uMax -2000 pairs with the -2
		// V minimum-position point, and uMin -18000 with the -18 V maximum-position point.
		short uMax = (short)((base.FeederMeasurement.OutputType != 0) ? (-2130) : (-2000));
		short uMid = -10000;
		short uMin = (short)((base.FeederMeasurement.OutputType != 0) ? (-17870) : (-18000));
		if (Log.IsDebugEnabled)
		{
			Log.DebugFormat(" U_Max: {0}, U_Min: {1}, FeederMeasurement.OutputType: {2}", uMax, uMin, base.FeederMeasurement.OutputType);
		}
		// The upper segment spans the middle point to the minimum-position point (-10 V to -2 V).
		// The lower segment spans the maximum-position point to the middle point (-18 V to -10 V).
		IEnumerable<LinearizationDataEntry> upperSegment = CalculateLinearization(midPoint, minPoint, uMid, uMax, linearizationData);
		IEnumerable<LinearizationDataEntry> lowerSegment = CalculateLinearization(maxPoint, midPoint, uMin, uMid, linearizationData);
		List<LinearizationDataEntry> baseEntries = linearizationData.ToList();
		// The condition reduces to Output < -Voltage×1000. With the middle point at -10 V,
		// splitIndex is the last base entry whose Output is below 10000.
		int splitIndex = baseEntries.IndexOf(baseEntries.LastOrDefault((LinearizationDataEntry l) => midPoint.Voltage * 1000f < (float)(-l.Output)));
		// Entries up to and including splitIndex come from the upper segment and the rest from the
		// lower one. The result is a lazy sequence evaluated when enumerated.
		IEnumerable<LinearizationDataEntry> linearization = upperSegment.Take(splitIndex + 1).Concat(lowerSegment.Skip(splitIndex + 1));
		if (Log.IsDebugEnabled)
		{
			// Logs each base entry beside the calibrated entry at the same index as five-digit
			// Input-Output pairs.
			StringBuilder isoBuilder = new StringBuilder();
			StringBuilder calBuilder = new StringBuilder();
			LinearizationDataEntry[] isoEntries = linearizationData.ToArray();
			LinearizationDataEntry[] calEntries = linearization.ToArray();
			for (int i = 0; i < isoEntries.Count(); i++)
			{
				isoBuilder.AppendFormat("{0:00000}-{1:00000},", isoEntries[i].Input, isoEntries[i].Output);
				calBuilder.AppendFormat("{0:00000}-{1:00000},", calEntries[i].Input, calEntries[i].Output);
			}
			Log.DebugFormat("*** LinISO: {0}", isoBuilder.ToString());
			Log.DebugFormat("*** LinCal: {0}", calBuilder.ToString());
			Log.DebugFormat("<{0}", MethodBase.GetCurrentMethod().Name);
		}
		return linearization;
	}
}
