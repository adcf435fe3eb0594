using CommonDeviceInterfaces.Device;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using SyvaTec.License;
using WendyBaseInterface;

namespace DeviceUtility.Tests.SystemModule
{
    /// <summary>
    /// Licence entry of the system (SeldaRen WendySystemDevice.SetLicense with the dialog of SyvaTec): the
    /// dialog hands a key on, and so lets the SetLicense command be sent, only when its checksum
    /// fits the chosen com card; the card then checks the licence itself.
    /// </summary>
    [TestClass]
    public class LicenceEntryTests
    {
        [TestInitialize]
        public void Init()
        {
            AppContainer.Create();
        }

        private static ILicenseApplicableDevice ComCard()
        {
            var key = new Mock<IDeviceKey>();
            key.SetupGet(x => x.DisplayName).Returns("21530042");
            var card = new Mock<ILicenseApplicableDevice>();
            card.SetupGet(x => x.Key).Returns(key.Object);
            card.SetupGet(x => x.LicensePrefix).Returns("CC");
            return card.Object;
        }

        [TestMethod]
        public void Key_ThatFailsTheChecksum_IsRefusedBeforeAnythingIsSent()
        {
            var readyStates = new System.Collections.Generic.List<bool>();
            var viewModel = new EnterLicenseViewmodel();
            viewModel.OnResultReadyChanged += (sender, ready) => readyStates.Add(ready);
            viewModel.SelectedComcard = ComCard();

            // 40 hex digits of the licence and 4 of a checksum that is not the card's.
            viewModel.LicenseKey = "0123456789ABCDEF0123456789ABCDEF01234567" + "0000";
            Assert.IsNull(viewModel.Result);
            Assert.IsFalse(viewModel.ResultReady);

            // A key of another form is refused the same way.
            viewModel.LicenseKey = "0123456789abcdef0123456789abcdef01234567ABCD";
            Assert.IsNull(viewModel.Result);
            Assert.IsFalse(viewModel.ResultReady);
            CollectionAssert.DoesNotContain(readyStates, true);
        }
    }
}
