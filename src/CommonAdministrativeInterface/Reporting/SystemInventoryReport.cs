/*
 * Report data for a system inventory. There is one item per module, with the position, identifiers
 * and counters the getters convert for display, plus connection, MAC address and draft state for
 * the report as a whole.
 */
using CommonUIInterfaces.I18n;
using CommonServiceLocator;

namespace CommonAdministrativeInterface.Reporting
{
    public class SystemInventoryItem
    {
        /// <summary>
        /// Resolved once when each item is constructed, so the service locator must be set up
        /// before any item is created.
        /// </summary>
        Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
        public byte Rack { get; set; }
        public byte Slot { get; set; }
        public string Type { get; set; }
        public string Serial { get; set; }
        public string FW { get; set; }
        public string BL { get; set; }
        public string HW { get; set; }
        public string ConfigVersion { get; set; }
      
        float _runtime;
        /// <summary>
        /// The getter divides the stored value by 24, so 48 stored reads back as 2.
        /// </summary>
        public float Runtime { get => _runtime / 24.0f; set => _runtime = value; }
        float _uptime;
        /// <summary>
        /// The getter divides by 24 * 60 * 60 = 86400, so 172800 stored reads back as 2.
        /// </summary>
        public float Uptime { get => _uptime / 24.0f / 60.0f / 60.0f; set => _uptime = value; }
        float _maxTemp;
        public float MaxTemp { 
            // The stored value is treated as Celsius and converted through the i18n manager on
            // every read; the setter stores the raw value.
            get => (float)i18nManager.ConvertValue(_maxTemp, "unit_degree_celsius"); 
            set => _maxTemp = value; 
        }

        public string MaxTempUnit
        {
            get
            {
                // A raw value below -273 is treated as no reading and shows "-". Otherwise the
                // converted value is shown with one decimal and the localized unit name.
                if (_maxTemp < -273.0f)
                    return "-";
                else
                    return $"{MaxTemp:0.0} {i18nManager.GetUnitName("unit_degree_celsius")}";
            }
        }
    }

    public class SystemInventoryReportSource : AbstractReportSource
    {
        public SystemInventoryReportSource(System.Collections.Generic.IEnumerable<SystemInventoryItem> reportData)
        {
            ReportData = reportData;
            HeaderTitleKey = "lblHeaderSystemInventoryReport";
            SubHeaderTitleKey = "";
        }

        public string ConnectionString { get; set; }
        public string MacAddresses { get; set; }
        public bool HasChanges { get; set; }

        public string Draft { get; set; }

        public System.Collections.Generic.IEnumerable<SystemInventoryItem> ReportData { get; private set; }
    }

}
