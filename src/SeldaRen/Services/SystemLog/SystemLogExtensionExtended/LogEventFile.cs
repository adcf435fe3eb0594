/*
 * Names one log event file of an extended log service and parses raw log bytes into
 * SystemLogItemExtended entries. The static parser walks back-to-back binary records. It checks
 * each one by magic number, by a length field repeated before and after it, and by a CRC16 from
 * the ICrcManager resolved through the service locator.
 */
using CommonCalculationInterface;
using CommonServiceLocator;
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace SeldaRen.Services.SystemLog.SystemLogExtensionExtended
{
    public class LogEventFile
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public LogEventFile(string path, SystemLogExtensionExtendedImpl logEventExtendedService)
        {
            this.FilePath = path;
            this.LogEventExtendedService = logEventExtendedService;
        }

        public string FilePath { get; private set; }

        protected SystemLogExtensionExtendedImpl LogEventExtendedService { get; }

        public string GetFileKey(string path)
        {
            // Leading backslashes are stripped so Path.Combine keeps the key instead of treating
            // the path as rooted; key 7 and "\logs\a.bin" give 7 joined with logs\a.bin.
            return Path.Combine(this.LogEventExtendedService.Key.ToString(), path.TrimStart('\\'));
        }

        public static List<SystemLogItemExtended> ParseLogFileBytesToEntryList(LogSource logSource, byte[] bytes)
        {
            ICrcManager crcMgr = ServiceLocator.Current.GetInstance<ICrcManager>();

            int start = 0;
            List<SystemLogItemExtended> logList = new List<SystemLogItemExtended>();
            // Stops once fewer than three bytes remain after the last record; the do-while still
            // tries once on an empty buffer.
            do
            {
                try
                {
                    // Offsets from start: 0 magic, 2 length, 4 sequence number, 8 milliseconds
                    // since 1970 UTC, 16 event number, 18 level, 19 channel, 20 serial, 24 rack,
                    // 25 slot, 26 message size, 28 ASCII message.
                    if (BitConverter.ToUInt16(bytes, start) != 0xABCD)
                    {
                        throw new Exception("Wrong magic number");
                    }
                    ushort version = BitConverter.ToUInt16(bytes, 2 + start);
                    UInt32 seqNo = BitConverter.ToUInt32(bytes, 4 + start);
                    UInt64 words = BitConverter.ToUInt64(bytes, 8 + start);
                    UInt16 eventNo = BitConverter.ToUInt16(bytes, 16 + start);
                    byte level = bytes[18 + start];
                    byte channel = bytes[19 + start];
                    UInt32 serial = BitConverter.ToUInt32(bytes, 20 + start);
                    byte rack = bytes[24 + start];
                    byte slot = bytes[25 + start];
                    UInt16 logMsgSize = BitConverter.ToUInt16(bytes, 26 + start);
                    if (24 + logMsgSize != version)
                    {
                        throw new Exception(string.Format("Contradictory statements about the event length (Before {0} and 24+MessageSize={1})", version, 24 + logMsgSize));
                    }
                    byte[] log = bytes.Skip(28 + start).Take(logMsgSize).ToArray();
                    string logmsg = Encoding.ASCII.GetString(log);
                    int crcStart = 28 + start + logMsgSize;
                    UInt16 afterCrc16 = BitConverter.ToUInt16(bytes, crcStart);
                    // Length and CRC both cover the 24 plus message size bytes from the sequence
                    // number on: a 10-byte message needs length 34, its CRC sits at 38, the
                    // trailing length at 40, and the next record starts at 42.
                    byte[] len_and_entm = bytes.Skip(4 + start).Take(24 + logMsgSize).ToArray();
                    if (afterCrc16 != crcMgr.CalcCRC(len_and_entm))
                    {
                        throw new Exception("CRC16 not as expected");
                    }
                    UInt16 afterVersion = BitConverter.ToUInt16(bytes, crcStart + 2);
                    if (version != afterVersion)
                    {
                        throw new Exception("Before and behind message length are not equal");
                    }
                    var dateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    try
                    {
                        // Timestamps at or above this value become DateTime.MaxValue instead of
                        // going through AddMilliseconds.
                        if (words >= 253402300800000)
                        {
                            dateTime = DateTime.MaxValue;
                        }
                        else
                        {
                            dateTime = dateTime.AddMilliseconds(words);
                        }
                        // The level byte is scaled by ten before the cast, so 2 becomes the
                        // SysLogLevel value 20.
                        logList.Add(new SystemLogItemExtended((SysLogLevel)(level * 10), dateTime, seqNo, logmsg, channel, rack, slot, eventNo, serial, logSource, SysLogAccessLevel.Customer));
                    }
                    catch (Exception e)
                    {
                        // A failing entry is logged and skipped; start still advances, so parsing
                        // continues with the next record.
                        Log.Error(string.Format("Could not add read log with SeqNr {0}, Time {1}, EventNr {2}, Channel {3}, rack {4}, slot {5}, MSG: {6}. Exception message {7}", seqNo, dateTime, eventNo, channel, rack, slot, logmsg, e.Message));
                    }
                    start = crcStart + 4;
                }
                catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException)
                {
                    // Only reads past the end of the buffer reach this handler, such as an empty
                    // or cut-off buffer, while magic, length and CRC mismatches propagate as plain
                    // exceptions; with the default LogSource the entries parsed so far are
                    // returned, and other sources rethrow.
                    if (logSource == default(LogSource))
                        return logList;
                    throw e;
                }
            } while (start + 2 < bytes.Length);

            return logList;
        }
    }
}
