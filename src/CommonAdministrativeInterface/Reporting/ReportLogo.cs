/*
 * Logo setting for one side of a report, bindable and XML-serializable. Position selects left or
 * right; IsDefault chooses between a built-in pack URI for that side and CustomPath, and Path
 * yields whichever applies. Setting CustomPath turns IsDefault off and refreshes ErrorBrush.
 */
using Prism.Mvvm; using System.IO; using System.Windows; using System.Windows.Media; using System.Xml.Serialization;

namespace CommonAdministrativeInterface.Reporting
{
    public class ReportLogo : BindableBase
    {
        [XmlIgnore]
        public const string REPORTLOGO_DEFAULT_LEFT_URI = "pack://application:,,,/ReportingModule;component/Resources/transparent.png";
        public const string REPORTLOGO_DEFAULT_RIGHT_URI = "pack://application:,,,/ReportingModule;component/Resources/Velledex_flat.png";

        public const int REPORTLOGO_LEFT = 1;
        public const int REPORTLOGO_RIGHT = 2;

        private Brush _errorBrush = SystemColors.ControlTextBrush;
        private int _position;
        public int Position 
        {
            get { return _position; }
            set { _position = value; }
        }

        private string _customPath;
        [XmlElement("Path")]
        public string CustomPath
        {
            get
            {
                // A default logo reports an empty custom path, so serializing it writes an empty
                // Path element.
                return IsDefault ? "" : _customPath;
            }

            set
            {
                _customPath = value;
                // File.Exists is checked only when the path is set; a null or missing file turns
                // the brush red, and later disk changes are not picked up.
                ErrorBrush = File.Exists(_customPath) == true ? SystemColors.ControlTextBrush : Brushes.Red;
                RaisePropertyChanged("CustomPath");
                RaisePropertyChanged("Path");
                // Any custom path, even a missing one, switches off the default; when read from
                // XML, the IsDefault element that follows Path sets the stored value again.
                IsDefault = false;
            }
        }

        public string Path
        {
            get
            {
                if (IsDefault)
                {
                    // Only Position 2 gives the right default; 1, an unset 0 or any other value
                    // gives the left one.
                    if (Position == REPORTLOGO_RIGHT)
                    {
                        return REPORTLOGO_DEFAULT_RIGHT_URI;
                    }
                    else
                    { 
                        return REPORTLOGO_DEFAULT_LEFT_URI;
                    }
                    
                }

                return CustomPath;
            }
        }

        private bool _isDefault;
        [XmlElement("IsDefault")]
        public bool IsDefault
        {
            get
            {
                return _isDefault;
            }

            set
            {
                _isDefault = value;
                RaisePropertyChanged("IsDefault");
                RaisePropertyChanged("CustomPath");
                RaisePropertyChanged("Path");
            }
        }

        [XmlIgnore]
        public Brush ErrorBrush
        {
            get { return _errorBrush; }
            private set
            {
                _errorBrush = value;
                RaisePropertyChanged("ErrorBrush");
            }
        }

        public ReportLogo()
        {
            IsDefault = true;
        }

        public ReportLogo(string path, int leftOrRight)
        {
            CustomPath = path;
            IsDefault = false;
            Position = leftOrRight;
        }
    }
}
