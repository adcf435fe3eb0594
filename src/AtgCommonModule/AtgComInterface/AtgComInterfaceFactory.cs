/*
 * Builds com interfaces over a physical layer. ConnectDevice opens one and offers it to each
 * IAtgConnector from the service locator in turn, stopping at the first that reports CONNECTED;
 * that connector then keeps the open link. When a connector throws, or none accepts the device,
 * the interface is disconnected before the exception leaves the method, so a failed call leaves no
 * link open.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterface.DeviceFunctions;
using CommonServiceLocator;
using System;
using System.ComponentModel.Composition;

namespace AtgCommonModule.AtgComInterface
{
    [Export(typeof(IAtgComInterfaceFactory))]
    public class AtgComInterfaceFactory : IAtgComInterfaceFactory
    {
        public IAtgComInterface Create(IPhysicalLayer physicalLayer, Func<IAtgComInterface, bool> verifyCommunicationPartner = null)
        {
            return new AtgComInterface(physicalLayer)
            {
                VerifyCommunicationPartner = verifyCommunicationPartner
            };
        }

        public void ConnectDevice(IPhysicalLayer physicalLayer, ICredentials credentials = null)
        {
            var comInterface = Create(physicalLayer);
            // connection errors (e.g. AtgPhysicalLayerConnectionException) go to the caller
            comInterface.Connect();

            try
            {
                // the first connector that knows the device keeps the connection
                foreach (var connector in ServiceLocator.Current.GetAllInstances<IAtgConnector>())
                {
                    if (connector.Connect(comInterface, credentials).ConnectionResult == ConnectionResults.CONNECTED)
                    {
                        return;
                    }
                }
            }
            catch
            {
                comInterface.Disconnect();
                throw;
            }

            comInterface.Disconnect();
            // Reached only when no connector returned CONNECTED, which includes the case where the
            // locator yields no connectors at all.
            throw new AtgWrongDeviceException();
        }
    }
}
