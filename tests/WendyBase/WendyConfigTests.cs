using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using CommonServiceLocator;
using DravaRia;
using DravaRia.AtgCommunication;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using WendyBaseInterface.Config;
using WendyBaseInterface.MetaDataHelper;

namespace DeviceUtility.Tests.WendyBase
{
    /// <summary>
    /// WendyConfig of WendyBaseInterface: a card configuration (one container) written to XML as the project
    /// stores it (base64 container, "Date" attribute) and read back; a service config embedded in
    /// a card's container.
    /// </summary>
    [TestClass]
    public class WendyConfigTests
    {
        [ClassInitialize]
        public static void CreateLocator(TestContext context)
        {
            // The blocks find their types through the App container's block manager. The database
            // and the i18n manager that every config takes from the locator (null here) are read
            // only by NeedsMaintenance, and the database needs WPF here.
            var container = AppContainer.Create();
            var locator = new Mock<IServiceLocator>();
            locator.Setup(x => x.GetInstance<IBlockManager>()).Returns(container.Resolve<IBlockManager>());
            // A service config keeps its settings in the service data through the meta data helper.
            locator.Setup(x => x.GetInstance<IWendyMetaDataHelper>()).Returns(container.Resolve<IWendyMetaDataHelper>());
            ServiceLocator.SetLocatorProvider(() => locator.Object);
        }

        private static WendyConfig CreateConfig(string cardName)
        {
            var config = new WendyConfig();
            config.LastChangeBy = "tester";
            config.LastChangeDate = new DateTime(2024, 5, 17, 8, 30, 15, DateTimeKind.Utc);
            var info = new BasisInfo();
            info.SetValue("Card.Name", cardName);
            config.ConfigContainer.SetBlock(new BlockAddress(90, 2), info);
            return config;
        }

        private static string ToXml(WendyConfig config)
        {
            var writer = new StringWriter();
            new XmlSerializer(typeof(WendyConfig)).Serialize(writer, config);
            return writer.ToString();
        }

        [TestMethod]
        public void ConfigWrittenToXml_ReadsBackTheSameContainerAndChangeInfo()
        {
            var config = CreateConfig("Pump 1");

            var xml = ToXml(config);
            var copy = (WendyConfig)new XmlSerializer(typeof(WendyConfig)).Deserialize(new StringReader(xml));

            var root = XElement.Parse(xml);
            Assert.AreEqual("20240517083015", root.Attribute("Date").Value);
            CollectionAssert.AreEqual(config.ConfigContainer.GetBytes(), Convert.FromBase64String(root.Value));
            Assert.IsTrue(copy.ContentEquals(config));
            Assert.AreEqual("tester", copy.LastChangeBy);
            Assert.AreEqual(new DateTime(2024, 5, 17, 8, 30, 15, DateTimeKind.Utc), copy.LastChangeDate);
            Assert.AreEqual("Pump 1", copy.ConfigContainer.GetBlock<BasisInfo>(90, 2).GetValue<string>("Card.Name"));
            Assert.IsFalse(copy.IsUnconfigured);
        }

        [TestMethod]
        public void ContentEquals_ComparesTheBlockBytes()
        {
            var config = CreateConfig("Pump 1");

            Assert.IsTrue(config.Clone().ContentEquals(config));
            Assert.IsFalse(CreateConfig("Pump 2").ContentEquals(config));
            var oneBlockMore = CreateConfig("Pump 1");
            oneBlockMore.ConfigContainer.SetBlock(new BlockAddress(90, 3), new BasisInfo());
            Assert.IsFalse(oneBlockMore.ContentEquals(config));
            Assert.IsFalse(new WendyRelayConfig().ContentEquals(config));
        }

        /// <summary>
        /// A service config as a card holds it after a send (its block list written by
        /// CreateRevisedContainer), read back, given another block and embedded as the services
        /// embed it: the service lists only the blocks it now uses, so it reads back.
        /// </summary>
        [TestMethod]
        public void ServiceConfigEmbeddedAfterASend_ListsOnlyTheBlocksItNowUses()
        {
            var config = new AbstractServiceConfig("TestService");
            config.ConfigContainer.SetBlock(new BlockAddress(90, 2), new BasisInfo());
            config.ConfigContainer.SetBlock(new BlockAddress(90, 3), new BasisInfo());
            AtgContainer card = config.CreateRevisedContainer(new AtgContainer());

            var read = AbstractServiceConfig.CreateServiceConfig(card, "TestService");
            read.ConfigContainer.DeleteBlock(new BlockAddress(90, 3).ToShort());
            read.ConfigContainer.SetBlock(new BlockAddress(90, 4), new BasisInfo());
            AbstractServiceConfig.EmbedServiceConfig(card, read);

            var readAgain = AbstractServiceConfig.CreateServiceConfig(card, "TestService");
            CollectionAssert.AreEquivalent(new[] { new BlockAddress(90, 2).ToShort(), new BlockAddress(90, 4).ToShort() },
                readAgain.ConfigContainer.AllBlocks.Select(x => x.Item1).ToArray());
        }
    }
}
