/*
 * Makes the SyvaTec module known to Prism through MEF and, once it is initialized, sets up how the
 * device's nodes appear in the navigation tree. OnInitialized first caches brushes from a global
 * resource dictionary and pairs icon and mask brushes into overlays. It then registers lambdas
 * with the navigation manager that map each node type to its children, view, icon, state icons,
 * overlay or tooltip. Those lambdas read the cached fields each time they are called.
 * WriteDemoSnapshot builds a set of demo channel files and a content index on disk.
 */
using CommonUIInterfaces.I18n;
using Prism.Ioc;
using Prism.Modularity;
using System;
using System.ComponentModel.Composition;
using System.Text;
using System.Windows;
using System.Windows.Media;
using CommonUIInterface.GlobalResources;
using CommonDAVFramework.View;
using CommonUIInterface.Navigation;
using CommonDeviceInterface.Device;

namespace SyvaTec
{
    /// <summary>
    /// Exported as IModule for Prism and also under its own class type, so importers of the
    /// concrete SyvaTec type can receive it.
    /// </summary>
    [Export(typeof(IModule))]
    [Export(typeof(SyvaTec))]
    public class SyvaTec : IModule
    {
        /// <summary>
        /// Key under which OnInitialized registers the shared translation dictionary with the i18n
        /// manager.
        /// </summary>
        public const string ModuleId = "SyvaTec";

        /// <summary>
        /// Filled by MEF composition; OnInitialized dereferences _i18nManager, navigationMgr and
        /// _moveCopyToManager, so composition must finish before Prism calls it.
        /// </summary>
        [Import]
        private Ii18nManager _i18nManager;

        [Import]
        private INavigationManager navigationMgr;

        /// <summary>
        /// Brushes are looked up here by string key; the `as Brush` casts below leave a field null
        /// when an entry is not a Brush.
        /// </summary>
        private readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();

        [Import]
        private CommonCalculationInterface.IWaveformLoader waveformLoader;

        [Import]
        private CommonCalculationInterface.IWaveformSynchronizer waveformSynchronizer;

        [Import]
        private CommonUIInterface.Navigation.IMoveCopyToManager _moveCopyToManager;

        /// <summary>
        /// Turns a state value into an LED brush for the state-icon handlers; its object result is
        /// cast with `as`, so a non-Brush result shows no icon.
        /// </summary>
        readonly LedColorConverter _ledCon = new LedColorConverter();
        /// <summary>
        /// Brushes are cached in fields so every handler call returns the same instance instead of
        /// repeating a dictionary lookup per node.
        /// </summary>
        private Brush _brush_CaptureTask;

        private Brush _brush_ip;

        private Brush _brush_gears;
        private Brush _brush_memory_card_back;
        private Brush _brush_database_table;
        private Brush _brush_OPC_UA;
        private Brush _brush_clock_internet;
        private Brush _brush_internet;
        private Brush _brush_report_open;
        private Brush _brush_users;

        /// <summary>
        /// Each overlay pairs an icon brush with a mask brush; the handlers return the overlay
        /// instance or null for no overlay.
        /// </summary>
        private Brush brush_ov_cfg_factory_default;
        private Brush brush_ov_mask_cfg_factory_default;
        private Overlay overlay_cfg_factory_default;

        /// <summary>
        /// The refresh-possible overlay has its own icon but reuses the not-in-sync mask, so it has
        /// no mask field of its own.
        /// </summary>
        private Brush brush_ov_cfg_not_in_sync;
        private Brush brush_ov_refresh_possible;
        private Overlay overlay_refresh_possible;
        private Brush brush_ov_mask_cfg_not_in_sync;
        private Overlay overlay_cfg_not_in_sync;

        private Brush brush_ov_cfg_needs_maintenance;
        private Brush brush_ov_mask_cfg_needs_maintenance;
        private Overlay overlay_cfg_needs_maintenance;

        private Brush _brush_lock_opened;
        private Brush _brush_lock_closed;
        private Brush _brush_audit_log_icon;
        private Brush _brush_ov_sd_not_found;
        private Brush _brush_ov_mask_sd_not_found;
        private Brush _icoPending;

        private Overlay _overlay_sd_not_found;

        /// <summary>
        /// Nothing is registered with Prism's container; the module's dependencies come from the
        /// MEF imports above.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }

        /// <summary>
        /// Brushes and overlays must be assigned before the handler registrations below; the
        /// lambdas capture the fields and read them on each call.
        /// </summary>
        public void OnInitialized(IContainerProvider containerProvider)
        {
            _brush_CaptureTask = grd["brush_CaptureTask"] as Brush;
            _brush_ip = grd["brush_ip"] as Brush;
            _brush_gears = grd["brush_gears"] as Brush;
            _brush_memory_card_back = grd["brush_memory_card_back"] as Brush;
            // Field names and resource keys differ here: the database-table icon comes from
            // "brush_table" and the OPC UA icon from "brush_network_diagram".
            _brush_database_table = grd["brush_table"] as Brush;
            _brush_OPC_UA = grd["brush_network_diagram"] as Brush;
            _brush_clock_internet = grd["brush_clock-internet"] as Brush;
            _brush_internet = grd["brush_internet"] as Brush;
            _brush_report_open = grd["brush_report_open"] as Brush;
            _brush_users = grd["brush_users"] as Brush;
            _icoPending = grd["icoPending"] as Brush;

            _brush_lock_opened = grd["brush_lock_opened"] as Brush;
            _brush_lock_closed = grd["brush_lock_closed"] as Brush;
            _brush_audit_log_icon = grd["audit_log_icon"] as Brush;

            _i18nManager.AddSharedDictionary(
                   ModuleId,
                   "SharedDictionaries_Gobal"
            );

            brush_ov_cfg_factory_default = grd["brush_ov_cfg_factory_default"] as Brush;
            brush_ov_mask_cfg_factory_default = grd["brush_ov_mask_cfg_factory_default"] as Brush;
            overlay_cfg_factory_default = new Overlay() { Icon = brush_ov_cfg_factory_default, Mask = brush_ov_mask_cfg_factory_default };

            brush_ov_cfg_not_in_sync = grd["brush_ov_cfg_not_in_sync"] as Brush;
            brush_ov_mask_cfg_not_in_sync = grd["brush_ov_mask_cfg_not_in_sync"] as Brush;
            overlay_cfg_not_in_sync = new Overlay() { Icon = brush_ov_cfg_not_in_sync, Mask = brush_ov_mask_cfg_not_in_sync };

            brush_ov_refresh_possible = grd["brush_ov_refresh_possible"] as Brush;
            // Depends on brush_ov_mask_cfg_not_in_sync being loaded on the line before the
            // not-in-sync overlay is built.
            overlay_refresh_possible = new Overlay() { Icon = brush_ov_refresh_possible, Mask = brush_ov_mask_cfg_not_in_sync };

            brush_ov_cfg_needs_maintenance = grd["brush_ov_cfg_needs_maintenance"] as Brush;
            brush_ov_mask_cfg_needs_maintenance = grd["brush_ov_mask_cfg_needs_maintenance"] as Brush;
            overlay_cfg_needs_maintenance = new Overlay() { Icon = brush_ov_cfg_needs_maintenance, Mask = brush_ov_mask_cfg_needs_maintenance };


            _brush_ov_sd_not_found = grd["brush_ov_sd_not_found"] as Brush;
            _brush_ov_mask_sd_not_found = grd["brush_ov_mask_sd_not_found"] as Brush;
            _overlay_sd_not_found = new Overlay() { Icon = _brush_ov_sd_not_found, Mask = _brush_ov_mask_sd_not_found };

            // A TelterenSystemDevice gets two child handles, one returning its racks and one
            // returning its system extensions.
            navigationMgr.AddGetChildsHandle((TelterenSystemDevice telterenSystemDevice) => telterenSystemDevice.Racks);

            navigationMgr.AddGetChildsHandle((TelterenSystemDevice telterenSystemDevice) => telterenSystemDevice.SystemExtensions); //The Extensions of the Device

            navigationMgr.AddGetChildsHandle((Services.ServiceListViewModel serviceListViewModel) => serviceListViewModel.Services); //The System Services

            // The SD card service and its folders (SeldaRen's classes) have their files listed by
            // SeldaRen's module.

            navigationMgr.AddGetViewHandle((Services.ServiceListViewModel serviceListViewModel) => serviceListViewModel.View);
            // The service list's LED reflects its State through the LED converter.
            navigationMgr.AddGetStateIconHandle((Services.ServiceListViewModel serviceListViewModel) => _ledCon.Convert(serviceListViewModel.State) as Brush);
            navigationMgr.AddGetViewHandle((Services.SDCardService.FileNode fileNode) => fileNode.View);
            navigationMgr.AddGetViewHandle((SeldaRen.Services.SDCardService.SDCardServiceImpl x) => x.View);
            navigationMgr.AddGetViewHandle((SeldaRen.Services.SystemLog.SystemLogExtensionExtended.SystemLogExtensionExtendedImpl x) => x.View);
            navigationMgr.AddGetViewHandle((Services.UserConfiguration.UserConfigurationImpl x) => x.View);

            navigationMgr.AddGetIconHandle((SeldaRen.Services.SnapshotService.SnapshotServiceImpl x) => _brush_CaptureTask);
            navigationMgr.AddGetIconHandle((TelterenSystemDevice x) => _brush_ip);
            navigationMgr.AddGetIconHandle((Services.ServiceListViewModel x) => _brush_gears);
            navigationMgr.AddGetIconHandle((SeldaRen.Services.SDCardService.SDCardServiceImpl x) => _brush_memory_card_back);
            // File nodes supply their own icon brush rather than a fixed one, so different files
            // can show different icons.
            navigationMgr.AddGetIconHandle((Services.SDCardService.FileNode x) => x.IconBrush);

            navigationMgr.AddGetIconHandle((Services.ModbusService.ModbusServiceImpl x) => _brush_database_table);
            navigationMgr.AddGetIconHandle((Services.AuditLogService.AuditLogServiceImpl x) => _brush_audit_log_icon);
            navigationMgr.AddGetIconHandle((Services.OPCService.OPCServiceImpl x) => _brush_OPC_UA);
            navigationMgr.AddGetIconHandle((Services.SNTPService.SNTPServiceImpl x) => _brush_clock_internet);
            navigationMgr.AddGetIconHandle((Services.WebServerService.WebServerServiceImpl x) => _brush_internet);

            navigationMgr.AddGetIconHandle((SeldaRen.Services.SystemLog.SystemLogExtensionExtended.SystemLogExtensionExtendedImpl x) => _brush_report_open);

            navigationMgr.AddGetIconHandle((Services.UserConfiguration.UserConfigurationImpl x) => _brush_users);

            // The refresh overlay appears only while CanRefreshEventList is true; null means the
            // node shows no overlay.
            navigationMgr.AddGetIconOverlayHandle((SeldaRen.Services.SystemLog.SystemLogExtensionExtended.SystemLogExtensionExtendedImpl x) =>
            {
                if (x.CanRefreshEventList)
                {
                    return overlay_refresh_possible;
                }
                return null;
            });

            navigationMgr.AddGetStateIconHandle((Services.UserConfiguration.UserConfigurationImpl x) => _ledCon.Convert(x.State) as Brush);
            navigationMgr.AddGetStateIconHandle((SeldaRen.Services.SystemLog.SystemLogExtensionExtended.SystemLogExtensionExtendedImpl x) => _ledCon.Convert(x.State) as Brush);

            navigationMgr.AddGetStateIconHandle((SeldaRen.Services.SDCardService.SDCardServiceImpl x) => _ledCon.Convert(x.State) as Brush);
            navigationMgr.AddGetStateIconHandle((SeldaRen.Services.SDCardService.SnapshotItem x) => _ledCon.Convert(x.DataState) as Brush);
            // Placeholder nodes always show the pending icon, whatever else they hold.
            navigationMgr.AddGetStateIconHandle((SeldaRen.Services.SDCardService.DummyNode x) => _icoPending);
            // The SD card node is marked with the not-found overlay only while SdCardNotFound is
            // set.
            navigationMgr.AddGetIconOverlayHandle((SeldaRen.Services.SDCardService.SDCardServiceImpl x) =>
            {
                if (x.SdCardNotFound)
                    return _overlay_sd_not_found;
                return null;
            });
            // No lock icon while the system is offline, connecting or in an unknown program state.
            // For example, an online device in Unlocked shows the opened lock, and the same device
            // in any other known state shows the closed lock.
            navigationMgr.AddGetState2IconHandle((TelterenSystemDevice x) =>
            {
                if (x.OnlineState == OnlineStateEnum.Offline || x.OnlineState == OnlineStateEnum.Connecting || x.CurrentSystemProgramState == WendyBaseInterface.WendySystem.SystemProgramState.Unknown)
                    return null;

                // Unlocked maps to the opened lock and every other known state to the closed one.
                return x.CurrentSystemProgramState == WendyBaseInterface.WendySystem.SystemProgramState.Unlocked ? _brush_lock_opened : _brush_lock_closed;
            });
            // Configuration overlay per extension: NotConfigured shows factory default,
            // NeedsMaintenance shows maintenance and NotInSync shows not-in-sync. Configured,
            // Unknown and any other value return null, so no overlay appears.
            navigationMgr.AddGetIconOverlayHandle((WendyBaseInterface.WendySystem.IWendySystemExtension x) =>
            {
                switch (x.ConfigState)
                {
                    case ConfigStateEnum.Configured:
                        return null;
                    case ConfigStateEnum.NotConfigured:
                        return overlay_cfg_factory_default;
                    case ConfigStateEnum.Unknown:
                        return null;
                    case ConfigStateEnum.NeedsMaintenance:
                        return overlay_cfg_needs_maintenance;
                    case ConfigStateEnum.NotInSync:
                        return overlay_cfg_not_in_sync;
                    default:
                        return null;
                }
            });


            // Snapshot items provide their own tooltip text.
            navigationMgr.AddGetTooltipHandle((SeldaRen.Services.SDCardService.SnapshotItem x) => x.ToolTip);

            // The move/copy dialog has its own child mapping, which lists the devices connected to
            // the system rather than racks or extensions.
            _moveCopyToManager.AddGetChildsHandle((TelterenSystemDevice s) =>s.Devices);  //The Devices connected to the System
        }


        /// <summary>
        /// Writes 2 racks × 11 slots × 2 channels = 44 demo .dat files into a fixed folder and
        /// collects one JSON-like entry per file in sb. All entries are written as content.txt at
        /// the end.
        /// </summary>
        private void WriteDemoSnapshot()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("{");
            sb.AppendLine("  \"Name\": \"DemoSnapshot\"");
            sb.AppendLine("  \"Version\": 1,");
            sb.AppendLine("  \"ID\": 1,");
            sb.AppendLine("  \"Description\": \"DemoSnapshot\",");
            sb.AppendLine("  \"Channels\": [");
            string dstPath = @"c:\DemoSnapshot";
            // CreateDirectory does nothing if the folder already exists; FileMode.Create below
            // overwrites files left from an earlier run.
            System.IO.Directory.CreateDirectory(dstPath);
            double preferredCenterFrequency = 0.0;

            // The CRC manager is resolved through the service locator at call time rather than
            // through a MEF import.
            CommonCalculationInterface.ICrcManager crcManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommonCalculationInterface.ICrcManager>();

            for (int rackIndex = 1; rackIndex <= 2; rackIndex++)
            {
                for (int slotIndex = 1; slotIndex <= 11; slotIndex++)
                {
                    for (int channelIndex = 1; channelIndex <= 2; channelIndex++)
                    {
                        // The file name comes from one-based indices padded to two digits; rack 1,
                        // slot 3, channel 2 gives R01S03Ch02.dat.
                        using (var fs = new System.IO.FileStream(string.Format(@"{0}\R{1:D2}S{2:D2}Ch{3:D2}.dat", dstPath, rackIndex, slotIndex, channelIndex), System.IO.FileMode.Create))
                        {
                            using (var writer = new System.IO.BinaryWriter(fs))
                            {
                                // Channel is passed zero-based (channelIndex - 1), while the file
                                // name and the Channel entry stay one-based; rack and slot are
                                // narrowed to byte.
                                SeldaRen.Services.SDCardService.SnapshotItem.WriteDemo(writer, preferredCenterFrequency, (byte)rackIndex, (byte)slotIndex, (ushort)(channelIndex - 1));
                            }
                        }

                        ushort crc = 0;
                        // The file is reopened read-only after the writer's using block has
                        // disposed it, so the CRC covers the complete written contents.
                        using (var fs = new System.IO.FileStream(string.Format(@"{0}\R{1:D2}S{2:D2}Ch{3:D2}.dat", dstPath, rackIndex, slotIndex, channelIndex), System.IO.FileMode.Open, System.IO.FileAccess.Read))
                        {
                            crc = crcManager.CalcCRC(fs);
                        }

                        // Rack and Slot are written as numbers but Channel as a quoted string;
                        // FileChecksum holds the CRC computed just above.
                        sb.AppendLine("    {");
                        sb.AppendLine(string.Format("      \"Rack\": {0},", rackIndex));
                        sb.AppendLine(string.Format("      \"Slot\": {0},", slotIndex));
                        sb.AppendLine(string.Format("      \"Channel\": \"{0}\",", channelIndex));
                        sb.AppendLine(string.Format("      \"State\": \"OK\","));
                        sb.AppendLine(string.Format("      \"FileName\": \"R{0:D2}S{1:D2}Ch{2:D2}.dat\",", rackIndex, slotIndex, channelIndex));
                        sb.AppendLine(string.Format("      \"FileChecksum\": {0},", crc));
                        sb.AppendLine(string.Format("      \"PointId\": \"\","));
                        sb.AppendLine("      \"Sensitivity\": 100.000000,");
                        sb.AppendLine(string.Format("      \"UnitOfSensitivity\": \"unit_gravity\","));
                        sb.AppendLine(string.Format("      \"PhysicalQuantity\": \"Acceleration\","));
                        sb.AppendLine(string.Format("      \"CardName\": \"\","));
                        sb.AppendLine(string.Format("      \"MachineName\": \"\","));
                        sb.AppendLine(string.Format("      \"Measurement\": \"\","));
                        sb.AppendLine(string.Format("      \"Tacho\": \"S_1\","));
                        sb.AppendLine(string.Format("      \"FailureResaon\": \"OK\""));

                        // Every entry is closed the same way, the last one included.
                        sb.AppendLine("    },");
                    }
                }
            }
            // The channel list is followed by a fixed single manual trigger section.
            sb.AppendLine("  ],");
            sb.AppendLine("  \"Trigger\": [");
            sb.AppendLine("    {");
            sb.AppendLine("      \"Name\": \"manual\",");
            sb.AppendLine("      \"ID\": 0,");
            sb.AppendLine("      \"EventType\": 3,");
            sb.AppendLine("      \"Time\": new Date(");
            sb.AppendLine("        1487576641504");
            sb.AppendLine("      )");
            sb.AppendLine("    }");
            sb.AppendLine("  ] ");
            sb.AppendLine("}");
            // The index is written next to the .dat files, replacing any existing content.txt.
            System.IO.File.WriteAllText(string.Format(@"{0}\content.txt", dstPath), sb.ToString());
        }




    }
}
