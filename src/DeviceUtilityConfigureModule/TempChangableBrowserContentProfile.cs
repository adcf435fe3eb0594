using System.Collections.Generic;

using CommonDeviceInterface.Profile;

namespace DeviceUtilityConfigureModule
{
    /// <summary>
    /// The unsaved draft of a browser-content profile, kept while the editor shows the history, with
    /// the check levels of its groups that were not ok.
    /// </summary>
    public class TempChangableBrowserContentProfile
    {
        public TempChangableBrowserContentProfile(AbstractConfigProfile profile, List<NotOkConfigGroup> notOkGroupItems)
        {
            Profile = profile;
            NotOkGroupItems = notOkGroupItems;
        }

        public AbstractConfigProfile Profile { get; }

        public List<NotOkConfigGroup> NotOkGroupItems { get; }
    }
}
