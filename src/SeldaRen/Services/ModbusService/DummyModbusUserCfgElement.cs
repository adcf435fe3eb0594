/*
 * Placeholder register-map entry that stands where no status value is assigned. It is one register
 * wide and reports the FREE group type. Its Path and DisplayPath both start as a localized label
 * read from the SeldaRen resource module. Create and CreateNew fall back to it for inputs they do
 * not recognise.
 */
using CommonUIInterfaces.I18n;
using GenericUIModule.ViewModels;
using System.Windows;

namespace SeldaRen.Services.ModbusService
{
    public class DummyModbusUserCfgElement : AbstractModbusUserCfgElement
    {
        protected I18NResourceDictionary i18nString = new I18NResourceDictionary() { ModuleId = "SeldaRen" };
        private string _path;
        private string _displayPath;

        public DummyModbusUserCfgElement()
        {
            _path = (string)i18nString["lblDropMuceTarget"];
            _displayPath = _path;
        }

        private int _size = 1;



        public override int Size {
            get { return _size; }
            set
            {
                if (_size != value)
                {
                    _size = value;
                    RaisePropertyChanged("Size");
                }
            }
        }

        public override string ElementType {
            get { return (ModbusUserCfgGroupType.FREE.ToString()); }
        }

        public override string Path
        {
            get { return _path; }
            internal set {
                if (_path != value)
                {
                    _path = value;
                    RaisePropertyChanged("Path");
                }
            }
        }

        public override string DisplayPath
        {
            get { return (_displayPath); }
            // Unlike Path, this raises PropertyChanged on every assignment, even when the value is
            // unchanged.
            internal set {
                _displayPath = value;
                RaisePropertyChanged("DisplayPath");
            }
        }
    }
}
