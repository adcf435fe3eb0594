using System.Reflection;
using System.Runtime.CompilerServices;
using DixonProfileModule.ProfileDixon;
using DravaRia.AtgCommunication;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using PelraVia.GeneratedCode;

namespace DeviceUtility.Tests.DixonProfile
{
    /// <summary>
    /// The digital inputs of the Dixon profiles: how a function read back from the device takes its
    /// pin. (DigitalInViewModel holds WPF values, and the constructors of the view model and of its
    /// functions load WPF: weak events and the i18n texts; the read step of the base view model runs
    /// here on instances made without them.)
    /// </summary>
    [TestClass]
    public class DigitalInViewModelTests
    {
        private class DigitalIn : AbstractDigitalInViewModel
        {
            public override bool IsExternalBlockingSelected(int channelNo = -1) => false;
        }

        /// <summary>
        /// A function without a simulation item (as the snapshot function) stored on DI 3 reads
        /// back on DI 3 and not as Off (it was set Off beside its pin, and so left out of the
        /// report).
        /// </summary>
        [TestMethod]
        public void ReadFunction_OnAPin_IsNotOff()
        {
            var viewModel = (DigitalIn)RuntimeHelpers.GetUninitializedObject(typeof(DigitalIn));
            var snapshot = (DixonMonitorFunctionProperty)RuntimeHelpers.GetUninitializedObject(typeof(DixonMonitorFunctionProperty));
            var setInputAddr = typeof(AbstractDigitalInViewModel).GetMethod("SetInputAddrForFct", BindingFlags.NonPublic | BindingFlags.Instance);

            setInputAddr.Invoke(viewModel, new object[] { snapshot, new BlockAddress((byte)BlockAddress.COMPONENT_DIGITAL_INPUT, 3, 1) });

            Assert.IsTrue(snapshot.UseDin3);
            Assert.IsFalse(snapshot.UseOff);

            // An address that names no pin still reads as Off.
            setInputAddr.Invoke(viewModel, new object[] { snapshot, new BlockAddress(0, 0, 0) });

            Assert.IsFalse(snapshot.UseDin3);
            Assert.IsTrue(snapshot.UseOff);
        }
    }
}
