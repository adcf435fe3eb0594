/*
 * Holds FFT settings as a bindable value object: block size, window type, number of averages and
 * evaluation type, each a field marked for the byte serializer. The constructor sets the window
 * type to RECTANGLE in initVars, leaving the three Int16 fields at 0, and then runs the optional
 * InitCustomCode hook. Each setter stores the value and raises Prism's PropertyChanged with the
 * property name as a string, even when the value is unchanged.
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
    public class FFTSetting : BindableBase, ByteSerializable
    {
        [IncludeInStream] public Int16 _BlockSize;

        [IncludeInStream] public WindowTypes _WindowType;

        [IncludeInStream] public Int16 _NumberOfAverages;

        [IncludeInStream] public Int16 _EvaluationType;

        public FFTSetting()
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
            _WindowType = WindowTypes.RECTANGLE;
        }

        protected void CheckMarks()
        {
        }

        public Int16 Blocksize
        {
            get { return (_BlockSize); }
            set
            {
                _BlockSize = value;
                // The string must match the property name exactly for bindings to pick up the
                // change.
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
        /// The attribute declares the range 1 to 100; the setter itself stores any Int16 without
        /// checking, and a new instance holds 0 here until set.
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
