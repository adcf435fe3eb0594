/*
 * Defines block type 1314, which streams two uint fields, _ziplen and _unziplen, alongside a
 * fixed-size byte buffer. The constructor sizes the buffer in initVars and then calls a public
 * parameterless InitCustomCode through reflection when the runtime type has one. The three
 * properties are plain accessors with no checks, so nothing here ties either uint to the buffer
 * contents.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Windows;
using CommonUIInterface;
using PelraVia;

namespace PelraVia.GeneratedCode
{
    using ByteSerializer;
    using DravaRia.AtgCommunication;
    using CommonDAVFramework.Attributes;
    [I18NAttribute("PelraVia")]
    [BlockType(1314)]
    public class MetaDataZip32k : AbstractBlock, ByteSerializable{
    
        [IncludeInStream]
        public uint _ziplen;
        [IncludeInStream]
        public uint _unziplen;
        [IncludeInStream]
        public byte[] _bsonBytesZip32K;
        
        public MetaDataZip32k() { 
            initVars();
            MethodInfo customCodeOnInitMethode = GetType().GetMethod("InitCustomCode", new Type[0]);
            if (customCodeOnInitMethode != null) {
                customCodeOnInitMethode.Invoke(this, null);
            }
        }
    
        private void initVars() { 
            // 32760 is 32768 minus 8, the byte size of the two uints, so the three fields together
            // total 32 × 1024 bytes of data.
            _bsonBytesZip32K = CommonDAVFramework.Helper.ArrayHelper.InitArray<byte>(32760);
        }
    
        protected void CheckMarks() { 
        }
        
        public uint Ziplen   {
            get {
                return _ziplen;
            }
            set {
                _ziplen = value;
            }
        }

        public uint Unziplen   {
            get {
                return _unziplen;
            }
            set {
                _unziplen = value;
            }
        }

        public byte[] Bsonbyteszip32k   {
            get {
                return _bsonBytesZip32K;
            }
            set {
                _bsonBytesZip32K = value;
            }
        }
    }
}
