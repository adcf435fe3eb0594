/*
 * Works out which device sits behind a new com interface and binds that device to the current
 * project. It reads one block from the card over a temporary connection and picks an
 * authentication strategy from that block. It then offers the interface to devices already in the
 * project. If none of them accepts, it offers it to the device factories, and a factory's new
 * device is added to the project with its view shown on the GUI thread. The result is CONNECTED as
 * soon as one accepts, and NOT_CONNECTED otherwise.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.DeviceFunctions;
using CommonProjectInterface.Project;
using CommonServiceLocator;
using CommonUIInterface.Regions;
using CommonUIInterface.UiTaskHandler;
using CommonUIInterfaces.Regions;
using System.ComponentModel.Composition;
using System.Linq;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using WendyBaseInterface.WendySystem;
using System.Collections.Generic;

namespace AtgCommonModule.AtgComCardConnector
{
    [Export(typeof(IAtgConnector))]
    public class SystemConnector : IAtgConnector
    {
        protected readonly ModuleTypes moduleTypes = new ModuleTypes();

        [Import] private IMainRegionWrapper _mainRegionWrapper;

        protected IEnumerable<IAuthenticateStrategy> AuthStrategies
        {
            get { return ServiceLocator.Current.GetAllInstances<IAuthenticateStrategy>(); }
        } 

        public IAtgConnectionResult Connect(IAtgComInterface comInterface, ICredentials credentials = null)
        {
            var eda = ServiceLocator.Current.GetInstance<IEnhancedDataExechange>();
            var prjMgr = ServiceLocator.Current.GetInstance<IProjectManager>();
            var wendyFactories = ServiceLocator.Current.GetAllInstances<IWendySystemFactory>();

            AbstractBlock cardInfoBlk = null;

            eda.Socket = comInterface.GetCardConnection(0, 1);
            try
            {
                // Any failure while reading leaves the block null, which skips all matching below
                // and yields NOT_CONNECTED.
                cardInfoBlk = eda.GetBlock(20, 1);
            }
            catch { }
            // The temporary connection is released before the interface is handed on, whether or
            // not the read worked.
            eda.CleanUp();

            if (cardInfoBlk != null)
            {
                // The first registered strategy that accepts the block wins; if none does, the
                // default strategy is used.
                var authStrategy = AuthStrategies.FirstOrDefault(s => s.CanAuthenticate(cardInfoBlk)) ??
                                   new DefaultAuthentificationStrategy();
                comInterface.UpdateAuthenticateStrategy(authStrategy);
                if (credentials != null)
                {
                    comInterface.ForceAuthentication(credentials);
                }

                // Existing project devices get the first chance, so a device already in the
                // project is reused instead of being created again.
                foreach (var wendyDevice in prjMgr.CurrentProject.GetAllDevices<IWendySystem>(x => true))
                {
                    if (wendyDevice.Connect(comInterface))
                    {
                        return new AtgConnectionResult(ConnectionResults.CONNECTED);
                    }
                }

                foreach (var factory in wendyFactories)
                {
                    if (factory.CanCreateDevice(comInterface, cardInfoBlk))
                    {
                        var newWendySystem = factory.CreateDevice(comInterface);
                        // Adding the device to the project and showing its view run synchronously
                        // on the GUI thread, so both are done before CONNECTED is returned.
                        UiTaskHandler.DoInGUISync(() =>
                                                      {
                                                          prjMgr.CurrentProject.PhysicalDevices.AddDevice(
                                                              newWendySystem);
                                                          _mainRegionWrapper.Region.ShowView(
                                                              newWendySystem.View);
                                                      });
                        return new AtgConnectionResult(ConnectionResults.CONNECTED);
                    }
                }
            }

            return new AtgConnectionResult(ConnectionResults.NOT_CONNECTED);
        }
    }
}
