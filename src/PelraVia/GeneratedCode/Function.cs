/*
 * Describes one function as a block tagged with block type 21: where its input comes from, which
 * function it is, and a command id. initVars creates an empty BlockAddress and sets the id to
 * FunctionId.OFF, leaving the command id at 0, before the optional InitCustomCode hook runs.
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
    [BlockType(21u)]
    public class Function : AbstractBlock, ByteSerializable
    {
        [IncludeInStream] public BlockAddress _DataSource;

        [IncludeInStream] public FunctionId _FuncId;

        [IncludeInStream] public ushort _CommandId;

        public Function()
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
            // Created here so Datasource is non-null on a new instance; the setter can still
            // replace it with null, and no setter raises change notification.
            _DataSource = new BlockAddress();

            _FuncId = FunctionId.OFF;
        }

        protected void CheckMarks()
        {
        }

        [Description("lblSourceoffunctioninput")]
        public BlockAddress Datasource
        {
            get { return (_DataSource); }
            set { _DataSource = value; }
        }

        [Description("lblIdoffunction")]
        public FunctionId Funcid
        {
            get { return (_FuncId); }
            set { _FuncId = value; }
        }

        [Description("lblIdofcommand")]
        public ushort Commandid
        {
            get { return (_CommandId); }
            set { _CommandId = value; }
        }
    }
}
