/*
 * When the "Remoting" flag is enabled, opens a TCP server channel on port 9988 bound to the
 * loopback address and publishes ProfileService as one shared singleton named "ProfileService". It
 * also starts the remote console and subscribes it to the main-window events. If the channel or
 * the console cannot start, it shows or prints a message and asks the application to shut down.
 * When the main windows open, the main window is minimized, and when they close, the console is
 * stopped.
 */
using RemotingModule.RemoteConsole;
using System;
using System.ComponentModel.Composition;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using Prism.Modularity;
using Prism.Events;
using Prism.Ioc;
using CommonUIInterface;
using CommonUIInterface.Parameter;

namespace RemotingModule
{
    [Export(typeof(IModule))]
    [Export(typeof(RemotingModule))]
    public class RemotingModule : IModule
    {

        /// <summary>
        /// Filled by the MEF import. OnInitialized uses it to subscribe both window events.
        /// </summary>
        [Import]
        private IEventAggregator _eventAggregator;

        private RemoteConsoleImpl _remoteConsole;

        public RemotingModule()
        {

            // The console object is created in the constructor but is started only in
            // OnInitialized, when remoting is enabled.
            _remoteConsole = new RemoteConsoleImpl();
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            if ( ParameterParser.FlagEnabled("Remoting") ){

                if (ParameterParser.FlagEnabled("Jenkins")) {
                   // mimic RemotingModule - Initialized Remoting Service in Jenkins to call DAVMonitor functions
                   Version ver = System.Windows.Application.ResourceAssembly.GetName().Version;
                   System.Console.WriteLine($"Used MS version: {ver.Major}.{ver.Minor:00}.{ver.Build:00}  Revision {ver.Revision}");
               }

                try {

                    // Binding to loopback accepts only local connections. The port is fixed, so a
                    // second running instance fails here and lands in the catch below.
                    var tcProps = new System.Collections.Hashtable { { "port", 9988 }, { "bindTo", System.Net.IPAddress.Loopback.ToString() } };
                    var tc = new System.Runtime.Remoting.Channels.Tcp.TcpServerChannel(tcProps, null);
                    ChannelServices.RegisterChannel(tc, false);
                    // Singleton mode makes every client share one ProfileService, and with it one
                    // handle table and one creation-error string.
                    RemotingConfiguration.RegisterWellKnownServiceType(typeof(ProfileService), "ProfileService", WellKnownObjectMode.Singleton);

                    // Note that this is being provided in RemotingModule to avoid TPI... expand to other modules if required.
                    _eventAggregator.GetEvent<CommonUIInterface.AppHandling.MainWindowsOpenedEvent>().Subscribe(OnMainWindowsOpened);
                }
                catch (Exception)
                {
                   // When the second flag is enabled, the message is written to the console
                   // instead of being shown in a dialog box.
                   if (!ParameterParser.FlagEnabled("Jenkins")) {
                       System.Windows.MessageBox.Show("Only one instance of machine studio can be started for remoting interface.");
                   } else {
                       System.Console.WriteLine("Only one instance of machine studio can be started for remoting interface."); 
                   }

                   System.Windows.Application.Current.Shutdown();
                }

                try {
                    _remoteConsole.Start();
                }
                catch (Exception){
                    System.Windows.MessageBox.Show("Only one instance of machine studio can be started for remoting interface.");
                    System.Windows.Application.Current.Shutdown();
                }

                // Subscribed whether or not the steps above succeeded, so closing the main windows
                // always stops the console.
                _eventAggregator.GetEvent<CommonUIInterface.AppHandling.MainWindowsClosedEvent>().Subscribe(OnMainWindowsClosed);
            }
        }

        private void OnMainWindowsOpened(object obj)
        {
            System.Windows.Application.Current.MainWindow.WindowState = System.Windows.WindowState.Minimized;
        }

        private void OnMainWindowsClosed(object obj) {
            _remoteConsole.Stop();
        }

    }
}
