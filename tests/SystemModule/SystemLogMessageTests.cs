using Microsoft.VisualStudio.TestTools.UnitTesting;
using SeldaRen.Services.SystemLog.SystemLogExtension.StateMaschine;

namespace DeviceUtility.Tests.SystemModule
{
    /// <summary>
    /// The text of a com card's system log entry, as its states (SeldaRen AbstractSystemLogBaseState)
    /// get it: the message manager from the App container, which imports every message table with
    /// [Import(typeof(ILogMessageTable))] IEnumerable&lt;ILogMessageTable&gt;.
    /// </summary>
    [TestClass]
    public class SystemLogMessageTests
    {
        [TestInitialize]
        public void Init()
        {
            AppContainer.Create();
        }

        [TestMethod]
        public void CardEvent_GetsTheTextOfTheMessageTable()
        {
            var manager = AbstractSystemLogBaseState.LogMessageManager;

            Assert.AreEqual("TIME SYNC", manager.GetMessage("[\"Evt\":{\"Id\":13;\"Cnt\":2}]"));
            // An event no table knows keeps its own text.
            Assert.AreEqual("reboot", manager.GetMessage("reboot"));
        }
    }
}
