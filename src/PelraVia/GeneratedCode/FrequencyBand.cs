/*
 * Holds one frequency band as two Single bounds in a bindable object whose fields are marked for
 * the byte serializer. initVars sets nothing, so both bounds start at 0 until they are set or the
 * optional InitCustomCode hook changes them.
 */
using DravaRia.AtgCommunication;
using ByteSerializer;
using CommonDAVFramework.Attributes;
using Prism.Mvvm;
using System;
using System.Reflection;

namespace PelraVia.GeneratedCode
{
    [I18N("PelraVia")]
    public class FrequencyBand : BindableBase, ByteSerializable
    {
        [IncludeInStream] public Single _LowerFrequency;

        [IncludeInStream] public Single _UpperFrequency;

        public FrequencyBand()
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
        }

        protected void CheckMarks()
        {
        }

        public Single Lowerfrequency
        {
            get { return (_LowerFrequency); }
            set
            {
                _LowerFrequency = value;
                RaisePropertyChanged("Lowerfrequency");
            }
        }

        /// <summary>
        /// Setting either bound raises PropertyChanged for that bound alone; nothing here keeps the
        /// upper bound at or above the lower one.
        /// </summary>
        public Single Upperfrequency
        {
            get { return (_UpperFrequency); }
            set
            {
                _UpperFrequency = value;
                RaisePropertyChanged("Upperfrequency");
            }
        }
    }
}
