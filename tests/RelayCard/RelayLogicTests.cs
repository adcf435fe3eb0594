using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using JalbeVex.Blocks;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DeviceUtility.Tests.RelayCard
{
    /// <summary>
    /// The logic networks of the relay cards (JalbeVex's gate model, which TalraRa uses too): a
    /// configuration made here turned into the block bytes the card keeps and parsed back by
    /// GateFactory, turned into the editor's JSON and back, and the nesting and gate limits of a
    /// network. The gates listen to their inputs through WPF's PropertyChangedEventManager
    /// (WindowsBase), and GateFactory finds its gate types in the program assembly, which holds
    /// WPF views: both load only with the WPF runtime, so without it these tests are inconclusive.
    /// </summary>
    [TestClass]
    public class RelayLogicTests
    {
        [TestInitialize]
        public void CreateContainer()
        {
            try
            {
                LoadWeakEvents();
            }
            catch (FileNotFoundException e)
            {
                Assert.Inconclusive("The gate model needs the WPF runtime: " + e.Message);
            }
            AppContainer.Create();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void LoadWeakEvents()
        {
            System.GC.KeepAlive(typeof(PropertyChangedEventManager).TypeHandle);
        }

        private static LogicInput Input(LogicNode child, bool negated = false, string name = null)
        {
            return new LogicInput { Child = child, Negated = negated, Name = name };
        }

        private static LogicLeaf Leaf(ushort id)
        {
            return new LogicLeaf { ID = id };
        }

        /// <summary>
        /// Network 1000: DO 3 (logged) set by an SR memory, S = DI 1 AND NOT M 5, R = NOT an impulse
        /// timer (timer 1, 2.5 s) started by DI 2; network 1001: marker M 7 = 2 of (DI 3, DI 4, NOT
        /// the 5 s clock); network 1002 empty; one user defined name.
        /// </summary>
        private static ConfigBlock Configuration()
        {
            var and = new AndBlock { ID = 600 };
            and.LogicInputs.Add(Input(Leaf(1)));
            and.LogicInputs.Add(Input(Leaf((ushort)MarkerEnum.M5), true));
            var timer = new TimerImpulseGate { ID = 601, TargetTimer = TimerEnum.T1, Time = 2.5 };
            timer.TInput = Input(Leaf(2), name: "T");
            timer.RInput = Input(Leaf(IdRanges.DI_OPEN_INPUT), name: "R");
            var sr = new SRGate { ID = 602 };
            sr.SInput = Input(and, name: "S");
            sr.RInput = Input(timer, true, "R");
            var output = new OutputGate { ID = 603, TargetOutput = OutputEnum.O3, Logging = true };
            output.Input = Input(sr);

            var mooN = new MooNGate { ID = 604 };
            mooN.LogicInputs.Add(Input(Leaf(3)));
            mooN.LogicInputs.Add(Input(Leaf(4)));
            mooN.LogicInputs.Add(Input(Leaf(IdRanges.SF_TIMER_5_SEC), true));
            mooN.M = 2;
            var marker = new MarkerGate { ID = 605, TargetMarker = MarkerEnum.M7 };
            marker.Input = Input(mooN);

            var config = new ConfigBlock { Version = 3 };
            config.Networks.Add(new NetworkGate { ID = 1000, Root = output });
            config.Networks.Add(new NetworkGate { ID = 1001, Root = marker });
            config.Networks.Add(new NetworkGate { ID = 1002 });
            config.UserDefinedNames = new Dictionary<ushort, string> { { (ushort)OutputEnum.O3, "Pump on" } };
            return config;
        }

        [TestMethod]
        public void Configuration_ToBlockBytesAndBack_IsTheSameNetworks()
        {
            var config = Configuration();
            Assert.IsFalse(config.HasError);

            var bytes = GateFactory.GetBlockBytes(new List<AbstractGate> { config });
            var read = GateFactory.ParseBytes(bytes).First() as ConfigBlock;

            Assert.IsNotNull(read);
            Assert.AreEqual((ushort)3, read.Version);
            CollectionAssert.AreEqual(new ushort[] { 1000, 1001, 1002 }, read.Networks.Select(x => x.ID).ToArray());
            Assert.IsNull(read.Networks[2].Root);
            var output = (OutputGate)read.Networks[0].Root;
            Assert.AreEqual(OutputEnum.O3, output.TargetOutput);
            Assert.IsTrue(output.Logging);
            var timer = (TimerImpulseGate)((SRGate)output.Input.Child).RInput.Child;
            Assert.IsTrue(((SRGate)output.Input.Child).RInput.Negated);
            Assert.AreEqual(2.5, timer.Time);
            Assert.AreEqual(TimerEnum.T1, timer.TargetTimer);
            Assert.AreEqual((ushort)2, ((MooNGate)((MarkerGate)read.Networks[1].Root).Input.Child).M);
            // The names are kept in the metadata, not in the block: with them, the whole networks
            // are equal, and they give the same bytes again.
            read.UserDefinedNames = config.UserDefinedNames;
            Assert.AreEqual(config.ToJson(), read.ToJson());
            CollectionAssert.AreEqual(bytes, GateFactory.GetBlockBytes(new List<AbstractGate> { read }));
        }

        [TestMethod]
        public void Configuration_ToJsonAndBack_IsTheSameNetworks()
        {
            var config = Configuration();
            var json = config.ToJson();

            var read = new ConfigBlock().FromJson(json);

            Assert.AreEqual(json, read.ToJson());
            Assert.AreEqual("Pump on", read.UserDefinedNames[(ushort)OutputEnum.O3]);
            Assert.AreEqual(2.5, ((TimerImpulseGate)((SRGate)((OutputGate)read.Networks[0].Root).Input.Child).RInput.Child).Time);
        }

        [TestMethod]
        public void Network_PastTheNestingOrGateLimit_IsRefused()
        {
            // Five gate levels are allowed, a sixth is not.
            Assert.IsFalse(new NetworkGate { ID = 1000, Root = NegChain(5) }.HasError);
            Assert.IsTrue(new NetworkGate { ID = 1000, Root = NegChain(6) }.HasError);

            // Twenty gates in a network are allowed, the twenty-first is not.
            var or = new OrGate { ID = 600 };
            for (ushort i = 0; i < 19; i++)
            {
                or.LogicInputs.Add(Input(NegChain(1, (ushort)(700 + i))));
            }
            var network = new NetworkGate { ID = 1000, Root = or };
            Assert.IsFalse(network.HasError);
            or.LogicInputs.Add(Input(NegChain(1, 720)));
            Assert.IsTrue(network.HasError);
        }

        private static LogicNode NegChain(int gates, ushort firstId = 700)
        {
            LogicNode node = Leaf(1);
            for (int i = 0; i < gates; i++)
            {
                var neg = new NegGate { ID = (ushort)(firstId + i) };
                neg.Input = Input(node);
                node = neg;
            }
            return node;
        }
    }
}
