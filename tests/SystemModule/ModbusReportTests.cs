/*
 * Checks the rows that the Modbus report helpers build, from two sources. A user configuration is
 * written as dotted keys into a BsonDocument, turned into bytes and read into a new document, and
 * that parsed document is what GetMbTable gets. Each row is flattened into a pipe-joined string,
 * so one ordered comparison checks every field. The static case passes a mapping set and no
 * configuration document.
 */
using System.Linq;
using BsonParser;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SeldaRen.Services.ModbusService;
using WendyBaseInterface;
using WendyBaseInterface.Modbus;

namespace DeviceUtility.Tests.SystemModule
{
    /// <summary>
    /// The Modbus register report of the system's Modbus service (SeldaRen ModbusReportHelper.GetMbTable):
    /// the free-assignable mapping from a user configuration that the test writes as the Modbus
    /// settings store it, and the static mapping from the register ranges of a card.
    /// </summary>
    [TestClass]
    public class ModbusReportTests
    {
        /// <summary>
        /// Elements find their group by the id written here, not by the index, and an element whose
        /// group id has no entry gets an empty group title.
        /// </summary>
        private static void AddGroup(BsonDocument doc, int index, int id, string title)
        {
            doc.SetElement($"Modbus.UserConfiguration.Groups.{index}.id", id);
            doc.SetElement($"Modbus.UserConfiguration.Groups.{index}.title", title);
        }

        /// <summary>
        /// Every element is written with unsigned set to false; the index is its position under
        /// Elements, and reading stops at the first index that is absent.
        /// </summary>
        private static void AddElement(BsonDocument doc, int index, string path, string dataType, int addr, byte bitpos, int len, int group)
        {
            string prefix = $"Modbus.UserConfiguration.Elements.{index}.";
            doc.SetElement(prefix + "path", path);
            doc.SetElement(prefix + "dataType", dataType);
            doc.SetElement(prefix + "addr", addr);
            doc.SetElement(prefix + "bitpos", bitpos);
            doc.SetElement(prefix + "unsigned", false);
            doc.SetElement(prefix + "len", len);
            doc.SetElement(prefix + "group", group);
        }

        [TestMethod]
        public void UserConfiguration_GivesOneRowPerElementUntilTheFirstGap()
        {
            var doc = new BsonDocument();
            AddGroup(doc, 1, 1, "Pumps");
            AddGroup(doc, 2, 2, "Fans");
            AddElement(doc, 1, "Racks.R=1,S=3.root.Data.Channel1.Value", "FLOAT32", 100, 0, 2, 1);
            AddElement(doc, 2, "Racks.R=2,S=5.root.Data.Channel2.AlertState", "BOOL", 102, 3, 1, 2);
            // No group 7: the row gets an empty title.
            AddElement(doc, 3, "Racks.R=1,S=4.root.Data.General.SerialNo", "STRING", 103, 0, 8, 7);
            // Element 4 is missing, so element 5 is not read.
            AddElement(doc, 5, "Racks.R=1,S=6.root.Data.Channel1.Value", "INT16", 120, 0, 1, 1);

            // The byte round trip means the helper reads the document as parsed from bytes, not
            // the dotted keys as SetElement stored them.
            var received = new BsonDocument();
            received.Read(doc.GetBytes());
            var table = ModbusReportHelper.GetMbTable(Enumerable.Empty<WendyBaseDevice>(), received);

            // Rack and slot come from the R= and S= parts of the path, and DataScr is the part
            // after root.Data, so Racks.R=1,S=3.root.Data.Channel1.Value gives R1S3 and
            // Channel1.Value; a BOOL row also names its bitpos.
            var rows = table.Select(x => $"{x.registerType}|{x.addr}|{x.DataType}|R{x.Rack}S{x.Slot}|{x.DataScr}|{x.GroupInfo}").ToArray();
            CollectionAssert.AreEqual(new[]
            {
                "Input Register|100|FLOAT32|R1S3|Channel1.Value|Pumps",
                "Input Register|102|BOOL at Bit 3|R2S5|Channel2.AlertState|Fans",
                "Input Register|103|STRING|R1S4|General.SerialNo|",
            }, rows);
        }

        [TestMethod]
        public void UserConfiguration_ElementWhoseSourceWasDeleted_GivesNoRow()
        {
            var doc = new BsonDocument();
            AddGroup(doc, 1, 1, "Pumps");
            AddElement(doc, 1, "Racks.R=1,S=3.root.Data.Channel1.Value", "FLOAT32", 100, 0, 2, 1);
            // Deleting an element's source leaves its path empty, and it is saved so.
            AddElement(doc, 2, "", "FLOAT32", 102, 0, 2, 1);
            AddElement(doc, 3, "Racks.R=1,S=4.root.Data.Channel2.Value", "FLOAT32", 104, 0, 2, 1);

            var received = new BsonDocument();
            received.Read(doc.GetBytes());

            // The system's Modbus service (SeldaRen) and the ComCard Pro's (SyvaTec) read it alike.
            var rows = ModbusReportHelper.GetMbTable(Enumerable.Empty<WendyBaseDevice>(), received)
                .Select(x => $"{x.addr}|{x.DataScr}").ToArray();
            // The second helper gets the same parsed document, so both must drop the same element.
            var proRows = SyvaTec.Services.ModbusService.ModbusReportHelper.GetMbTable(Enumerable.Empty<WendyBaseDevice>(), received)
                .Select(x => $"{x.addr}|{x.DataScr}").ToArray();

            // Element 2 is dropped, yet element 3 after it is still read: an empty path skips a
            // row without ending the read the way an absent index does.
            CollectionAssert.AreEqual(new[] { "100|Channel1.Value", "104|Channel2.Value" }, rows);
            CollectionAssert.AreEqual(rows, proRows);
        }

        [TestMethod]
        public void StaticRanges_NameTheDataTypeOfEachMapping()
        {
            // Rack 1 and slot 3 give the group text Rack 01 / Slot 03, each padded to two digits.
            var set = new WendyModbusMappingSet(1, 3);
            // Without InUse this range would be skipped like the description range below;
            // StartAddr is the base that each mapping's offset is added to.
            set.BasicCardRange.InUse = true;
            set.BasicCardRange.StartAddr = 600;
            // The first argument is an offset from StartAddr: offsets 0, 1, 3 and 4 give 600, 601,
            // 603 and 604, the FLOAT32 at 601 taking two registers before the BOOL at 603, its
            // scale of 2 shown in Info as [Scaling: 2].
            set.BasicCardRange.AddUInt16Mapping(0, 11);
            set.BasicCardRange.AddFloat32Mapping(1, 12, 2f, 0f);
            set.BasicCardRange.AddBooleanMapping(3, 13, 5);
            set.BasicCardRange.AddStringMapping(4, 14, 10);
            // Not in use: not reported.
            set.DescriptionRange.AddUInt16Mapping(0, 15);

            var table = ModbusReportHelper.GetMbTable(new[] { set }, Enumerable.Empty<WendyBaseDevice>());

            var rows = table.Select(x => $"{x.registerType}|{x.addr}|{x.DataType}|{x.Info}|{x.GroupInfo}").ToArray();
            CollectionAssert.AreEqual(new[]
            {
                "Input Register|600|UINT16||Rack 01 / Slot 03",
                "Input Register|601|FLOAT32|[Scaling: 2]|Rack 01 / Slot 03",
                "Input Register|603|BOOL at Bit 5||Rack 01 / Slot 03",
                "Input Register|604|STRING[10]||Rack 01 / Slot 03",
            }, rows);
        }
    }
}
