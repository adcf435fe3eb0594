/*
 * Supplies two fixed hardware inventory rows for the system inventory report. It passes them
 * through SystemInventoryReportSource and returns that source's ReportData ordered by rack, then
 * slot.
 */
using CommonAdministrativeInterface.Reporting;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Linq;

namespace ReportingModule
{
    public class SystemInventoryItemStub
    {
        public IEnumerable<SystemInventoryItem> GetReportData()
        {
            IEnumerable<SystemInventoryItem> reportData = new SystemInventoryReportSource( new List<SystemInventoryItem>()
            {
                new SystemInventoryItem
                {
                    Rack = 1,
                    Slot = 1,
                    Type = "A6500-UM",
                    Serial = "0123456789",
                    FW = "v2.0.0.94",
                    BL = "v2.0.1.1",
                    HW = "v2.0.2",
                    Runtime = 12345,
                    Uptime = 54321
                },
                new SystemInventoryItem
                {
                    Rack = 2,
                    Slot = 3,
                    Type = "A6500-RC",
                    Serial = "01234567",
                    FW = "v2.0.0.94",
                    BL = "v2.0.1.1",
                    HW = "v2.0.2",
                    Runtime = 12345,
                    Uptime = 54321
                }
            }).ReportData;

            // Ordered by Rack, then Slot. The sample entries at rack 1 slot 1 and rack 2 slot 3
            // are already in that order, so if ReportData keeps them, they stay as listed. The
            // sort runs lazily on each enumeration.
            return reportData.OrderBy(x => x.Rack).ThenBy(x => x.Slot);
        }
    }
}
