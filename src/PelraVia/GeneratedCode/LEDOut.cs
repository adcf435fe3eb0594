/*
 * Describes one LED output in a bindable object: a BlockAddress data source, an LED pattern and a
 * reserved Int16, all marked for the byte serializer. initVars creates the BlockAddress so
 * Datasource is non-null on a new instance, while the pattern and the reserved field start at 0.
 * Each setter raises PropertyChanged with the property's name as a string.
 */
using DravaRia.AtgCommunication;
using ByteSerializer;
using CommonDAVFramework.Attributes;
using Prism.Mvvm;
using System;
using System.ComponentModel;
using System.Reflection;

namespace PelraVia.GeneratedCode
{
    [I18N("PelraVia")]
    public class LEDOut : BindableBase, ByteSerializable
    {
        [IncludeInStream] public BlockAddress _DataSource;

        /// <summary>
        /// The pattern is a raw ushort; this class accepts any value from 0 to 65535 without
        /// checking.
        /// </summary>
        [IncludeInStream] public ushort _LedPattern;

        [IncludeInStream] public Int16 _Reserved;

        public LEDOut()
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
            _DataSource = new BlockAddress();
        }

        protected void CheckMarks()
        {
        }

        [Description("lblNumbergrouptoaddressmeasurementblocksandfunctions")]
        public BlockAddress Datasource
        {
            get { return (_DataSource); }
            set
            {
                // Replacing the address object notifies listeners, but changes made inside the
                // existing BlockAddress do not go through this setter.
                _DataSource = value;
                RaisePropertyChanged("Datasource");
            }
        }

        public ushort Ledpattern
        {
            get { return (_LedPattern); }
            set
            {
                _LedPattern = value;
                RaisePropertyChanged("Ledpattern");
            }
        }

        [Description("lblForalignment")]
        public Int16 Reserved
        {
            get { return (_Reserved); }
            set
            {
                _Reserved = value;
                RaisePropertyChanged("Reserved");
            }
        }
    }
}
