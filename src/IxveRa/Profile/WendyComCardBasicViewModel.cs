/*
 * Extends the basic monitor view model by also reading user and last-change info from the
 * configuration's BSON document. The binary container goes to the base class first, and the change
 * detector is re-baselined only after every field is loaded.
 */
#region using

using System;
using DravaRia.AtgCommunication;
using CommonUIInterface.DateAndTime;
using WendyBaseInterface.Config;
using WendyProfileModule;

#endregion

namespace IxveRa.Profile
{
    public class WendyComCardBasicViewModel : WendyMonitorBasicViewModel
    {
        #region Life-Cycle

        public WendyComCardBasicViewModel(string defaultCardName, string defaultSystemName)
            : base(defaultCardName, defaultSystemName)
        {
        }

        public virtual void ReadFromContainer(AbstractServiceConfig config)
        {
            base.ReadFromContainer(config.ConfigContainer);

            // A missing path gives an empty string instead of an error, for both user and last
            // change.
            User = config.ConfigBson.PathExist("Info.User")
                ? config.ConfigBson.GetElementValue<string>("Info.User")
                : "";

            LastChange = config.ConfigBson.PathExist("Info.LastChange")
                ? DateAndTimeFormater.ToDisplayDateTime(config.ConfigBson.GetElementValue<DateTime>("Info.LastChange"), DateTimeFormatEnum.DateAndTime)
                : "";

            ChangeDetector.SetOriginals();
        }
        #endregion
    }
}
