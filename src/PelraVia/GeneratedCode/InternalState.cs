/*
 * Holds a status mask and an expected value as two Int32 fields in a bindable object marked for
 * the byte serializer. Both start at 0, since initVars sets nothing, and each setter raises
 * PropertyChanged with the property's name as a string.
 */
using ByteSerializer;
using CommonDAVFramework.Attributes;
using Prism.Mvvm;
using System;
using System.ComponentModel;
using System.Reflection;

namespace PelraVia.GeneratedCode
{
    [I18N("PelraVia")]
    public class InternalState : BindableBase, ByteSerializable
    {
        /// <summary>
        /// Nothing in this class combines the mask with the expected value; it only stores both,
        /// negative values included.
        /// </summary>
        [IncludeInStream] public Int32 _InternalStatusMask;

        [IncludeInStream] public Int32 _ExpectationValue;

        public InternalState()
        {
            initVars();
            // Custom code
            MethodInfo InitCustomCode = this.GetType().GetMethod("InitCustomCode", Type.EmptyTypes);
            if (InitCustomCode != null)
            {
                InitCustomCode.Invoke(this, null);
            }
        }

        private void initVars()
        {
        }

        protected void CheckMarks()
        {
        }

        [Description("lblStatusmask")]
        public Int32 Internalstatusmask
        {
            get { return (_InternalStatusMask); }
            set
            {
                _InternalStatusMask = value;
                RaisePropertyChanged("Internalstatusmask");
            }
        }

        [Description("lblExpectedvalue")]
        public Int32 Expectationvalue
        {
            get { return (_ExpectationValue); }
            set
            {
                _ExpectationValue = value;
                RaisePropertyChanged("Expectationvalue");
            }
        }
    }
}
