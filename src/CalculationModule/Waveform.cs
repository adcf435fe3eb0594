/*
 * Reads a binary waveform record, a 28-byte header followed by one 32-bit word per sample, and
 * exposes it through the waveform interfaces. The constructor reads the header, then walks every
 * sample word once to collect tach and sync event times from flag bits in the low byte. Later
 * calls read sample values on demand from the same stream. GetReducedPointset turns a time window
 * into a min/max-reduced point list for plotting. TimeOffset, which a synchronizer can set, shifts
 * that window onto this record's own time axis.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace CalculationModule
{
    internal class Waveform: CommonCalculationInterface.IWaveformWithSync, CommonCalculationInterface.IWaveformWithTach, CommonCalculationInterface.IWaveform
    {
        /// <summary>
        /// Sum of the header fields read in ReadHeader: three 16-bit values, two bytes, a 64-bit
        /// value and three 32-bit values, 2+2+2+1+1+8+4+4+4.
        /// </summary>
        const long headerlen = 28;


        /// <summary>
        /// Every read moves this reader's shared stream position, so each reading method seeks to
        /// its own start first.
        /// </summary>
        BinaryReader br;

        /// <summary>
        /// Event times in seconds. They start empty so the counts are zero before the scan.
        /// </summary>
        double[] tachPosArr = new double[] { };
        double[] syncPosArr = new double[] { };

        float _scaling;
        int numberOfSample;

        double sampleFrequency;
        DateTime _time;
        double _timeOffset;

        public Waveform(Stream stream)
        {
            this.br = new BinaryReader(stream);
            ReadHeader();
            ScanForTachAndSync();
        }

        void ReadHeader()
        {
             br.ReadUInt16();
             br.ReadUInt16();
             br.ReadUInt16();
             br.ReadByte();
             br.ReadByte();
            br.ReadUInt64();
            this.SampleFrequency = br.ReadUInt32();
            _scaling = br.ReadSingle();
            numberOfSample = (int)br.ReadUInt32();
            // The uint count turns negative above int.MaxValue. Otherwise the stream must be long
            // enough for the header plus four bytes per sample.
            if(numberOfSample<0 || br.BaseStream.Length  < headerlen + numberOfSample * 4)
                throw new Exception("File Invalid");
        }

        public int NumberOfSample { get { return numberOfSample; } }

        public int NumberOfSync { get { return syncPosArr.Length; } }

        public int NumberOfTach { get { return tachPosArr.Length; } }

        public double SampleFrequency { get { return sampleFrequency; } set { sampleFrequency = value; } }

        public DateTime Time { get { return _time; } set { _time = value; } }

        public double TimeOffset { get { return _timeOffset; } set { _timeOffset = value; } }

        void ScanForTachAndSync()
        {
            long pos = Waveform.headerlen;
            if (br.BaseStream.Position != pos)
                br.BaseStream.Seek(pos, SeekOrigin.Begin);


            List<double> tachList = new List<double>();
            List<double> syncList = new List<double>();

            double syncPos = double.NaN;

            // Bit 0x80 marks a tach pulse, and its low five bits give how many 32nds of a sample
            // it lies before index i: i=100 with 8 gives 99.75. Each tach position becomes the
            // pending candidate. Bit 0x20 then records that candidate as a sync event and clears
            // it. Sync times are therefore a subset of tach times, and a sync flag with no pending
            // tach is ignored.
            for (int i = 0; i < NumberOfSample; i++)
            {
                int data = br.ReadInt32();
                if ((data & 0x80) > 0)
                {
                    int frac = data & 0x1f;
                     syncPos = i-frac / 32.0;
                    tachList.Add(syncPos );
                }
                if((data & 0x20) > 0 && !double.IsNaN(syncPos)  )
                {
                    syncList.Add(  syncPos );
                    syncPos = double.NaN;
                }
            }
            // Sample positions become seconds, e.g. 99.75 at 1000 Hz is 0.09975 s.
            this.tachPosArr = tachList.Select(x => x / SampleFrequency).ToArray();
            this.syncPosArr = syncList.Select(x => x / SampleFrequency).ToArray();
        }


        public void GetSamples(double[] buffer, int destinationIndex, int sourceIndex, int length)
        {
            long pos = Waveform.headerlen + sourceIndex * 4;
            if (br.BaseStream.Position != pos)
                br.BaseStream.Seek(pos, SeekOrigin.Begin);


            for (int i = 0; i < length; i++)
            {
                int data = br.ReadInt32();   //ab Bit 9 sind die 24 nutz bits enthalten
                // The low byte holds the flag bits read by ScanForTachAndSync, so it is cleared.
                // The upper 24 bits stay in place, the cast back to int restores their sign, and
                // the result is divided by the calibration factor.
                buffer[i+destinationIndex] = ( (int)(data & 0xFFFFFF00L) ) / _scaling;
            }
        }

        public void GetSycnTimes(double[] buffer, int destinationIndex, int sourceIndex, int length)
        {
            // Copies from the precomputed event arrays, so the range must lie within NumberOfSync
            // here, or NumberOfTach below, or Array.Copy throws.
            Array.Copy(syncPosArr, sourceIndex, buffer, destinationIndex, length);
        }

        public void GetTachTimes(double[] buffer, int destinationIndex, int sourceIndex, int length)
        {
            Array.Copy(tachPosArr, sourceIndex, buffer, destinationIndex, length);
        }


        /// <summary>
        /// Summary of one plot bucket: its first, last, lowest and highest sample, plus the
        /// bucket's start time. That time is NaN when the bucket falls outside the data.
        /// </summary>
        private struct ReducedPoint
        {

            public double Entry;
            public double Exit;
            public double Min;
            public double Max;

            public double time;
        }


        /// <summary>
        /// Window times map to sample indices via (t + TimeOffset) * sampleFrequency, and the span
        /// is split into count buckets of step samples each: 10000 samples and 500 buckets gives 20
        /// per bucket. All samples are loaded on every call, then the buckets are filled in
        /// parallel, each writing only its own array slot. A count of 0 yields an empty list.
        /// </summary>
        public List<Point> GetReducedPointset(int count, double begin, double end)
        {
            int beginpos = (int)Math.Floor((begin + TimeOffset) * sampleFrequency);
            int endpos = (int)Math.Ceiling((end + TimeOffset) * sampleFrequency);
            int length = endpos - beginpos;

            double step = (double)length / count;

            ReducedPoint[] buckets = new ReducedPoint[count];

            double[] values = new double[this.NumberOfSample];
            this.GetSamples(values, 0, 0, this.NumberOfSample);


            Parallel.For(0, count, pos =>
            {
                int index0 = (int)Math.Round(pos * step) + beginpos;
                int index1 = (int)Math.Round((pos + 1) * step) + beginpos;

                // Buckets reaching outside the record are flagged and later dropped, so a window
                // wider than the data simply yields fewer points. index1 may equal the length
                // because it is exclusive.
                if (index0 < 0 || index0 >= values.Length || index1 < 0 || index1 > values.Length)
                {
                    buckets[pos].time = double.NaN;
                    return;
                }


                double val = values[index0];
                buckets[pos].Entry = val;
                // Inverts the index mapping above, giving the time on the caller's axis.
                buckets[pos].time = index0 / sampleFrequency - TimeOffset;

                double max, min;
                min = val;
                max = val;

                // Starts at index0 so the entry value is included. If index0 equals index1 the
                // loop is skipped, and entry, min, max and exit are all the same value.
                for (int i = index0; i < index1; i++)
                {
                    val = values[i];

                    if (min > val)
                        min = val;
                    if (max < val)
                        max = val;
                }

                buckets[pos].Min = min;
                buckets[pos].Max = max;

                buckets[pos].Exit = val;
            });


            // Each bucket emits its entry, then min and max only when they differ from both ends,
            // then the exit if it differs from the entry. A flat bucket costs one point and a busy
            // one at most four, all at the bucket's start time.
            List<Point> points = new List<Point>();

            foreach (var item in buckets)
            {
                if (!double.IsNaN(item.time))
                {
                    points.Add(new Point(item.time, item.Entry));
                    if (item.Entry != item.Min && item.Exit != item.Min)
                    {

                        points.Add(new Point(item.time, item.Min));
                    }

                    if (item.Entry != item.Max && item.Exit != item.Max)
                    {
                        points.Add(new Point(item.time, item.Max));
                    }

                    if (item.Entry != item.Exit)
                    {
                        points.Add(new Point(item.time, item.Exit));
                    }
                }
            }

            return points;
        }
    }
}
