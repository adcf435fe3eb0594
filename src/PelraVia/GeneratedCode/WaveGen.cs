/*
 * Block record of type 0x05DB describing a waveform setup: a measurement type, an entry count, a
 * frequency, a DC voltage and an array of Waveform entries. The count and the array length are
 * separate fields that nothing here keeps in step. The setters do not raise change notification.
 * The constructor sets the sine type and an 8-slot array, then runs an optional InitCustomCode
 * hook.
 */
namespace PelraVia.GeneratedCode
{
    using System;
    using System.ComponentModel;
    using ByteSerializer;
    using CommonDAVFramework.Attributes;
    using DravaRia.AtgCommunication;
    using System.Reflection;
    using CommonDAVFramework.Helper;

    [I18NAttribute("PelraVia")]
    [BlockType((uint)0x05DBu)]
    public class WaveGen : AbstractBlock, ByteSerializable
    {
        // Start members definition
        [IncludeInStream]
        public WaveformType _MeasType;
        [IncludeInStream]
        public System.UInt16 _NoOfEntries;
        [IncludeInStream]
        public float _Freq;
        [IncludeInStream]
        public float _VoltDC;
        [IncludeInStream]
        public global::PelraVia.GeneratedCode.Waveform[] _Entry;
        // End members definition
        public WaveGen()
        {
            initVars();

        MethodInfo mi = this.GetType().GetMethod("InitCustomCode");
            if (mi != null)
            {
                 mi.Invoke(this, null);
            }
        }

        void initVars()
        {
            // Sine is the starting measurement type. _NoOfEntries stays 0 even though the array
            // below has 8 slots.
            _MeasType = WaveformType.WAVEGEN_MEAS_TYPE_SIN;
            // Eight slots are allocated up front. Assigning Entry can replace the array with one
            // of any length.
            _Entry = ArrayHelper.InitArray<Waveform>(8);
        }

        protected void CheckMarks()
        {
        }
        
        // Start properties
        public WaveformType Meastype
        {
            get => _MeasType;
            set
            {
                _MeasType = value;
            }
        }

        public ushort Noofentries
        {
            get => _NoOfEntries;
            set
            {
                _NoOfEntries = value;
            }
        }

        [Description("lblReal_Freq96000_Pro_Round96000_Pro_F32freqexamplef32freq700hzreal_Freq700729927")]
        public float Freq
        {
            get => _Freq;
            set
            {
                // Stores the value as given, with no rounding or range check here.
                _Freq = value;
            }
        }

        [Description("lblDcvoltage")]
        public float Voltdc
        {
            get => _VoltDC;
            set
            {
                _VoltDC = value;
            }
        }

        /// <summary>
        /// Hands out the live array, so edits to its elements change this block's stored entries.
        /// </summary>
        public Waveform[] Entry
        {
            get => _Entry;
            set
            {
                _Entry = value;
            }
        }
        // End properties
    }
}
