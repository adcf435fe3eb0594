/*
 * Boolean simulation item for switch channels, with a helper that casts a status-node index to
 * SwitchChannelType.
 */
using System;


using FenbeRio.Simulation;
using CommonUIInterfaces.I18n;

namespace FenbeRio.SoftwareSwitches
{
    public class SwitchItem : BoolSimItem
    {

        public SwitchItem(Ii18nManager i18nManager)
            : base(i18nManager)
        {

        }
        /// <summary>
        /// Enum.ToObject does not check for a defined member, so an undefined index comes back as
        /// that number rather than NA.
        /// </summary>
        public static SwitchChannelType channelToChannelType(int value)
        {
            SwitchChannelType result = SwitchChannelType.NA;

            try
            {
                result = (SwitchChannelType)Enum.ToObject(typeof(SwitchChannelType), value);
            }
            catch
            {
                result = SwitchChannelType.NA;
            }

            return result;
        }
    }
}
