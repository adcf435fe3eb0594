/*
 * These tests build a log-event text as bytes with TextGenerator and parse it with TextParser
 * against Context arguments. They check that bad expression bytes throw, and round-trip DeviceList
 * through XmlSerializer inside a Holder. The device type comes from the project tests.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using CommonDeviceInterface.LogEvent;
using CommonDeviceInterfaces.Device;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TestDevice = DeviceUtility.Tests.Project.ProjectTests.TestDevice;

namespace DeviceUtility.Tests.DeviceInterface
{
    /// <summary>
    /// The log-event text codec and the XML form of device lists of CommonDeviceInterface(s).
    /// </summary>
    [TestClass]
    public class DeviceInterfaceTests
    {
        /// <summary>
        /// Context(42, "R1", "1") puts 42 in the extended id and "R1", "1" in parameters 0 and 1.
        /// Parameter 1 as an int picks the slot text: 1 picks "front ä", 31 picks "rear" with
        /// parameter 2, and any other value takes the int.MaxValue entry.
        /// </summary>
        private static IEnumerable<byte> CardText()
        {
            // Built the way LogEventDefs builds its texts: extended id, a parameter and a lookup
            // whose int.MaxValue entry takes every other key.
            var slotKind = new Dictionary<int, IEnumerable<byte>>
            {
                { 1, "front ä".StaticString() },
                { 31, "rear {0}".FormatString(TextGenerator.GlobalParam(2)) },
                { int.MaxValue, "slot {0}".FormatString(TextGenerator.ToString(TextGenerator.GlobalParam(1).ToInt())) },
            };
            // There are four placeholders: the extended id as text, parameter 0 as text, the
            // looked-up slot text, and the constant -5 as text.
            return "Card {0} in rack {1}: {2} ({3})".FormatString(
                TextGenerator.ToString(TextGenerator.ExtendedId()),
                TextGenerator.GlobalParam(0),
                TextGenerator.GlobalParam(1).ToInt().Lookup(slotKind),
                TextGenerator.ToString(TextGenerator.StaticInt(-5)));
        }

        [TestMethod]
        public void LogEventText_GeneratedBytesParseToTheText()
        {
            byte[] bytes = CardText().ToArray();

            Assert.AreEqual("Card 42 in rack R1: front ä (-5)", TextParser.ParseStringExp(new Tokenizer(bytes), new Context(42, "R1", "1")));
            // The hex text "0x1F" parses as 31 and selects the "rear" entry, which fills in
            // parameter 2, "x".
            Assert.AreEqual("Card -1 in rack R2: rear x (-5)", TextParser.ParseStringExp(new Tokenizer(bytes), new Context(-1, "R2", "0x1F", "x")));
            // The value 9 has no entry of its own, so the int.MaxValue entry formats it as "slot
            // 9".
            Assert.AreEqual("Card 7 in rack R3: slot 9 (-5)", TextParser.ParseStringExp(new Tokenizer(bytes), new Context(7, "R3", "9")));
            // Text that is no number counts as 0, a missing parameter as empty text.
            Assert.AreEqual("Card 7 in rack : slot 0 (-5)", TextParser.ParseStringExp(new Tokenizer(bytes), new Context(7)));
        }

        [TestMethod]
        public void LogEventText_UnknownExpressionTypeThrows()
        {
            // The first byte 0x7F is no known expression type; exactly System.Exception is
            // expected, not a subclass.
            Assert.ThrowsExactly<System.Exception>(() => TextParser.ParseStringExp(new Tokenizer(new byte[] { 0x7F, 0 }), new Context(0)));
            // An int expression where a text is expected.
            Assert.ThrowsExactly<System.Exception>(() => TextParser.ParseStringExp(new Tokenizer(TextGenerator.StaticInt(1).ToArray()), new Context(0)));
        }

        [TestMethod]
        public void DeviceList_DevicesOfTheirOwnClassSurviveXml()
        {
            var holder = new Holder { After = "end" };
            // Key4Xml sets the key that the XML form carries; only the first key is marked
            // virtual.
            holder.Content.Add(new TestDevice { Name = "one", Key4Xml = new VirtualDeviceKey { IsVirtual = true } });
            holder.Content.Add(new TestDevice { Name = "two", Key4Xml = new VirtualDeviceKey() });

            var read = RoundTrip(holder);

            Assert.AreEqual("end", read.After);
            Assert.AreEqual(2, read.Content.Count);
            var first = (TestDevice)read.Content[0];
            Assert.AreEqual("one", first.Name);
            Assert.IsTrue(first.Key.IsVirtual);
            // The key read back equals the one written, while the two devices' keys stay distinct
            // and the second keeps its text form.
            Assert.IsTrue(first.Key.Equals(holder.Content[0].Key));
            Assert.IsFalse(read.Content[1].Key.Equals(first.Key));
            Assert.AreEqual(holder.Content[1].Key.ToString(), read.Content[1].Key.ToString());

            // An empty list must also round-trip, and After, which comes after Content in the XML,
            // must still be read.
            var empty = RoundTrip(new Holder { After = "x" });
            Assert.AreEqual(0, empty.Content.Count);
            Assert.AreEqual("x", empty.After);
        }

        /// <summary>
        /// The holder is serialized to a string and read back into a new Holder, so nothing is
        /// shared with the input.
        /// </summary>
        private static Holder RoundTrip(Holder holder)
        {
            var serializer = new XmlSerializer(typeof(Holder));
            var writer = new StringWriter();
            serializer.Serialize(writer, holder);
            return (Holder)serializer.Deserialize(new StringReader(writer.ToString()));
        }

        public class Holder
        {
            /// <summary>
            /// The list is initialised so that a new Holder serializes with an empty list rather
            /// than null.
            /// </summary>
            public DeviceList Content { get; set; } = new DeviceList();

            public string After { get; set; }
        }
    }
}
