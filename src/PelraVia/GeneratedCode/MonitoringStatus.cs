/*
 * Holds a status block of type 1105 made of one array of 32 ushort values. ArrayHelper.InitArray
 * creates the array in InitVars, before the optional InitCustomCode hook runs.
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
    [BlockTypeAttribute(1105)]
    public class MonitoringStatus : AbstractBlock, ByteSerializable
    {
        [IncludeInStream]
        public ushort[] _Status;

        public MonitoringStatus()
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
            _Status = ArrayHelper.InitArray<ushort>(32);
        }

        protected void CheckMarks()
        {
        }


    # region block accessors (generated)

        public ushort[] Status
        {
            get
            {
                return _Status;
            }
            // The setter replaces the whole array without checking its length, so keeping 32
            // entries is up to the caller.
            set
            {
                _Status = value;
            }
        }

    # endregion


    }

}
