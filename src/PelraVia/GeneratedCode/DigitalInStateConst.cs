/*
 * Holds six read-only ushort bit flags, 1 through 32, each a distinct power of two, so they can be
 * OR-ed into one status word and tested with AND. Construction only runs a public parameterless
 * InitCustomCode if reflection finds one.
 */
namespace PelraVia.GeneratedCode {
    // C# Code for BLOCK.DigitalInStateConst
    // There are missing mark #CR#:CHECK# in include model
    using System;
    using System.Reflection;
    using DravaRia.AtgCommunication;
    using CommonDAVFramework.Attributes;
    using CommonDAVFramework.Helper;
    using Prism.Mvvm;
    using ByteSerializer;
    using System.Windows.Threading;
    using CommonDAVFramework;

    public class DigitalInStateConst : BindableBase {
        /// <summary>
        /// Field initializers run before this body, so InitCustomCode already sees the flag values.
        /// GetMethod with no binding flags finds only public methods, and Invoke with null passes
        /// no arguments.
        /// </summary>
        public DigitalInStateConst() {
            var mi = this.GetType().GetMethod("InitCustomCode", new Type[0]);
            if (mi != null)
                mi.Invoke(this, null);
        }
        public ushort STATUS_DIG_IN_ENABLED { 
            get { return _STATUS_DIG_IN_ENABLED; }
        }
        /// <summary>
        /// Bit 0; with ACTIVE at 2, a status of 3 reads as enabled and active.
        /// </summary>
        public readonly ushort _STATUS_DIG_IN_ENABLED = 1;

        public ushort STATUS_DIG_IN_ACTIVE { 
            get { return _STATUS_DIG_IN_ACTIVE; }
        }
        public readonly ushort _STATUS_DIG_IN_ACTIVE = 2;

        public ushort STATUS_DIG_IN_POLARITY_HIGH { 
            get { return _STATUS_DIG_IN_POLARITY_HIGH; }
        }
        public readonly ushort _STATUS_DIG_IN_POLARITY_HIGH = 4;

        public ushort STATUS_DIG_IN_DEBOUNCE_ENABLED { 
            get { return _STATUS_DIG_IN_DEBOUNCE_ENABLED; }
        }
        public readonly ushort _STATUS_DIG_IN_DEBOUNCE_ENABLED = 8;

        public ushort STATUS_DIG_IN_DEBOUNCE_ON { 
            get { return _STATUS_DIG_IN_DEBOUNCE_ON; }
        }
        public readonly ushort _STATUS_DIG_IN_DEBOUNCE_ON = 16;

        public ushort STATUS_DIG_IN_DEBOUNCE_ACTIVE { 
            get { return _STATUS_DIG_IN_DEBOUNCE_ACTIVE; }
        }
        /// <summary>
        /// Highest flag, bit 5; all six together sum to 63.
        /// </summary>
        public readonly ushort _STATUS_DIG_IN_DEBOUNCE_ACTIVE = 32;

    }
}
