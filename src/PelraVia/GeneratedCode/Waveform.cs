/*
 * One waveform entry: an order number, a phase shift and an AC voltage, stored in declared order.
 * It derives from BindableBase and raises PropertyChanged on each set, so entries can be edited in
 * bound views. It has no BlockType of its own, and WaveGen holds these entries in its array.
 */
namespace PelraVia.GeneratedCode
{
    using System;
    using System.ComponentModel;
    using Prism.Mvvm;
    using ByteSerializer;
    using CommonDAVFramework.Attributes;
    using System.Reflection;
    using CommonDAVFramework.Helper;

    [I18NAttribute("PelraVia")]
    public class Waveform : BindableBase, ByteSerializable
    {
        // Start members definition
        [IncludeInStream]
        public System.Int16 _OrderNumber;
        [IncludeInStream]
        public System.Int16 _PhaseShift;
        [IncludeInStream]
        public float _VoltAC;
        // End members definition
        public Waveform()
        {
            initVars();

        MethodInfo mi = this.GetType().GetMethod("InitCustomCode");
            if (mi != null)
            {
                 mi.Invoke(this, null);
            }
        }

        /// <summary>
        /// No explicit defaults, so a new entry has order 0, phase shift 0 and voltage 0.
        /// </summary>
        void initVars()
        {
        }

        protected void CheckMarks()
        {
        }
        
        // Start properties
        [Description("lblOrdernumberexception11_Pro_2Orderand21_Pro_3Order")]
        public short Ordernumber
        {
            get => _OrderNumber;
            set
            {
                _OrderNumber = value;
                RaisePropertyChanged(nameof(Ordernumber));
            }
        }

        /// <summary>
        /// The 1 to 360 range exists only as attribute metadata. The setter stores any short, so 0
        /// or 400 is accepted here, and the default of 0 already falls outside the range.
        /// </summary>
        [Description("lbl1360Degrees")]
        [RangeValidator(Min="1", Max="360")]
        public short Phaseshift
        {
            get => _PhaseShift;
            set
            {
                _PhaseShift = value;
                RaisePropertyChanged(nameof(Phaseshift));
            }
        }

        [Description("lblPeak2peakacvoltage")]
        public float Voltac
        {
            get => _VoltAC;
            set
            {
                _VoltAC = value;
                RaisePropertyChanged(nameof(Voltac));
            }
        }
        // End properties
    }
}
