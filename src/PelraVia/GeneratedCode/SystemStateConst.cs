/*
 * Supplies 36 named 32-bit masks, each a single bit, as read-only properties on a BindableBase
 * object. The field initializers set the readonly fields before the constructor body runs, so the
 * values are fixed when the reflective InitCustomCode hook is called. A flag is tested by ANDing
 * its mask with a uint status word, and the properties only return the stored values.
 */
using System.Windows;
using System.Windows.Controls;
using Prism.Mvvm;
using Prism.Regions;


namespace PelraVia.GeneratedCode
{
	public class SystemStateConst : BindableBase {

        /// <summary>
        /// These are readonly instance fields, not const, so each SystemStateConst object carries
        /// its own copy. Only an initializer or a constructor can assign them, not an ordinary
        /// method such as InitCustomCode. For example, 0x00000C00 &amp; SENSOR_IDX1_NOK (0x1) is 0,
        /// so that flag is clear.
        /// </summary>
        public readonly uint _SENSOR_IDX1_NOK = 0x00000001;
        public readonly uint _SENSOR_IDX2_NOK = 0x00000002;
        public readonly uint _SENSOR_IDX3_NOK = 0x00000004;
        public readonly uint _SENSOR_IDX4_NOK = 0x00000008;
        public readonly uint _SENSOR_IDX5_NOK = 0x00000010;
        public readonly uint _SENSOR_IDX6_NOK = 0x00000020;
        public readonly uint _SENSOR_IDX7_NOK = 0x00000040;
        public readonly uint _SENSOR_IDX8_NOK = 0x00000080;
        /// <summary>
        /// The six signal masks here reuse the bits of SENSOR_IDX3_NOK through SENSOR_IDX8_NOK
        /// (0x04 to 0x80). A word with 0x04 set therefore matches both SENSOR_IDX3_NOK and
        /// SIGNAL_DC_IDX1_NOK, and the mask alone cannot tell which meaning applies.
        /// </summary>
        public readonly uint _SIGNAL_DC_IDX1_NOK = 0x00000004;
        public readonly uint _SIGNAL_DC_IDX2_NOK = 0x00000008;
        public readonly uint _SIGNAL_AC_IDX1_NOK = 0x00000010;
        public readonly uint _SIGNAL_AC_IDX2_NOK = 0x00000020;
        public readonly uint _SIGNAL_DC_IDX1_NOK_DELAYED = 0x00000040;
        public readonly uint _SIGNAL_DC_IDX2_NOK_DELAYED = 0x00000080;
        public readonly uint _TEMP_SHUTDOWN = 0x00000100;
        public readonly uint _TEMP_ALARM = 0x00000200;
        /// <summary>
        /// For example, a word of 0x00000C00 ANDed with SW_ERR (0x400) and with HW_ERR (0x800)
        /// gives nonzero both times, so both flags are set. ANDed with BYPASS (0x1000), it gives 0.
        /// </summary>
        public readonly uint _SW_ERR = 0x00000400;
        public readonly uint _HW_ERR = 0x00000800;
        public readonly uint _BYPASS = 0x00001000;
        public readonly uint _SUPPR_SENSOR_IDX1_NOK = 0x00002000;
        public readonly uint _SUPPR_SENSOR_IDX2_NOK = 0x00004000;
        /// <summary>
        /// From here on the masks lie above 0xFFFF, so they need the full 32-bit word. Narrowing
        /// the status to UInt16 would drop every one of them.
        /// </summary>
        public readonly uint _ERR_DELAYED = 0x00010000;
        public readonly uint _SENSOR_IDX1_NOK_DELAYED = 0x00020000;
        public readonly uint _SENSOR_IDX2_NOK_DELAYED = 0x00040000;
        public readonly uint _SIGNAL_AC_IDX1_NOK_DELAYED = 0x00080000;
        public readonly uint _SIGNAL_AC_IDX2_NOK_DELAYED = 0x00100000;
        public readonly uint _TEST_VALUE_1_ACTIVE = 0x00200000;
        public readonly uint _TEST_VALUE_2_ACTIVE = 0x00400000;
        public readonly uint _MEAS_KEY_TRIGGERED = 0x00800000;
        public readonly uint _BYPASS_CH1 = 0x01000000;
        public readonly uint _BYPASS_CH2 = 0x02000000;
        public readonly uint _BYPASS_CH3 = 0x04000000;
        public readonly uint _BYPASS_CH4 = 0x08000000;
        public readonly uint _COK_LATCHED_CH1 = 0x10000000;
        public readonly uint _COK_LATCHED_CH2 = 0x20000000;
        /// <summary>
        /// 0x80000000 is the top bit. It fits a uint, but cast to int it becomes int.MinValue, so
        /// comparisons that use this mask must stay unsigned.
        /// </summary>
        public readonly uint _STATUS_NOT_OPERATIONAL = 0x80000000;

        /// <summary>
        /// Field initializers have already run when this body starts, so InitCustomCode sees every
        /// mask set. Only a public, parameterless InitCustomCode can be invoked here.
        /// </summary>
        public SystemStateConst() {

            // call InitCustomCode if available
            System.Reflection.MethodInfo mi = this.GetType().GetMethod("InitCustomCode");
            if (mi != null) {
                mi.Invoke(this, null);
            }
        }

        #region Member Access

        /// <summary>
        /// Each property has a getter only, so no mask can be changed through its property.
        /// </summary>
        public uint SENSOR_IDX1_NOK {
            get {return _SENSOR_IDX1_NOK; }
        }

        public uint SENSOR_IDX2_NOK {
            get {return _SENSOR_IDX2_NOK; }
        }

        public uint SENSOR_IDX3_NOK {
            get {return _SENSOR_IDX3_NOK; }
        }

        public uint SENSOR_IDX4_NOK {
            get {return _SENSOR_IDX4_NOK; }
        }

        public uint SENSOR_IDX5_NOK {
            get {return _SENSOR_IDX5_NOK; }
        }

        public uint SENSOR_IDX6_NOK {
            get {return _SENSOR_IDX6_NOK; }
        }

        public uint SENSOR_IDX7_NOK {
            get {return _SENSOR_IDX7_NOK; }
        }

        public uint SENSOR_IDX8_NOK {
            get {return _SENSOR_IDX8_NOK; }
        }

        public uint SIGNAL_DC_IDX1_NOK {
            get {return _SIGNAL_DC_IDX1_NOK; }
        }

        public uint SIGNAL_DC_IDX2_NOK {
            get {return _SIGNAL_DC_IDX2_NOK; }
        }

        public uint SIGNAL_AC_IDX1_NOK {
            get {return _SIGNAL_AC_IDX1_NOK; }
        }

        public uint SIGNAL_AC_IDX2_NOK {
            get {return _SIGNAL_AC_IDX2_NOK; }
        }

        public uint SIGNAL_DC_IDX1_NOK_DELAYED {
            get {return _SIGNAL_DC_IDX1_NOK_DELAYED; }
        }

        public uint SIGNAL_DC_IDX2_NOK_DELAYED {
            get {return _SIGNAL_DC_IDX2_NOK_DELAYED; }
        }

        public uint TEMP_SHUTDOWN {
            get {return _TEMP_SHUTDOWN; }
        }

        public uint TEMP_ALARM {
            get {return _TEMP_ALARM; }
        }

        public uint SW_ERR {
            get {return _SW_ERR; }
        }

        public uint HW_ERR {
            get {return _HW_ERR; }
        }

        public uint BYPASS {
            get {return _BYPASS; }
        }

        public uint SUPPR_SENSOR_IDX1_NOK {
            get {return _SUPPR_SENSOR_IDX1_NOK; }
        }

        public uint SUPPR_SENSOR_IDX2_NOK {
            get {return _SUPPR_SENSOR_IDX2_NOK; }
        }

        public uint ERR_DELAYED {
            get {return _ERR_DELAYED; }
        }

        public uint SENSOR_IDX1_NOK_DELAYED {
            get {return _SENSOR_IDX1_NOK_DELAYED; }
        }

        public uint SENSOR_IDX2_NOK_DELAYED {
            get {return _SENSOR_IDX2_NOK_DELAYED; }
        }

        public uint SIGNAL_AC_IDX1_NOK_DELAYED {
            get {return _SIGNAL_AC_IDX1_NOK_DELAYED; }
        }

        public uint SIGNAL_AC_IDX2_NOK_DELAYED {
            get {return _SIGNAL_AC_IDX2_NOK_DELAYED; }
        }

        public uint TEST_VALUE_1_ACTIVE {
            get {return _TEST_VALUE_1_ACTIVE; }
        }

        public uint TEST_VALUE_2_ACTIVE {
            get {return _TEST_VALUE_2_ACTIVE; }
        }

        public uint MEAS_KEY_TRIGGERED {
            get {return _MEAS_KEY_TRIGGERED; }
        }

        public uint BYPASS_CH1 {
            get {return _BYPASS_CH1; }
        }

        public uint BYPASS_CH2 {
            get {return _BYPASS_CH2; }
        }

        public uint BYPASS_CH3 {
            get {return _BYPASS_CH3; }
        }

        public uint BYPASS_CH4 {
            get {return _BYPASS_CH4; }
        }

        public uint COK_LATCHED_CH1 {
            get {return _COK_LATCHED_CH1; }
        }

        public uint COK_LATCHED_CH2 {
            get {return _COK_LATCHED_CH2; }
        }

        /// <summary>
        /// The value returned is unsigned, so a check such as STATUS_NOT_OPERATIONAL &gt; 0 holds
        /// even though its int form would be negative.
        /// </summary>
        public uint STATUS_NOT_OPERATIONAL {
            get {return _STATUS_NOT_OPERATIONAL; }
        }

        #endregion
    }
}
