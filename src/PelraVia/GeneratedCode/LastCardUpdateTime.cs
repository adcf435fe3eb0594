/*
 * Holds one Time value as a block tagged with block type 91; initVars creates it so the property
 * is non-null on a new instance before the optional InitCustomCode hook runs.
 */
using DravaRia.AtgCommunication;
using ByteSerializer;
using CommonDAVFramework.Attributes;
using System;
using System.Reflection;

namespace PelraVia.GeneratedCode
{
    [I18N("PelraVia")]
    [BlockType(91u)]
    public class LastCardUpdateTime : AbstractBlock, ByteSerializable
    {
        [IncludeInStream] public Time _LastCardUpdateTime;

        public LastCardUpdateTime()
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
            _LastCardUpdateTime = new Time();
        }

        protected void CheckMarks()
        {
        }

        public Time Lastcardupdatetime
        {
            get { return (_LastCardUpdateTime); }
            // The setter replaces the whole Time object, null included, and raises no change
            // notification.
            set { _LastCardUpdateTime = value; }
        }
    }
}
