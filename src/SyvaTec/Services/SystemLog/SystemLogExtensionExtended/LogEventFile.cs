/*
 * Decodes a byte array of back-to-back binary log records into SystemLogItemExtended entries in
 * one forward pass. Each record is checked by a start marker, two matching length fields and a
 * CRC16 from the located ICrcManager. A record that decodes but fails to convert is logged and
 * skipped. The instance side only keeps a file path and a service whose Key prefixes file keys.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using CommonCalculationInterface;
using CommonServiceLocator;
using log4net;
using SeldaRen.Services.SystemLog.SystemLogExtensionExtended;

namespace SyvaTec.Services.SystemLog.SystemLogExtensionExtended;

public class LogEventFile
{
    public LogEventFile(string path, SystemLogExtensionExtendedImpl logEventExtendedService)
    {
        FilePath                = path;
        LogEventExtendedService = logEventExtendedService;
    }

    public string FilePath { get; private set; }

    protected SystemLogExtensionExtendedImpl LogEventExtendedService { get; }

    /// <summary>
    /// Leading backslashes are stripped because on Windows Path.Combine treats a path starting with
    /// one as rooted and would drop the Key; e.g. Key K and \logs\a.bin give K\logs\a.bin.
    /// </summary>
    public string GetFileKey(string path)
    {
        return Path.Combine($"{LogEventExtendedService.Key}", path.TrimStart(new[] { '\\' }));
    }

    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Record layout from offset: marker (2), length (2), sequence number (4), milliseconds since
    /// 1970 UTC (8), event id (2), channel (1), posEventSTN (1), incrNr (4), rack (1), slot (1),
    /// text length (2), ASCII text, CRC16 (2), repeated length (2). An empty array still runs the
    /// loop once, and the first read throws.
    /// </summary>
    public static List<SystemLogItemExtended> ParseLogFileBytesToEntryList(LogSource logSource, byte[] bytes)
    {
        var crcMgr = ServiceLocator.Current.GetInstance<ICrcManager>();

        var offset = 0;

        var result = new List<SystemLogItemExtended>();
        do
        {
            try
            {
                UInt16 magic = BitConverter.ToUInt16(bytes, offset);
                if (magic != 0xABCD)
                    throw new Exception("Wrong magic number");

                UInt16 messageLength = BitConverter.ToUInt16(bytes, 2 + offset);

                uint seqNr = BitConverter.ToUInt32(bytes, 4 + offset);

                UInt64 milliseconds = BitConverter.ToUInt64(bytes, 8 + offset);

                UInt16 eventId = BitConverter.ToUInt16(bytes, 16 + offset);

                byte channel = bytes[18 + offset];

                byte posEventSTN = bytes[19 + offset];

                uint incrNr = BitConverter.ToUInt32(bytes, 20 + offset);

                byte rack = bytes[24 + offset];

                byte slot = bytes[25 + offset];

                UInt16 textLength = BitConverter.ToUInt16(bytes, 26 + offset);

                // The length field counts the 24 header bytes after itself plus the text; e.g. 10
                // text bytes require a length of 34.
                if (24 + textLength != messageLength)
                    throw new Exception($"Contradictory statements about the event length (Before {messageLength} and 24+MessageSize={24 + textLength})");

                byte[] messageBytes = bytes.Skip(28 + offset)
                    .Take(textLength)
                    .ToArray();

                var message = Encoding.ASCII.GetString(messageBytes);

                int crcOffset = 28 + offset + textLength;

                var crc16 = BitConverter.ToUInt16(bytes, crcOffset);
                // The CRC covers the same 24 + textLength bytes the length field counts, from the
                // sequence number to the end of the text.
                byte[] crcBytes = bytes.Skip(4 + offset)
                    .Take(24 + textLength)
                    .ToArray();
                if (crc16 != crcMgr.CalcCRC(crcBytes))
                    throw new Exception("CRC16 not as expected");

                var trailingLength = BitConverter.ToUInt16(bytes, crcOffset + 2);

                if (messageLength != trailingLength)
                    throw new Exception("Before and behind message length are not equal");

                var milTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

                try
                {
                    // Values at or above this bound are clamped to DateTime.MaxValue instead of
                    // being passed to AddMilliseconds.
                    if (milliseconds >= 253402300800000)
                        milTime = DateTime.MaxValue;
                    else
                        milTime = milTime.AddMilliseconds(milliseconds);

                    // The channel byte times ten becomes the log level, e.g. channel 2 gives level
                    // value 20.
                    result.Add(new SystemLogItemExtended((SeldaRen.Services.SystemLog.SysLogLevel)(channel * 10), milTime, seqNr, message, posEventSTN, rack, slot, eventId, incrNr, (SeldaRen.Services.SystemLog.SystemLogExtensionExtended.LogSource)logSource, SeldaRen.Services.SystemLog.SysLogAccessLevel.Customer));
                }
                catch (Exception e)
                {
                    Log.Error($"Could not add read log with SeqNr {seqNr}, Time {milTime}, EventNr {eventId}, Channel {posEventSTN}, rack {rack}, slot {slot}, MSG: {message}. " +
                              $"Exception message {e.Message}");
                }

                // The advance sits outside the inner try, so a skipped record still moves the
                // offset on; e.g. 10 text bytes at offset 0 put the next record at 42.
                offset = crcOffset + 4;
            }
            catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException)
            {
                // Reading past the end throws ArgumentException or IndexOutOfRangeException;
                // device syslog data may end in a truncated record, so the entries so far are
                // returned. Other sources rethrow, and bad marker, length or CRC throws for every
                // source.
                if (logSource == LogSource.DeviceSyslog)
                    return result;
                else
                    throw e;
            }
        } while (offset + 2 < bytes.Length);

        return result;
    }
}
