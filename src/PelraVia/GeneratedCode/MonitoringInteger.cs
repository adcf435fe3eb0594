/*
 * Holds the settings of an integer monitoring block, block type 13, whose fields marked
 * IncludeInStream go into the byte stream, while the properties add display labels, range metadata
 * and bool views for the UI. The constructor fills defaults in InitVars and then runs an optional
 * InitCustomCode method, so custom code can override those defaults. Each property reads and
 * writes its field directly, and no setter checks the ranges declared in its attributes.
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
    [BlockTypeAttribute(13)]
    public class MonitoringInteger : AbstractBlock, ByteSerializable
    {
        /// <summary>
        /// The address fields are created in InitVars rather than left at their default, so a new
        /// block starts with usable address values.
        /// </summary>
        [IncludeInStream]
        public BlockAddress _DataSource;


        [IncludeInStream]
        public BlockAddress _StatusSource;


        [IncludeInStream]
        public float _MultiplierValue;


        /// <summary>
        /// The reserved fields are carried in the stream like the others and keep their zero
        /// default, since InitVars does not set them.
        /// </summary>
        [IncludeInStream]
        public byte _Reserved1;


        /// <summary>
        /// These flags are stored as bytes, so each takes one byte in the stream, and the
        /// Enablelimitsuppr and Enablelatching properties show them as bool.
        /// </summary>
        [IncludeInStream]
        public byte _EnableLimitSuppr;


        [IncludeInStream]
        public byte _EnableLatching;


        [IncludeInStream]
        public byte _Reserved2;


        [IncludeInStream]
        public BlockAddress _ResetLatchFct;


        [IncludeInStream]
        public int _DelayTimeMs;


        [IncludeInStream]
        public int _OffsetValue;


        [IncludeInStream]
        public ushort _Tag;


        [IncludeInStream]
        public ushort _Reserved3;


        [IncludeInStream]
        public AlertSettingInteger _Threshold;

        public MonitoringInteger()
            : base()
        {
            // InitVars has to run before the custom hook so that the hook sees the defaults and
            // can replace them, instead of having them overwritten afterwards.
            InitVars();
            var customInitCode = this.GetType().GetMethod("InitCustomCode", new Type[0]);
            if (customInitCode != null)
            {
                customInitCode.Invoke(this, null);
            }
        }

        /// <summary>
        /// Sets the defaults: multiplier 1, limit suppression on (1), latching off (0), delay and
        /// offset 0, and fresh BlockAddress and AlertSettingInteger values. Tag and the reserved
        /// fields stay 0.
        /// </summary>
        private void InitVars()
        {
            _DataSource = new BlockAddress();
            _StatusSource = new BlockAddress();
            _MultiplierValue = 1f;
            _EnableLimitSuppr = 1;
            _EnableLatching = 0;
            _ResetLatchFct = new BlockAddress();
            _DelayTimeMs = 0;
            _OffsetValue = 0;
            _Threshold = new AlertSettingInteger();
        }

        protected void CheckMarks()
        {
        }

    # region block accessors (generated)

        [Description("lblNumbergrouptoaddressmeasurementblocksandfunctions")]
        public BlockAddress Datasource
        {
            get
            {
                return _DataSource;
            }
            set
            {
                _DataSource = value;
            }
        }

        [Description("lblNumbergrouptoaddressinternalstatus")]
        public BlockAddress Statussource
        {
            get
            {
                return _StatusSource;
            }
            set
            {
                _StatusSource = value;
            }
        }

        /// <summary>
        /// The declared range is 1.0 to 5.0, and the default of 1 set by InitVars sits at its lower
        /// end.
        /// </summary>
        [DisplayName("lblLimtlevelmultiplier")]
        [Description("lbl0To10in01steps0meansdisabled")]
        [RangeValidator(Min = "1.0", Max = "5.0")]
        public float Multipliervalue
        {
            get
            {
                return _MultiplierValue;
            }
            set
            {
                _MultiplierValue = value;
            }
        }

        [Description("lbl0_Pro_1Foroffandon")]
        public byte Reserved1
        {
            get
            {
                return _Reserved1;
            }
            set
            {
                _Reserved1 = value;
            }
        }

        /// <summary>
        /// Converts between the stored byte and bool through StandartConversion on every access, so
        /// the stream keeps a one-byte value while the UI binds to a flag. The 0 to 1 range matches
        /// the two states.
        /// </summary>
        [Description("lbl0_Pro_1Foroffandon")]
        [RangeValidator(Min = "0", Max = "1")]
        public bool Enablelimitsuppr
        {
            get
            {
                return StandartConversion.Convert<bool>(_EnableLimitSuppr);
            }
            set
            {
                _EnableLimitSuppr = StandartConversion.Convert<byte>(value);
            }
        }

        [Description("lbl0_Pro_1Foroffandon")]
        [RangeValidator(Min = "0", Max = "1")]
        public bool Enablelatching
        {
            get
            {
                return StandartConversion.Convert<bool>(_EnableLatching);
            }
            set
            {
                _EnableLatching = StandartConversion.Convert<byte>(value);
            }
        }

        [Description("lblForalignment")]
        public byte Reserved2
        {
            get
            {
                return _Reserved2;
            }
            set
            {
                _Reserved2 = value;
            }
        }

        [Description("lblFunctionpointerforlatching")]
        public BlockAddress Resetlatchfct
        {
            get
            {
                return _ResetLatchFct;
            }
            set
            {
                _ResetLatchFct = value;
            }
        }

        /// <summary>
        /// The declared range is 0 to 5000 milliseconds, and InitVars starts the delay at 0.
        /// </summary>
        [DisplayName("lblDelay")]
        [RangeValidator(Min = "0", Max = "5000")]
        public int Delaytimems
        {
            get
            {
                return _DelayTimeMs;
            }
            set
            {
                _DelayTimeMs = value;
            }
        }

        public int Offsetvalue
        {
            get
            {
                return _OffsetValue;
            }
            set
            {
                _OffsetValue = value;
            }
        }

        [Description("lblUsedbydeviceutilitytoidentifyfunctionofthisblock")]
        public ushort Tag
        {
            get
            {
                return _Tag;
            }
            set
            {
                _Tag = value;
            }
        }

        public ushort Reserved3
        {
            get
            {
                return _Reserved3;
            }
            set
            {
                _Reserved3 = value;
            }
        }

        public AlertSettingInteger Threshold
        {
            get
            {
                return _Threshold;
            }
            set
            {
                _Threshold = value;
            }
        }

    # endregion


    }

}
