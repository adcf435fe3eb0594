/*
 * Contracts for interpolating a point at X from value pairs, and for objects holding such pairs.
 */
using System.Collections.Generic;

namespace SpeedyBaseInterface.Interpolation
{
	public interface IInterpolation
	{
		InterpolationValue CalculateInterpolationValue(float X, IEnumerable<InterpolationValue> ValuePairs);
	}

	public interface IInterpolationBase
	{
		IEnumerable<InterpolationValue> ValuePairs { get; set; }
	}
}
