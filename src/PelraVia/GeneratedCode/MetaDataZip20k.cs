/*
 * Defines block type 1311, which streams two uint fields, _ziplen and _unziplen, alongside a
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
    [BlockType(1311)]
    public class MetaDataZip20k : AbstractBlock, ByteSerializable{
    
        [IncludeInStream]
        public uint _ziplen;
        [IncludeInStream]
        public uint _unziplen;
        [IncludeInStream]
        public byte[] _bsonBytesZip20K;
        
        public MetaDataZip20k() { 
            initVars();
            MethodInfo customCodeOnInitMethode = GetType().GetMethod("InitCustomCode", new Type[0]);
            if (customCodeOnInitMethode != null) {
                customCodeOnInitMethode.Invoke(this, null);
            }
        }
    
        private void initVars() { 
            // 20472 is 20480 minus 8, the byte size of the two uints, so the three fields together
            // total 20 × 1024 bytes of data.
            _bsonBytesZip20K = CommonDAVFramework.Helper.ArrayHelper.InitArray<byte>(20472);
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

        public byte[] Bsonbyteszip20k   {
            get {
                return _bsonBytesZip20K;
            }
            set {
                _bsonBytesZip20K = value;
            }
        }
    }
}
