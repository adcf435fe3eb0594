/*
 * Exposes two status constants, 1 and 2, as read-only properties over public readonly fields; the
 * class has no serialized fields, and its constructor only runs the optional InitCustomCode hook.
 */
using Prism.Mvvm;
using System;
using System.Reflection;

namespace PelraVia.GeneratedCode
{
    public class FunctionStateConst : BindableBase
    {
        /// <summary>
        /// Set by the field initializer, which runs before the constructor body and the hook.
        /// </summary>
        public readonly ushort _STATUS_FUNC_ENABLE = 1;

        public readonly ushort _STATUS_FUNC_ACTIVE = 2;

        public FunctionStateConst()
        {

            // Custom code
            MethodInfo InitCustomCode = this.GetType().GetMethod("InitCustomCode", Type.EmptyTypes);
            if (InitCustomCode != null)
            {
                InitCustomCode.Invoke(this, null);
            }
        }

        public ushort STATUS_FUNC_ENABLE
        {
            get { return _STATUS_FUNC_ENABLE; }
        }

        public ushort STATUS_FUNC_ACTIVE
        {
            get { return _STATUS_FUNC_ACTIVE; }
        }
    }
}
