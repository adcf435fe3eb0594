using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using DravaRia.AtgCommunication;
using CommonUIInterface.Navigation;
using Prism.Ioc;
using Prism.Modularity;
using CommonDeviceInterface.DeviceFunctions;
using System.CodeDom;
using CommonUIInterfaces.I18n;
using PelraVia.GeneratedCode;

namespace BobComCardModule
{
    [Export(typeof(IAtgConnector))]
    public class BobComCardConnector : IAtgConnector
    {
        /// <summary>
        /// Probes the card's info block to reject cards with an outdated interface version, then
        /// always reports NOT_CONNECTED unless it throws first.
        /// </summary>
        public IAtgConnectionResult Connect(IAtgComInterface comInterface, ICredentials credentials = null)
        {
            IAtgSocket zallenixSocket = comInterface.GetCardConnection(0, 1);
            var dataExchange = new DataExchangeProtocol.DataExchangeImpl();
            dataExchange.Socket = zallenixSocket;
            // To check if card has compatible interfaceversion we are using the info block
            Info infoBlock = null;
            try
            {
                // Any failure here (timeout, error code, parse error) leaves infoBlock null, so an
                // unreachable card is not treated as deprecated.
                infoBlock = dataExchange.GetBlock(20, 1) as Info;
            }
            catch
            {
            }

            // Detaches the socket handlers and stops the timeout timer so the probe leaves nothing
            // subscribed on the card connection.
            dataExchange.CleanUp();
            // Only interface version 0.0 counts as deprecated; other versions fall through to
            // NOT_CONNECTED.
            if ((infoBlock != null) && infoBlock.Interfaceversion.Major == 0 && infoBlock.Interfaceversion.Minor == 0)
            {
                throw new AtgDeviceisDeprecatedException();
            }

            // The Bob-Base Card does not support authentication
            return new AtgConnectionResult(ConnectionResults.NOT_CONNECTED);
        }
    }

    [Export(typeof(IModule))]
    [Export(typeof(BobComCardModule))]
    public class BobComCardModule : IModule
    {
        public const string ModuleKey = "BobComCardModule";

        [Import]
        private CommonUIInterfaces.I18n.Ii18nManager _i18nManager;
        [Import]
        private CommonUIInterface.Navigation.INavigationManager _navigationManager;


        public void RegisterTypes(IContainerRegistry containerRegistry)
        {

        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            // Registers the shared translation dictionary under this module's key once Prism has
            // initialized the module.
            _i18nManager.AddSharedDictionary(ModuleKey, "SharedDictionaries_Gobal");
        }
    }
}
