/*
 * Voltage window made of a hysteresis, a minimum, a maximum and a check mode, all stored in
 * declared order. It has no BlockType and derives from BindableBase, so each setter raises
 * PropertyChanged. Defaults are hysteresis 0 and check mode OFF. The constructor sets them, then
 * runs an optional public parameterless InitCustomCode method.
 */
namespace PelraVia.GeneratedCode
{
    using System.ComponentModel;
    using Prism.Mvvm;
    using ByteSerializer;
    using CommonDAVFramework.Attributes;
    using System.Reflection;
    using CommonDAVFramework.Helper;

    [I18NAttribute("PelraVia")]
    public class VoltageRange : BindableBase, ByteSerializable
    {
        // Start members definition
        [IncludeInStream]
        public float _Hysteresis;
        [IncludeInStream]
        public float _Min;
        [IncludeInStream]
        public float _Max;
        /// <summary>
        /// The CheckMethod enum is stored after the three floats, so the field order here is the
        /// stored order.
        /// </summary>
        [IncludeInStream]
        public CheckMethod _CheckMethod;
        // End members definition
        public VoltageRange()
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
            _Hysteresis = (float)0f;
            // The mode starts at OFF. Min and Max are left at 0, and nothing here requires Min to
            // be no greater than Max.
            _CheckMethod = CheckMethod.OFF;
        }

        protected void CheckMarks()
        {
        }
        
        // Start properties
        [Description("lblVoltmaxokvoltminok_Pro_100Hysteresis")]
        public float Hysteresis
        {
            get => _Hysteresis;
            set
            {
                _Hysteresis = value;
                RaisePropertyChanged(nameof(Hysteresis));
            }
        }

        [Description("lblUnitvolt")]
        public float Min
        {
            get => _Min;
            set
            {
                _Min = value;
                RaisePropertyChanged(nameof(Min));
            }
        }

        [Description("lblUnitvolt")]
        public float Max
        {
            get => _Max;
            set
            {
                _Max = value;
                RaisePropertyChanged(nameof(Max));
            }
        }
        /// <summary>
        /// The change notification uses the property name Checkmethod, which differs in case from
        /// the enum type name.
        /// </summary>
        public CheckMethod Checkmethod
        {
            get => _CheckMethod;
            set
            {
                _CheckMethod = value;
                RaisePropertyChanged(nameof(Checkmethod));
            }
        }
        // End properties
    }
}
