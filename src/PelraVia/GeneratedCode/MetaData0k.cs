/*
 * Defines block type 79, whose only streamed content is one uint behind the Reserved property,
 * labeled by the lblReserved key. The constructor runs an initVars with no body, so a new instance
 * starts with Reserved at zero, and then calls a public parameterless InitCustomCode through
 * reflection when the runtime type has one.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Windows;
using CommonUIInterface;
using PelraVia;

namespace PelraVia.GeneratedCode
{
    using System.ComponentModel;
    using ByteSerializer;
    using DravaRia.AtgCommunication;
    using CommonDAVFramework.Attributes;
    [I18NAttribute("PelraVia")]
    [BlockType(79)]
    public class MetaData0k : AbstractBlock, ByteSerializable{
    
        [IncludeInStream]
        public uint _Reserved;
        
        public MetaData0k() { 
            initVars();
            MethodInfo customCodeOnInitMethode = GetType().GetMethod("InitCustomCode", new Type[0]);
            if (customCodeOnInitMethode != null) {
                customCodeOnInitMethode.Invoke(this, null);
            }
        }
    
        private void initVars() { 
        }
    
        protected void CheckMarks() { 
        }
        
        [Description("lblReserved")]
        public uint Reserved   {
            get {
                return _Reserved;
            }
            set {
                _Reserved = value;
            }
        }
    }
}
