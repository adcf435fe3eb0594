/*
 * Holds one block of sampled data with its frequency, time, count, scale and resolution, and turns
 * the raw bytes into scaled doubles once, in the constructor. GetSample picks the sample width and
 * sign from Resolution, reads up to NoOfSample values from the start of Data and divides each by
 * Scale. The setters are protected, and Samples is only computed in the constructor.
 */
using System;
using System.Linq;

namespace BsonParser
{
    public class TimeData
    {
        public TimeData(float sampleFreq, uint currTime, uint noOfSample, float scale, uint resolution, byte[] data)
        {
            SampleFreq = sampleFreq;
            CurrTime = currTime;
            NoOfSample = noOfSample;
            Scale = scale;
            Resolution = resolution;
            Data = data;

            // This call must come after the assignments above, because GetSample reads Resolution,
            // NoOfSample, Data and Scale.
            Samples = GetSample();
        }

        private double[] GetSample()
        {
            double[] samples = null;
            switch (Resolution)
            {
                case 1: // 1 :	8Bit (sbyte)
                    // The counts are capped so that at most 8192 bytes are read: 8192 one-byte
                    // samples here, then 4096 two-byte or 2048 four-byte samples below.
                    samples = new double[Math.Min(8192, (int)NoOfSample)];
                    for (int i = 0; i < samples.Length; i++)
                    {
                        // The byte is read as signed, so 0xF0 with Scale 2 gives -16 / 2 = -8.
                        samples[i] = (double)(sbyte)Data[i] / (double)Scale;
                    }
                    break;
                case 2: // 2 :	8Bit (byte)
                    samples = new double[Math.Min(8192, (int)NoOfSample)];
                    for (int i = 0; i < samples.Length; i++)
                    {
                        // The byte is read as unsigned, so 0xF0 with Scale 2 gives 240 / 2 = 120.
                        samples[i] = (double)Data[i] / (double)Scale;
                    }
                    break;
                case 3: // 3 :	16Bit
                    samples = new double[Math.Min(4096, (int)NoOfSample)];
                    for (int i = 0; i < samples.Length; i++)
                    {
                        // Sample i is built from bytes 2i and 2i+1 in the machine's byte order.
                        samples[i] = (double)BitConverter.ToInt16(Data, i * 2) / (double)Scale;
                    }
                    break;
                case 4: // 4	: 16Bit
                    samples = new double[Math.Min(4096, (int)NoOfSample)];
                    for (int i = 0; i < samples.Length; i++)
                    {
                        samples[i] = (double)BitConverter.ToUInt16(Data, i * 2) / (double)Scale;
                    }
                    break;
                case 5: // 5	: 32Bit
                    samples = new double[Math.Min(2048, (int)NoOfSample)];
                    for (int i = 0; i < samples.Length; i++)
                    {
                        // Sample i is built from bytes 4i to 4i+3.
                        samples[i] = (double)BitConverter.ToInt32(Data, i * 4) / (double)Scale;
                    }
                    break;
                case 6: // 6	: 32Bit
                    samples = new double[Math.Min(2048, (int)NoOfSample)];
                    for (int i = 0; i < samples.Length; i++)
                    {
                        samples[i] = (double)BitConverter.ToUInt32(Data, i * 4) / (double)Scale;
                    }
                    break;
                // Any other resolution, including 0, gives an empty array and no error.
                default:
                    samples = new double[0];
                    break;
            }
            return samples;
        }
        public float SampleFreq { get { return _sampleFreq; } protected set { _sampleFreq = value; } }
        public uint CurrTime { get { return _currTime; } protected set { _currTime = value; } }
        public uint NoOfSample { get { return _noOfSample; } protected set { _noOfSample = value; } }
        /// <summary>
        /// Every sample is divided by this value, so a zero scale gives infinities or NaN rather
        /// than an exception.
        /// </summary>
        public float Scale { get { return _scale; } protected set => _scale = value; }
        public uint Resolution { get { return _resolution; } protected set { _resolution = value; } }
        public byte[] Data { get { return _data; } protected set => _data = value; }
        
        public double[] Samples { get { return _samples; } protected set { _samples = value; } }

        private float _sampleFreq;
        private uint _currTime;
        private uint _noOfSample;
        private float _scale;
        private uint _resolution;
        private Double[] _samples;
        /// <summary>
        /// The constructor replaces this default array with its data argument.
        /// </summary>
        private byte[] _data = new byte[8192];
    }
}
