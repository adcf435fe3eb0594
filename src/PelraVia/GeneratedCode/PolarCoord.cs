/*
 * Holds one magnitude and phase pair as a bindable object that is serialized as two floats in
 * declaration order. The constructor sets defaults and then runs an optional parameterless
 * InitCustomCode hook found by reflection. Each setter raises a change notification under its own
 * property name.
 */
namespace PelraVia.GeneratedCode
{
    // Common namespaces used by the generated code
    using System;
    using System.ComponentModel;

    using DravaRia.AtgCommunication;
    using ByteSerializer;
    using DryIoc;
    using Prism.Mvvm;
    using FluentValidation;
    using CommonDAVFramework.Attributes;
    using CommonDAVFramework.Helper;

    /// <summary>
    /// A magnitude and phase pair, serialized as two floats.
    /// </summary>
    [I18N("PelraVia")]
    public class PolarCoord : BindableBase, ByteSerializable
    {
        [IncludeInStream]
        public float _Mag;


        [IncludeInStream]
        public float _Phase;

        public PolarCoord()
            : base()
        {
            InitVars();
            var customInitCode = this.GetType().GetMethod("InitCustomCode", new Type[0]);
            if (customInitCode != null)
            {
                customInitCode.Invoke(this, null);
            }
        }

        private void InitVars()
        {
            // Only the magnitude is set explicitly; the phase keeps the float default, so a new
            // instance is magnitude 0 at phase 0.
            _Mag = 0f;
        }

        protected void CheckMarks()
        {
        }


    # region block accessors (generated)

        /// <summary>
        /// The UI validates the magnitude to 0 to 10. Phase has no range check.
        /// </summary>
        [RangeValidator(Min = "0", Max = "10")]
        public float Mag
        {
            get
            {
                return _Mag;
            }
            set
            {
                // The assignment itself accepts any float, such as 12.5; the 0 to 10 limit applies
                // only where the validator attribute is evaluated.
                _Mag = value;

                RaisePropertyChanged();
            }
        }

        [Description("lblForalignment")]
        public float Phase
        {
            get
            {
                return _Phase;
            }
            set
            {
                _Phase = value;

                RaisePropertyChanged();
            }
        }

    # endregion


    }

}
