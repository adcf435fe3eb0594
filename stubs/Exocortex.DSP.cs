// Stand-in for Exocortex.DSP (FFT library, not served here): its complex number and in-place FFT; the
// transform itself is handed on to MathNet.Numerics.
using System;
using MathNet.Numerics.IntegralTransforms;

namespace Exocortex.DSP
{
    public struct Complex
    {
        public double Re;
        public double Im;

        public Complex(double real, double imaginary)
        {
            Re = real;
            Im = imaginary;
        }

        public double GetModulus()
        {
            return Math.Sqrt(Re * Re + Im * Im);
        }

        /// <summary>The phase angle in radians, -pi to pi.</summary>
        public double GetArgument()
        {
            return Math.Atan2(Im, Re);
        }
    }

    public enum FourierDirection
    {
        Forward = 1,
        Backward = -1
    }

    public static class Fourier
    {
        /// <summary>Transforms the first length values in place: forward is unscaled with exp(-i...), backward is the inverse (scaled by 1/length).</summary>
        public static void FFT(Complex[] data, int length, FourierDirection direction)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            if (length < 0 || length > data.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(length));
            }

            var buffer = new System.Numerics.Complex[length];
            for (var i = 0; i < length; i++)
            {
                buffer[i] = new System.Numerics.Complex(data[i].Re, data[i].Im);
            }

            if (direction == FourierDirection.Forward)
            {
                MathNet.Numerics.IntegralTransforms.Fourier.Forward(buffer, FourierOptions.Matlab);
            }
            else
            {
                MathNet.Numerics.IntegralTransforms.Fourier.Inverse(buffer, FourierOptions.Matlab);
            }

            for (var i = 0; i < length; i++)
            {
                data[i] = new Complex(buffer[i].Real, buffer[i].Imaginary);
            }
        }
    }
}
