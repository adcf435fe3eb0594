/*
 * Builds BsonParser documents from raw bytes or by dotted paths and checks element lookup,
 * byte-exact round trips, hashes and the layout of block data sources. Each test makes its own
 * BsonDocument, so no state is shared between them. Reading the bytes of a document that was built
 * by paths gives the same values back, and re-serializing bytes that were read gives the same
 * bytes.
 */
using System;
using System.Linq;
using BsonParser;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DeviceUtility.Tests.Bson
{
    /// <summary>
    /// The project's BSON-like document of BsonParser: parse, serialize, elements by path and hashes.
    /// </summary>
    [TestClass]
    public class BsonDocumentTests
    {
        // n: int32 5; d: node { s: "hi", b: uint8 7 }; end of document.
        private static readonly byte[] Sample =
        {
            0x10, (byte)'n', 0, 5, 0, 0, 0,
            0x03, (byte)'d', 0, 0x02, (byte)'s', 0, (byte)'h', (byte)'i', 0, 0x80, (byte)'b', 0, 7, 0,
            0
        };

        [TestMethod]
        public void Read_NestedDocument_GivesElementsByPathAndWritesTheSameBytes()
        {
            var doc = new BsonDocument();
            // Read parses the whole array, which must end with the document's terminating zero
            // byte.
            doc.Read(Sample);

            // Paths join node names with dots: "d.s" is element s inside node d.
            Assert.AreEqual(5, doc.GetElementValue<int>("n"));
            Assert.AreEqual("hi", doc.GetElementValue<string>("d.s"));
            Assert.AreEqual((byte)7, doc.GetElementValue<byte>("d.b"));
            // Only leaf elements are listed, in the order they appear in the bytes; node d itself
            // is not listed.
            CollectionAssert.AreEqual(new[] { "n", "d.s", "d.b" }, doc.ListAllPaths());
            // Serializing what was read gives back the input byte for byte, which the hash test
            // below also relies on.
            CollectionAssert.AreEqual(Sample, doc.GetBytes());
            Assert.AreEqual("hi", doc.GetSubDocument("d").GetElementValue<string>("s"));
        }

        [TestMethod]
        public void SetElement_ByPath_ReadsBackAfterSerializing()
        {
            var doc = new BsonDocument();
            // Setting "Card.Name" creates node Card as needed; the later "Card.Limits.High"
            // creates Limits inside that same node.
            doc.SetElement("Card.Name", "Pump 1");
            doc.SetElement("Card.Limits.High", 12.5f);
            doc.SetElement("Card.Serial", 4711u);
            doc.SetElement("Time", new DateTime(2020, 5, 17, 8, 30, 0, DateTimeKind.Utc));
            doc.SetElement("Source", new BlockDataSource(3, 1, 40, BSONDataTypes.BOOL) { Lenght = 4, BitMask = 0x10 });
            // Setting an existing path replaces its value and adds no element, so the copy still
            // has 5 paths: Card.Name, Card.Limits.High, Card.Serial, Time and Source.
            doc.SetElement("Card.Name", "Pump 2");

            var copy = new BsonDocument();
            copy.Read(doc.GetBytes());

            Assert.AreEqual("Pump 2", copy.GetElementValue<string>("Card.Name"));
            Assert.AreEqual(12.5f, copy.GetElementValue<float>("Card.Limits.High"));
            Assert.AreEqual(4711u, copy.GetElementValue<uint>("Card.Serial"));
            Assert.AreEqual(new DateTime(2020, 5, 17, 8, 30, 0, DateTimeKind.Utc), copy.GetElementValue<DateTime>("Time"));
            Assert.IsTrue(doc.GetElementValue<BlockDataSource>("Source").Equals(copy.GetElementValue<BlockDataSource>("Source")));
            Assert.AreEqual(5, copy.ListAllPaths().Count);
            Assert.IsTrue(copy.PathExist("Card.Limits.High"));
            Assert.IsFalse(copy.PathExist("Card.Limits.Low"));
            // A path that goes below a leaf gives null, not an exception.
            Assert.IsNull(copy.GetElement("Card.Name.Sub"));
        }

        [TestMethod]
        public void GetElementValue_MissingOrOtherType_ThrowsOrFallsBack()
        {
            var doc = new BsonDocument();
            doc.SetElement("A.B", (ushort)3);

            // The stored value is a ushort, so asking for int throws a plain Exception; a missing
            // path throws the same type.
            Assert.ThrowsExactly<Exception>(() => doc.GetElementValue<int>("A.B"));
            Assert.ThrowsExactly<Exception>(() => doc.GetElementValue<ushort>("A.C"));
            // The fallback 9 makes T an int, which does not match the stored ushort, so the
            // fallback comes back; with T set to ushort the stored 3 comes back.
            Assert.AreEqual(9, doc.GetElementValueOrFallback("A.B", 9));
            Assert.AreEqual((ushort)3, doc.GetElementValueOrFallback<ushort>("A.B", 9));
            Assert.IsTrue(doc.RemoveElement("A.B"));
            Assert.IsFalse(doc.PathExist("A.B"));
        }

        [TestMethod]
        public void Hashes_FollowTheContent()
        {
            var a = new BsonDocument();
            a.Read(Sample);
            var b = new BsonDocument();
            b.Read(Sample);

            // The hash is a 40-character string, and documents with equal bytes give equal hashes.
            Assert.AreEqual(40, a.GetDocumentHash().Length);
            Assert.AreEqual(a.GetDocumentHash(), b.GetDocumentHash());
            Assert.AreEqual(a.GetElementHash("d"), b.GetElementHash("d"));

            // Changing d.b changes the document hash and d's hash, but n's hash stays the same, so
            // an element hash covers only that element's content.
            b.SetElement("d.b", (byte)8);
            Assert.AreNotEqual(a.GetDocumentHash(), b.GetDocumentHash());
            Assert.AreNotEqual(a.GetElementHash("d"), b.GetElementHash("d"));
            Assert.AreEqual(a.GetElementHash("n"), b.GetElementHash("n"));
        }

        [TestMethod]
        public void BlockDataSource_WritesTheLayoutOfItsSourceType()
        {
            // A plain source has 5 value bytes, a 32-bit or text one adds its length, a bit mask
            // length and mask.
            var doc = new BsonDocument();
            doc.SetElement("p", new BlockDataSource(3, 1, 2, BSONDataTypes.UINT16));
            doc.SetElement("r", new BlockDataSource(3, 1, 4, BSONDataTypes.INT32) { Lenght = 4 });
            doc.SetElement("m", new BlockDataSource(3, 1, 8, BSONDataTypes.BOOL) { Lenght = 2, BitMask = 0x8000 });
            doc.SetElement("s", new BlockDataSource(3, 1, 12, BSONDataTypes.STRING) { Lenght = 22 });
            var bytes = doc.GetBytes();

            // Each element has 1 type byte, the 2-byte name "p\0" and 5 value bytes, making 8 for
            // p; r adds a 2-byte length (10), m a length and a 4-byte mask (14), s a length (10).
            // That puts r's type at 8 and m's at 18, and the terminator makes 43.
            Assert.AreEqual(136, bytes[0]);
            Assert.AreEqual(137, bytes[8]);
            Assert.AreEqual(138, bytes[18]);
            Assert.AreEqual(8 + 10 + 14 + 10 + 1, bytes.Length);
            var copy = new BsonDocument();
            copy.Read(bytes);
            Assert.AreEqual((uint)0x8000, copy.GetElementValue<BlockDataSource>("m").BitMask);
            Assert.AreEqual((ushort)4, copy.GetElementValue<BlockDataSource>("r").Lenght);
            Assert.AreEqual((ushort)22, copy.GetElementValue<BlockDataSource>("s").Lenght);
            // The UINT16 source writes no length, so its Lenght reads back as 0.
            Assert.AreEqual((ushort)0, copy.GetElementValue<BlockDataSource>("p").Lenght);
        }

        [TestMethod]
        public void Read_Timestamp_WritesTheSameBytes()
        {
            // t: timestamp (type 140), the same 8-byte value as a date and time.
            var time = new DateTime(2024, 3, 1, 8, 30, 15, DateTimeKind.Utc);
            // BitConverter gives the file time in the machine's byte order, followed by the
            // document's terminating zero.
            byte[] bytes = new byte[] { 140, (byte)'t', 0 }
                .Concat(BitConverter.GetBytes(time.ToFileTimeUtc()))
                .Concat(new byte[] { 0 })
                .ToArray();

            var doc = new BsonDocument();
            doc.Read(bytes);

            Assert.AreEqual(time, doc.GetElementValue<DateTime>("t"));
            CollectionAssert.AreEqual(bytes, doc.GetBytes());
        }

        [TestMethod]
        public void Read_UnknownTypeId_Throws()
        {
            var bytes = Sample.ToArray();
            // Replacing the first element's type id with 0x7F makes Read reject it, and the
            // message names the id in hex.
            bytes[0] = 0x7F;

            var ex = Assert.ThrowsExactly<InvalidTypeIdException>(() => new BsonDocument().Read(bytes));
            StringAssert.Contains(ex.Message, "0x7F");
        }
    }
}
