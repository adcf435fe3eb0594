/*
 * Exposes the web server service profile's settings as named parameters, each read and written
 * through a pair of lambdas on its WebServerSettingsViewModel. The service name given to the base
 * class decides which service config SetConfigContainer builds, and the inherited GetConfig
 * handles the container logic.
 */
using RemotingModule.ProfileWrappers.Abstracts;
using SyvaTec.Services.WebServerService.Profile;

namespace RemotingModule.ProfileWrappers.Telteren
{
    public class WebServerServiceProfileWrapper : AbstractServiceProfileWrapper<WebServerServiceProfile>
    {


        /// <summary>
        /// This literal becomes the base class's serviceName, which SetConfigContainer passes on
        /// when recreating a config from bytes.
        /// </summary>
        public WebServerServiceProfileWrapper(WebServerServiceProfile profile) : base(profile, "TelterenWebServerService")
        {

        }



        /// <summary>
        /// The value type of each parameter is inferred from the setter's second argument: bool for
        /// the switches, ushort for the timeout and string for the five whitelist entries.
        /// </summary>
        protected override void InitParameter()
        {

            //WebserverSettingsViewModel
            AddParam("WebServer.Enabled", (p) => { return p.WebServerSettingsViewModel.Enabled; }, delegate (WebServerServiceProfile p, bool v) { p.WebServerSettingsViewModel.Enabled = v; });
            // As a ushort the session timeout can only hold 0 to 65535, and anything outside that
            // range cannot reach the profile through this parameter.
            AddParam("WebServer.SessionTimeout", (p) => { return p.WebServerSettingsViewModel.SessionTimeout; }, delegate (WebServerServiceProfile p, ushort v) { p.WebServerSettingsViewModel.SessionTimeout = v; });
            AddParam("WebServer.WhitelistActive", (p) => { return p.WebServerSettingsViewModel.WhitelistActive; }, delegate (WebServerServiceProfile p, bool v) { p.WebServerSettingsViewModel.WhitelistActive = v; });
            // IP1 to IP5 are passed through as plain strings, and no address format is checked at
            // this layer.
            AddParam("WebServer.IP1", (p) => { return p.WebServerSettingsViewModel.IP1; }, delegate (WebServerServiceProfile p, string v) { p.WebServerSettingsViewModel.IP1 = v; });
            AddParam("WebServer.IP2", (p) => { return p.WebServerSettingsViewModel.IP2; }, delegate (WebServerServiceProfile p, string v) { p.WebServerSettingsViewModel.IP2 = v; });
            AddParam("WebServer.IP3", (p) => { return p.WebServerSettingsViewModel.IP3; }, delegate (WebServerServiceProfile p, string v) { p.WebServerSettingsViewModel.IP3 = v; });
            AddParam("WebServer.IP4", (p) => { return p.WebServerSettingsViewModel.IP4; }, delegate (WebServerServiceProfile p, string v) { p.WebServerSettingsViewModel.IP4 = v; });
            AddParam("WebServer.IP5", (p) => { return p.WebServerSettingsViewModel.IP5; }, delegate (WebServerServiceProfile p, string v) { p.WebServerSettingsViewModel.IP5 = v; });






        }



        /// <summary>
        /// Left empty like the base override, so the profile keeps whatever values it already had.
        /// </summary>
        protected override void SetDefaults(WebServerServiceProfile profile)
        {

            
        }
    }
}
