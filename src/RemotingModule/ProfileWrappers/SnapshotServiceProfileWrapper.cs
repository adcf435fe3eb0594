/*
 * Wraps the snapshot service profile under the service name "SnapshotService" but registers no
 * parameters, because InitParameter is left empty.
 */
using RemotingModule.ProfileWrappers.Abstracts;
using SeldaRen.Services.SnapshotService.Profile;

namespace RemotingModule.ProfileWrappers
{
    public class SnapshotServiceProfileWrapper : AbstractServiceProfileWrapper<SnapshotServiceProfile>
    {
        public SnapshotServiceProfileWrapper(SnapshotServiceProfile profile) : base(profile, "SnapshotService")
        {
            
        }

        protected override void InitParameter()
        {
            
        }
    }
}
