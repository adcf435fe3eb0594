/*
 * Serializable Speedy settings whose only value is the baud rate. It raises change notifications
 * so the settings view can bind to it.
 */
using System.Xml.Serialization;
using Prism.Mvvm;

namespace SpeedyConverterModule.Settings
{
    [XmlRoot]
    public class SpeedySettings : BindableBase
    {
        /// <summary>
        /// This default of 1200000 applies when nothing else sets the value.
        /// </summary>
        private uint _baudRate = 1200000;

        [XmlElement("BaudRate")]
        public uint BaudRate
        {
            get { return _baudRate; }
            set
            {
                _baudRate = value;
                RaisePropertyChanged();
            }
        }
    }
}
