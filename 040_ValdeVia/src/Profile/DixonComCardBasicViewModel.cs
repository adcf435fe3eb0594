using IxveRa.Profile;

namespace ValdeVia.Profile
{
    /// <summary>
    /// Basic settings of the Dixon com cards (and of the ComCard Pro, whose profile builds on the
    /// Dixon com card profile).
    /// </summary>
    public class DixonComCardBasicViewModel : WendyComCardBasicViewModel
    {
        public DixonComCardBasicViewModel(string defaultCardName, string defaultSystemName)
            : base(defaultCardName, defaultSystemName)
        {
        }
    }
}
