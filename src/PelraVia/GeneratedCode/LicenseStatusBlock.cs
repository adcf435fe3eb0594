using DravaRia.AtgCommunication;
using ByteSerializer;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using System;

namespace PelraVia.GeneratedCode
{
    /// <summary>
    /// Block type 1115 identifies this layout on the device byte stream; fields marked
    /// IncludeInStream are written in declaration order, so reordering them changes the wire
    /// format.
    /// </summary>
    [BlockType(1115)]
    [I18N("PelraVia")]
    //--- DO NOT CHANGE ANY CODE BELOW BY HAND ------------
    // This code is generated. Any changes will get lost, when regenerating it!
    public class LicenseStatusBlock : AbstractBlock, ByteSerializable
    {
		[IncludeInStream]
        public byte _IsValid;
        [IncludeInStream]
        public byte _LicenseFileFormat;
        [IncludeInStream]
        public ushort _LicenseLength;
        [IncludeInStream]
        public byte[] _LicenseData;
        public LicenseStatusBlock()
        {
            initVars();

            //call custom "InitCustomCode" function if it was added
            var InitCustomCode = GetType().GetMethod("InitCustomCode", new Type[0]);
            // Runs InitCustomCode only when a parameterless public method of that name exists,
            // after initVars, so custom code sees the default array sizes.
            if (InitCustomCode != null) InitCustomCode.Invoke(this, null);
        }
        
        private void initVars()
        {
            // The license buffer is fixed at 300 bytes; Licenselength says how many of them carry
            // data.
            _LicenseData = ArrayHelper.InitArray<byte>(300);
		}
        
        protected void CheckMarks() {
        }

            
        public byte Isvalid
        {
            get { return _IsValid; }
            set { _IsValid = value; }
        }

        public byte Licensefileformat
        {
            get { return _LicenseFileFormat; }
            set { _LicenseFileFormat = value; }
        }

        public ushort Licenselength
        {
            get { return _LicenseLength; }
            set { _LicenseLength = value; }
        }

        public byte[] Licensedata
        {
            get { return _LicenseData; }
            set { _LicenseData = value; }
        }
        }

            
        //--- DO NOT CHANGE ANY CODE ABOVE THIS LINE ------------
}
