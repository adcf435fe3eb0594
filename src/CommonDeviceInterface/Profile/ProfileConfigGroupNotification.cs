/*
 * Mutable holder for a module id and message id pair, plus an optional source object; none of its
 * setters raise change notifications.
 */
namespace CommonDeviceInterface.Profile
{
    public class ProfileConfigGroupNotification
    {
        private string _moduleId;

        private string _messageId;

        /// <summary>
        /// Not set by the constructor, so it is null until assigned.
        /// </summary>
        private object _src;

        /// <summary>
        /// Neither argument is checked; null ids are stored as given.
        /// </summary>
        public ProfileConfigGroupNotification(string moduleId, string messageId)
        {
            this._moduleId = moduleId;
            this._messageId = messageId;
        }

        public string ModuleId
        {
            get
            {
                return this._moduleId;
            }

            set
            {
                this._moduleId = value;
            }
        }

        public string MessageId
        {
            get
            {
                return this._messageId;
            }

            set
            {
                this._messageId = value;
            }
        }

        public object Src
        {
            get
            {
                return this._src;
            }

            set
            {
                this._src = value;
            }
        }
    }
}
