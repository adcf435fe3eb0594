/*
 * Holds the results of an order analysis as an array of five PolarCoord values.
 * ArrayHelper.InitArray creates the array before the optional InitCustomCode hook runs.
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
    public class OrderResult : BindableBase, ByteSerializable
    {
        [IncludeInStream]
        public PolarCoord[] _Order;

        public OrderResult()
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
            _Order = ArrayHelper.InitArray<PolarCoord>((int)5);
        }

        protected void CheckMarks()
        {
        }


    # region block accessors (generated)

        public PolarCoord[] Order
        {
            get
            {
                return _Order;
            }
            // The notification is raised only when the array is replaced, so changing an element
            // in place raises no PropertyChanged. The new array's length is not checked.
            set
            {
                _Order = value;

                RaisePropertyChanged();
            }
        }

    # endregion


    }

}
