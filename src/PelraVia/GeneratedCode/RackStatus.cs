/*
 * Holds a rack status block of type 1108: a rack number and a RackTypeEnum value. InitVars sets
 * the type to RackTypeEnum.UNKNOWN before the optional InitCustomCode hook runs. A new instance
 * therefore reports UNKNOWN until a type is assigned, and its rack number starts at 0.
 */
namespace PelraVia.GeneratedCode
{
    // Common namespaces used by the generated code
    using System;

    using DravaRia.AtgCommunication;
    using ByteSerializer;
    using DryIoc;
    using FluentValidation;
    using CommonDAVFramework.Attributes;
    using CommonDAVFramework.Helper;

    [I18N("PelraVia")]
    [BlockTypeAttribute(1108)]
    public class RackStatus : AbstractBlock, ByteSerializable
    {
        [IncludeInStream]
        public ushort _RackNo;


        [IncludeInStream]
        public RackTypeEnum _RackType;

        public RackStatus()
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
            _RackType = RackTypeEnum.UNKNOWN;
        }

        protected void CheckMarks()
        {
        }


    # region block accessors (generated)

        /// <summary>
        /// The setters store the values directly and call no change notification.
        /// </summary>
        public ushort Rackno
        {
            get
            {
                return _RackNo;
            }
            set
            {
                _RackNo = value;
            }
        }

        public RackTypeEnum Racktype
        {
            get
            {
                return _RackType;
            }
            set
            {
                _RackType = value;
            }
        }

    # endregion


    }

}
