/*
 * Resolves the CalculationModule exports from a DryIoc container using the MEF attributed model
 * and checks their numeric results on signals made here. Synthetic sines test the spectrum and the
 * phase. A fixed text tests the CRC. Snapshot streams are built in memory, loaded, and then
 * aligned by their sync marks. The services are resolved once per class and shared by all tests,
 * so the tests depend on none of them holding state between calls.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using CommonCalculationInterface;
using DryIoc;
using DryIoc.MefAttributedModel;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DeviceUtility.Tests.Calculation
{
    /// <summary>
    /// The exports of CalculationModule, resolved from the container as App.CreateContainerExtension
    /// builds it: spectrum, phase and SI prefixes (ICalculation), CRC-16 (ICrcManager), snapshot
    /// files (IWaveformLoader) and their synchronization (IWaveformSynchronizer).
    /// </summary>
    [TestClass]
    public class CalculationTests
    {
        /// <summary>
        /// Static, because ClassInitialize runs once and fills these fields before any test runs.
        /// </summary>
        private static ICalculation calculation;
        private static ICrcManager crc;
        private static IWaveformLoader loader;
        private static IWaveformSynchronizer synchronizer;

        [ClassInitialize]
        public static void Init(TestContext context)
        {
            var container = new Container().WithMefAttributedModel();
            // Registering the whole assembly of Calculation exports every attributed type in it,
            // so the four interfaces resolve to whatever that assembly exports.
            container.RegisterExports(new[] { typeof(CalculationModule.Calculation).Assembly });
            calculation = container.Resolve<ICalculation>();
            crc = container.Resolve<ICrcManager>();
            loader = container.Resolve<IWaveformLoader>();
            synchronizer = container.Resolve<IWaveformSynchronizer>();
        }

        private static SampleStruct Sine(double samplingRate, int count, double frequency, double amplitude)
        {
            // Sample i is amplitude * sin(2π f i / rate), so at rate 1000 and f 50 one period
            // takes 20 samples.
            return new SampleStruct(samplingRate, Enumerable.Range(0, count).Select(i => amplitude * Math.Sin(2 * Math.PI * frequency * i / samplingRate)).ToArray());
        }

        [TestMethod]
        public void CalcFrequencySpectrum_SinePeaksAtItsFrequencyWithItsAmplitude()
        {
            // 1000 samples are resampled to 1024 points first; the bin width stays 1 Hz.
            var spectrum = calculation.CalcFrequencySpectrum(Sine(1000, 1000, 50, 3.0));

            // 1024 points give 512 bins of 1 Hz each, so a 50 Hz sine peaks at index 50, and its
            // height is within 0.1 of the amplitude.
            int peak = Array.IndexOf(spectrum.samples, spectrum.samples.Max());
            Assert.AreEqual(512, spectrum.samples.Length);
            Assert.AreEqual(50.0, peak * spectrum.frequencyStep, 1e-9);
            Assert.AreEqual(3.0, spectrum.samples[peak], 0.1);
        }

        [TestMethod]
        public void CalcPhase_LongSignalHasTheBinsOfTheSpectrum()
        {
            // 8000 samples are cut down to 4096 points, as for the spectrum, so phase and amplitude
            // share their bins; a sine has -90 degrees at its frequency.
            var time = Sine(8000, 8000, 100, 1.0);
            var spectrum = calculation.CalcFrequencySpectrum(time);
            var phase = calculation.CalcPhase(time);

            // Both results come from the same 4096-point cut, so their lengths and steps agree;
            // the tested bin is round(100 / step).
            Assert.AreEqual(spectrum.samples.Length, phase.samples.Length);
            Assert.AreEqual(spectrum.frequencyStep, phase.frequencyStep, 1e-12);
            Assert.AreEqual(-90.0, phase.samples[(int)Math.Round(100 / phase.frequencyStep)], 2.0);
        }

        [TestMethod]
        [DataRow(0.0042, 1000.0, "m")]
        [DataRow(1e30, 1.0, null)]
        public void GetFittingSIPrefix_GivesScaleAndPrefix(double value, double scale, string prefix)
        {
            var result = calculation.GetFittingSIPrefix(value);

            // 0.0042 scales by 1000 to 4.2 with prefix "m"; 1e30 gets scale 1 and no prefix.
            Assert.AreEqual(scale, result.Item1, scale * 1e-9);
            Assert.AreEqual(prefix, result.Item2);
        }

        [TestMethod]
        public void CalcCRC_KnownTextGivesKnownValue_FromBytesAndFromStream()
        {
            var data = Encoding.ASCII.GetBytes("123456789");
            var stream = new MemoryStream(data) { Position = 4 };

            // "123456789" is the usual check string for CRC variants, and 0x29B1 is the value
            // expected here.
            Assert.AreEqual((ushort)0x29B1, crc.CalcCRC(data));
            // A seekable stream is read from its start and keeps the caller's position.
            Assert.AreEqual((ushort)0x29B1, crc.CalcCRC(stream));
            // The stream was left at position 4 before the call and must still be there
            // afterwards.
            Assert.AreEqual(4, stream.Position);
        }

        /// <summary>
        /// A snapshot file: 28-byte header, then one 32-bit word per sample (value in the top 24
        /// bits, 0x80 tach, 0x20 sync, bits 0-4 the sub-sample offset in 1/32).
        /// </summary>
        private static MemoryStream Snapshot(uint sampleRate, float scaling, int[] values, int[] syncAt, uint sampleNo)
        {
            var stream = new MemoryStream();
            var bw = new BinaryWriter(stream);
            // The header takes 6 + 2 + 8 + 4 + 4 + 4 = 28 bytes, with the sample rate, the scaling
            // and the sample count in its last 12.
            bw.Write((ushort)7); bw.Write((ushort)1); bw.Write((ushort)2); bw.Write((byte)0); bw.Write((byte)3);
            bw.Write(123456789UL); bw.Write(sampleRate); bw.Write(scaling); bw.Write(sampleNo);
            for (int i = 0; i < values.Length; i++)
            {
                // 0xA0 sets both the tach bit 0x80 and the sync bit 0x20, with a sub-sample offset
                // of 0, so each marked sample counts once as sync and once as tach.
                bw.Write((values[i] << 8) | (syncAt.Contains(i) ? 0xA0 : 0));
            }

            stream.Position = 0;
            return stream;
        }

        [TestMethod]
        public void LoadWaveform_SnapshotLoadsWithItsSamplesAndHeader()
        {
            // -8388608 and 8388607 are the limits of 24-bit signed values; shifted left by 8 they
            // still fit an int.
            int[] values = { 0, 100, -100, 4000, -8388608, 8388607 };
            var waveform = loader.LoadWaveform(Snapshot(500, 2f, values, new[] { 2, 4 }, (uint)values.Length));

            Assert.IsNotNull(waveform);
            Assert.AreEqual(values.Length, waveform.NumberOfSample);
            Assert.AreEqual(500.0, waveform.SampleFrequency);
            var samples = new double[values.Length];
            waveform.GetSamples(samples, 0, 0, values.Length);
            // Loaded samples are the word without its flag byte divided by the scaling, so value
            // 100 gives 100 * 256 / 2 = 12800.
            CollectionAssert.AreEqual(values.Select(v => v * 256 / 2.0).ToArray(), samples);

            var sync = new double[((IWaveformWithSync)waveform).NumberOfSync];
            ((IWaveformWithSync)waveform).GetSycnTimes(sync, 0, 0, sync.Length);
            // Sync marks at samples 2 and 4 at 500 Hz give times of 0.004 s and 0.008 s.
            CollectionAssert.AreEqual(new[] { 2 / 500.0, 4 / 500.0 }, sync);
            Assert.AreEqual(2, ((IWaveformWithTach)waveform).NumberOfTach);
        }

        [TestMethod]
        [DataRow(6, 5, DisplayName = "header announces more samples than the file holds")]
        [DataRow(0, 0, DisplayName = "file shorter than the header")]
        public void LoadWaveform_TooShortFileGivesNull(int sampleNo, int written)
        {
            var stream = Snapshot(500, 1f, new int[written], new int[0], (uint)sampleNo);
            if (sampleNo == 0)
            {
                // Cutting the stream to 20 bytes leaves it shorter than the 28-byte header.
                stream.SetLength(20);
            }

            Assert.IsNull(loader.LoadWaveform(stream));
        }

        [TestMethod]
        public void Synchronize_ShiftsWaveformsOntoTheSyncsOfTheMaster()
        {
            var master = loader.LoadWaveform(Snapshot(100, 1f, new int[50], new[] { 10, 30 }, 50));
            var other = loader.LoadWaveform(Snapshot(100, 1f, new int[50], new[] { 14, 34 }, 50));

            // Master syncs are at 0.1 s and 0.3 s, and the other waveform's at 0.14 s and 0.34 s,
            // so the other moves by 0.04 s while the master stays at 0.
            synchronizer.Synchronize((IWaveformWithSync)master, (IWaveformWithSync)master, (IWaveformWithSync)other);

            Assert.AreEqual(0.0, master.TimeOffset, 1e-12);
            Assert.AreEqual(0.04, other.TimeOffset, 1e-12);
        }
    }
}
