/*
 * Reverses a three-point calibration by rescaling each output from the points' voltage span back
 * onto the fixed reference span, once per segment, then splicing the two results near the middle
 * voltage. The middle point's voltage in millivolts picks the splice position from the nearest
 * entry in each segment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SpeedyBaseInterface.Linearization;

namespace SpeedyConverterModule.Profile.CustomProfile;

internal class TriplePointRestoreHelper
{
	/// <summary>
	/// If the first segment's nearest entry is at least as close to the middle value, the first
	/// segment supplies entries up to and including firstIndex. Otherwise the second segment
	/// supplies everything from secondIndex on.
	/// </summary>
	public static IEnumerable<LinearizationDataEntry> CalculateOriginalOutputValues(IEnumerable<LinearizationDataEntry> ISO_Out, OuputSensitivitySelect outputType, float pointMaxVoltage, float pointMidVoltage, float pointMinVoltage)
	{
		short u_max_ISO_API = (short)((outputType != 0) ? (-2130) : (-2000));
		short u_mid_ISO_API = -10000;
		short u_min_ISO_API = (short)((outputType != 0) ? (-17870) : (-18000));
		IEnumerable<LinearizationDataEntry> first = CalculateOriginalOutputs(ISO_Out, pointMidVoltage, pointMaxVoltage, u_mid_ISO_API, u_max_ISO_API);
		IEnumerable<LinearizationDataEntry> second = CalculateOriginalOutputs(ISO_Out, pointMinVoltage, pointMidVoltage, u_min_ISO_API, u_mid_ISO_API);
		// E.g. a middle voltage of -10 V gives 10000.
		float myValue = Math.Abs(pointMidVoltage) * 1000f;
		int firstIndex = FindNearestIndex(first, myValue);
		int secondIndex = FindNearestIndex(second, myValue);
		float firstDistance = Math.Abs(first.ElementAt(firstIndex).Output - myValue);
		float secondDistance = Math.Abs(second.ElementAt(secondIndex).Output - myValue);
		int index = ((!(firstDistance <= secondDistance)) ? secondIndex : (firstIndex + 1));
		return first.Take(index).Concat(second.Skip(index));
	}

	/// <summary>
	/// Linear map output = (value - uCenter) / uSpan × pointSpan + pointCenter. With U -10000/-2000
	/// and points -10/-2.5 V: uSpan -8000, uCenter 6000, pointSpan -7500, pointCenter 6250. So 2000
	/// maps to 2500 and 10000 stays 10000.
	/// </summary>
	private static IEnumerable<LinearizationDataEntry> CalculateOriginalOutputs(IEnumerable<LinearizationDataEntry> ISO_Out, float linPoint_Min, float linPoint_Max, short U_min_ISO_API, short U_max_ISO_API)
	{
		decimal uSpan = Math.Abs(U_max_ISO_API) - Math.Abs(U_min_ISO_API);
		decimal uCenter = (Math.Abs(U_max_ISO_API) + Math.Abs(U_min_ISO_API)) / 2;
		decimal pointSpan = Math.Abs((decimal)linPoint_Max) * 1000m - Math.Abs((decimal)linPoint_Min) * 1000m;
		decimal pointCenter = (Math.Abs((decimal)linPoint_Max) * 1000m + Math.Abs((decimal)linPoint_Min) * 1000m) / 2m;
		List<LinearizationDataEntry> outputs = new List<LinearizationDataEntry>();
		foreach (LinearizationDataEntry item in ISO_Out)
		{
			// Negative results are clamped to 0. Math.Round on a decimal rounds halves to even, so
			// 2.5 becomes 2.
			decimal output = ((decimal)item.Output - uCenter) / uSpan * pointSpan + pointCenter;
			outputs.Add(new LinearizationDataEntry
			{
				Input = item.Input,
				Output = (ushort)((output > 0m) ? Math.Round(output) : 0m)
			});
		}
		return outputs;
	}

	/// <summary>
	/// Returns the index of the first closest entry, because ties do not replace an earlier match.
	/// An empty list gives -1.
	/// </summary>
	private static int FindNearestIndex(IEnumerable<LinearizationDataEntry> list, float myValue)
	{
		int result = -1;
		float smallestDistance = float.MaxValue;
		int index = 0;
		foreach (LinearizationDataEntry item in list)
		{
			float distance = Math.Abs(myValue - item.Output);
			if (distance < smallestDistance)
			{
				smallestDistance = distance;
				result = index;
			}
			index++;
		}
		return result;
	}
}
