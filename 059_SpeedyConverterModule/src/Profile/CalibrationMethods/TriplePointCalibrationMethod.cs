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

/// <summary>
/// Three-point calibration: a top, middle and bottom reference point split the curve into two
/// linear segments, each recalculated separately.
/// </summary>
[I18N("SpeedyConverterModule")]
public class TriplePointCalibrationMethod : AbstractMultiPointCalibrationMethod
{
	private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

	private List<LinearizationPoint> _defaultPoints;

	public List<LinearizationPoint> DefaultPoints
	{
		get
		{
			// Defaults are built lazily the first time they are needed.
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

	public TriplePointCalibrationMethod(AbstractSpeedyConfigProfile profile, AbstractSpeedyInputViewModel feederInput, AbstractSpeedyMeasurementViewModel feederMeasurement)
		: base(profile, feederInput, feederMeasurement, 3)
	{
	}

	/// <summary>
	/// Builds the default points from the measuring range. The maximum position maps to the highest
	/// voltage magnitude and the minimum to the lowest. Example: range 0..100 gives points at 100,
	/// 50 and 0 mm with -18, -10 and -2 V when OutputType is 0.
	/// </summary>
	public override void UpdateDefaultPoints(bool updateViewModel = false)
	{
		if (Log.IsDebugEnabled)
		{
			Log.DebugFormat(">{0}->UpdateViewModel: {1}", MethodBase.GetCurrentMethod().Name, updateViewModel);
		}
		Tuple<float, float> mRangeMinMax = base.FeederMeasurement.GetMRangeMinMax(base.SpeedyCfgDataKey);
		float num = mRangeMinMax.Item2;
		// The midpoint of the range, min + (max - min) / 2.
		float num2 = mRangeMinMax.Item1 + (mRangeMinMax.Item2 - mRangeMinMax.Item1) / 2f;
		float num3 = mRangeMinMax.Item1;
		if (Log.IsDebugEnabled)
		{
			Log.DebugFormat("mRangeMax: {0}, mRangeMin: {1} mit OutputType = {2})", num, num3, base.FeederMeasurement.OutputType);
		}
		_defaultPoints = new List<LinearizationPoint>
		{
			new LinearizationPoint(2)
			{
				PositionInMm = num,
				Voltage = ((base.FeederMeasurement.OutputType == 0) ? (-18f) : (-17.87f)),
				LineNumber = 1
			},
			new LinearizationPoint(2)
			{
				PositionInMm = num2,
				Voltage = -10f,
				LineNumber = 2
			},
			new LinearizationPoint(2)
			{
				PositionInMm = num3,
				Voltage = ((base.FeederMeasurement.OutputType == 0) ? (-2f) : (-2.13f)),
				LineNumber = 3
			}
		};
		if (updateViewModel)
		{
			// Positions in the view model are numbered from 1, while the list index starts at 0.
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

	/// <summary>
	/// The default points are used instead of the user's points when ignoreMultipointPoints is set.
	/// The view model lookups can return null when a line number is missing.
	/// </summary>
	public override IEnumerable<LinearizationDataEntry> CalculateLinearization(bool ignoreMultipointPoints)
	{
		if (Log.IsDebugEnabled)
		{
			Log.DebugFormat(">{0}", MethodBase.GetCurrentMethod().Name);
		}
		IEnumerable<LinearizationDataEntry> linearizationData = base.SpeedyProfile.GetLinearizationData();
		LinearizationPoint linearizationPoint3;
		LinearizationPoint linearizationPoint2;
		LinearizationPoint linearizationPoint;
		if (ignoreMultipointPoints)
		{
			linearizationPoint3 = DefaultPoints.Find((LinearizationPoint p) => p.LineNumber == 3);
			linearizationPoint2 = DefaultPoints.Find((LinearizationPoint p) => p.LineNumber == 2);
			linearizationPoint = DefaultPoints.Find((LinearizationPoint p) => p.LineNumber == 1);
		}
		else
		{
			linearizationPoint3 = base.MultiPointCalibrationViewModel.Points.FirstOrDefault((LinearizationPoint p) => p.LineNumber == 3);
			linearizationPoint2 = base.MultiPointCalibrationViewModel.Points.FirstOrDefault((LinearizationPoint p) => p.LineNumber == 2);
			linearizationPoint = base.MultiPointCalibrationViewModel.Points.FirstOrDefault((LinearizationPoint p) => p.LineNumber == 1);
		}
		// The same voltages as the default points, in millivolts. Example: -2 V becomes -2000 and
		// -17.87 V becomes -17870.
		short num = (short)((base.FeederMeasurement.OutputType != 0) ? (-2130) : (-2000));
		short num2 = -10000;
		short num3 = (short)((base.FeederMeasurement.OutputType != 0) ? (-17870) : (-18000));
		if (Log.IsDebugEnabled)
		{
			Log.DebugFormat(" U_Max: {0}, U_Min: {1}, FeederMeasurement.OutputType: {2}", num, num3, base.FeederMeasurement.OutputType);
		}
		// The upper segment runs from the middle to the bottom point, and the lower segment from
		// the top to the middle point.
		IEnumerable<LinearizationDataEntry> source = CalculateLinearization(linearizationPoint2, linearizationPoint3, num2, num, linearizationData);
		IEnumerable<LinearizationDataEntry> second = CalculateLinearization(linearizationPoint, linearizationPoint2, num3, num2, linearizationData);
		List<LinearizationDataEntry> list = linearizationData.ToList();
		// The last entry whose output in millivolts is still below the middle point's magnitude
		// marks the split. If no entry matches, IndexOf returns -1 and the whole curve comes from
		// the second segment.
		int num4 = list.IndexOf(list.LastOrDefault((LinearizationDataEntry l) => linearizationPoint2.Voltage * 1000f < (float)(-l.Output)));
		// Both segments are assumed to have the same length as the base data, so Take and Skip
		// line up entry by entry.
		IEnumerable<LinearizationDataEntry> enumerable = source.Take(num4 + 1).Concat(second.Skip(num4 + 1));
		if (Log.IsDebugEnabled)
		{
			StringBuilder stringBuilder = new StringBuilder();
			StringBuilder stringBuilder2 = new StringBuilder();
			LinearizationDataEntry[] array = linearizationData.ToArray();
			LinearizationDataEntry[] array2 = enumerable.ToArray();
			// Pairs the base and calibrated entries by index for the log output.
			for (int i = 0; i < array.Count(); i++)
			{
				stringBuilder.AppendFormat("{0:00000}-{1:00000},", array[i].Input, array[i].Output);
				stringBuilder2.AppendFormat("{0:00000}-{1:00000},", array2[i].Input, array2[i].Output);
			}
			Log.DebugFormat("*** LinISO: {0}", stringBuilder.ToString());
			Log.DebugFormat("*** LinCal: {0}", stringBuilder2.ToString());
			Log.DebugFormat("<{0}", MethodBase.GetCurrentMethod().Name);
		}
		return enumerable;
	}
}
