/*
 * One interpolation point: X and Y values plus an integer Order.
 */
namespace SpeedyBaseInterface.Interpolation
{
	public class InterpolationValue
	{
		public int Order { get; set; }

		public float ValueX { get; set; }

		public float ValueY { get; set; }
	}
}
