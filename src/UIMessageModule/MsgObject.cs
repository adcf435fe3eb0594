/*
 * Plain holder pairing a message's origin with its text; the string overloads of
 * MsgProvider.ShowMsg build one for display in the message region.
 */
namespace UIMessageModule
{
    public class MsgObject
    {
        private string _msgOrigin;
        private string _msgText;

        public string MsgOrigin
        {
            get { return _msgOrigin; }
            set { _msgOrigin = value; }
        }

        public string MsgText
        {
            get { return _msgText; }
            set { _msgText = value; }
        }
    }
}
