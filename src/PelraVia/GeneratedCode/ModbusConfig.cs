/*
 * Defines block type 73, which groups the common, TCP and RTU Modbus settings into one streamed
 * block. initVars creates all three sub-objects before the reflective InitCustomCode call, so none
 * of them is null after construction unless a setter later assigns null. This class's own setters
 * call no change notification; among the parts shown, only ModbusCommonConfig raises
 * PropertyChanged, and only for changes to its own fields.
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
    [BlockType(73)]
    public class ModbusConfig : AbstractBlock, ByteSerializable{
    
        [IncludeInStream]
        public ModbusCommonConfig _ModbusCommonCfg;
        [IncludeInStream]
        public ModbusTCPConfig _ModbusTCPCfg;
        [IncludeInStream]
        public ModbusRTUConfig _ModbusRTUCfg;
        
        public ModbusConfig() { 
            initVars();
            MethodInfo customCodeOnInitMethode = GetType().GetMethod("InitCustomCode", new Type[0]);
            if (customCodeOnInitMethode != null) {
                customCodeOnInitMethode.Invoke(this, null);
            }
        }
    
        /// <summary>
        /// ModbusCommonConfig's constructor, with its own InitCustomCode lookup, runs here, before
        /// this block's lookup runs.
        /// </summary>
        private void initVars() { 
            _ModbusCommonCfg = new ModbusCommonConfig();
            _ModbusTCPCfg = new ModbusTCPConfig();
            _ModbusRTUCfg = new ModbusRTUConfig();
        }
    
        protected void CheckMarks() { 
        }
        
        [Description("lblCommonmodbusconfiguration")]
        public ModbusCommonConfig Modbuscommoncfg   {
            get {
                return _ModbusCommonCfg;
            }
            set {
                _ModbusCommonCfg = value;
            }
        }

        [Description("lblModbustcpconfiguration")]
        public ModbusTCPConfig Modbustcpcfg   {
            get {
                return _ModbusTCPCfg;
            }
            set {
                _ModbusTCPCfg = value;
            }
        }

        [Description("lblModbusrtuconfiguration")]
        public ModbusRTUConfig Modbusrtucfg   {
            get {
                return _ModbusRTUCfg;
            }
            set {
                _ModbusRTUCfg = value;
            }
        }
    }
}
