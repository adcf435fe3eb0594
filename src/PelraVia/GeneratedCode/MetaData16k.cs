/*
 * Defines block type 62, a streamed fixed-size byte buffer exposed through Bsonbytes16k. The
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
    [BlockType(62)]
    public class MetaData16k : AbstractBlock, ByteSerializable{
    
        [IncludeInStream]
        public byte[] _bsonBytes16K;
        
        public MetaData16k() { 
            initVars();
            MethodInfo customCodeOnInitMethode = GetType().GetMethod("InitCustomCode", new Type[0]);
            if (customCodeOnInitMethode != null) {
                customCodeOnInitMethode.Invoke(this, null);
            }
        }
    
        private void initVars() { 
            // Requests 16384 bytes, 16 × 1024, from the framework helper. The setter later stores
            // any array it is given, whatever its length.
            _bsonBytes16K = CommonDAVFramework.Helper.ArrayHelper.InitArray<byte>(16384);
        }
    
        protected void CheckMarks() { 
        }
        
        public byte[] Bsonbytes16k   {
            get {
                return _bsonBytes16K;
            }
            set {
                _bsonBytes16K = value;
            }
        }
    }
}
