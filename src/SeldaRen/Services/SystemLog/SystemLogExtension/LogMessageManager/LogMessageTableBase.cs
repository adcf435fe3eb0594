/*
 * Turns event log text of the form ["Evt":{"Id":n;...}] into a short description keyed only on the
 * numeric Id field. A regular expression built once by the static constructor and shared by all
 * instances checks the whole string and captures the Id, Cnt and Param values. GetMessage parses
 * those captures through the helpers and maps the Id through a switch.
 */
using System;
using System.ComponentModel.Composition;
using System.Text.RegularExpressions;
using WendyBaseInterface.LogMessages;

namespace SeldaRen.Services.SystemLog.SystemLogExtension.LogMessageManager
{
    /// <summary>
    /// Exported through MEF under the ILogMessageTable contract, so composition supplies it.
    /// </summary>
    [Export(typeof(ILogMessageTable))]
    public class LogMessageTableBase : ILogMessageTable
    {
        private const UInt16 EVENT_ID_ACQ_DEV_OPEN = 0;
        private const UInt16 EVENT_ID_EEPROM_LOAD_ERR = 1;
        private const UInt16 EVENT_ID_COMP_MGR_CONNECT = 2;
        private const UInt16 EVENT_ID_LAST_ENTRY = 4;
        private const UInt16 EVENT_ID_FUNC_STATUS = 5;
        private const UInt16 EVENT_ID_DIGOUT_STATUS = 7;
        private const UInt16 EVENT_ID_SYS_STATUS = 8;
        private const UInt16 EVENT_ID_MONITORING_STATUS_1_32 = 9;
        private const UInt16 EVENT_ID_MONITORING_STATUS_33_64 = 10;
        private const UInt16 EVENT_ID_ACTIVATE_TEST_VALUE = 11;
        private const UInt16 EVENT_ID_DEACTIVATE_TEST_VALUE = 12;
        private const UInt16 EVENT_ID_TIME_SYNC = 13;
        static Regex regex;

        static LogMessageTableBase()
        {

            // Empty digits are allowed, so "Id": alone still matches; the empty capture then fails
            // to parse and counts as no Id.
            var number = "[0-9]*";

            var strId = "(\"Id\":(?<id>" + number + "))";
            var strCnt = "(\"Cnt\":(?<cnt>" + number + "))";
            var strParam = "(\"Param\":(?<param>" + number + "))";
            // Any other alphanumeric key with any content is accepted, so unknown fields do not
            // stop the match.
            var strDefault = "(\"[a-zA-Z0-9]+\":.*)";

            var complete = "(" + strId + "|" + strCnt + "|" + strParam + "|" + strDefault + ")";
            // Anchored at both ends, with semicolon-separated entries inside braces:
            // ["Evt":{"Id":13;"Cnt":2}] matches with id 13 and cnt 2, giving "TIME SYNC".
            regex = new Regex("^\\[\"Evt\":{" + complete + "(;" + complete + ")*}\\]$");
        }

        /// <summary>
        /// Null when the group did not take part in the match or its text is empty or above 65535,
        /// such as "70000".
        /// </summary>
        private UInt16? Getuint16(Group grp)
        {
            UInt16 val = 0;
            if (grp.Success && UInt16.TryParse(grp.Value, out val))
            {
                return val;
            }
            return null;
        }

        private UInt32? Getuint32(Group grp)
        {
            UInt32 val = 0;
            if (grp.Success && UInt32.TryParse(grp.Value, out val))
            {
                return val;
            }
            return null;
        }

        /// <summary>
        /// Null for non-matching text, a missing or unparsable Id, and ids without a case, such as
        /// 3, 4 or 6; the result depends on the Id alone.
        /// </summary>
        public string GetMessage(string msg)
        {
            var match = regex.Match(msg);
            if (match.Success)
            {
                var id = Getuint16(match.Groups["id"]);
                var cnt = Getuint16(match.Groups["cnt"]);
                var param = Getuint16(match.Groups["param"]);

                string beg_msg = null;
                if (id != null)
                {
                    switch (id)
                    {
                        case EVENT_ID_ACQ_DEV_OPEN:
                            beg_msg = "cannot open device ";
                            break;
                        case EVENT_ID_EEPROM_LOAD_ERR:
                            beg_msg = "EEPROM error";
                            break;
                        case EVENT_ID_COMP_MGR_CONNECT:
                            beg_msg = "CmpMgr can't connect";
                            break;
                        case EVENT_ID_ACTIVATE_TEST_VALUE:
                            beg_msg = "activate test value";
                            break;
                        case EVENT_ID_DEACTIVATE_TEST_VALUE:
                            beg_msg = "deactivate test value";
                            break;
                        case EVENT_ID_TIME_SYNC:
                            beg_msg = "TIME SYNC";
                            break;
                        case EVENT_ID_FUNC_STATUS:
                            beg_msg = "function status";
                            break;
                        // Both monitoring ranges share one description.
                        case EVENT_ID_MONITORING_STATUS_1_32:
                        case EVENT_ID_MONITORING_STATUS_33_64:
                            beg_msg = "monitoring status";
                            break;
                        case EVENT_ID_DIGOUT_STATUS:
                            beg_msg = "digital out status";
                            break;
                        case EVENT_ID_SYS_STATUS:
                            beg_msg = "system status";
                            break;
                    }
                }

                return beg_msg;
            }

            return null;
        }
    }
}
