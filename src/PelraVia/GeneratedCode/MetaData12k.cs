/*
 * Defines block type 61, a streamed fixed-size byte buffer exposed through Bsonbytes12k. The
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
    [BlockType(61)]
    public class MetaData12k : AbstractBlock, ByteSerializable{
    
        [IncludeInStream]
        public byte[] _bsonBytes12K;
        
        public MetaData12k() { 
            initVars();
            MethodInfo customCodeOnInitMethode = GetType().GetMethod("InitCustomCode", new Type[0]);
            if (customCodeOnInitMethode != null) {
                customCodeOnInitMethode.Invoke(this, null);
            }
        }
    
        private void initVars() { 
            // Requests 12288 bytes, 12 × 1024, from the framework helper. The setter later stores
            // any array it is given, whatever its length.
            _bsonBytes12K = CommonDAVFramework.Helper.ArrayHelper.InitArray<byte>(12288);
        }
    
        protected void CheckMarks() { 
        }
        
        public byte[] Bsonbytes12k   {
            get {
                return _bsonBytes12K;
            }
            set {
                _bsonBytes12K = value;
            }
        }
    }
}
