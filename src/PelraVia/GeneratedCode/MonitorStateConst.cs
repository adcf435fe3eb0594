/*
 * Defines the bit values of a monitor status word as read-only fields with matching getter
 * properties, so callers combine them with bitwise OR and test a status with bitwise AND. Each
 * value is a distinct power of two: 1, 2, 4, 8, 16, 64, 128, 256, 512 and 1024, and no field here
 * uses 32. For example, a status of 10 (2 | 8) has the lower-hysteresis and GWM-enabled bits set,
 * and (status & STATUS_MON_GWM_ENABLED) != 0 is true for it.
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

    
    public class MonitorStateConst : BindableBase
    {
        /// <summary>
        /// The fields are public and readonly, so they can be read directly as well as through the
        /// properties, and each gets its value from its initializer before any constructor body
        /// runs.
        /// </summary>
        public readonly UInt32 _STATUS_MON_IS_NOK = 1;
        public readonly UInt32 _STATUS_MON_LOWER_HYST_ON = 2;
        public readonly UInt32 _STATUS_MON_UPPER_HYST_ON = 4;
        public readonly UInt32 _STATUS_MON_GWM_ENABLED = 8;
        public readonly UInt32 _STATUS_MON_GWM_ACTIVE = 16;
        public readonly UInt32 _STATUS_MON_LATCH_ENABLED = 64;
        public readonly UInt32 _STATUS_MON_LATCH_ACTIVE = 128;
        public readonly UInt32 _STATUS_MON_SUPPR_ENABLED = 256;
        public readonly UInt32 _STATUS_MON_SUPPR_ACTIVE = 512;
        public readonly UInt32 _STATUS_MON_PROCVAL_ENABLED = 1024;

        /// <summary>
        /// Looks up a public, parameterless method named InitCustomCode on the runtime type, which
        /// may be a subclass, and runs it if one is found; without one the constructor does
        /// nothing. Because there is no InitVars step here, that custom code already sees the flag
        /// values from the field initializers.
        /// </summary>
        public MonitorStateConst()
        {
            var customInitCode = this.GetType().GetMethod("InitCustomCode", new Type[0]);
            if (customInitCode != null)
            {
                customInitCode.Invoke(this, null);
            }
        }


    # region block accessors (generated)

        /// <summary>
        /// These properties have getters only, so no flag value can be changed through them.
        /// </summary>
        public UInt32 STATUS_MON_IS_NOK
        {
            get
            {
                return _STATUS_MON_IS_NOK;
            }
        }

        public UInt32 STATUS_MON_LOWER_HYST_ON
        {
            get
            {
                return _STATUS_MON_LOWER_HYST_ON;
            }
        }

        public UInt32 STATUS_MON_UPPER_HYST_ON
        {
            get
            {
                return _STATUS_MON_UPPER_HYST_ON;
            }
        }

        public UInt32 STATUS_MON_GWM_ENABLED
        {
            get
            {
                return _STATUS_MON_GWM_ENABLED;
            }
        }

        public UInt32 STATUS_MON_GWM_ACTIVE
        {
            get
            {
                return _STATUS_MON_GWM_ACTIVE;
            }
        }

        public UInt32 STATUS_MON_LATCH_ENABLED
        {
            get
            {
                return _STATUS_MON_LATCH_ENABLED;
            }
        }

        public UInt32 STATUS_MON_LATCH_ACTIVE
        {
            get
            {
                return _STATUS_MON_LATCH_ACTIVE;
            }
        }

        public UInt32 STATUS_MON_SUPPR_ENABLED
        {
            get
            {
                return _STATUS_MON_SUPPR_ENABLED;
            }
        }

        public UInt32 STATUS_MON_SUPPR_ACTIVE
        {
            get
            {
                return _STATUS_MON_SUPPR_ACTIVE;
            }
        }

        public UInt32 STATUS_MON_PROCVAL_ENABLED
        {
            get
            {
                return _STATUS_MON_PROCVAL_ENABLED;
            }
        }

    # endregion


    }

}
