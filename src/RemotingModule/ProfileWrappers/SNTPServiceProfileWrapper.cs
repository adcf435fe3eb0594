/*
 * Exposes the SNTP settings of an SNTPServiceProfile as four named parameters, each read and
 * written through getter and setter lambdas on the settings view model. The base class receives
 * "SNTPServiceImpl" along with the profile. SetDefaults does nothing, and CheckProfile passes only
 * the settings' value list view model to CheckData.
 */
using CommonDeviceInterface.Service;
using RemotingModule.ProfileWrappers.Abstracts;
using SeldaRen.Services.SNTPService.Profile;

namespace RemotingModule.ProfileWrappers
{
    public class SNTPServiceProfileWrapper : AbstractServiceProfileWrapper<SNTPServiceProfile>
    {
        public SNTPServiceProfileWrapper(SNTPServiceProfile profile) : base(profile, "SNTPServiceImpl")
        {
        }

        protected override void InitParameter() {
            AddParam(
                "SNTP.Enabled",
                p => p.SNTPSettingsViewModel.Enabled,
                (p,v) => { p.SNTPSettingsViewModel.Enabled = v; });
            AddParam(
                "SNTP.IPAddress",
                p => p.SNTPSettingsViewModel.IPAddress,
                (p,v) => { p.SNTPSettingsViewModel.IPAddress = v; } );
            AddParam(
                "SNTP.UpdateInterval",
                p => p.SNTPSettingsViewModel.UpdateInterval,
                (p,v) => { p.SNTPSettingsViewModel.UpdateInterval = v; } );
            AddParam(
                "SNTP.UpdateTime",
                p => p.SNTPSettingsViewModel.UpdateTime,
                (p,v) => { p.SNTPSettingsViewModel.UpdateTime = v; } );
        }

        /// <summary>
        /// No defaults are applied here, so the profile keeps the values it already holds.
        /// </summary>
        protected override void SetDefaults(SNTPServiceProfile profile) {}

        protected override void CheckProfile(SNTPServiceProfile profile) {
            CheckData(profile.SNTPSettingsViewModel.ValueListViewModel);
        }
    }
}
