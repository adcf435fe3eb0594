/*
 * Bindable, XML-serializable pair of report logos, written as ReportLogoLeft and ReportLogoRight
 * elements, with a constant string key. Each logo setter raises PropertyChanged for its own
 * property.
 */
using Prism.Mvvm;
using System.Xml.Serialization;

namespace CommonAdministrativeInterface.Reporting
{
    [XmlRoot]
    public class ReportingSettings : BindableBase
    {
        public const string REPORTING_SETTINGS_KEY = "ReportingSettingsKey";

        private ReportLogo _pathLeft;
        [XmlElement("ReportLogoLeft", typeof(ReportLogo))]
        public ReportLogo PathLeft
        {
            get { return _pathLeft; }
            set 
            { 
                _pathLeft = value;
                RaisePropertyChanged("PathLeft");
            }
        }

        private ReportLogo _pathRight;
        [XmlElement("ReportLogoRight", typeof(ReportLogo))]
        public ReportLogo PathRight
        {
            get { return _pathRight; }
            set 
            { 
                _pathRight = value;
                RaisePropertyChanged("PathRight");
            }
        }

        /// <summary>
        /// Starts with both logos on their built-in defaults, left at Position 1 and right at
        /// Position 2, so PathLeft and PathRight are not null after construction unless reassigned.
        /// </summary>
        public ReportingSettings()
        {
            PathLeft = new ReportLogo();
            PathLeft.Position = ReportLogo.REPORTLOGO_LEFT;
            PathRight = new ReportLogo();
            PathRight.Position = ReportLogo.REPORTLOGO_RIGHT;
        }
    }
}
