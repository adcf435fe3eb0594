using System;
using Prism.Mvvm;
using ByteSerializer;
using CommonDAVFramework.Helper;
using System.ComponentModel;
using CommonDAVFramework.Attributes;

namespace PelraVia.GeneratedCode
{
    /// <summary>
    /// Nested structure without a block type; serialized inside its owner in field order.
    /// </summary>
    [I18N("PelraVia")]
    //--- DO NOT CHANGE ANY CODE BELOW BY HAND ------------
    // This code is generated. Any changes will get lost, when regenerating it!
    public class MeasurementPeakVue : BindableBase, ByteSerializable
    {
		[IncludeInStream]
        public DigitalFilter _BandWidthSettings;
        [IncludeInStream]
        public float _SensitivityFactorVoltToSi;
        [IncludeInStream]
        public SpeedSetting _SpeedSetting;
        public MeasurementPeakVue()
        {
            initVars();

            //call custom "InitCustomCode" function if it was added
            var InitCustomCode = GetType().GetMethod("InitCustomCode", new Type[0]);
            if (InitCustomCode != null) InitCustomCode.Invoke(this, null);
        }
        
        private void initVars()
        {
            // Sub-objects are created up front so serialization never meets a null member.
            _BandWidthSettings = new DigitalFilter();
            // The sensitivity starts at zero, so it has to be set before values scale sensibly.
            _SensitivityFactorVoltToSi = 0.0f;
            _SpeedSetting = new SpeedSetting();
		}
        
        protected void CheckMarks() {
        }

            
        public DigitalFilter Bandwidthsettings
        {
            get { return _BandWidthSettings; }
            set { _BandWidthSettings = value; base.RaisePropertyChanged("Bandwidthsettings"); }
        }

        /// <summary>
        /// Factor from volts to SI units, stored as one float.
        /// </summary>
        [Description("lblSensitivityvalue")]
        public float Sensitivityfactorvolttosi
        {
            get { return _SensitivityFactorVoltToSi; }
            set { _SensitivityFactorVoltToSi = value; base.RaisePropertyChanged("Sensitivityfactorvolttosi"); }
        }

        public SpeedSetting Speedsetting
        {
            get { return _SpeedSetting; }
            set { _SpeedSetting = value; base.RaisePropertyChanged("Speedsetting"); }
        }
        }

            
        //--- DO NOT CHANGE ANY CODE ABOVE THIS LINE ------------
}
