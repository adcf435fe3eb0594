/*
 * Holds one order analysis entry (order number, a reserved short, and reference peak and phase) as
 * a bindable, serializable object with no block type. The setters raise PropertyChanged through
 * Prism's parameterless RaisePropertyChanged, which takes the calling property's name. They raise
 * it even when the new value equals the old one.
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

    
    [I18N("PelraVia")]
    public class OrderAnalysis : BindableBase, ByteSerializable
    {
        [IncludeInStream]
        public short _OrderNumber;


        [IncludeInStream]
        public short _Reserved;


        [IncludeInStream]
        public float _RefValuePeak;


        [IncludeInStream]
        public float _RefValuePhase;

        public OrderAnalysis()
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
        }

        protected void CheckMarks()
        {
        }


    # region block accessors (generated)

        /// <summary>
        /// Shows the stored short as a float through StandartConversion in both directions, with a
        /// declared range of 0 to 10. The stream keeps the short, not the float.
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

        /// <summary>
        /// This reserved short sits in the stream between the order number and the float fields,
        /// and it starts at 0.
        /// </summary>
        [Description("lblForalignment")]
        public short Reserved
        {
            get
            {
                return _Reserved;
            }
            set
            {
                _Reserved = value;

                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The reference values start at 0, because InitVars sets only the order number.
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
