/*
 * Describes a module as a block tagged with block type 57: a module type, a hardware version
 * number, three VersionInfo records, a serial number and two reserved ushort fields. initVars
 * creates the three VersionInfo objects so they are non-null on a new instance, and then the
 * optional InitCustomCode hook runs. The setters store values with no check and no change
 * notification.
 */
using DravaRia.AtgCommunication;
using ByteSerializer;
using CommonDAVFramework.Attributes;
using System;
using System.ComponentModel;
using System.Reflection;

namespace PelraVia.GeneratedCode
{
    [I18N("PelraVia")]
    [BlockType(57u)]
    public class Info : AbstractBlock, ByteSerializable
    {
        [IncludeInStream] public ushort _ModuleType;

        [IncludeInStream] public ushort _Reserved;

        [IncludeInStream] public UInt32 _HardwareVersion;

        [IncludeInStream] public VersionInfo _SoftwareVersion;

        [IncludeInStream] public VersionInfo _BootloaderVersion;

        [IncludeInStream] public VersionInfo _InterfaceVersion;

        /// <summary>
        /// The attribute gives this string a stream length of 22; it starts null because initVars
        /// leaves it unset, and the setter does not check the length of what it stores.
        /// </summary>
        [IncludeInStream(StringLength = 22)] public string _SerialNumber;

        [IncludeInStream] public ushort _Reserved2;

        public Info()
        {
            initVars();
            // Custom code
            MethodInfo InitCustomCode = this.GetType().GetMethod("InitCustomCode", Type.EmptyTypes);
            if (InitCustomCode != null)
            {
                InitCustomCode.Invoke(this, null);
            }
        }

        private void initVars()
        {
            // The numeric and string fields get no value here: _ModuleType and _HardwareVersion
            // start at 0 and _SerialNumber at null.
            _SoftwareVersion = new VersionInfo();

            _BootloaderVersion = new VersionInfo();

            _InterfaceVersion = new VersionInfo();
        }

        protected void CheckMarks()
        {
        }

        [Description("lblComcard0x40relaycard0x41moncard0x42tempproccard0x43")]
        public ushort Moduletype
        {
            get { return (_ModuleType); }
            set { _ModuleType = value; }
        }

        public ushort Reserved
        {
            get { return (_Reserved); }
            set { _Reserved = value; }
        }

        public UInt32 Hardwareversion
        {
            get { return (_HardwareVersion); }
            set { _HardwareVersion = value; }
        }

        public VersionInfo Softwareversion
        {
            get { return (_SoftwareVersion); }
            set { _SoftwareVersion = value; }
        }

        public VersionInfo Bootloaderversion
        {
            get { return (_BootloaderVersion); }
            set { _BootloaderVersion = value; }
        }

        public VersionInfo Interfaceversion
        {
            get { return (_InterfaceVersion); }
            set { _InterfaceVersion = value; }
        }

        public string Serialnumber
        {
            get { return (_SerialNumber); }
            set { _SerialNumber = value; }
        }

        public ushort Reserved2
        {
            get { return (_Reserved2); }
            set { _Reserved2 = value; }
        }
    }
}
