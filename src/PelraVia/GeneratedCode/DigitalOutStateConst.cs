/*
 * Holds six read-only uint bit flags on bit 0 and bits 3 through 7 (1, 8, 16, 32, 64, 128); values
 * 2 and 4 match none of them. They combine by OR and are tested by AND, and the constructor only
 * invokes a public parameterless InitCustomCode if reflection finds one.
 */
namespace PelraVia.GeneratedCode {
    // C# Code for BLOCK.DigitalOutStateConst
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

    public class DigitalOutStateConst : BindableBase {
        /// <summary>
        /// Field initializers have already run here, so InitCustomCode sees every flag value.
        /// </summary>
        public DigitalOutStateConst() {
            var mi = this.GetType().GetMethod("InitCustomCode", new Type[0]);
            if (mi != null)
                mi.Invoke(this, null);
        }
        public uint STATUS_DIG_OUT_ON { 
            get { return _STATUS_DIG_OUT_ON; }
        }
        /// <summary>
        /// Example: a status of 33 (32 | 1) has ON and BYPASS_ENABLED set, and 33 &amp; 64 is 0, so
        /// BYPASS_ACTIVE is clear.
        /// </summary>
        public readonly uint _STATUS_DIG_OUT_ON = 1;

        public uint STATUS_DIG_OUT_INVERT_ENABLED { 
            get { return _STATUS_DIG_OUT_INVERT_ENABLED; }
        }
        public readonly uint _STATUS_DIG_OUT_INVERT_ENABLED = 8;

        public uint STATUS_DIG_OUT_INVERT_ACTIVE { 
            get { return _STATUS_DIG_OUT_INVERT_ACTIVE; }
        }
        public readonly uint _STATUS_DIG_OUT_INVERT_ACTIVE = 16;

        public uint STATUS_DIG_OUT_BYPASS_ENABLED { 
            get { return _STATUS_DIG_OUT_BYPASS_ENABLED; }
        }
        public readonly uint _STATUS_DIG_OUT_BYPASS_ENABLED = 32;

        public uint STATUS_DIG_OUT_BYPASS_ACTIVE { 
            get { return _STATUS_DIG_OUT_BYPASS_ACTIVE; }
        }
        public readonly uint _STATUS_DIG_OUT_BYPASS_ACTIVE = 64;

        public uint STATUS_DIG_OUT_LOGIC_ON { 
            get { return _STATUS_DIG_OUT_LOGIC_ON; }
        }
        /// <summary>
        /// Highest flag, bit 7; all six together sum to 249.
        /// </summary>
        public readonly uint _STATUS_DIG_OUT_LOGIC_ON = 128;

    }
}
