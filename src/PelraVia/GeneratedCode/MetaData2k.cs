/*
 * Defines block type 58, a streamed fixed-size byte buffer exposed through Bsonbytes2k. The
 * constructor allocates the buffer in initVars and then calls a public parameterless
 * InitCustomCode through reflection when the runtime type has one.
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
    [BlockType(58)]
    public class MetaData2k : AbstractBlock, ByteSerializable{
    
        [IncludeInStream]
        public byte[] _bsonBytes2K;
        
        public MetaData2k() { 
            initVars();
            MethodInfo customCodeOnInitMethode = GetType().GetMethod("InitCustomCode", new Type[0]);
            if (customCodeOnInitMethode != null) {
                customCodeOnInitMethode.Invoke(this, null);
            }
        }
    
        private void initVars() { 
            // Requests 2048 bytes, 2 × 1024, from the framework helper. The setter later stores
            // any array it is given, whatever its length.
            _bsonBytes2K = CommonDAVFramework.Helper.ArrayHelper.InitArray<byte>(2048);
        }
    
        protected void CheckMarks() { 
        }
        
        public byte[] Bsonbytes2k   {
            get {
                return _bsonBytes2K;
            }
            set {
                _bsonBytes2K = value;
            }
        }
    }
}
