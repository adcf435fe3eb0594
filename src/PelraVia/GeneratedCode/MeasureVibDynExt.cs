/*
 * Defines block type 1308, which holds an acquisition object and a measurement object as its two
 * streamed members and lists the numeric ids of the values it can report. Construction runs in a
 * fixed order: initVars first creates both members, then reflection looks for a public
 * parameterless method named InitCustomCode on the runtime type and calls it, so that hook always
 * sees non-null members. The two properties read and write the same fields directly and raise no
 * change events. The nested enum pairs each id with a Description key equal to its own name.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Windows;
using CommonUIInterface;
using PelraVia;

namespace PelraVia.GeneratedCode
{
    using System.ComponentModel;
    using ByteSerializer;
    using DravaRia.AtgCommunication;
    using CommonDAVFramework.Attributes;
    /// <summary>
    /// Block for Measurement Calculation for Dynamic Analysis and Vibration Monitoring
    /// </summary>
    [I18NAttribute("PelraVia")]
    [BlockType(1308)]
    public class MeasureVibDynExt : AbstractBlock, ByteSerializable{
    
        /// <summary>
        /// IncludeInStream marks this field for the byte serializer, and the Acqvibdyn property
        /// reads and writes this same reference.
        /// </summary>
        [IncludeInStream]
        public AcquisitionVibDyn _AcqVibDyn;
        [IncludeInStream]
        public MeasurementVibDynExt _MeasVibDyn;
        
        /// <summary>
        /// Because GetType() returns the runtime type, an InitCustomCode declared on a derived
        /// class is found and called here, before that derived class's constructor body has run.
        /// </summary>
        public MeasureVibDynExt() { 
            initVars();
            // GetMethod with an empty Type array matches only a public method that takes no
            // parameters. A private or parameterized InitCustomCode is not found, and the call is
            // skipped.
            MethodInfo customCodeOnInitMethode = GetType().GetMethod("InitCustomCode", new Type[0]);
            if (customCodeOnInitMethode != null) {
                // Null is passed as the argument list because the matched method takes none. An
                // exception thrown inside it reaches the caller wrapped in a
                // TargetInvocationException.
                customCodeOnInitMethode.Invoke(this, null);
            }
        }
    
        private void initVars() { 
            _AcqVibDyn = new AcquisitionVibDyn();
            _MeasVibDyn = new MeasurementVibDynExt();
        }
    
        protected void CheckMarks() { 
        }
        
        public AcquisitionVibDyn Acqvibdyn   {
            get {
                return _AcqVibDyn;
            }
            set {
                _AcqVibDyn = value;
            }
        }

        public MeasurementVibDynExt Measvibdyn   {
            get {
                return _MeasVibDyn;
            }
            set {
                _MeasVibDyn = value;
            }
        }

        /// <summary>
        /// The enum is backed by short. The ids are not declared in numeric order (0P is 4, PP is
        /// 2), so match them by value, not by position. The N-groups step by 16: NA_PEAK is 24,
        /// NB_PEAK is 40 = 24 + 16, NC_PEAK is 56, and so on up to NE_PEAK at 88. Each group holds
        /// peak, phase and their REF pair at consecutive ids.
        /// </summary>
        public enum ValueIds : short{      
          [Description("MEAS_VALUE_ID_SPEED")]
            MEAS_VALUE_ID_SPEED = 1,
          [Description("MEAS_VALUE_ID_0P")]
            MEAS_VALUE_ID_0P = 4,
          [Description("MEAS_VALUE_ID_PP")]
            MEAS_VALUE_ID_PP = 2,
          [Description("MEAS_VALUE_ID_RMS")]
            MEAS_VALUE_ID_RMS = 3,
          [Description("MEAS_VALUE_FFT_SAMPLE")]
            MEAS_VALUE_FFT_SAMPLE = 5,
          [Description("MEAS_VALUE_ID_SENSERROR")]
            MEAS_VALUE_ID_SENSERROR = 6,
          [Description("MEAS_VALUE_ID_SIGERROR")]
            MEAS_VALUE_ID_SIGERROR = 7,
          [Description("MEAS_VALUE_ID_PEAK")]
            MEAS_VALUE_ID_PEAK = 8,
          [Description("MEAS_VALUE_ID_PHASE")]
            MEAS_VALUE_ID_PHASE = 9,
          [Description("MEAS_VALUE_ID_PEAK_REF")]
            MEAS_VALUE_ID_PEAK_REF = 10,
          [Description("MEAS_VALUE_ID_PHASE_REF")]
            MEAS_VALUE_ID_PHASE_REF = 11,
          [Description("MEAS_VALUE_DISPLACEMENT")]
            MEAS_VALUE_DISPLACEMENT = 12,
          [Description("MEAS_VALUE_MIN_DISPLACEMENT")]
            MEAS_VALUE_MIN_DISPLACEMENT = 13,
          [Description("MEAS_VALUE_MAX_DISPLACEMENT")]
            MEAS_VALUE_MAX_DISPLACEMENT = 14,
          [Description("MEAS_VALUE_ID_NA_PEAK")]
            MEAS_VALUE_ID_NA_PEAK = 24,
          [Description("MEAS_VALUE_ID_NA_PHASE")]
            MEAS_VALUE_ID_NA_PHASE = 25,
          [Description("MEAS_VALUE_ID_NA_PEAK_REF")]
            MEAS_VALUE_ID_NA_PEAK_REF = 26,
          [Description("MEAS_VALUE_ID_NA_PHASE_REF")]
            MEAS_VALUE_ID_NA_PHASE_REF = 27,
          [Description("MEAS_VALUE_ID_NB_PEAK")]
            MEAS_VALUE_ID_NB_PEAK = 40,
          [Description("MEAS_VALUE_ID_NB_PHASE")]
            MEAS_VALUE_ID_NB_PHASE = 41,
          [Description("MEAS_VALUE_ID_NB_PEAK_REF")]
            MEAS_VALUE_ID_NB_PEAK_REF = 42,
          [Description("MEAS_VALUE_ID_NB_PHASE_REF")]
            MEAS_VALUE_ID_NB_PHASE_REF = 43,
          [Description("MEAS_VALUE_ID_NC_PEAK")]
            MEAS_VALUE_ID_NC_PEAK = 56,
          [Description("MEAS_VALUE_ID_NC_PHASE")]
            MEAS_VALUE_ID_NC_PHASE = 57,
          [Description("MEAS_VALUE_ID_NC_PEAK_REF")]
            MEAS_VALUE_ID_NC_PEAK_REF = 58,
          [Description("MEAS_VALUE_ID_NC_PHASE_REF")]
            MEAS_VALUE_ID_NC_PHASE_REF = 59,
          [Description("MEAS_VALUE_ID_ND_PEAK")]
            MEAS_VALUE_ID_ND_PEAK = 72,
          [Description("MEAS_VALUE_ID_ND_PHASE")]
            MEAS_VALUE_ID_ND_PHASE = 73,
          [Description("MEAS_VALUE_ID_ND_PEAK_REF")]
            MEAS_VALUE_ID_ND_PEAK_REF = 74,
          [Description("MEAS_VALUE_ID_ND_PHASE_REF")]
            MEAS_VALUE_ID_ND_PHASE_REF = 75,
          [Description("MEAS_VALUE_ID_NE_PEAK")]
            MEAS_VALUE_ID_NE_PEAK = 88,
          [Description("MEAS_VALUE_ID_NE_PHASE")]
            MEAS_VALUE_ID_NE_PHASE = 89,
          [Description("MEAS_VALUE_ID_NE_PEAK_REF")]
            MEAS_VALUE_ID_NE_PEAK_REF = 90,
          [Description("MEAS_VALUE_ID_NE_PHASE_REF")]
            MEAS_VALUE_ID_NE_PHASE_REF = 91,
          [Description("MEAS_VALUE_ID_ORDER_OK_SPEED_0")]
            MEAS_VALUE_ID_ORDER_OK_SPEED_0 = 128,
          [Description("MEAS_VALUE_ID_ORDER_OK_SPEED_1")]
            MEAS_VALUE_ID_ORDER_OK_SPEED_1 = 129,
          [Description("MEAS_VALUE_ID_ORDER_OK_SPEED_2")]
            MEAS_VALUE_ID_ORDER_OK_SPEED_2 = 130,
          [Description("MEAS_VALUE_ID_ORDER_OK_SPEED_3")]
            MEAS_VALUE_ID_ORDER_OK_SPEED_3 = 131,
          [Description("MEAS_VALUE_ID_ORDER_OK_SPEED_4")]
            MEAS_VALUE_ID_ORDER_OK_SPEED_4 = 132,
          [Description("MEAS_VALUE_ID_ORDER_OK_SPEED_5")]
            MEAS_VALUE_ID_ORDER_OK_SPEED_5 = 133,
          [Description("MEAS_VALUE_ID_ORDER_OK_SPEED_6")]
            MEAS_VALUE_ID_ORDER_OK_SPEED_6 = 134,
           }    
    }
}
