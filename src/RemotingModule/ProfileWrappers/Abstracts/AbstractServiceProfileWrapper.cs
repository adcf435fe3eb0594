/*
 * Turns a service configuration profile into the byte form of its config container, and parses
 * such bytes back into a service config. GetConfig runs its work through DoInGUISync. It builds a
 * default config from the wrapped profile, fills it with SetConfigData and writes it back into the
 * profile. If UpdateComCard has stored a connection string and devExists accepts it, the container
 * held by the device is downloaded and the profile's service settings are embedded into a copy of
 * it. Otherwise the bytes come straight from the freshly built config. The service name given to
 * the constructor is the one SetConfigContainer uses to recreate configs.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonDeviceInterfaces.ComponentsDatabase;
using System;
using System.Text;
using System.IO;
using RemotingModule.RemoteConsole;

namespace RemotingModule.ProfileWrappers.Abstracts
{
    public abstract class AbstractServiceProfileWrapper<P> : AbstractProfileWrapper<P, BaseComponent> where P : AbstractConfigProfile
    {
        /// <summary>
        /// Stays null until UpdateComCard is called, and while it is null or blank GetConfig never
        /// contacts the device.
        /// </summary>
        private string connectionString;
        private readonly string serviceName;

        protected AbstractServiceProfileWrapper(P profile, String service) : base(profile)
        {
            serviceName = service;
        }

        protected override void SetDefaults(P profile)
        {

        }

        public override void UpdateComCard(string connectionString)
        {
            this.connectionString = connectionString;
        }


        public override byte[] GetConfig()
        {
            return DoInGUISync(() =>
        {
            errorDetected = false;

            // Sets the UI culture on the thread running this lambda, and the change stays in place
            // for later work on that same thread.
            System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo("en-US");

            try
            {

                // Each call starts from a new default config, so values from an earlier GetConfig
                // are not carried over except through the profile itself.
                IDeviceConfig profileConfig = wrappedProfile.CreateNewDefaultConfig();

                SetConfigData(profileConfig);

                wrappedProfile.WriteToContainer(profileConfig);


                if (!String.IsNullOrWhiteSpace(connectionString) && devExists(connectionString))
                {
                    WendyBaseInterface.Config.AbstractServiceConfig profileServiceConfig = profileConfig as WendyBaseInterface.Config.AbstractServiceConfig;

                    var tempFilename = Path.GetTempPath() + System.Guid.NewGuid().ToString();

                    // Container number 1 is received from the device into a uniquely named temp
                    // file, which is then read back into memory.
                    Funktions.ReceiveContainer(Funktions.ExtractDeviceConnectionString(connectionString), 1, tempFilename);
                    AtgContainer receivedContainer = AtgContainer.FromBytes(File.ReadAllBytes(tempFilename));



                    // Going through GetBytes and FromBytes gives a second container instance, so
                    // embedding below changes only this copy and leaves receivedContainer as the
                    // device sent it.
                    AtgContainer serviceConfigToApply = AtgContainer.FromBytes(receivedContainer.GetBytes());



                    WendyBaseInterface.Config.AbstractServiceConfig.EmbedServiceConfig(serviceConfigToApply, profileServiceConfig, null);



                    // Block revisions are merged between the device's container and the edited
                    // copy before the edited copy's revisions are all incremented and its bytes
                    // returned.
                    receivedContainer.MergeBlockRevision(serviceConfigToApply);


                    serviceConfigToApply.IncrementAllBlockRevision();



                    return serviceConfigToApply.GetBytes();
                }

                return GetConfigContainerBytes(profileConfig);

            }
            catch (Exception ex)
            {
                // On any exception the error text names the profile and holds the full exception
                // message, and the lambda falls through to return null.
                SetErrorText("GetConfig for '" + GetProfileName() + "' failed.\n" + GetCompleteExceptionMsg(ex));
            }

            return null;
        });
        }

        public override IDeviceConfig SetConfigContainer(byte[] config)
        {
            AtgContainer cont = AtgContainer.FromBytes(config);
            // The service name fixed at construction picks which service config is created from
            // the parsed container.
            return WendyBaseInterface.Config.AbstractServiceConfig.CreateServiceConfig(cont, serviceName, null);
        }

        public override byte[] GetConfigContainerBytes(IDeviceConfig conf)
        {
            // The config is cast with as, so a config of any other type leads to a
            // NullReferenceException here rather than a cast error.
            return (conf as WendyBaseInterface.Config.AbstractServiceConfig).ConfigContainer.GetBytes();
        }
    }
}
