/*
 * Holds a linearization table as a bindable, byte-serializable settings object with an enable
 * flag, an entry count and an array of LinTableEntry items. The constructor fills defaults through
 * initVars and then lets the runtime type add its own setup. After that, each property setter
 * writes its backing field and raises PropertyChanged so bound views refresh.
 */
using System;
using System.Text;
using Prism.Mvvm;
using ByteSerializer;
using CommonDAVFramework.Helper;
using System.ComponentModel;
using CommonDAVFramework.Attributes;

namespace PelraVia.GeneratedCode
{
    [I18N("PelraVia")]
    //--- DO NOT CHANGE ANY CODE BELOW BY HAND ------------
    // This code is generated. Any changes will get lost, when regenerating it!
    public class LinTable : BindableBase, ByteSerializable
    {
		[IncludeInStream]
        public ushort _IsEnabled;
        [IncludeInStream]
        public ushort _NofTablesEntries;
        [IncludeInStream]
        public LinTableEntry[] _LinEntry;
        public LinTable()
        {
            // initVars runs before the reflective hook, so any InitCustomCode sees the defaults
            // and may override them; initVars writes the fields directly and raises no change
            // events.
            initVars();

            //call custom "InitCustomCode" function if it was added
            var InitCustomCode = GetType().GetMethod("InitCustomCode", new Type[0]);
            if (InitCustomCode != null) InitCustomCode.Invoke(this, null);
        }
        
        private void initVars()
        {
            _IsEnabled = 1;
            // The array is built for 32 entries while _NofTablesEntries stays 0, and nothing in
            // this class keeps the count and the array length in step.
            _LinEntry = ArrayHelper.InitArray<LinTableEntry>(32);
		}
        
        protected void CheckMarks() {
        }

            
        [Description("lblEnablelinearization")]
        [RangeValidator(Min="0", Max="1")]
        public bool Isenabled 
        {
            get { return StandartConversion.Convert<bool>(_IsEnabled); }
            // The name string must match the property name exactly, and RaisePropertyChanged fires
            // even when the value is unchanged.
            set { _IsEnabled = StandartConversion.Convert<ushort>(value); base.RaisePropertyChanged("Isenabled"); }
        }

        [Description("lblNoofentriesinlinearizationtable")]
        public ushort Noftablesentries
        {
            get { return _NofTablesEntries; }
            set { _NofTablesEntries = value; base.RaisePropertyChanged("Noftablesentries"); }
        }

        [Description("lblLinearizationtable")]
        public LinTableEntry[] Linentry
        {
            get { return _LinEntry; }
            set { _LinEntry = value; base.RaisePropertyChanged("Linentry"); }
        }
        }

            
        //--- DO NOT CHANGE ANY CODE ABOVE THIS LINE ------------
}
