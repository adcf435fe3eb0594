/*
 * Evaluates at X the quadratic Lagrange polynomial through exactly three points, computing in
 * decimal; any other point count leaves ValueY at 0.
 */
using SpeedyBaseInterface.Interpolation;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace SpeedyConverterModule.Profile.Interpolation
{
  /// <summary>
  /// Quelle: https://en.wikipedia.org/wiki/Lagrange_polynomial
  /// </summary>
  public class InterpolationImpl : IInterpolation
  {
    public InterpolationValue CalculateInterpolationValue(float X, IEnumerable<InterpolationValue> Values)
    {
      var ret = new InterpolationValue() { Order = 1, ValueX = X };
      ret.ValueY = 0;
      // Values is enumerated several times here, once per count and element access.
      if (Values != null && Values.Count() == 3)
      {
        //dazu noch eine 3 Punkte Interpolation
        var x = (decimal)X;
        var x0 = (decimal)Values.ElementAtOrDefault(0).ValueX;
        var y0 = (decimal)Values.ElementAtOrDefault(0).ValueY;

        var x1 = (decimal)Values.ElementAtOrDefault(1).ValueX;
        var y1 = (decimal)Values.ElementAtOrDefault(1).ValueY;

        var x2 = (decimal)Values.ElementAtOrDefault(2).ValueX;
        var y2 = (decimal)Values.ElementAtOrDefault(2).ValueY;

        // Each factor is one point's basis polynomial, 1 at its own x and 0 at the other two; for
        // example, (0,0),(1,1),(2,4) at x=3 give 1·0 − 3·1 + 3·4 = 9. Two equal x values make a
        // divisor zero, and decimal division then throws.
        var factor = (x - x1) * (x - x2) / ((x0 - x1) * (x0 - x2));
        var sum = factor * y0;

        factor = (x - x0) * (x - x2) / ((x1 - x0) * (x1 - x2));
        sum += factor * y1;

        factor = (x - x0) * (x - x1) / ((x2 - x0) * (x2 - x1));
        sum += factor * y2;

        ret.ValueY = (float)sum;
      }
      return ret;
    }
  }
}
