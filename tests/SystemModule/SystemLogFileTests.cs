/*
 * Builds system log records byte by byte and checks that the extended system log's parser reads
 * them back. Record lays out one record: a marker and length, a body of fixed fields and the ASCII
 * message, a CRC of the body from the CRC manager found through the service locator, and the
 * length again. The tests join records into one file and check the parsed entries, a file cut
 * short and a changed message byte.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CommonCalculationInterface;
using CommonServiceLocator;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SeldaRen.Services.SystemLog;
using SeldaRen.Services.SystemLog.SystemLogExtensionExtended;

namespace DeviceUtility.Tests.SystemModule
{
    /// <summary>
    /// A system log file of the com card as the extended system log reads it (071
    /// LogEventFile.ParseLogFileBytesToEntryList): records of a 28-byte header (marker 0xABCD,
    /// length, sequence number, time, event, level, channel, extended id, rack, slot, message
    /// size), the message, a CRC-16 of the program's CRC manager and the length again. The test
    /// writes the file itself.
    /// </summary>
    [TestClass]
    public class SystemLogFileTests
    {
        [TestInitialize]
        public void Init()
        {
            AppContainer.Create();
        }

        /// <summary>
        /// BitConverter writes each multi-byte field in the host's byte order; for the message "ok"
        /// the record is 2+2+26+2+2 = 34 bytes.
        /// </summary>
        internal static byte[] Record(uint seqNo, DateTime time, ushort eventNo, byte level, byte channel, uint extendedId, byte rack, byte slot, string message)
        {
            byte[] text = Encoding.ASCII.GetBytes(message);
            var body = new List<byte>();
            body.AddRange(BitConverter.GetBytes(seqNo));
            // The time is stored as milliseconds since the Unix epoch in a ulong, so fractions of
            // a millisecond are dropped.
            body.AddRange(BitConverter.GetBytes((ulong)(time - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds));
            body.AddRange(BitConverter.GetBytes(eventNo));
            body.Add(level);
            body.Add(channel);
            body.AddRange(BitConverter.GetBytes(extendedId));
            body.Add(rack);
            body.Add(slot);
            body.AddRange(BitConverter.GetBytes((ushort)text.Length));
            body.AddRange(text);

            // The length counts only the body: 24 fixed bytes (4+8+2+1+1+4+1+1+2) plus the
            // message, without the marker, the CRC or the trailing copy.
            ushort length = (ushort)(24 + text.Length);
            // The CRC covers only the body, so changing any byte from the sequence number to the
            // end of the message changes it.
            ushort crc = ServiceLocator.Current.GetInstance<ICrcManager>().CalcCRC(body.ToArray());
            var record = new List<byte>();
            record.AddRange(BitConverter.GetBytes((ushort)0xABCD));
            record.AddRange(BitConverter.GetBytes(length));
            record.AddRange(body);
            record.AddRange(BitConverter.GetBytes(crc));
            record.AddRange(BitConverter.GetBytes(length));
            return record.ToArray();
        }

        [TestMethod]
        public void LogFile_IsParsedIntoItsEntries()
        {
            // The 250 ms part checks that milliseconds are kept; the second record, two seconds
            // later, is expected at 17.250.
            var time = new DateTime(2024, 3, 1, 8, 30, 15, 250, DateTimeKind.Utc);
            byte[] file = Record(41, time, 66, 2, 12, 3, 1, 4, "\u001E2\u001E5")
                .Concat(Record(42, time.AddSeconds(2), 70, 3, 20, 3, 2, 7, "done"))
                .ToArray();

            var entries = LogEventFile.ParseLogFileBytesToEntryList(LogSource.LogFile, file);

            // Each entry becomes one string, so every field of both records is compared in one
            // assert.
            var read = entries.Select(x => $"{x.SeqNr}|{x.Time:yyyy-MM-dd HH:mm:ss.fff}|{x.EventNr}|{x.LogLevel}|{x.ChannelNo}|{x.ExtendedId}|R{x.Rack}S{x.Slot}").ToArray();
            CollectionAssert.AreEqual(new[]
            {
                "41|2024-03-01 08:30:15.250|66|" + (SysLogLevel)20 + "|12|3|R1S4",
                "42|2024-03-01 08:30:17.250|70|" + (SysLogLevel)30 + "|20|3|R2S7",
            }, read);
        }

        [TestMethod]
        public void LogFile_EndingInATruncatedRecord_GivesTheEntriesBeforeIt()
        {
            var time = new DateTime(2024, 3, 1, 8, 30, 15, DateTimeKind.Utc);
            // Take(18) keeps this record's marker, length, sequence number, time and event number
            // (2+2+4+8+2 bytes).
            byte[] second = Record(42, time.AddSeconds(2), 70, 3, 20, 3, 2, 7, "done");
            // The file ends within the second record's header, after its event number.
            byte[] file = Record(41, time, 66, 2, 12, 3, 1, 4, "ok")
                .Concat(second.Take(18))
                .ToArray();

            var entries = LogEventFile.ParseLogFileBytesToEntryList(LogSource.LogFile, file);

            CollectionAssert.AreEqual(new uint[] { 41 }, entries.Select(x => x.SeqNr).ToArray());
        }

        [TestMethod]
        public void Record_WithABadCrc_IsRefused()
        {
            // Byte 28 is the first message byte, right after the 28-byte header, so flipping it
            // changes the data the CRC covers.
            byte[] file = Record(41, new DateTime(2024, 3, 1, 8, 30, 15, DateTimeKind.Utc), 66, 2, 12, 3, 1, 4, "ok");
            // A changed bit of the message breaks the CRC.
            file[28] ^= 0x01;

            // ThrowsException matches only the exact type, so the parser must throw a plain
            // Exception.
            var e = Assert.ThrowsException<Exception>(() => LogEventFile.ParseLogFileBytesToEntryList(LogSource.LogFile, file));
            Assert.AreEqual("CRC16 not as expected", e.Message);
        }
    }
}
