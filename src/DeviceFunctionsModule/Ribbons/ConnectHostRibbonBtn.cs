using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reflection;
using CommonDeviceInterface.IPConnect;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Ribbon;
using CommonUIInterfaces.UiMessages;
using DeviceFunctionsModule.View;
using DeviceFunctionsModule.ViewModel;
using Prism.Commands;

namespace DeviceFunctionsModule.Ribbons
{
    /// <summary>
    /// Ribbon button that lets the user choose a host (a new connection, a recent host or a
    /// discovered one) in a modal dialog, connects to it and keeps it first among the recent hosts.
    /// </summary>
    [RibbonExport(typeof(RibbonItem), "RibbonNetworkGroup", 10)]
    public class ConnectHostRibbonBtn : I18nRibbonItem
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        [Import]
        private IMsgProvider _msgProvider;
        [ImportMany]
        private IEnumerable<IPDeviceConnector> _connectors;
        private GlobalResourceDictionary grd = new GlobalResourceDictionary();
        private readonly RecentHostAddrGroup _recentHostAddrGroup = new RecentHostAddrGroup();
        private readonly HostAddrGroup[] _hostAddrGroups;

        public ConnectHostRibbonBtn() : base("DeviceFunctionsModule", "lblConnect")
        {
            this.LargeImage = grd["ico_add_host"] as System.Windows.Media.ImageSource;
            // The groups live as long as the ribbon, so discovery runs from the start.
            _hostAddrGroups = new HostAddrGroup[] { new NewHostAddrGroup(), _recentHostAddrGroup, new AutoDiscoveredHostAddrGroup() };
            this.Command = new DelegateCommand(Connect);
        }

        private void Connect()
        {
            var result = this._msgProvider.ShowModalMsg<Uri>(Name, new HostAddrDialog(_hostAddrGroups), ButtonSetEnum.OkCancel, ErrorLevelEnum.None);
            if (result.Item1 != ResultEnum.Ok || result.Item2 == null)
            {
                return;
            }

            // The first connector that accepts the address and connects keeps it as recent host.
            foreach (var connector in _connectors)
            {
                if (connector.CanConnect(result.Item2))
                {
                    try
                    {
                        connector.ConnectTo(result.Item2);
                        _recentHostAddrGroup.Add(result.Item2);
                        return;
                    }
                    catch (Exception e)
                    {
                        Log.Error(e, e);
                    }
                }
            }
            _msgProvider.ShowMsg(string.Format("{0}: {1}", _i18nManager.Value.GetResourceDictionary("DeviceFunctionsModule")["msgConnectionFailed"], result.Item2.Host), ErrorLevelEnum.Error, 5);
        }
    }
}
