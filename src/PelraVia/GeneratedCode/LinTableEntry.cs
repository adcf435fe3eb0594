using System;
using Prism.Mvvm;
using ByteSerializer;
using CommonDAVFramework.Helper;
using System.ComponentModel;
using CommonDAVFramework.Attributes;

namespace PelraVia.GeneratedCode
{
    /// <summary>
    /// One voltage-to-displacement point of the linearization table, serialized as two floats in
    /// this order.
    /// </summary>
    [I18N("PelraVia")]
    //--- DO NOT CHANGE ANY CODE BELOW BY HAND ------------
    // This code is generated. Any changes will get lost, when regenerating it!
    public class LinTableEntry : BindableBase, ByteSerializable
    {
		[IncludeInStream]
        public float _ValueVoltage;
        [IncludeInStream]
        public float _ValueDisplacement;
        public LinTableEntry()
        {
            initVars();

            //call custom "InitCustomCode" function if it was added
            var InitCustomCode = GetType().GetMethod("InitCustomCode", new Type[0]);
            if (InitCustomCode != null) InitCustomCode.Invoke(this, null);
        }
        
        /// <summary>
        /// No defaults are set, so both values start at 0.
        /// </summary>
        private void initVars()
        {
		}
        
        protected void CheckMarks() {
        }

            
        /// <summary>
        /// Label keys name the voltage in volts and the position in micrometres.
        /// </summary>
        [Description("lblVoltageinv")]
        public float Valuevoltage
        {
            get { return _ValueVoltage; }
            set { _ValueVoltage = value; base.RaisePropertyChanged("Valuevoltage"); }
        }

        [Description("lblPositioninmikrom")]
        public float Valuedisplacement
        {
            get { return _ValueDisplacement; }
            set { _ValueDisplacement = value; base.RaisePropertyChanged("Valuedisplacement"); }
        }
        }

            
        //--- DO NOT CHANGE ANY CODE ABOVE THIS LINE ------------
}
