/*
 * Exposes four LED channel state constants, 0 to 3, as read-only properties over public readonly
 * fields, with no serialized fields; the constructor only runs the optional InitCustomCode hook.
 */
using Prism.Mvvm;
using System;
using System.Reflection;

namespace PelraVia.GeneratedCode
{
    public class LEDStateConst : BindableBase
    {
        /// <summary>
        /// The four values are consecutive, 0, 1, 2 and 3, and because they are fixed at
        /// construction the properties never raise change notification.
        /// </summary>
        public readonly ushort _LED_CHAN_OFF = 0;

        public readonly ushort _LED_CHAN_ON = 1;

        public readonly ushort _LED_CHAN_BLINK_SLOW = 2;

        public readonly ushort _LED_CHAN_BLINK_FAST = 3;

        public LEDStateConst()
        {

            // Custom code
            MethodInfo InitCustomCode = this.GetType().GetMethod("InitCustomCode", Type.EmptyTypes);
            if (InitCustomCode != null)
            {
                InitCustomCode.Invoke(this, null);
            }
        }

        public ushort LED_CHAN_OFF
        {
            get { return _LED_CHAN_OFF; }
        }

        public ushort LED_CHAN_ON
        {
            get { return _LED_CHAN_ON; }
        }

        public ushort LED_CHAN_BLINK_SLOW
        {
            get { return _LED_CHAN_BLINK_SLOW; }
        }

        public ushort LED_CHAN_BLINK_FAST
        {
            get { return _LED_CHAN_BLINK_FAST; }
        }
    }
}
