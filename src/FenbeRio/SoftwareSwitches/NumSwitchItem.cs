/*
 * Numeric simulation item used for the operation-mode switch channel; adds nothing to NumSimItem.
 */
using FenbeRio.Simulation;
using CommonUIInterfaces.I18n;

namespace FenbeRio.SoftwareSwitches
{
    public class NumSwitchItem : NumSimItem
    {

        public NumSwitchItem(Ii18nManager i18nManager)
            : base(i18nManager)
        {

        }
    }
}
