/*
 * Wraps a single Time value as the data block with type ID 1118, which BlockTypeAttribute attaches
 * to the class. IncludeInStreamAttribute marks its one field, _CurrentTime, for the byte stream.
 * The constructor fills that field before any InitCustomCode hook runs, and the Currenttime
 * property reads and writes that same public field.
 */
namespace PelraVia.GeneratedCode {
    using System;
    using System.CodeDom;
    using System.CodeDom.Compiler;
    using System.Reflection;
    using System.Resources;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using ByteSerializer;
    using DravaRia.AtgCommunication;
    using CommonDAVFramework.Attributes;
    using CommonDAVFramework;
    
    
    /// <summary>
    /// data structure for Current_Time (blockID: 1118)  
    /// </summary>
    [I18NAttribute("PelraVia")]
    [BlockTypeAttribute(1118)]
    public class CurrentTime : AbstractBlock, ByteSerializable {
        
        /// <summary>
        /// optional
        /// </summary>
        [IncludeInStreamAttribute()]
        public Time _CurrentTime;
        
        /// <summary>
        /// initVars runs first, so an InitCustomCode found by reflection sees a created Time object
        /// and anything it sets is not overwritten afterwards.
        /// </summary>
        public CurrentTime() {
            this.initVars();
            System.Reflection.MethodInfo InitCustomCode = this.GetType().GetMethod("InitCustomCode", new System.Type[0]);
            if ((InitCustomCode != null)) {
                InitCustomCode.Invoke(this, null);
            }
        }
        
        private void initVars() {
            this._CurrentTime = new Time();
        }
        
        /// <summary>
        /// The body is empty, so this block runs no checks of its own.
        /// </summary>
        protected void CheckMarks() {
        }
        
        /// <summary>
        /// optional
        /// </summary>
        public Time Currenttime {
            get {
                return this._CurrentTime;
            }
            // Stores the given value as is, with no null check. Because the field is public, a
            // direct write to _CurrentTime has the same effect.
            set {
                this._CurrentTime = value;
            }
        }
    }
}
