using System.ComponentModel;
using DravaRia.AtgCommunication;
using CommonDAVFramework.Attributes;
using IxveRa.Profile;
using PelraVia.GeneratedCode;

namespace ValdeVia.Profile
{
    /// <summary>
    /// Basic settings of the Dixon com cards (and of the ComCard Pro, whose profile builds on the
    /// Dixon com card profile).
    /// </summary>
    public class DixonComCardBasicViewModel : WendyComCardBasicViewModel
    {
        private bool _allowReboot;

        public DixonComCardBasicViewModel(string defaultCardName, string defaultSystemName)
            : base(defaultCardName, defaultSystemName)
        {
            ChangeDetector.Add<DixonComCardBasicViewModel>(x => x.AllowReboot);
            ChangeDetector.SetOriginals();
        }

        /// <summary>
        /// Whether the card may be rebooted by Modbus or OPC UA; kept in the basis info block
        /// beside the other basic settings.
        /// </summary>
        [DisplayName("lblAllowReboot")]
        [Description("lblAllowReboot")]
        [Group("Basic")]
        [Order(80)]
        public bool AllowReboot
        {
            get { return _allowReboot; }
            set
            {
                _allowReboot = value; RaisePropertyChanged(nameof(AllowReboot));
            }
        }

        public override void ReadFromContainer(AtgContainer configContainer)
        {
            AllowReboot = configContainer.GetBlock<BasisInfo>(10, 1).GetValueOrFallback("Info.AllowReboot", false);
            base.ReadFromContainer(configContainer);
        }

        public override void WriteToContainer(AtgContainer configContainer)
        {
            base.WriteToContainer(configContainer);
            configContainer.GetBlock<BasisInfo>(10, 1).SetValue("Info.AllowReboot", AllowReboot);
        }
    }
}
