/*
 * Holds a status array as a block tagged with block type 1103; initVars fills it from
 * ArrayHelper.InitArray, passing 32, before the optional InitCustomCode hook runs.
 */
using DravaRia.AtgCommunication;
using ByteSerializer;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using System;
using System.Reflection;

namespace PelraVia.GeneratedCode
{
    [I18N("PelraVia")]
    [BlockType(1103u)]
    public class FunctionStatus : AbstractBlock, ByteSerializable
    {
        [IncludeInStream] public ushort[] _Status;

        public FunctionStatus()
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
            _Status = ArrayHelper.InitArray<ushort>(32);
        }

        protected void CheckMarks()
        {
        }

        public ushort[] Status
        {
            get { return (_Status); }
            // Replaces the array reference as given, of any length, without change notification;
            // code holding the old array keeps that one.
            set { _Status = value; }
        }
    }
}
