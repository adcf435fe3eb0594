/*
 * Turns a sampled time signal into a single-sided amplitude spectrum or a phase spectrum in
 * degrees with the Exocortex FFT. It also offers linear-interpolation resampling and SI prefix
 * selection for display. Both spectrum methods first use Resample to bring the sample count to a
 * power of two no greater than 4096, so the FFT call only ever gets power-of-two lengths. They
 * then transform the real samples as complex numbers and keep the lower half of the bins. The
 * class is exported through MEF as the ICalculation implementation.
 */
using Exocortex.DSP;
using System;
using System.ComponentModel.Composition;
using System.Linq;

namespace CalculationModule
{
    [Export(typeof(CommonCalculationInterface.ICalculation))]
    public class Calculation : CommonCalculationInterface.ICalculation
    {
        /// <summary>
        /// Clears the lowest set bit, so the result is zero only when at most one bit is set: 1, 2
        /// and 4096 pass, 3000 fails. 0 also passes, which lets an empty signal skip resampling.
        /// </summary>
        static bool IsPowerOf2(int x)
        {
            return (x & (x - 1)) == 0;
        }

        public CommonCalculationInterface.SpectrumStruct CalcFrequencySpectrum(CommonCalculationInterface.SampleStruct time)
        {
            var signal = time;

            // Longer signals are reduced to 4096 points by interpolation. 4096 is itself a power
            // of two, so the block below then leaves them alone.
            if (signal.Count > 4096) signal = Resample(signal, 4096);
            if (!IsPowerOf2(signal.Count))
            {
                int paddedCount = 1;

                // Finds the next power of two at or above the count: 3000 gives 4096 and 600 gives
                // 1024. The signal is then stretched to that length by interpolation rather than
                // padded with zeros.
                while (paddedCount < signal.Count)
                {
                    paddedCount = paddedCount * 2;
                }

                signal = Resample(signal, paddedCount);
            }

            CommonCalculationInterface.SpectrumStruct result = new CommonCalculationInterface.SpectrumStruct();

            // An empty signal gets no FFT. The else branch returns a one-element zero array and
            // leaves frequencyStep unset.
            if (signal.Count != 0)
            {

                // Bin spacing is sampling rate over point count, e.g. 1024 points at 10240 gives
                // 10 per bin.
                result.frequencyStep = signal.samplingRate / signal.Count;
                var cmplxbuff = signal.samples.Select(x => new Complex(x, 0.0)).ToArray();

                Fourier.FFT(cmplxbuff, cmplxbuff.Length, FourierDirection.Forward);
                // For real input the upper half of the FFT mirrors the lower half, so only bins 0
                // to N/2-1 are kept. Each modulus is divided by N/2 so that a sinusoid's bin comes
                // out near its amplitude.
                result.samples = cmplxbuff.Take(cmplxbuff.Length / 2).Select(x => x.GetModulus() / (cmplxbuff.Length / 2)).ToArray();
            }
            else
                result.samples = new double[1];

            return result;
        }

        public CommonCalculationInterface.SampleStruct Resample(CommonCalculationInterface.SampleStruct Input, int targetSampleCnt)
        {
            double duration = (Input.samplingRate / Input.Count) * targetSampleCnt;
            CommonCalculationInterface.SampleStruct result = new CommonCalculationInterface.SampleStruct(duration, new double[targetSampleCnt]);
            for (int i = 0; i < targetSampleCnt; i++)
            {
                // Maps output index i back onto the input axis: 3 inputs to 4 outputs gives
                // positions 0, 0.75, 1.5 and 2.25. For a non-empty input the position stays below
                // Input.Count, so intIndex is a valid index.
                double sourceIndex = (double)i / (double)targetSampleCnt * Input.Count;
                int intIndex = (int)Math.Floor(sourceIndex);
                double frac = sourceIndex - intIndex;

                result.samples[i] = Input.samples[intIndex];
                // The last input sample has no right neighbour, so its value is held: in the
                // 3-to-4 example, position 2.25 just copies sample 2.
                if (intIndex + 1 < Input.Count)
                {
                    result.samples[i] = Input.samples[intIndex] * (1.0 - frac) + Input.samples[intIndex + 1] * frac;
                }
            }
            return result;
        }

        public Tuple<double, string>  GetFittingSIPrefix(double value)
        {
            // Rounds the decade down to a multiple of three. For 4700, log10 is 3.67, giving exp
            // 3, prefix k and scale 0.001, so it shows as 4.7 k. For 0.05, log10 is -1.3 and
            // floor(-0.43) is -1, giving exp -3, prefix m and scale 1000, so 50 m.
            int exp = (int)Math.Floor(Math.Log10(value)/3.0) * 3;
            string prefix = null;
            double scale = 1.0;
            switch (exp)
            {
                case 24: prefix = "Y";break;
                case 21: prefix = "Z"; break;
                case 18: prefix = "E"; break;
                case 15: prefix = "P"; break;
                case 12: prefix = "T"; break;
                case 9: prefix = "G"; break;
                case 6: prefix = "M"; break;
                case 3: prefix = "k"; break;
                case 0: prefix = ""; break;
                case -3: prefix = "m"; break;
                case -6: prefix = "µ"; break;
                case -9: prefix = "n"; break;
                case -12: prefix = "p"; break;
                case -15: prefix = "f"; break;
                case -18: prefix = "a"; break;
                case -21: prefix = "y"; break;
                case -24: prefix = "z"; break;

            }
            // Exponents outside the table leave prefix null and scale at 1, so callers must handle
            // a null prefix and show the value unscaled.
            if(prefix != null)
            {
                scale= Math.Pow(10, -exp);
            }

            return Tuple.Create(scale, prefix);
        }

        /// <summary>
        /// Uses the same preparation and FFT as CalcFrequencySpectrum, but each kept bin reports
        /// its phase angle instead of its magnitude.
        /// </summary>
        public CommonCalculationInterface.PhaseStruct CalcPhase(CommonCalculationInterface.SampleStruct time)
        {
            var signal = time;

            if (signal.Count > 4096) signal = Resample(signal, 4096);
                if (!IsPowerOf2(signal.Count))
            {
                int paddedCount = 1;

                while (paddedCount < signal.Count)
                {
                    paddedCount = paddedCount * 2;
                }

                signal = Resample(signal, paddedCount);
            }

            CommonCalculationInterface.PhaseStruct result = new CommonCalculationInterface.PhaseStruct();

            if (signal.Count != 0)
            {
                result.frequencyStep = signal.samplingRate / signal.Count;
                var cmplxbuff = signal.samples.Select(x => new Complex(x, 0.0)).ToArray();

                Fourier.FFT(cmplxbuff, cmplxbuff.Length, FourierDirection.Forward);
                // Multiplying by 360/2π converts each bin's phase from radians to degrees.
                result.samples = cmplxbuff.Take(cmplxbuff.Length / 2).Select(x => x.GetArgument() * 360.0 / (2.0 * Math.PI)).ToArray();
            }
            else
                result.samples = new double[1];

            return result;
        }
    }
}
