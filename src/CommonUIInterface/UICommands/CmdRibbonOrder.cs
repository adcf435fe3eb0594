/*
 * Numeric rank for each UI command, read through ICmdItemGuiDescription.RibbonOrder. Groups start
 * at multiples of 100: IDENTIFY 0x64 is 100, RESETLATCHALL 0xC8 is 200, RESETMINMAX 0x12C is 300,
 * and SETTIME 0x7D0 is 2000.
 */
namespace CommonUIInterface.UICommands
{

    public enum CmdRibbonOrder
    {
        IDENTIFY = 0x64,

        RESETLATCHALL = 0xC8,
        /// <summary>
        /// Latches one to eight step by 10 from 0xD2 (210) to 0x118 (280).
        /// </summary>
        RESETLATCH1 = 0xD2,
        RESETLATCH2 = 0xDC,
        RESETLATCH3 = 0xE6,
        RESETLATCH4 = 0xF0,

        RESETLATCH5 = 0xFA,
        RESETLATCH6 = 0x0104,
        RESETLATCH7 = 0x010E,
        RESETLATCH8 = 0x0118,
        /// <summary>
        /// From here the latches step by 2, from 0x11A (282) to 0x128 (296), so all of them stay
        /// below RESETMINMAX at 300.
        /// </summary>
        RESETLATCH9 = 0x011A,
        RESETLATCH10 = 0x011C,
        RESETLATCH11 = 0x011E,
        RESETLATCH12 = 0x0120,
        RESETLATCH13 = 0x0122,
        RESETLATCH14 = 0x0124,
        RESETLATCH15 = 0x0126,
        RESETLATCH16 = 0x0128,

        RESETMINMAX = 0x012C,

        RESETMAXSPEED1 = 0x0190,
        RESETMAXSPEED2 = 0x019A,

        ACTIVATETESTVALUE1 = 0x01F4,
        ACTIVATETESTVALUE2 = 0x01FE,


        DEACTIVATETESTVALUE1 = 0x0258,
        DEACTIVATETESTVALUE2 = 0x0262,

        RESETROTATIONDIRECTION = 0x02BC,
        RESETCOLDSTARTCOUNTER = 0x0320,
        SETTIME = 0x07D0,
        SETPASSWORD = 0x0834,
        RESETPASSWORD = 0x0898,
        ENABLETELNETSERVICE = 0x08FC,

        /// <summary>
        /// The system-event and user commands count up by one from 0x960 (2400), with audit export
        /// at 0x992 (2450) and the syslog test at 0x997 (2455).
        /// </summary>
        AUTO_REFRESH_SYSTEM_EVENTS = 0x0960,
        REFRESH_SYSTEM_EVENTS = 0x0961,
        EXPORT_SYSTEM_EVENTS = 0x0962,
        ADD_NEW_USER = 0x0963,
        DELETE_USER = 0x0964,
        MODIFY_USER = 0x0965,
        CHANGE_USER_PASSWORD = 0x0966,
        LOCK_UNLOCK_USER = 0x0967,
        CHANGE_SYSTEM_USE_NOTIFICATION = 0x0968,
        EXPORT_AUDIT_LOGS = 0x0992,
        SEND_SYSLOG_TEST_MESSAGE = 0x0997,

        REBOOT_CARD = 0x09C4,
        RESET_TO_FACTORY_DEFAULT = 0x0A28,

        /// <summary>
        /// 0x2710 is 10000, which is above every other member.
        /// </summary>
        UNDEFINED = 0x2710,
    }
}
