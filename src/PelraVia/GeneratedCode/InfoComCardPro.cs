/*
 * Describes a card as a block tagged with block type 1440: module type, hardware version text, an
 * interface VersionInfo, a serial number, a flag word and eight version strings for two CPUs and a
 * UART controller. Only the interface version is created in initVars; every string field starts
 * null and the numbers at 0 until the optional InitCustomCode hook or a setter fills them. Each
 * setter stores the value and then calls RaisePropertyChanged with a lambda naming the property,
 * on every assignment.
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
    [BlockType(1440u)]
    public class InfoComCardPro : AbstractBlock, ByteSerializable
    {
        [IncludeInStream] public ushort _ModuleType;

        [IncludeInStream] public ushort _Reserved;

        /// <summary>
        /// The attribute gives this string a stream length of 8, smaller than the serial number's
        /// 24 and the 32 of each version string below; the setter stores longer text without
        /// trimming it.
        /// </summary>
        [IncludeInStream(StringLength = 8)] public string _HardwareVersion;

        [IncludeInStream] public VersionInfo _InterfaceVersion;

        /// <summary>
        /// Stream length 24 here, two more than the 22 that Info declares for its serial number, so
        /// the two serial number fields differ in declared size.
        /// </summary>
        [IncludeInStream(StringLength = 24)] public string _SerialNumber;

        /// <summary>
        /// A plain 32-bit word; no bit is named or tested in this class.
        /// </summary>
        [IncludeInStream] public UInt32 _Flags;

        /// <summary>
        /// The eight strings from here on share a declared stream length of 32 each, grouped as
        /// application, bootloader and web dashboard for CPU1 and CPU2, then application and
        /// bootloader for the UART controller.
        /// </summary>
        [IncludeInStream(StringLength = 32)] public string _CPU1Application;

        [IncludeInStream(StringLength = 32)] public string _CPU1Bootloader;

        [IncludeInStream(StringLength = 32)] public string _CPU1WebDashboard;

        [IncludeInStream(StringLength = 32)] public string _CPU2Application;

        [IncludeInStream(StringLength = 32)] public string _CPU2Bootloader;

        [IncludeInStream(StringLength = 32)] public string _CPU2WebDashboard;

        [IncludeInStream(StringLength = 32)] public string _UartApplication;

        [IncludeInStream(StringLength = 32)] public string _UartBootloader;

        public InfoComCardPro()
        {
            initVars();
            // Custom code
            MethodInfo InitCustomCode = this.GetType().GetMethod("InitCustomCode", Type.EmptyTypes);
            // Runs after initVars, so the hook sees the created interface version and can fill in
            // the strings.
            if (InitCustomCode != null)
            {
                InitCustomCode.Invoke(this, null);
            }
        }

        private void initVars()
        {
            // Only this reference field is created up front, so Interfaceversion is non-null on a
            // new instance while every string property reads null until assigned.
            _InterfaceVersion = new VersionInfo();
        }

        protected void CheckMarks()
        {
        }

        [Description("lblComcard0x40relaycard0x41moncard0x42tempproccard0x43")]
        public ushort Moduletype
        {
            get { return (_ModuleType); }
            set
            {
                _ModuleType = value;
                // The lambda refers to the property itself rather than to a string, unlike the
                // string names used in the bindable classes such as FFTSetting; the call runs on
                // every assignment, whether or not the value is equal.
                RaisePropertyChanged(() => Moduletype);
            }
        }

        public ushort Reserved
        {
            get { return (_Reserved); }
            set
            {
                _Reserved = value;
                RaisePropertyChanged(() => Reserved);
            }
        }

        [Description("lblHardwareversionofthatcard")]
        public string Hardwareversion
        {
            get { return (_HardwareVersion); }
            set
            {
                _HardwareVersion = value;
                RaisePropertyChanged(() => Hardwareversion);
            }
        }

        [Description("lblVersionofthecommunicationinterface")]
        public VersionInfo Interfaceversion
        {
            get { return (_InterfaceVersion); }
            set
            {
                // Assigning null here replaces the object created in initVars; nothing checks for
                // it.
                _InterfaceVersion = value;
                RaisePropertyChanged(() => Interfaceversion);
            }
        }

        [Description("lblCardsuniqueserialnumber")]
        public string Serialnumber
        {
            get { return (_SerialNumber); }
            set
            {
                _SerialNumber = value;
                RaisePropertyChanged(() => Serialnumber);
            }
        }

        [Description("lblFlagsbit0setwhensecureproductioncard")]
        public UInt32 Flags
        {
            get { return (_Flags); }
            set
            {
                // The whole word is replaced at once, so changing one bit means reading Flags,
                // altering it and assigning the result back.
                _Flags = value;
                RaisePropertyChanged(() => Flags);
            }
        }

        [Description("lblApplicationversionofcpu1")]
        public string Cpu1application
        {
            get { return (_CPU1Application); }
            set
            {
                _CPU1Application = value;
                RaisePropertyChanged(() => Cpu1application);
            }
        }

        [Description("lblBootloaderversionofcpu1")]
        public string Cpu1bootloader
        {
            get { return (_CPU1Bootloader); }
            set
            {
                _CPU1Bootloader = value;
                RaisePropertyChanged(() => Cpu1bootloader);
            }
        }

        [Description("lblBootloaderversionofcpu1")]
        public string Cpu1webdashboard
        {
            get { return (_CPU1WebDashboard); }
            set
            {
                _CPU1WebDashboard = value;
                RaisePropertyChanged(() => Cpu1webdashboard);
            }
        }

        [Description("lblBootloaderversionofcpu2")]
        public string Cpu2application
        {
            get { return (_CPU2Application); }
            set
            {
                _CPU2Application = value;
                RaisePropertyChanged(() => Cpu2application);
            }
        }

        [Description("lblBootloaderversionofcpu2")]
        public string Cpu2bootloader
        {
            get { return (_CPU2Bootloader); }
            set
            {
                _CPU2Bootloader = value;
                RaisePropertyChanged(() => Cpu2bootloader);
            }
        }

        [Description("lblBootloaderversionofcpu2")]
        public string Cpu2webdashboard
        {
            get { return (_CPU2WebDashboard); }
            set
            {
                _CPU2WebDashboard = value;
                RaisePropertyChanged(() => Cpu2webdashboard);
            }
        }

        [Description("lblApplicationversionofuartcontroller")]
        public string Uartapplication
        {
            get { return (_UartApplication); }
            set
            {
                _UartApplication = value;
                RaisePropertyChanged(() => Uartapplication);
            }
        }

        [Description("lblBootloaderversionofuartcontroller")]
        public string Uartbootloader
        {
            get { return (_UartBootloader); }
            set
            {
                _UartBootloader = value;
                RaisePropertyChanged(() => Uartbootloader);
            }
        }
    }
}
