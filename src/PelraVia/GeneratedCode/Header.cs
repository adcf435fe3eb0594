/*
 * Holds two header settings as a block tagged with block type 15: a selected application type and
 * an output valid time, both ushort fields marked for the byte serializer. initVars sets them to 0
 * and 5, and then the optional InitCustomCode hook may change them.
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
    [BlockType(15u)]
    public class Header : AbstractBlock, ByteSerializable
    {
        [IncludeInStream] public ushort _SelectedApplicationType;

        [IncludeInStream] public ushort _OutputValidTime_Sec;

        public Header()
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
            _SelectedApplicationType = 0;
            _OutputValidTime_Sec = 5;
        }

        protected void CheckMarks()
        {
        }

        [Description("lblNoapp0appmonitor1appspeed2apptempproc3apptest65535")]
        public ushort Selectedapplicationtype
        {
            get { return (_SelectedApplicationType); }
            set { _SelectedApplicationType = value; }
        }

        /// <summary>
        /// The Unit attribute tags the value with the unit_second key; the ushort holds 0 to 65535,
        /// with 5 as the start value.
        /// </summary>
        [Description("lblTimeafterbinaryoutputsandcurrentoutputsarevalidafterreset")]
        [Unit("unit_second", "false")]
        public ushort Outputvalidtime_Sec
        {
            get { return (_OutputValidTime_Sec); }
            set { _OutputValidTime_Sec = value; }
        }
    }
}
