/*
 * Holds three UInt32 counters, bytes sent, bytes received and errors, in a bindable object whose
 * fields are marked for the byte serializer. Nothing is set in initVars, so each counter starts at
 * 0 before the optional InitCustomCode hook runs. Each setter stores the value and raises
 * PropertyChanged with the property name as a string.
 */
using ByteSerializer;
using CommonDAVFramework.Attributes;
using Prism.Mvvm;
using System;
using System.ComponentModel;
using System.Reflection;

namespace PelraVia.GeneratedCode
{
    [I18N("PelraVia")]
    public class InterfaceInfo : BindableBase, ByteSerializable
    {
        /// <summary>
        /// The counters are stored as given; nothing here accumulates, resets or checks them, and
        /// UInt32 caps each at 4294967295.
        /// </summary>
        [IncludeInStream] public UInt32 _BytesSend;

        [IncludeInStream] public UInt32 _BytesReceived;

        [IncludeInStream] public UInt32 _Errors;

        public InterfaceInfo()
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

        [Description("lblNumberofsendbyteslastsecond")]
        public UInt32 Bytessend
        {
            get { return (_BytesSend); }
            set
            {
                _BytesSend = value;
                // The string "Bytessend" must match the property name exactly, lower-case s
                // included, or bound views will not refresh.
                RaisePropertyChanged("Bytessend");
            }
        }

        [Description("lblNumberofreceivedbyteslastsecond")]
        public UInt32 Bytesreceived
        {
            get { return (_BytesReceived); }
            set
            {
                _BytesReceived = value;
                RaisePropertyChanged("Bytesreceived");
            }
        }

        [Description("lblNumberoferrorslastsecond")]
        public UInt32 Errors
        {
            get { return (_Errors); }
            set
            {
                _Errors = value;
                RaisePropertyChanged("Errors");
            }
        }
    }
}
