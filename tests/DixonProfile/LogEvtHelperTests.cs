using System;
using DixonProfileModule.Common;
using DravaRia.AtgCommunication;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using PelraVia.GeneratedCode;

namespace DeviceUtility.Tests.DixonProfile
{
    /// <summary>
    /// The event log part that every Dixon profile writes: the LogEvt blocks (component 98) that
    /// name the watched sources. (The event table under EventInfo needs LogEventDefs, whose
    /// texts load WPF; it is not run here.)
    /// </summary>
    [TestClass]
    public class LogEvtHelperTests
    {
        [ClassInitialize]
        public static void CreateContainer(TestContext context)
        {
            AppContainer.Create();
        }

        [TestMethod]
        public void AddLogEvt_TakesTheNextFreeSlot_AndRefusesTheZeroAddress()
        {
            var container = new AtgContainer();
            var logEvt = new LogEvt();
            container.SetBlock(new BlockAddress(98, 1), logEvt);

            var first = LogEvtHelper.AddLogEvt(container, new BlockAddress(3, 1, 2));
            var second = LogEvtHelper.AddLogEvt(container, new BlockAddress(6, 4, 1));

            Assert.AreEqual(new BlockAddress(98, 1, 0), first);
            Assert.AreEqual(new BlockAddress(98, 1, 1), second);
            Assert.AreEqual(new BlockAddress(6, 4, 1), logEvt.Datasource[1]);
            Assert.AreEqual((ushort)2, logEvt.Nofdatasources);
            Assert.ThrowsExactly<Exception>(() => LogEvtHelper.AddLogEvt(container, new BlockAddress(0, 0, 0)));
        }
    }
}
