/*
 * Holds an order analysis entry like OrderAnalysis, but with a WindowTypes value where
 * OrderAnalysis has its reserved short, next to the order number and the reference peak and phase.
 * Each setter raises PropertyChanged through Prism's parameterless RaisePropertyChanged, which
 * fills in the property name.
 */
namespace PelraVia.GeneratedCode
{
    // Common namespaces used by the generated code
    using System;

    using DravaRia.AtgCommunication;
    using ByteSerializer;
    using DryIoc;
    using Prism.Mvvm;
    using FluentValidation;
    using CommonDAVFramework.Attributes;
    using CommonDAVFramework.Helper;

    [I18N("PelraVia")]
    public class OrderAnalysisExt : BindableBase, ByteSerializable
    {
        [IncludeInStream]
        public short _OrderNumber;


        [IncludeInStream]
        public WindowTypes _WindowType;


        [IncludeInStream]
        public float _RefValuePeak;


        [IncludeInStream]
        public float _RefValuePhase;

        public OrderAnalysisExt()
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
            _OrderNumber = 0;
            // default(WindowTypes) is the enum value zero, whether or not WindowTypes names a
            // member with that value.
            _WindowType = default(WindowTypes);
        }

        protected void CheckMarks()
        {
        }


    # region block accessors (generated)

        /// <summary>
        /// Converts the stored short to float on read and back on write through StandartConversion.
        /// The declared range is 0 to 10, and the setter does not check it.
        /// </summary>
        [RangeValidator(Min = "0", Max = "10")]
        public float Ordernumber
        {
            get
            {
                return StandartConversion.Convert<float>(_OrderNumber);
            }
            set
            {
                _OrderNumber = StandartConversion.Convert<short>(value);

                RaisePropertyChanged();
            }
        }

        public WindowTypes Windowtype
        {
            get
            {
                return _WindowType;
            }
            set
            {
                _WindowType = value;

                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The peak and phase floats are not set in InitVars, so they start at 0.
        /// </summary>
        public float Refvaluepeak
        {
            get
            {
                return _RefValuePeak;
            }
            set
            {
                _RefValuePeak = value;

                RaisePropertyChanged();
            }
        }

        public float Refvaluephase
        {
            get
            {
                return _RefValuePhase;
            }
            set
            {
                _RefValuePhase = value;

                RaisePropertyChanged();
            }
        }

    # endregion


    }

}
