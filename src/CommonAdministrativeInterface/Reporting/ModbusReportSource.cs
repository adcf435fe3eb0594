/*
 * Report data for a Modbus register configuration. It holds the register items, change and draft
 * state, and an optional ConfigReportSource, and sets the resource keys for the header titles.
 * Each ReportModbusItem describes one register and computes its own group label.
 */
using System.Collections.Generic;

namespace CommonAdministrativeInterface.Reporting
{
    public class ModbusReportSource : AbstractReportSource
    {
        public ModbusReportSource(IEnumerable<ReportModbusItem> reportData)
        {
            ReportData = reportData;
            HeaderTitleKey = "lblHeaderConfigModbusReport";
            SubHeaderTitleKey = "lblSubHeadeModbusReport";
        }

        public IEnumerable<ReportModbusItem> ReportData { get; private set; }

        private bool _hasChanges;
        public bool HasChanges { get => _hasChanges; set => _hasChanges = value; }

        private string _draft = null;

        public string Draft { get => _draft; set => _draft = value; }

        public ConfigReportSource ConfigData { get; set; }
    }

    public class ReportModbusItem
    {
        /// <summary>
        /// With category 0, GroupName returns the rack/slot label, so the empty name set here only
        /// matters if the category is later set negative.
        /// </summary>
        public ReportModbusItem()
        {
            this.GroupName = "";
            this.RegisterMappingCategory = 0;
            this.RegisterMappingCategoryName = "";
        }

        public string Register { get; set; }
        public ushort RegisterNo { get; set; }

        public string Type { get; set; }

        public string Offset { get; set; }

        public byte Rack { get; set; }

        public byte Slot { get; set; }

        public string Channel { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }

        public int GroupNumber { get; set; }

        public int RegisterMappingCategory { get; set; }

        private string _groupName = null;
        public string GroupName
        {
            get
            {
                // A negative category uses the stored name as is. Any other category ignores it
                // and builds the label from the hardware position, for example Rack 1, Slot 3
                // gives "Rack 01 / Slot 03".
                if ((RegisterMappingCategory < 0))
                {
                    return this._groupName;
                }
                return $"Rack {Rack:00} / Slot {Slot:00}";
            }
            set
            {
                _groupName = value;
            }
        }

        public string RegisterMappingCategoryName { get; set; }

    }
}
