using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using AtgCommonModule.AtgComInterface;
using DeviceStandIn;
using DixonBaseInterface.DixonProtocol.EnhancedDataExechangeProtocol;
using DixonProtocolModule.EnhancedDataExechangeProtocol;
using DravaRia;
using DravaRia.AtgCommunication;
using DravaRia.TunableParameters;
using DryIoc;
using FenbeRio;
using FenbeRio.ConfigDifference;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using PelraVia.GeneratedCode;
using WendyBaseInterface;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using WendyProtocolModule.EnhancedDataExechangeProtocol;

namespace DeviceUtility.Tests.DixonDevice
{
    /// <summary>
    /// The Dixon monitor card (041, 043, 029). The device and the data exchange (068's base of 043's)
    /// hold WPF types and cannot be created here; the jobs run below them: the tunable check of a
    /// configuration with the device's whitelist and the blocks it sends, 043's multi-block command
    /// on a card link of 003's framing to the device stand-in, and the Dixon2 factories as the device
    /// factory manager asks them.
    /// </summary>
    [TestClass]
    public class DixonDeviceTests
    {
        private IContainer _container;

        [TestInitialize]
        public void Init()
        {
            _container = AppContainer.Create();
        }

        private static Monitoring Limits(float upperLimit)
        {
            var monitoring = new Monitoring { ComponentAddr = BlockAddress.COMPONENT_MONITORING, Index = 1 };
            monitoring._DataSource = new BlockAddress(7, 1, 0);
            monitoring._Threshold._UpperLimitValue = upperLimit;
            return monitoring;
        }

        /// <summary>A configuration as a profile writes it: its BasisInfo and a monitoring block.</summary>
        private static AtgContainer Config(Monitoring monitoring)
        {
            var container = new AtgContainer { Index = 1 };
            var info = new BasisInfo { ComponentAddr = BlockAddress.COMPONENT_METADATA, Index = 1 };
            info.SetValue("Profile.Name", "DixonMonitorDualProfile");
            container.SetBlock(info.Address, info);
            container.SetBlock(monitoring.Address, monitoring);
            return container;
        }

        /// <summary>
        /// A new limit of the running configuration is tunable: the check hands on the changed
        /// monitoring block (and the BasisInfo that goes along), and they are sent in one
        /// multi-block write with their revisions raised. A new data source of the same block is
        /// outside the whitelist: the configuration has to be sent whole.
        /// </summary>
        [TestMethod]
        public void TunableCheck_ALimitIsTunable_AndSentInOneMultiBlockWrite_ADataSourceIsNot()
        {
            AtgContainer running = Config(Limits(5f));

            var tuned = ConfigUpdateHelper.CheckTunableChanges(running, Config(Limits(7.5f)), DixonMonitorWhiteList.WhiteList);

            Assert.AreEqual(TunableCheckResult.TunableChangesOnly, tuned.Item1);
            AbstractBlock[] toSend = tuned.Item2.Select(x => x.Item2).ToArray();
            Assert.AreEqual(7.5f, toSend.OfType<Monitoring>().Single()._Threshold._UpperLimitValue);
            Assert.AreEqual(1, toSend.OfType<BasisInfo>().Count());

            var exchange = new Mock<IDixonDataExechange>();
            AbstractBlock[] sent = null;
            exchange.Setup(x => x.SetMultiBlocks(It.IsAny<AbstractBlock[]>())).Callback<AbstractBlock[]>(b => sent = b);
            ConfigUpdateHelper.SendTuningConfigBlocks(exchange.Object, toSend);
            CollectionAssert.AreEquivalent(toSend, sent);
            Assert.IsTrue(sent.All(x => x.Revision == 1));

            Monitoring rewired = Limits(5f);
            rewired._DataSource = new BlockAddress(7, 2, 0);
            var notTuned = ConfigUpdateHelper.CheckTunableChanges(running, Config(rewired), DixonMonitorWhiteList.WhiteList);

            Assert.AreEqual(TunableCheckResult.NonTunableChanges, notTuned.Item1);
            Assert.IsNull(notTuned.Item2);
        }

        /// <summary>
        /// One data exchange command as 068's EnhancedDataExechangeImpl sends it on a card link of
        /// 003's framing (protocol 18: command id, sequence number, payload); the answer's error code
        /// and payload go to the command. An exception of its answer handling is returned, as the
        /// exchange catches it.
        /// </summary>
        private static Exception Exchange(IPhysicalLayer layer, ushort cardAddress, AbstractDataExchangeCmd cmd)
        {
            new TransportLayerPackage
            {
                SourceAddress = 0,
                DestinationAddress = cardAddress,
                ProtocolId = (ushort)DataType.EnhancedDataExechange,
                Payload = cmd.GetCmdHeader().Concat(cmd.GetCommandPayload()).ToArray()
            }.Send(layer);
            TransportLayerPackage answer = TransportLayerPackage.Recv(layer);
            Assert.AreEqual((ushort)DataType.EnhancedDataExechange, answer.ProtocolId);
            CollectionAssert.AreEqual(cmd.GetCmdHeader(), answer.Payload.Take(4).ToArray());
            try
            {
                cmd.HandleResponse(BitConverter.ToUInt32(answer.Payload, 4), answer.Payload.Skip(8).ToArray());
                return null;
            }
            catch (Exception ex)
            {
                return ex;
            }
        }

        /// <summary>
        /// The multi-block command (20: block count, then the blocks) writes every block into the
        /// card's containers. A card that refuses it (authorisation required 7, system program
        /// locked 22, block validation failed 23) keeps its blocks, and the command reports the
        /// refusal as its exception; a failed validation is also thrown to the exchange, which shows
        /// it.
        /// </summary>
        [TestMethod]
        public void MultiBlockCommand_OnTheStandIn_WritesTheBlocks_OrReportsTheCardsRefusal()
        {
            var card = new Card(0, 3);
            card.Containers[1] = Config(Limits(5f));
            int port = TestPorts.FreePort();
            using (var device = new StandInDevice(port, new[] { card }))
            {
                device.Start();
                IPhysicalLayer layer = _container.Resolve<ITcpPhysicalLayerFactory>().Create("127.0.0.1", port);
                Assert.IsTrue(layer.Connect());
                try
                {
                    Monitoring tuned = Limits(7.5f);
                    tuned.Revision = 3;
                    var cmd = new SetMultiBlocksCmd(new AbstractBlock[] { tuned }, 1);
                    Exception reported = new Exception("no callback");
                    cmd.Callback = ex => reported = ex;

                    Assert.IsNull(Exchange(layer, card.Address, cmd));
                    Assert.IsTrue(cmd.Done);
                    Assert.AreEqual(0u, cmd.ErrorCode);
                    Assert.IsNull(reported);
                    Monitoring stored = card.Containers[1].GetBlock<Monitoring>(BlockAddress.COMPONENT_MONITORING, 1);
                    Assert.AreEqual(7.5f, stored._Threshold._UpperLimitValue);
                    Assert.AreEqual((ushort)3, stored.Revision);

                    var refusals = new Dictionary<uint, Type>
                    {
                        { 7, typeof(AuthorisationRequiredException) },
                        { 22, typeof(InvalidSysProgStateDataExchangeException) },
                        { 23, typeof(BlockValidationFailedException) }
                    };
                    ushort seqNo = 2;
                    foreach (var refusal in refusals)
                    {
                        card.MultiBlocksRefusal = refusal.Key;
                        var refused = new SetMultiBlocksCmd(new AbstractBlock[] { Limits(9f) }, seqNo++);
                        reported = null;
                        refused.Callback = ex => reported = ex;

                        Exception thrown = Exchange(layer, card.Address, refused);

                        Assert.AreEqual(refusal.Key, refused.ErrorCode);
                        Assert.IsInstanceOfType(refused.ErrorException, refusal.Value);
                        Assert.IsInstanceOfType(reported, refusal.Value);
                        Assert.AreEqual(refusal.Key == 23 ? refusal.Value : null, thrown?.GetType());
                        Assert.AreEqual(7.5f, card.Containers[1].GetBlock<Monitoring>(BlockAddress.COMPONENT_MONITORING, 1)._Threshold._UpperLimitValue);
                    }
                }
                finally
                {
                    layer.Disconnect();
                }
            }
        }

        private static Info CardInfo(uint hardware, short major, ushort minor, ushort build)
        {
            var info = new Info { ComponentAddr = BlockAddress.COMPONENT_INFO, Index = 1, Hardwareversion = hardware };
            info.Interfaceversion.Major = major;
            info.Interfaceversion.Minor = minor;
            info.Interfaceversion.Build = build;
            return info;
        }

        /// <summary>
        /// A factory made as MEF makes it, but without its constructor: the device type it lists
        /// registers its names with the i18n manager, whose dictionaries need WPF; the card check
        /// reads only the module types.
        /// </summary>
        private static IWendyDeviceFactory Factory<T>() where T : IWendyDeviceFactory
        {
            object factory = RuntimeHelpers.GetUninitializedObject(typeof(T));
            typeof(T).GetField("moduleTypes", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(factory, new ModuleTypes());
            return (IWendyDeviceFactory)factory;
        }

        /// <summary>
        /// As the device factory manager asks them with a slot's key and info block: the Dixon2 card
        /// (Wendy monitor card, interface 1.3.1.0) is taken by the Dixon2 factory below hardware 8
        /// and by the HW8 factory from 8 on; another interface version or another key by neither.
        /// </summary>
        [TestMethod]
        public void Dixon2Factories_TakeTheirCardsKeyAndInterfaceVersion_AndRefuseAnother()
        {
            IWendyDeviceFactory dixon2 = Factory<Dixon2MonitorDeviceFactory>();
            IWendyDeviceFactory dixon2Hw8 = Factory<Dixon2HW8MonitorDeviceFactory>();
            var monitorCard = new AtgDeviceKey(new ModuleTypes().Wendymonitorcard, 0);

            Assert.IsTrue(dixon2.CanCreateDevice(null, 1, 3, monitorCard, CardInfo(7, 1, 3, 1)));
            Assert.IsFalse(dixon2Hw8.CanCreateDevice(null, 1, 3, monitorCard, CardInfo(7, 1, 3, 1)));
            Assert.IsTrue(dixon2Hw8.CanCreateDevice(null, 1, 3, monitorCard, CardInfo(8, 1, 3, 1)));
            Assert.IsFalse(dixon2.CanCreateDevice(null, 1, 3, monitorCard, CardInfo(8, 1, 3, 1)));

            Assert.IsFalse(dixon2.CanCreateDevice(null, 1, 3, monitorCard, CardInfo(7, 1, 3, 0)));
            Assert.IsFalse(dixon2Hw8.CanCreateDevice(null, 1, 3, monitorCard, CardInfo(8, 1, 4, 0)));
            Assert.IsFalse(dixon2.CanCreateDevice(null, 1, 3, new AtgDeviceKey(new ModuleTypes().Monitorcard, 0), CardInfo(7, 1, 3, 1)));
            Assert.IsFalse(dixon2.CanCreateDevice(null, 1, 3, new AtgDeviceKey(new ModuleTypes().Wendymonitorcard, 1), CardInfo(7, 1, 3, 1)));
        }
    }
}
