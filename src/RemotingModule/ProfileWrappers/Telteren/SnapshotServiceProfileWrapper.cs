/*
 * Wraps a SnapshotServiceProfile under a fixed name. Its InitParameter is empty, so it registers
 * no parameters and exposes no settings by key.
 */
using SeldaRen.Services.SnapshotService.Profile;
using RemotingModule.ProfileWrappers.Abstracts;

namespace RemotingModule.ProfileWrappers.Telteren
{
    public class SnapshotServiceProfileWrapper : AbstractServiceProfileWrapper<SnapshotServiceProfile>
    {
        public SnapshotServiceProfileWrapper(SnapshotServiceProfile profile) : base(profile, "TelterenSnapshotService")
        {
        }

        protected override void InitParameter()
        {
        }
    }
}
