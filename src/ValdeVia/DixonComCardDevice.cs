/*
 * This is a card device view model that adds a text command console and a reboot ribbon button.
 * Text typed into InputCmd is sent by LogShow through a busy-indicator task. That task registers a
 * packet handler on the socket, executes a SendText command, and then unregisters the handler.
 * Each packet received in between is decoded and appended to TelResult on the GUI thread. Sent
 * commands go into a newest-first history of up to 200 entries, and GetNext and GetPrevious walk
 * that history through cmdIdx.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using ZalmevanComCardModule;
using DixonBaseInterface;
using Prism.Commands;
using log4net;
using CommonUIInterface.Ribbon;
using CommonUIInterface.UiTaskHandler;

using IxveRa.Commands;
using IxveRa.Views;
using GenericUIModule.Views;

using CommonUIInterface.BusyIndicator;
using CommonUIInterfaces.UiMessages;
using ValdeVia.Commands;

namespace ValdeVia
{
    public class DixonComCardDevice : ZalmevanComCardDevice, CommonUIInterface.MainViewLayout.ITabView
    {
        #region member variables
        private DelegateCommand _logShowCmd;
        private DelegateCommand _getNextCmd;
        private DelegateCommand _getPreviousCmd;
        private DelegateCommand _clearTextBox;
        private DelegateCommand _rebootCmd;
        private string _telResult;
        /// <summary>
        /// This is the command history. The newest entry is at index 0, and the list is capped at
        /// preCmdSize by AddCmd.
        /// </summary>
        private readonly List<string> preCmd;
        private readonly int preCmdSize;
        private string _inputCmd;
        /// <summary>
        /// This is the history position currently copied into InputCmd. A value of -1 means the
        /// user is not browsing, and it is reset after every send.
        /// </summary>
        private int cmdIdx;
        private RibbonSingleItem reboot;
        public ObservableCollection<string> ResultCollection { get; }

        [XmlIgnore]
        public DelegateCommand LogShowCmd {
            get => this._logShowCmd;
            set
            {
                this._logShowCmd = value;
                this.RaisePropertyChanged(nameof(this.LogShowCmd));
            }
        }

        public string InputCmd
        {
            get => this._inputCmd;

            set
            {
                this._inputCmd = value;
                this.RaisePropertyChanged(nameof(this.InputCmd));
            }
        }

        public string TelResult
        {
            get => this._telResult;

            set
            {
                this._telResult = value;
                this.RaisePropertyChanged(nameof(this.TelResult));
            }
        }



        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        public DixonComCardDevice() : base()
        {
            preCmd = new List<string>();
            preCmdSize = 200;
            this.ResultCollection = new ObservableCollection<string>();
            this._inputCmd = "";
            // Starting at -1 means the first GetNext or GetPrevious shows preCmd[0], the most
            // recent command.
            this.cmdIdx = -1;
            this.DeviceType = new DixonComCardDeviceType();
            this.LogShowCmd = new DelegateCommand(this.LogShow, this.CanLogShow);
            this.GetNextCmd = new DelegateCommand(this.GetNext);
            this.GetPreviousCmd = new DelegateCommand(this.GetPrevious);
            this.ClearTextBox = new DelegateCommand(this.Clear);
         
        }

        [XmlIgnore]
        public override CommonUIInterface.MainViewLayout.TabViewModel Tabs
        {
            get
            {
                // The tab set is built only on the first read and cached in _tabs, so later reads
                // return the same instance. Tabs flagged DeveloperModeRequired are included but
                // marked.
                if (this._tabs == null)
                {
                    this._tabs = new CommonUIInterface.MainViewLayout.TabViewModel
                {
                    new CommonUIInterface.MainViewLayout.LazyTabItem<GenericStatusView>(this, "lblOverview"),
                    new CommonUIInterface.MainViewLayout.LazyTabItem<GenericDetailsView>(this, "lblDetails"),
                    new CommonUIInterface.MainViewLayout.LazyTabItem<DeveloperCfgView>(this, "lblDeveloperCfgView")
                    {
                        DeveloperModeRequired = true
                    },
                    new CommonUIInterface.MainViewLayout.LazyTabItem<GenericDeveloperStatusView>(this, "lblDeveloperStatusView")
                    {
                        DeveloperModeRequired = true
                    },
                    new CommonUIInterface.MainViewLayout.LazyTabItem<GenericBsonView>(this, "lblDeveloperBsonView")
                    {
                        DeveloperModeRequired = true
                    },
                    new CommonUIInterface.MainViewLayout.LazyTabItem<CmdInterfaceView>(this, "lblDeveloperCommandInterface")
                    {
                        DeveloperModeRequired = true
                    },
                };
                }
                return this._tabs;
            }
        }
        #region override methods

        public override CommonDeviceInterfaces.Device.IDevice CreateVirtualClone()
        {
            // The clone gets a fresh key built from this device's module type and subtype. The
            // running configuration is cloned only when one exists; otherwise the clone keeps
            // whatever its constructor set.
            ZalmevanComCardDevice ccDevice = new DixonComCardDevice
            {
                Key = new DravaRia.AtgDeviceKey(this.XmlKey.Modultype, this.XmlKey.Subtype)
            };
            if(this.RunningConfigGen != null)
            {
                ccDevice.RunningConfigGen = this.RunningConfigGen.Clone();
            }
            return ccDevice;
        }

        public override bool CheckInterfaceVersion(short major, ushort minor, ushort build, ushort revision)
        {
            if (major == 1 && minor >= 3 && minor <= 5 && build == 0 && revision == 0)
                return true;
            return false;
        }

        protected override IEnumerable<RibbonItem> CreateAdditionalRibbonItems()
        {
            List<RibbonItem> newItems = new List<RibbonItem>();
            // The `as` cast gives a null image if the resource is not an ImageSource.
            ImageSource image = GlobalResources["ico_reboot_card"] as ImageSource;
            // Until this runs, _rebootCmd is null. The null-conditional call in
            // UpdateEnabledStateOfButtons tolerates that.
            _rebootCmd = new DelegateCommand(this.Reboot, this.CanReboot);
            this.reboot = new I18nRibbonItem("ValdeVia", "lblRebootBtn", _rebootCmd, image) { Order = 2500 };
            reboot.Visibility = Visibility.Visible;
            newItems.Add(reboot);
            // The base class items come first, and the reboot item is appended after them.
            return base.CreateAdditionalRibbonItems().Concat(newItems);
        }
        #endregion


        #region RibbonCommand 
        [XmlIgnore]
        public DelegateCommand ClearTextBox
        {
            get => _clearTextBox;
            set
            {
                _clearTextBox = value;
                this.RaisePropertyChanged(nameof(this.ClearTextBox));
            }
        }

        public void Clear()
        {
            TelResult = "";
        }

        private bool CanLogShow()
        {
            return this.OnlineState == CommonDeviceInterface.Device.OnlineStateEnum.Online;
        }

 
        private void LogShow()
        {
            // The current InputCmd string is passed as the task argument here, before InputCmd is
            // cleared below. That way the task sends the text as it was when the command ran.
            this.BusyIndicator.QueueBusyTask(InputCmd, this.LogShowTask, this.LogShowCallback, "Log Show", false, false);
            // A command is added unless it equals the newest history entry, so repeating the last
            // command creates no duplicate. Older duplicates are still kept. For example, with
            // [ls, pwd], sending ls adds nothing, while sending pwd gives [pwd, ls, pwd].
            if (preCmd.Count == 0)
            {
                AddCmd(InputCmd);
            }
            else if(InputCmd != preCmd[0])
            {
                AddCmd(InputCmd);
            }
            // AddCmd also resets cmdIdx, but this line covers the case where the repeated command
            // was not added.
            cmdIdx = -1;
            // The command is echoed into the output with a "$ " prefix before any reply arrives.
            AddResult("$ " + InputCmd + "\n");
            InputCmd = "";
        }


        private object LogShowTask(ITaskInfo t, string inputCmd)
        {
            //命令处理登记
            this.CommandExecution.Socket.AddPacketHandler(17, this.Socket_PacketReceived);
            // The handler registered under 17 just above is active only while ExcuteCmd runs.
            // Because it is removed afterwards, packets arriving after the command completes are
            // not appended.
            this.CommandExecution.ExcuteCmd(new Commands.SendText(inputCmd));
            this.CommandExecution.Socket.RemovePacketHandler(this.Socket_PacketReceived);
            return null;
        }


        private void Socket_PacketReceived(byte[] packet)
        {
            if ((packet == null))
            {
                return;
            }
            // message header
            ushort cmdId = BitConverter.ToUInt16(packet, 0);
            ushort cmdType = BitConverter.ToUInt16(packet, 2);
            uint tid = BitConverter.ToUInt32(packet, 4); // TransactionId
            // payload
            byte[] bytes = new byte[packet.Length - 8];
            Array.Copy(packet, 8, bytes, 0, bytes.Length);

            // Each reply is decoded as ASCII and followed by a newline, a space and another
            // newline, which separates consecutive replies.
            this.AddResult(System.Text.Encoding.ASCII.GetString(bytes) + "\n" + " " + "\n");
        }

        private void AddResult(string text)
        {
            // The append is posted asynchronously to the GUI thread, so TelResult and its change
            // notification are updated there.
            UiTaskHandler.DoInGUIASync(() => { this.TelResult += text; });
        }

        private void LogShowCallback(Exception ex, object result)
        {
            if (ex != null)
            {
                // Any exception from the task is shown to the user as a generic connection
                // failure, and the exception itself is logged.
                this.MsgProvider.ShowMsg(this.DisplayName, "Connection failed", ErrorLevelEnum.Error, 5);
                Log.Error(ex, ex);
            }
        }
        #endregion


        [XmlIgnore]
        public DelegateCommand GetNextCmd
        {
            get => _getNextCmd;
            set
            {
                _getNextCmd = value;
                this.RaisePropertyChanged(nameof(GetNextCmd));
            }
        }

        private void AddCmd(string cmd)
        {
            // Both branches insert at the front. When the history already holds 200 entries, the
            // oldest one at the end is dropped, so the count stays at 200.
            if (preCmd.Count < preCmdSize)
            {
                preCmd.Insert(0, cmd);
            }
            else
            {
                preCmd.Insert(0, cmd);
                preCmd.RemoveAt(preCmd.Count - 1);
            }
            cmdIdx = -1;
        }
        
        private void GetNext()
        {
            if (preCmd.Count == 0)
            {
                return;
            }
            // GetNext moves toward older entries and stops at the oldest. For example, with 3
            // entries, cmdIdx goes -1, 0, 1, 2, and then stays at 2.
            if (cmdIdx < (preCmd.Count - 1))
            {
                cmdIdx++;
                InputCmd = preCmd[cmdIdx];
            }
            else
            {
                cmdIdx = preCmd.Count - 1;
                InputCmd = preCmd[cmdIdx];
            }
        }

        [XmlIgnore]
        public DelegateCommand GetPreviousCmd
        {
            get => _getPreviousCmd;
            set
            {
                _getPreviousCmd = value;
                this.RaisePropertyChanged(nameof(GetPreviousCmd));
            }
        }

        private void GetPrevious()
        {
            if (preCmd.Count == 0)
            {
                return;
            }
            // GetPrevious moves toward newer entries and stops at preCmd[0]. From -1 it also lands
            // on 0, so both directions begin at the newest command.
            if (cmdIdx > 0)
            {
                cmdIdx--;
                InputCmd = preCmd[cmdIdx];
            }
            else
            {
                cmdIdx = 0;
                InputCmd = preCmd[0];
            }
        }

        private bool CanReboot()
        {
            // Rebooting needs the device to be online and the system user to hold the AdminWrite
            // right.
            return OnlineState == CommonDeviceInterface.Device.OnlineStateEnum.Online && this.SystemUserHasRight(CommonDeviceInterface.Device.UserRights.AdminWrite);
        }

        protected override void UpdateEnabledStateOfButtons()
        {
            base.UpdateEnabledStateOfButtons();
            // The reboot command's enabled state is re-evaluated synchronously on the GUI thread.
            // The null-conditional call covers the case where the ribbon items have not been
            // created yet.
            UiTaskHandler.DoInGUISync(() => { this._rebootCmd?.RaiseCanExecuteChanged(); });
        }

        private void Reboot()
        {
            // The busy text shown while the task runs comes from the I18nResources entry
            // "lblCardReboots".
            this.BusyIndicator.QueueBusyTask(this.RebootTask, this.RebootCallback, this.I18nResources["lblCardReboots"]);
        }

        private object RebootTask(ITaskInfo t)
        {
            // The Reboot command from IxveRa is executed on the busy task's thread. The result is
            // always null.
            CommandExecution.ExcuteCmd(new IxveRa.Commands.Reboot());
            return null;
        }

        private void RebootCallback(Exception ex, object result)
        {
            // A failure shows an error message and logs the exception. Success shows only an
            // informational message that the reboot was initiated.
            if (ex != null)
            {
                MsgProvider.ShowMsg(DisplayName, this.I18nResources["lblRebootFailed"] as string, ErrorLevelEnum.Error, 5);
                Log.Error(ex, ex);
            }
            else
            {
                MsgProvider.ShowMsg(DisplayName, this.I18nResources["lblRebootInitiated"] as string, ErrorLevelEnum.Info);
            }
        }
    }
}
