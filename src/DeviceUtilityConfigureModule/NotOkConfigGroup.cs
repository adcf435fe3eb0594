using CommonDAVFramework.Helper;

namespace DeviceUtilityConfigureModule
{
    /// <summary>
    /// A config group, found again by its UiOrder, and the check level it had.
    /// </summary>
    public class NotOkConfigGroup
    {
        public NotOkConfigGroup(int uiOrder, CheckLevel checkLevel)
        {
            UiOrder = uiOrder;
            CheckLevel = checkLevel;
        }

        public int UiOrder { get; }

        public CheckLevel CheckLevel { get; }
    }
}
