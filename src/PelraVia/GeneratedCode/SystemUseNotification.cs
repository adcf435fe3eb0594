/*
 * Holds a system use notification, block type 1442, made of an enable flag, three reserved bytes
 * and a UTF-8 message. The constructor allocates the reserved bytes and then runs any public
 * InitCustomCode on the runtime type. Each setter raises a change notification and names its
 * property with a lambda rather than a string, so renaming a property cannot leave a stale name
 * behind.
 */
using DravaRia.AtgCommunication;
using ByteSerializer;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using System;
using System.ComponentModel;
using System.Text;

namespace PelraVia.GeneratedCode
{
    [BlockType(1442)]
    [I18N("PelraVia")]
    //--- DO NOT CHANGE ANY CODE BELOW BY HAND ------------
    // This code is generated. Any changes will get lost, when regenerating it!
    public class SystemUseNotification : AbstractBlock, ByteSerializable
    {
		[IncludeInStream]
        public byte _Enabled;
        [IncludeInStream]
        public byte[] _Reserved;
        /// <summary>
        /// The 10000 in StringLength equals 2500 characters at UTF-8's worst case of 4 bytes each,
        /// since 2500 × 4 = 10000.
        /// </summary>
        [IncludeInStream(StringLength=10000, Encoding="utf-8")]
        public string _Message;
        public SystemUseNotification()
        {
            initVars();

            //call custom "InitCustomCode" function if it was added
            var InitCustomCode = GetType().GetMethod("InitCustomCode", new Type[0]);
            if (InitCustomCode != null) InitCustomCode.Invoke(this, null);
        }
        
        private void initVars()
        {
            // Only the reserved bytes are allocated here. _Message is not set, so it is null after
            // construction unless a hook or a caller assigns it, and _Enabled starts at 0.
            _Reserved = ArrayHelper.InitArray<byte>(3);
		}
        
        protected void CheckMarks() {
        }

            
        [Description("lblShowsystemusenotificationtousers1enabledand0disabled")]
        public bool Enabled 
        {
            get { return StandartConversion.Convert<bool>(_Enabled); }
            set { _Enabled = StandartConversion.Convert<byte>(value); base.RaisePropertyChanged(()=> Enabled); }
        }

        [Description("lblReserved")]
        public byte[] Reserved
        {
            get { return _Reserved; }
            set { _Reserved = value; base.RaisePropertyChanged(()=> Reserved); }
        }

        [Description("lblMaximumof2500charsinutf8formatpossibly4bytesperchar")]
        public string Message
        {
            get { return _Message; }
            set { _Message = value; base.RaisePropertyChanged(()=> Message); }
        }
        }

            
        //--- DO NOT CHANGE ANY CODE ABOVE THIS LINE ------------
}
