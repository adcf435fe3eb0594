/*
 * Placeholder element that Create returns when a node matches none of the known value types. It
 * occupies one register, reports the Dummy type, and takes its initial Path and DisplayPath from
 * the localized resource entry lblDropMuceTarget of the SyvaTec module.
 */
using CommonUIInterfaces.I18n;
using GenericUIModule.ViewModels;

namespace SyvaTec.Services.ModbusService
{
    public class DummyModbusUserCfgElement : AbstractModbusUserCfgElement
    {
        protected I18NResourceDictionary i18nString;

        private string _path;
        private string _displayPath;
        private int _size = 1;

        public DummyModbusUserCfgElement()
        {
            i18nString = new I18NResourceDictionary();
            i18nString.ModuleId = "SyvaTec";
            // Path and DisplayPath start with the same localized text.
            this._path = (string)i18nString["lblDropMuceTarget"];
            this._displayPath = this._path;
        }

        public override int Size
        {
            get
            {
                return _size;
            }
            set
            {
                if (_size != value)
                {
                    _size = value;
                    RaisePropertyChanged("Size");
                }
            }
        }

        public override string ElementType { get { return ModbusUserCfgGroupType.Dummy.ToString(); } }
        public override string Path
        {
            get
            {
                return _path;
            }
            set
            {
                if (_path != value)
                {
                    _path = value;
                    RaisePropertyChanged("Path");
                }
            }
        }
        public override string DisplayPath
        {
            get
            {
                return _displayPath;
            }
            set
            {
                // DisplayPath notifies on every assignment, while Path notifies only on a change.
                _displayPath = value;
                RaisePropertyChanged("DisplayPath");
            }
        }
    }
}
