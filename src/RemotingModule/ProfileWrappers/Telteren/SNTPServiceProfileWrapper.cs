/*
 * Maps the SNTP settings of an SNTPServiceProfile to four named parameters. It also overrides two
 * other base hooks: SetDefaults leaves the profile untouched, and CheckProfile passes the
 * settings' value list to the base class's CheckData.
 */
using CommonDeviceInterface.Service;
using RemotingModule.ProfileWrappers.Abstracts;
using SyvaTec.Services.SNTPService.Profile;

namespace RemotingModule.ProfileWrappers.Telteren
{
    public class SNTPServiceProfileWrapper : AbstractServiceProfileWrapper<SNTPServiceProfile>
    {
        public SNTPServiceProfileWrapper(SNTPServiceProfile profile) : base(profile, "TelterenSNTPServiceImpl")
        {
           
        }

        protected override void InitParameter()
        {
            AddParam("SNTP.Enabled",
                profile => profile.SNTPSettingsViewModel.Enabled,
                (profile, value) => profile.SNTPSettingsViewModel.Enabled = value);
            AddParam("SNTP.IPAddress",
                profile => profile.SNTPSettingsViewModel.IPAddress,
                (profile, value) => profile.SNTPSettingsViewModel.IPAddress = value);
            AddParam("SNTP.UpdateInterval",
                profile => profile.SNTPSettingsViewModel.UpdateInterval,
                (profile, value) => profile.SNTPSettingsViewModel.UpdateInterval = value);
            AddParam("SNTP.UpdateTime",
                profile => profile.SNTPSettingsViewModel.UpdateTime,
                (profile, value) => profile.SNTPSettingsViewModel.UpdateTime = value);
        }

        /// <summary>
        /// Intentionally does nothing, so no SNTP field is changed through this override.
        /// </summary>
        protected override void SetDefaults(SNTPServiceProfile profile)
        {
        }

        /// <summary>
        /// The only check applied here is CheckData on ValueListViewModel. The four registered
        /// fields are not inspected individually in this method.
        /// </summary>
        protected override void CheckProfile(SNTPServiceProfile profile)
        {
            CheckData(profile.SNTPSettingsViewModel.ValueListViewModel);
        }
    }
}
