namespace PelraVia.GeneratedCode {
    // C# Code for BLOCK.DigitalFilter
    // There are missing mark #CR#:CHECK# in include model
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using DravaRia.AtgCommunication;
    using CommonDAVFramework.Attributes;
    using CommonDAVFramework.Helper;
    using Prism.Mvvm;
    using ByteSerializer;
    using System.Windows.Threading;
    using CommonDAVFramework;

    [I18NAttribute("PelraVia")]
    public class DigitalFilter : BindableBase, ByteSerializable {
        public DigitalFilter() {
            this.initVars();
            var mi = this.GetType().GetMethod("InitCustomCode", new Type[0]);
            if (mi != null)
                mi.Invoke(this, null);
        }
        private void initVars() {
            this._Type = FilterType.BUTT_HIGHPASS;
            this._Order = ((short)(4));
            this._Ripple = ((short)(10));
            this._CutoffFrequencyLow = 1F;
            this._CutoffFrequencyHigh = 1000F;
            
        }
        
        [Description("lblBUTTERWORTHCHEBYCHEFF_1")]
        public FilterType Type { 
            get { return _Type; }
            set { _Type = value; RaisePropertyChanged("Type"); } 
        }
        [IncludeInStream()]
        public FilterType _Type;

        [Description("lbl110")]
        [RangeValidator(Min = "1", Max = "10")]
        public short Order { 
            get { return _Order; }
            set { _Order = value; RaisePropertyChanged("Order"); } 
        }
        [IncludeInStream()]
        public short _Order;

        [Description("lblRipplevalueindbintherange0010011")]
        public short Ripple { 
            get { return _Ripple; }
            set { _Ripple = value; RaisePropertyChanged("Ripple"); } 
        }
        [IncludeInStream()]
        public short _Ripple;

        public short Damping { 
            get { return _Damping; }
            set { _Damping = value; RaisePropertyChanged("Damping"); } 
        }
        [IncludeInStream()]
        public short _Damping;

        public short Reserved { 
            get { return _Reserved; }
            set { _Reserved = value; RaisePropertyChanged("Reserved"); } 
        }
        [IncludeInStream()]
        public short _Reserved;

        public float Cutofffrequencylow { 
            get { return _CutoffFrequencyLow; }
            set { _CutoffFrequencyLow = value; RaisePropertyChanged("Cutofffrequencylow"); } 
        }
        [IncludeInStream()]
        public float _CutoffFrequencyLow;

        public float Cutofffrequencyhigh { 
            get { return _CutoffFrequencyHigh; }
            set { _CutoffFrequencyHigh = value; RaisePropertyChanged("Cutofffrequencyhigh"); } 
        }
        [IncludeInStream()]
        public float _CutoffFrequencyHigh;

        #if CHECK
        protected void CheckMarks() {
        }
        #else
        protected void CheckMarks() {}
        #endif
        public void SetFilter(FilterType type, short order, short ripple, short damping, float cutoffFrequencyLow, float cutoffFrequencyHigh) {
            this.Type = type;
            this.Order = order;
            this.Ripple = ripple;
            this.Damping = damping;
            this.Cutofffrequencylow = cutoffFrequencyLow;
            this.Cutofffrequencyhigh = cutoffFrequencyHigh;
        }
    }
}
