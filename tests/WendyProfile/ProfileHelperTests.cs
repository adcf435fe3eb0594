/*
 * Tests ProfileHelper and two of its profile helpers against AtgContainer objects built in memory,
 * with no card attached. Each metadata test writes a BsonDocument into a container, round-trips
 * the container through its byte form and checks what can be read back. The block that stores the
 * metadata is chosen by compressed size, and blocks allocated by tag take the next free index and
 * can be found again by that tag. UID numbering is checked by tracing the expected numbers. One
 * shared container is built once for the class, and the developer-mode test changes global state
 * and restores it in a finally block.
 */
using System;
using System.Linq;
using BsonParser;
using CommonUIInterface.GlobalApplicationSettings;
using CommonUIInterface.Parameter;
using DravaRia.AtgCommunication;
using DryIoc;
using GenericUIModule.WidgetDescription;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using PelraVia.GeneratedCode;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;

namespace DeviceUtility.Tests.WendyProfile
{
    /// <summary>
    /// ProfileHelper of WendyProfileModule on the program's own blocks: status metadata in a configuration
    /// container as a card gets and returns it (container bytes, blocks made by the App
    /// container's block manager), the blocks a profile allocates by tag, and the data UIDs.
    /// </summary>
    [TestClass]
    public class ProfileHelperTests
    {
        /// <summary>
        /// Built once before any test in the class runs and shared by all of them; only the
        /// developer-mode test resolves anything from it.
        /// </summary>
        private static IContainer container;

        [ClassInitialize]
        public static void CreateContainer(TestContext context)
        {
            container = AppContainer.Create();
        }

        /// <summary>
        /// The container as the card sends it back: its bytes read by the block manager.
        /// </summary>
        private static AtgContainer ThroughCard(AtgContainer sent)
        {
            // Serializing and parsing again means the assertions see only what survives the byte
            // form, not the objects placed in the sent container.
            return AtgContainer.FromBytes(sent.GetBytes());
        }

        [TestMethod]
        public void StatusMetaData_SetInContainer_ReadsBackThroughTheCard()
        {
            var config = new AtgContainer();
            // Reading metadata from an empty container gives an empty document and, as the next
            // assert checks, creates no block.
            Assert.AreEqual(0, ProfileHelper.GetStatusMetaData(config).Elements.Count);
            Assert.AreEqual(0, config.AllBlocks.Count());

            var doc = ProfileHelper.GetStatusMetaData(config);
            doc.SetElement("GUI.Channels.1.Name.TT", "lblChannel1");
            doc.SetElement("Data.Channel1.Speed.U", "rpm");
            doc.SetElement("Data.Channel1.Speed.DS", new BlockDataSource { Component = 24, Index = 1, Offset = 8, ScrDataType = 0x86, Lenght = 4 });
            // The edited document is written back explicitly before the round trip.
            ProfileHelper.SetStatusMetaData(config, doc);

            var received = ThroughCard(config);
            var read = received.GetStatusMetaData();
            // Comparing hashes covers all three elements at once; the two value reads then check
            // that a string and a BlockDataSource each decode to their types.
            Assert.AreEqual(doc.GetDocumentHash(), read.GetDocumentHash());
            Assert.AreEqual("lblChannel1", read.GetElementValue<string>("GUI.Channels.1.Name.TT"));
            Assert.AreEqual((byte)24, read.GetElementValue<BlockDataSource>("Data.Channel1.Speed.DS").Component);

            // The block that a block-change notification hands over reads the same.
            var block = received.AllBlocks.Select(x => x.Item2).Single(x => x.Address.Equals(ProfileHelper.StatusMetaDataBlockAddress));
            // A document this small goes into the smallest variant, MetaDataZip2k, at the fixed
            // status metadata address.
            Assert.IsInstanceOfType(block, typeof(MetaDataZip2k));
            Assert.AreEqual(doc.GetDocumentHash(), block.GetBSonDocumentFromBlock().GetDocumentHash());
        }

        /// <summary>
        /// A document that deflates to more than 2040 bytes: random text does not compress.
        /// </summary>
        private static BsonDocument LargeDocument(int texts)
        {
            // The fixed seed gives the same document on every run, so the expected block types
            // stay stable.
            var random = new Random(7);
            var doc = new BsonDocument();
            for (int i = 0; i < texts; i++)
            {
                // 48 random bytes become 64 base64 characters carrying about 48 bytes that cannot
                // be compressed.
                var bytes = new byte[48];
                random.NextBytes(bytes);
                doc.SetElement("Data.Text" + i + ".C", Convert.ToBase64String(bytes));
            }
            return doc;
        }

        [TestMethod]
        public void MetaData_TakesTheSmallestBlockThatHoldsIt_UpToItsLimit()
        {
            var config = new AtgContainer();
            var doc = LargeDocument(60);

            // With 60 texts there are roughly 60 × 48 = 2880 incompressible bytes, which is more
            // than a 2k block holds, so a 4k block is chosen.
            ProfileHelper.SetStatusMetaData(config, doc);
            var block = config.AllBlocks.Single().Item2;
            Assert.IsInstanceOfType(block, typeof(MetaDataZip4k));
            Assert.AreEqual(doc.GetDocumentHash(), ProfileHelper.GetStatusMetaData(ThroughCard(config)).GetDocumentHash());

            // This forces the 16k variant even though 4k would do; Single shows that the 4k block
            // is replaced, not kept alongside it.
            ProfileHelper.SetStatusMetaData16k(config, doc);
            Assert.IsInstanceOfType(config.AllBlocks.Single().Item2, typeof(MetaDataZip16k));
            Assert.AreEqual(doc.GetDocumentHash(), ProfileHelper.GetStatusMetaData(ThroughCard(config)).GetDocumentHash());

            // Status metadata ends at 16k; Modbus metadata at the limit the caller gives, at (10, 3).
            var large = LargeDocument(330);
            // 330 texts give roughly 15840 incompressible bytes plus keys, which is past the 16k
            // status limit; the helper reports that as OutOfMemoryException.
            Assert.ThrowsException<OutOfMemoryException>(() => ProfileHelper.SetStatusMetaData(new AtgContainer(), large));
            Assert.ThrowsException<OutOfMemoryException>(() => ProfileHelper.SetModbusMetaData(new AtgContainer(), large, 16376));
            var modbus = new AtgContainer();
            // The same document fits once the caller's limit is 32760, and the helper picks
            // MetaDataZip20k.
            ProfileHelper.SetModbusMetaData(modbus, large, 32760);
            var modbusBlock = ThroughCard(modbus).AllBlocks.Single().Item2;
            Assert.AreEqual(new BlockAddress(10, 3), modbusBlock.Address);
            Assert.IsInstanceOfType(modbusBlock, typeof(MetaDataZip20k));
            Assert.AreEqual(large.GetDocumentHash(), modbusBlock.GetBSonDocumentFromBlock().GetDocumentHash());
        }

        [TestMethod]
        public void AllocBlocks_TakeFreeIndicesInTurn_AndAreFoundAgainByTagAfterTheCard()
        {
            var config = new AtgContainer();
            // A block the profile placed itself, and a block of another type in the same component.
            config.GetBlock<LogicBlock>(13, 1);
            // Index 1 is now taken in component 13 and in component 6, by blocks of different
            // types.
            config.GetBlock<MonitoringInteger>(6, 1);

            // Indices are handed out in turn across calls: 2 and 3 here, then 4 for tag 81, then 5
            // for the second tag-65 request.
            var alert = ProfileHelper.AllocBlocks<LogicBlock>(config, 13, 2, x => x.Tag = 65);
            var redundancy = config.AllocBlocks<LogicBlock>(13, 1, x => x.Tag = 81);
            var moreAlert = config.AllocBlocks<LogicBlock>(13, 1, x => x.Tag = 65);
            // Component 6 gives index 2 because index 1 is taken, even though the block there is a
            // MonitoringInteger and not a Monitoring.
            var monitor = config.AllocBlocks<Monitoring>(6, 1, x => x.Tag = 65);

            CollectionAssert.AreEqual(new byte[] { 2, 3 }, alert.Select(x => x.Index).ToArray());
            Assert.AreEqual(4, redundancy[0].Index);
            Assert.AreEqual(5, moreAlert[0].Index);
            Assert.AreEqual(2, monitor[0].Index);
            Assert.IsTrue(alert.All(x => x.ComponentAddr == 13 && x.Tag == 65));

            var received = ThroughCard(config);
            // The lookup filters by type, component and predicate, in index order; the block
            // placed at 13.1 is not among them.
            CollectionAssert.AreEqual(new byte[] { 2, 3, 5 },
                ProfileHelper.GetAllocBlocks<LogicBlock>(received, 13, x => x.Tag == 65).Select(x => x.Index).ToArray());
            Assert.AreEqual(4, received.GetAllocBlocks<LogicBlock>(13, x => x.Tag == 81).Single().Index);
            Assert.AreEqual(2, received.GetAllocBlocks<Monitoring>(6, x => x.Tag == 65).Single().Index);
            // No match gives an empty array, not null.
            Assert.AreEqual(0, received.GetAllocBlocks<MonitoringInteger>(6, x => x.Tag == 65).Length);
        }

        [TestMethod]
        public void DataMetaDataUid_NumbersTheDataNodes_AndHashesThem()
        {
            var config = new AtgContainer();
            var doc = new BsonDocument();
            doc.SetElement("GUI.Channels.1.Name.TT", "lblChannel1");
            doc.SetElement("Data.Channel1.Speed.U", "rpm");
            // This preset UID is overwritten; it reads back as 2.
            doc.SetElement("Data.Channel1.Speed.UID", (ushort)77);
            doc.SetElement("Data.Channel1.ChannelOk.C", true);
            doc.SetElement("Data.Channel2.Speed.U", "rpm");
            // Written by SetChannelInfo as the path of the channel-ok node.
            doc.SetElement("ChannelInfo.1.ChannelOk.C", "Data.Channel1.ChannelOk");
            ProfileHelper.SetStatusMetaData(config, doc);

            // Each Data node is numbered in document order, depth first: Channel1 = 1, Speed = 2,
            // ChannelOk = 3, Channel2 = 4, Channel2.Speed = 5. Leaf values such as U and C get no
            // UID.
            ProfileHelper.UpdateDataMetaDataUid(config);

            var read = ProfileHelper.GetStatusMetaData(ThroughCard(config));
            Assert.AreEqual((ushort)1, read.GetElementValue<ushort>("Data.Channel1.UID"));
            Assert.AreEqual((ushort)2, read.GetElementValue<ushort>("Data.Channel1.Speed.UID"));
            Assert.AreEqual((ushort)3, read.GetElementValue<ushort>("Data.Channel1.ChannelOk.UID"));
            // 5 and not 4, because Channel2 itself takes 4.
            Assert.AreEqual((ushort)5, read.GetElementValue<ushort>("Data.Channel2.Speed.UID"));
            // Nodes outside Data are left unnumbered.
            Assert.IsFalse(read.PathExist("GUI.Channels.1.Name.UID"));
            var hash = read.GetElementValue<string>("DataHash.C");
            // DataHash.C stores the element hash of the whole Data subtree, taken after the UIDs
            // are written.
            Assert.AreEqual(read.GetElementHash("Data"), hash);

            // The profile then points the channel info at the UID of its channel-ok node.
            CapturableChannelsMetaDataPaths.UpdataChannelInfoChannelOk(read, 1);
            Assert.AreEqual((ushort)3, read.GetElementValue<ushort>("ChannelInfo.1.ChannelOk.C"));

            // Unchanged data keeps its UIDs and hash; changed data gets a new hash.
            ProfileHelper.UpdateDataMetaDataUid(config);
            // Running the update again on unchanged data writes the same UIDs, so the hash stays
            // the same.
            Assert.AreEqual(hash, ProfileHelper.GetStatusMetaData(config).GetElementValue<string>("DataHash.C"));
            var changed = ProfileHelper.GetStatusMetaData(config);
            changed.SetElement("Data.Channel2.Speed.U", "Hz");
            ProfileHelper.SetStatusMetaData(config, changed);
            ProfileHelper.UpdateDataMetaDataUid(config);
            // Changing one unit value under Data is enough to change the hash.
            Assert.AreNotEqual(hash, ProfileHelper.GetStatusMetaData(config).GetElementValue<string>("DataHash.C"));

            // Metadata without data is left as it is.
            var noData = new AtgContainer();
            ProfileHelper.SetStatusMetaData(noData, new BsonDocument());
            var before = noData.GetBytes();
            ProfileHelper.UpdateDataMetaDataUid(noData);
            // Byte-for-byte equality shows that no UIDs and no hash are added when there is no
            // Data branch.
            CollectionAssert.AreEqual(before, noData.GetBytes());
        }

        [TestMethod]
        public void SpeedSettingCheck_WithCalculatedTimeout_ReportsADifferentStoredTimeout()
        {
            var tach = new BlockAddress(24, 1);
            var setting = new SpeedSetting();
            SpeedsettingsHelper.SetSpeedsettingWithTachAndDefaultsAndTimeoutCalc(setting, tach, 3000, 3000, 250, 50, 3500, 1.0 / 6, 2, 4, Decimation.FREQ_4000HZ, 1024);
            Assert.AreEqual(10u, setting.Timeout);

            // The card holds another timeout: the check reports it and leaves it as it is.
            setting.Timeout = 20;
            // The check recomputes the timeout, 10, from the same inputs and throws because the
            // stored value, 20, differs.
            Assert.ThrowsException<ProfileConstandException>(() => SpeedsettingsHelper.CheckSpeedsettingWithTachAndDefaultsAndTimeoutCalc(
                setting, tach, 3000, 3000, 250, 50, 3500, 1.0 / 6, 2, 4, Decimation.FREQ_4000HZ, 1024));
            // A failing check reports the difference without correcting the stored value.
            Assert.AreEqual(20u, setting.Timeout);
        }

        [TestMethod]
        public void ProfileChecks_AreOffInDeveloperModeOnly()
        {
            var range = new VoltageRange();
            // The stored range is -20 to -2, so checking it against -20 to -4 differs in the upper
            // bound.
            VoltageRangeHelper.SetVoltageRange(range, -20f, -2f);
            var developerMode = container.Resolve<IDeveloperModeManager>();
            try
            {
                // The -Dev argument alone does not switch the checks off; the next assert shows
                // they are still active.
                ParameterParser.Parse(new[] { "-Dev" });
                Assert.IsFalse(ProfileHelper.checkInactive());
                Assert.ThrowsException<ProfileConstandException>(() => VoltageRangeHelper.CheckVoltageRange(range, -20f, -4f));

                developerMode.DeveloperModeActive = true;
                // The checks are inactive only once the developer-mode flag is also set.
                Assert.IsTrue(ProfileHelper.checkInactive());
                VoltageRangeHelper.CheckVoltageRange(range, -20f, -4f);
            }
            finally
            {
                // The container and the parsed arguments are shared by the whole test run, so both
                // are reset here even if an assert fails.
                developerMode.DeveloperModeActive = false;
                ParameterParser.Parse(new string[0]);
            }
        }
    }
}
