/*
 * Carries a data payload in a fixed-size byte buffer together with its format version and two
 * length counts, as a block tagged with block type 1443. initVars fills the buffer with an array
 * from ArrayHelper.InitArray, passing 12276, and then the optional InitCustomCode hook runs. Each
 * property setter stores the value and then calls RaisePropertyChanged with a lambda naming that
 * property, on every assignment.
 */
using DravaRia.AtgCommunication;
using ByteSerializer;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using System;
using System.ComponentModel;
using System.Reflection;

namespace PelraVia.GeneratedCode
{
    [I18N("PelraVia")]
    [BlockType(1443u)]
    public class EventMessages12k : AbstractBlock, ByteSerializable
    {
        [IncludeInStream] public UInt32 _Data_Version;

        [IncludeInStream] public UInt32 _LengthZipped;

        [IncludeInStream] public UInt32 _LengthUnzipped;

        /// <summary>
        /// Nothing in this class ties this array's length to Lengthzipped or Lengthunzipped; the
        /// Data setter stores whatever array it is given, of any length, as the new reference.
        /// </summary>
        [IncludeInStream] public Byte[] _Data;

        public EventMessages12k()
        {
            initVars();
            // Custom code
            MethodInfo InitCustomCode = this.GetType().GetMethod("InitCustomCode", Type.EmptyTypes);
            // The hook runs after initVars, so it already sees the buffer and can replace it.
            if (InitCustomCode != null)
            {
                InitCustomCode.Invoke(this, null);
            }
        }

        private void initVars()
        {
            _Data = ArrayHelper.InitArray<Byte>(12276);
        }

        protected void CheckMarks()
        {
        }

        [Description("lblFormatversioninwhichthedataisavailable")]
        public UInt32 Data_Version
        {
            get { return (_Data_Version); }
            set
            {
                _Data_Version = value;
                RaisePropertyChanged(() => Data_Version);
            }
        }

        [Description("lblUsedbytesindataarrayzippedlength")]
        public UInt32 Lengthzipped
        {
            get { return (_LengthZipped); }
            set
            {
                _LengthZipped = value;
                RaisePropertyChanged(() => Lengthzipped);
            }
        }

        [Description("lblUsedbytesindataarrayafterunzippingit")]
        public UInt32 Lengthunzipped
        {
            get { return (_LengthUnzipped); }
            set
            {
                _LengthUnzipped = value;
                RaisePropertyChanged(() => Lengthunzipped);
            }
        }

        [Description("lblDatatheexactformattingcanbefoundineventmessagesmd")]
        public Byte[] Data
        {
            get { return (_Data); }
            set
            {
                _Data = value;
                RaisePropertyChanged(() => Data);
            }
        }
    }
}
