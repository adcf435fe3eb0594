/*
 * Holds a redundancy block of type 63 that names three sources by BlockAddress (a sensor-error
 * source, a main source and a redundant source) plus an enabled flag. InitVars turns the flag off
 * and creates all three addresses before the optional InitCustomCode hook runs. The properties
 * read and write the fields directly and raise no change notification.
 */
namespace PelraVia.GeneratedCode
{
    // Common namespaces used by the generated code
    using System;
    using System.ComponentModel;

    using DravaRia.AtgCommunication;
    using ByteSerializer;
    using DryIoc;
    using FluentValidation;
    using CommonDAVFramework.Attributes;
    using CommonDAVFramework.Helper;

    [I18N("PelraVia")]
    [BlockTypeAttribute(63)]
    public class Redundancy : AbstractBlock, ByteSerializable
    {
        /// <summary>
        /// The flag is stored as a ushort, two bytes in the stream, and is followed by a reserved
        /// ushort. The Enabled property shows it as bool.
        /// </summary>
        [IncludeInStream]
        public ushort _Enabled;


        [IncludeInStream]
        public ushort _Reserved;


        [IncludeInStream]
        public BlockAddress _DataSourceSensError;


        [IncludeInStream]
        public BlockAddress _DataSourceMain;


        [IncludeInStream]
        public BlockAddress _DataSourceRedundancy;

        public Redundancy()
            : base()
        {
            InitVars();
            var customInitCode = this.GetType().GetMethod("InitCustomCode", new Type[0]);
            if (customInitCode != null)
            {
                customInitCode.Invoke(this, null);
            }
        }

        private void InitVars()
        {
            _Enabled = 0;
            _DataSourceSensError = new BlockAddress();
            _DataSourceMain = new BlockAddress();
            _DataSourceRedundancy = new BlockAddress();
        }

        protected void CheckMarks()
        {
        }


    # region block accessors (generated)

        /// <summary>
        /// Converts between bool and the stored ushort through StandartConversion on every access.
        /// The declared range of 0 to 1 matches off and on.
        /// </summary>
        [Description("lbl0Off1on")]
        [RangeValidator(Min = "0", Max = "1")]
        public bool Enabled
        {
            get
            {
                return StandartConversion.Convert<bool>(_Enabled);
            }
            set
            {
                _Enabled = StandartConversion.Convert<ushort>(value);
            }
        }

        [Description("lblReservedforalignment")]
        public ushort Reserved
        {
            get
            {
                return _Reserved;
            }
            set
            {
                _Reserved = value;
            }
        }

        /// <summary>
        /// The three source properties return the stored address values, and assigning one replaces
        /// that field only.
        /// </summary>
        [Description("lblSourceforsensorerror")]
        public BlockAddress Datasourcesenserror
        {
            get
            {
                return _DataSourceSensError;
            }
            set
            {
                _DataSourceSensError = value;
            }
        }

        [Description("lblRedundancymainsource")]
        public BlockAddress Datasourcemain
        {
            get
            {
                return _DataSourceMain;
            }
            set
            {
                _DataSourceMain = value;
            }
        }

        [Description("lblRedundantsource")]
        public BlockAddress Datasourceredundancy
        {
            get
            {
                return _DataSourceRedundancy;
            }
            set
            {
                _DataSourceRedundancy = value;
            }
        }

    # endregion


    }

}
