/*
 * Holds the same FFT settings as FFTSetting, with the same defaults and the same hook order,
 * except that block size is a UInt16 field. The window type starts as RECTANGLE in initVars, the
 * other three fields start at 0, and every setter raises PropertyChanged with the property's name
 * as a string after storing the value.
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
    public class FFTSettingUnsigned : BindableBase, ByteSerializable
    {
        /// <summary>
        /// Unsigned, so it holds 0 to 65535; a value such as 40000 fits here but not in
        /// FFTSetting's Int16 block size.
        /// </summary>
        [IncludeInStream] public UInt16 _BlockSize;

        [IncludeInStream] public WindowTypes _WindowType;

        [IncludeInStream] public Int16 _NumberOfAverages;

        [IncludeInStream] public Int16 _EvaluationType;

        public FFTSettingUnsigned()
        {
            initVars();
            // Custom code
            MethodInfo InitCustomCode = this.GetType().GetMethod("InitCustomCode", Type.EmptyTypes);
            // The hook runs after initVars, so it sees RECTANGLE already set.
            if (InitCustomCode != null)
            {
                InitCustomCode.Invoke(this, null);
            }
        }

        private void initVars()
        {
            _WindowType = WindowTypes.RECTANGLE;
        }

        protected void CheckMarks()
        {
        }

        public UInt16 Blocksize
        {
            get { return (_BlockSize); }
            set
            {
                _BlockSize = value;
                RaisePropertyChanged("Blocksize");
            }
        }

        public WindowTypes Windowtype
        {
            get { return (_WindowType); }
            set
            {
                _WindowType = value;
                RaisePropertyChanged("Windowtype");
            }
        }

        /// <summary>
        /// Only the attribute declares 1 to 100; the setter stores any Int16, including the default
        /// 0.
        /// </summary>
        [Description("lblShallbe1to100")]
        [RangeValidator(Min = "1", Max = "100")]
        public Int16 Numberofaverages
        {
            get { return (_NumberOfAverages); }
            set
            {
                _NumberOfAverages = value;
                RaisePropertyChanged("Numberofaverages");
            }
        }

        [Description("lblTablewhichdefinestheevaluationofthefftbandsegpowerinbandormaxpeakinband")]
        public Int16 Evaluationtype
        {
            get { return (_EvaluationType); }
            set
            {
                _EvaluationType = value;
                RaisePropertyChanged("Evaluationtype");
            }
        }
    }
}
