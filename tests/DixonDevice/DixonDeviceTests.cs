using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using AtgCommonModule.AtgComInterface;
using DeviceStandIn;
using DixonProtocolModule.EnhancedDataExechangeProtocol;
using DravaRia.AtgCommunication;
using DryIoc;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using PelraVia.GeneratedCode;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using WendyProtocolModule.EnhancedDataExechangeProtocol;

namespace DeviceUtility.Tests.DixonDevice
{
    /// <summary>
    /// The Dixon monitor card (FenbeRio, DixonProtocolModule, Dixon2MonitorModule). The device and the data exchange (WendyProtocolModule's base of DixonProtocolModule's)
    /// hold WPF types and cannot be created here; the job runs below them: DixonProtocolModule's multi-block command
    /// (which sends the tuned blocks, see tests/TempProc) on a card link of AtgCommonModule's framing to the
    /// device stand-in. The Dixon2 factories are asked in tests/DixonVariants.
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
        /// One data exchange command as WendyProtocolModule's EnhancedDataExechangeImpl sends it on a card link of
        /// AtgCommonModule's framing (protocol 18: command id, sequence number, payload); the answer's error code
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
    }
}
