/*
 * Defines block type 83, which streams two uint fields, _ziplen and _unziplen, alongside a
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
    [BlockType(83)]
    public class MetaDataZip4k : AbstractBlock, ByteSerializable{
    
        [IncludeInStream]
        public uint _ziplen;
        [IncludeInStream]
        public uint _unziplen;
        [IncludeInStream]
        public byte[] _bsonBytesZip4K;
        
        public MetaDataZip4k() { 
            initVars();
            MethodInfo customCodeOnInitMethode = GetType().GetMethod("InitCustomCode", new Type[0]);
            if (customCodeOnInitMethode != null) {
                customCodeOnInitMethode.Invoke(this, null);
            }
        }
    
        private void initVars() { 
            // 4088 is 4096 minus 8, the byte size of the two uints, so the three fields together
            // total 4 × 1024 bytes of data.
            _bsonBytesZip4K = CommonDAVFramework.Helper.ArrayHelper.InitArray<byte>(4088);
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

        public byte[] Bsonbyteszip4k   {
            get {
                return _bsonBytesZip4K;
            }
            set {
                _bsonBytesZip4K = value;
            }
        }
    }
}
