/*
 * Holds four byte settings that are both streamed by the byte serializer and bindable in the UI.
 * It derives from Prism's BindableBase, and each setter stores the new value and then raises
 * PropertyChanged under the property's name. It carries no BlockType attribute, and in this
 * document it is created as a member of ModbusConfig. Construction runs an empty initVars and then
 * a reflective call to a public parameterless InitCustomCode if the runtime type has one.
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
    using Prism.Mvvm;
    [I18NAttribute("PelraVia")]
    public class ModbusCommonConfig : BindableBase, ByteSerializable{
    
        [IncludeInStream]
        public byte _PrimaryMasterAddress;
        [IncludeInStream]
        public byte _SecondaryMasterAddress;
        [IncludeInStream]
        public byte _UnmappedRegisterReadResponse;
        [IncludeInStream]
        public byte _UnmappedRegisterWriteResponse;
        
        public ModbusCommonConfig() { 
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
        
        /// <summary>
        /// There is no range check: whatever byte the setter receives is stored and then notified.
        /// </summary>
        [Description("lblValidvaluesare1247")]
        public byte Primarymasteraddress   {
            get {
                return _PrimaryMasterAddress;
            }
            set {
                _PrimaryMasterAddress = value;
                // The string must match the property name exactly, including its casing, or bound
                // views miss the update. The event is raised on every set, even when the value is
                // unchanged.
                RaisePropertyChanged("Primarymasteraddress");
            }
        }

        [Description("lblValidvaluesare1247")]
        public byte Secondarymasteraddress   {
            get {
                return _SecondaryMasterAddress;
            }
            set {
                _SecondaryMasterAddress = value;
                RaisePropertyChanged("Secondarymasteraddress");
            }
        }

        [Description("lbl0Zerofill1illegaldataaddress")]
        public byte Unmappedregisterreadresponse   {
            get {
                return _UnmappedRegisterReadResponse;
            }
            set {
                _UnmappedRegisterReadResponse = value;
                RaisePropertyChanged("Unmappedregisterreadresponse");
            }
        }

        [Description("lbl0Ok1illegaldataaddress")]
        public byte Unmappedregisterwriteresponse   {
            get {
                return _UnmappedRegisterWriteResponse;
            }
            set {
                _UnmappedRegisterWriteResponse = value;
                RaisePropertyChanged("Unmappedregisterwriteresponse");
            }
        }


    }
}
