using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;

namespace DeviceUtilityConfigureModule
{
    /// <summary>
    /// A notification of a config group as the editor lists it. Two items are equal when they carry
    /// the same message of the same module, so a message raised by several groups is listed once.
    /// </summary>
    public class EditorViewNotificationItem
    {
        public EditorViewNotificationItem(ProfileConfigGroupNotification notification)
        {
            ModuleId = notification.ModuleId;
            MessageId = notification.MessageId;
        }

        public string ModuleId { get; }

        public string MessageId { get; }

        /// <summary>
        /// The message text in the current culture; the key when the module has no such text.
        /// </summary>
        public string Message
        {
            get
            {
                return ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary(ModuleId)[MessageId] as string ?? MessageId;
            }
        }

        public override bool Equals(object obj)
        {
            return obj is EditorViewNotificationItem other && other.ModuleId == ModuleId && other.MessageId == MessageId;
        }

        public override int GetHashCode()
        {
            return (ModuleId ?? "").GetHashCode() ^ (MessageId ?? "").GetHashCode();
        }
    }
}
