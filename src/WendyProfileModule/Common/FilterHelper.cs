/*
 * Writes a digital filter's six settings in one call and checks a filter against expected
 * settings. CheckFilter compares the type, order, ripple and damping in that order and throws
 * ProfileConstandException naming the first field that differs.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using WendyBaseInterface.WendyProfile;

namespace WendyProfileModule.Common
{
	public class FilterHelper
	{
		/// <summary>
		/// Assigns the arguments to the filter one to one; no value is validated or converted here.
		/// </summary>
		public static void SetFilter(DigitalFilter filter, FilterType type, short order, short ripple, short damping, float cutofffrequencylow, float cutofffrequencyhigh)
		{
			filter.Type = type;
			filter.Order = order;
			filter.Ripple = ripple;
			filter.Damping = damping;
			filter.Cutofffrequencylow = cutofffrequencylow;
			filter.Cutofffrequencyhigh = cutofffrequencyhigh;
		}

		public static void CheckFilter(DigitalFilter filter, FilterType type, short order, short ripple, short damping, float cutofffrequencylow, float cutofffrequencyhigh)
		{
			// When ProfileHelper.checkInactive() reports true, the method returns before any
			// comparison.
			if (ProfileHelper.checkInactive()) { return; }

			if (filter.Type != type)
			{
				throw new ProfileConstandException("DigitalFilter.Type", "d:\\AzureAgent\\1\\s\\src\\WendyProfileModule\\Common\\FilterHelper.cs", "CheckFilter", 27);
			}
			if (filter.Order != order)
			{
				throw new ProfileConstandException("DigitalFilter.Order", "d:\\AzureAgent\\1\\s\\src\\WendyProfileModule\\Common\\FilterHelper.cs", "CheckFilter", 28);
			}
			if (filter.Ripple != ripple)
			{
				throw new ProfileConstandException("DigitalFilter.Ripple", "d:\\AzureAgent\\1\\s\\src\\WendyProfileModule\\Common\\FilterHelper.cs", "CheckFilter", 29);
			}
			if (filter.Damping != damping)
			{
				throw new ProfileConstandException("DigitalFilter.Damping", "d:\\AzureAgent\\1\\s\\src\\WendyProfileModule\\Common\\FilterHelper.cs", "CheckFilter", 30);
			}
		}
	}
}
