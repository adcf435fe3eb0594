/*
 * A Prism module exported through MEF that, once initialized, teaches the navigation tree how to
 * show this system's devices, services and files. OnInitialized reads brushes by key from a global
 * resource dictionary and pairs them into icon-plus-mask overlays. It then registers one lambda
 * per concrete type with the navigation manager, covering child lists, views, icons, state LEDs,
 * overlays and tooltips. The lambdas read the brush and overlay fields when they are called, so
 * they only give useful results after OnInitialized has loaded those fields. A separate method
 * writes a demo snapshot folder of binary channel files plus a text index carrying each file's
 * CRC.
 */
using System.ComponentModel.Composition;
using System.Text;
using Prism.Modularity;
using CommonUIInterfaces.I18n;
using CommonUIInterface.Navigation;
using CommonCalculationInterface;
using System.Windows.Media;
using System.Windows;
using SeldaRen.Services;
using System.Windows.Controls;
using CommonDAVFramework.View;
using WendyBaseInterface.WendySystem;
using CommonDeviceInterface.Device;
using SeldaRen.Services.SDCardService;
using SeldaRen.Services.ModbusService;
using SeldaRen.Services.SystemLog.SystemLogExtension;
using SeldaRen.Services.OPCService.Default;
using SeldaRen.Services.SystemLog.SystemLogExtensionExtended;
using SeldaRen.Services.SnapshotService;
using SeldaRen.Services.SNTPService;
using Prism.Ioc;
using CommonUIInterface.GlobalResources;

namespace SeldaRen
{
  [Export(typeof(IModule))]
  [Export(typeof(SeldaRen))]
  public class SeldaRen : IModule
  {
    /// <summary>
    /// Every brush is read from this dictionary by key; a missing key or a non-Brush value turns
    /// into null through `as`, and that null is what the handlers will then return.
    /// </summary>
    private readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();

    /// <summary>
    /// Shared by every state-icon handler, so services, log extensions and snapshot items map their
    /// state to LEDs the same way.
    /// </summary>
    private readonly LedColorConverter _ledCon = new LedColorConverter();

    /// <summary>
    /// MEF fills the imported fields during composition; OnInitialized uses _i18nManager,
    /// navigationMgr and _moveCopyToManager without null checks, so composition must finish first.
    /// </summary>
    [Import]
    private Ii18nManager _i18nManager;

    [Import]
    private INavigationManager navigationMgr;

    [Import]
    private IWaveformLoader WL;

    [Import]
    private IWaveformSynchronizer WS;

    [Import]
    private IMoveCopyToManager _moveCopyToManager;

    /// <summary>
    /// Loaded once in OnInitialized; the icon handlers hand out these same instances for every node
    /// of a type.
    /// </summary>
    private Brush _brush_CaptureTask;

    private Brush _brush_ip;

    private Brush _brush_gears;

    private Brush _brush_memory_card_back;

    private Brush _brush_database_table;

    private Brush _brush_OPC_UA;

    private Brush _brush_clock_internet;

    private Brush _brush_report_open;

    private Brush brush_ov_cfg_factory_default;

    private Brush brush_ov_mask_cfg_factory_default;

    /// <summary>
    /// Each overlay pairs an icon brush with a mask brush and is built once, so every matching node
    /// shares one Overlay object.
    /// </summary>
    private Overlay overlay_cfg_factory_default;

    private Brush brush_ov_cfg_not_in_sync;

    private Brush brush_ov_refresh_possible;

    private Overlay overlay_refresh_possible;

    private Brush brush_ov_mask_cfg_not_in_sync;

    private Overlay overlay_cfg_not_in_sync;

    private Brush brush_ov_cfg_needs_maintenance;

    private Brush brush_ov_mask_cfg_needs_maintenance;

    private Overlay overlay_cfg_needs_maintenance;

    private Brush _brush_ov_sd_not_found;

    private Brush _brush_ov_mask_sd_not_found;

    private Brush _icoPending;

    private Overlay _overlay_sd_not_found;

    /// <summary>
    /// Used as the owner key when the shared dictionary is added to the i18n manager.
    /// </summary>
    public const string ModuleId = "SeldaRen";

    /// <summary>
    /// Order matters here: brushes and overlays are filled before any handler is registered, and
    /// the not-in-sync mask must exist before the refresh overlay borrows it.
    /// </summary>
    public void OnInitialized(IContainerProvider containerProvider)
    {
      _brush_CaptureTask = grd["brush_CaptureTask"] as Brush;
      _brush_ip = grd["brush_ip"] as Brush;
      _brush_gears = grd["brush_gears"] as Brush;
      _brush_memory_card_back = grd["brush_memory_card_back"] as Brush;
      _brush_database_table = grd["brush_table"] as Brush;
      _brush_OPC_UA = grd["brush_network_diagram"] as Brush;
      _brush_clock_internet = grd["brush_clock-internet"] as Brush;
      _brush_report_open = grd["brush_report_open"] as Brush;
      _icoPending = grd["icoPending"] as Brush;
      _i18nManager.AddSharedDictionary(ModuleId, "SharedDictionaries_Gobal");
      brush_ov_cfg_factory_default = (grd["brush_ov_cfg_factory_default"] as Brush);
      brush_ov_mask_cfg_factory_default = (grd["brush_ov_mask_cfg_factory_default"] as Brush);
      overlay_cfg_factory_default = new Overlay
      {
        Icon = brush_ov_cfg_factory_default,
        Mask = brush_ov_mask_cfg_factory_default
      };
      brush_ov_cfg_not_in_sync = (grd["brush_ov_cfg_not_in_sync"] as Brush);
      brush_ov_mask_cfg_not_in_sync = (grd["brush_ov_mask_cfg_not_in_sync"] as Brush);
      overlay_cfg_not_in_sync = new Overlay
      {
        Icon = brush_ov_cfg_not_in_sync,
        Mask = brush_ov_mask_cfg_not_in_sync
      };
      // Has no mask of its own; it reuses the not-in-sync mask loaded at 118.
      brush_ov_refresh_possible = (grd["brush_ov_refresh_possible"] as Brush);
      overlay_refresh_possible = new Overlay
      {
        Icon = brush_ov_refresh_possible,
        Mask = brush_ov_mask_cfg_not_in_sync
      };
      brush_ov_cfg_needs_maintenance = (grd["brush_ov_cfg_needs_maintenance"] as Brush);
      brush_ov_mask_cfg_needs_maintenance = (grd["brush_ov_mask_cfg_needs_maintenance"] as Brush);
      overlay_cfg_needs_maintenance = new Overlay
      {
        Icon = brush_ov_cfg_needs_maintenance,
        Mask = brush_ov_mask_cfg_needs_maintenance
      };
      _brush_ov_sd_not_found = (grd["brush_ov_sd_not_found"] as Brush);
      _brush_ov_mask_sd_not_found = (grd["brush_ov_mask_sd_not_found"] as Brush);
      _overlay_sd_not_found = new Overlay
      {
        Icon = _brush_ov_sd_not_found,
        Mask = _brush_ov_mask_sd_not_found
      };
      // A system device gets two child handlers, racks and system extensions, so both lists appear
      // under it in the tree.
      navigationMgr.AddGetChildsHandle((WendySystemDevice wendySystemDevice) => wendySystemDevice.Racks, 0);
      navigationMgr.AddGetChildsHandle((WendySystemDevice wendySystemDevice) => wendySystemDevice.SystemExtensions, 0);
      navigationMgr.AddGetChildsHandle((ServiceListViewModel serviceListViewModel) => serviceListViewModel.Services, 0);
      navigationMgr.AddGetChildsHandle((SDCardServiceImpl sdCardServiceImpl) => sdCardServiceImpl.FileNodes, 0);
      navigationMgr.AddGetChildsHandle((Folder folder) => folder.FileNodes, 0);
      // View handlers choose what opens when a node is selected; file nodes and services each
      // supply their own View.
      navigationMgr.AddGetViewHandle((ServiceListViewModel serviceListViewModel) => serviceListViewModel.View);
      navigationMgr.AddGetStateIconHandle((ServiceListViewModel serviceListViewModel) => _ledCon.Convert(serviceListViewModel.State));
      navigationMgr.AddGetViewHandle((FileNode fileNode) => fileNode.View);
      navigationMgr.AddGetViewHandle((SDCardServiceImpl x) => x.View);
      navigationMgr.AddGetViewHandle((SystemLogExtensionImpl x) => x.View);
      navigationMgr.AddGetViewHandle((SystemLogExtensionExtendedImpl x) => x.View);
      // Most icons are fixed brushes per type; only FileNode gives its own IconBrush, and both
      // system log types share the report brush.
      navigationMgr.AddGetIconHandle((SnapshotServiceImpl x) => _brush_CaptureTask);
      navigationMgr.AddGetIconHandle((WendySystemDevice x) => _brush_ip);
      navigationMgr.AddGetIconHandle((ServiceListViewModel x) => _brush_gears);
      navigationMgr.AddGetIconHandle((SDCardServiceImpl x) => _brush_memory_card_back);
      navigationMgr.AddGetIconHandle((FileNode x) => x.IconBrush);
      navigationMgr.AddGetIconHandle((ModbusServiceImpl x) => _brush_database_table);
      navigationMgr.AddGetIconHandle((OPCServiceImpl x) => _brush_OPC_UA);
      navigationMgr.AddGetIconHandle((SNTPServiceImpl x) => _brush_clock_internet);
      navigationMgr.AddGetIconHandle((SystemLogExtensionImpl x) => _brush_report_open);
      navigationMgr.AddGetIconHandle((SystemLogExtensionExtendedImpl x) => _brush_report_open);
      // Null means no overlay, so the refresh mark shows only while CanRefreshEventList is true.
      navigationMgr.AddGetIconOverlayHandle((SystemLogExtensionExtendedImpl x) => x.CanRefreshEventList ? overlay_refresh_possible : null);
      navigationMgr.AddGetStateIconHandle((SystemLogExtensionImpl x) => _ledCon.Convert(x.State));
      navigationMgr.AddGetStateIconHandle((SystemLogExtensionExtendedImpl x) => _ledCon.Convert(x.State));
      navigationMgr.AddGetStateIconHandle((SDCardServiceImpl x) => _ledCon.Convert(x.State));
      navigationMgr.AddGetStateIconHandle((SnapshotItem x) => _ledCon.Convert(x.DataState));
      // DummyNode always shows the pending brush, whatever its content.
      navigationMgr.AddGetStateIconHandle((DummyNode x) => _icoPending);
      // The SD card overlay appears only while SdCardNotFound is set.
      navigationMgr.AddGetIconOverlayHandle((SDCardServiceImpl x) => x.SdCardNotFound ? _overlay_sd_not_found : null);
      // Registered against the interface, so it covers any extension type implementing
      // IWendySystemExtension; states not listed below get null and show no overlay.
      navigationMgr.AddGetIconOverlayHandle(delegate (IWendySystemExtension x)
      {
        switch (x.ConfigState)
        {
          case ConfigStateEnum.factory_default:
            return overlay_cfg_factory_default;
          case ConfigStateEnum.NeedMaintenance:
            return overlay_cfg_needs_maintenance;
          case ConfigStateEnum.NotInSync:
            return overlay_cfg_not_in_sync;
          default:
            return null;
        }
      });
      navigationMgr.AddGetTooltipHandle((SnapshotItem x) => x.ToolTip);
      // The move/copy dialog lists a system device's Devices, unlike the navigation tree, which
      // lists its racks and extensions.
      _moveCopyToManager.AddGetChildsHandle((WendySystemDevice s) => s.Devices, 0);
    }

    /// <summary>
    /// Writes 2 racks × 11 slots × 2 channels = 44 files and one index entry per file; for example
    /// i=1, j=3, k=2 gives "R01S03Ch02.dat", passes channel index 1 (k-1) to WriteDemo, and records
    /// "Channel": "2".
    /// </summary>
    private void WriteDemoSnapshot()
    {
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.AppendLine("{");
      stringBuilder.AppendLine("  \"Name\": \"DemoSnapshot\"");
      stringBuilder.AppendLine("  \"Version\": 1,");
      stringBuilder.AppendLine("  \"ID\": 1,");
      stringBuilder.AppendLine("  \"Description\": \"DemoSnapshot\",");
      stringBuilder.AppendLine("  \"Channels\": [");
      string folder = "c:\\DemoSnapshot";
      // CreateDirectory does nothing if the folder exists; FileMode.Create below then overwrites
      // any earlier demo files.
      System.IO.Directory.CreateDirectory(folder);
      // Never changed in the loops, so every file is written with a shift of 0.0.
      double timeshift = 0.0;
      // Resolved through the service locator, not imported like the fields above.
      ICrcManager crcManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<ICrcManager>();
      for (int i = 1; i <= 2; i++)
      {
        for (int j = 1; j <= 11; j++)
        {
          for (int k = 1; k <= 2; k++)
          {
            using (System.IO.FileStream output = new System.IO.FileStream($"{folder}\\R{i:D2}S{j:D2}Ch{k:D2}.dat", System.IO.FileMode.Create))
            {
              // The writer and stream are disposed before the file is reopened, so the CRC is
              // computed over the fully flushed file.
              using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(output))
              {
                SnapshotItem.WriteDemo(writer, timeshift, (byte)i, (byte)j, (ushort)(k - 1));
              }
            }
            // Checksum comes from reading the finished file back from disk, so it reflects exactly
            // the bytes written.
            ushort fileChecksum = 0;
            using (System.IO.FileStream input = new System.IO.FileStream($"{folder}\\R{i:D2}S{j:D2}Ch{k:D2}.dat", System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
              fileChecksum = crcManager.CalcCRC(input);
            }
            // Apart from rack, slot, channel, file name and checksum, every entry carries the same
            // fixed values.
            stringBuilder.AppendLine("    {");
            stringBuilder.AppendLine($"      \"Rack\": {i},");
            stringBuilder.AppendLine($"      \"Slot\": {j},");
            stringBuilder.AppendLine($"      \"Channel\": \"{k}\",");
            stringBuilder.AppendLine("      \"State\": \"OK\",");
            stringBuilder.AppendLine($"      \"FileName\": \"R{i:D2}S{j:D2}Ch{k:D2}.dat\",");
            stringBuilder.AppendLine($"      \"FileChecksum\": {fileChecksum},");
            stringBuilder.AppendLine("      \"PointId\": \"\",");
            stringBuilder.AppendLine("      \"Sensitivity\": 100.000000,");
            stringBuilder.AppendLine("      \"UnitOfSensitivity\": \"unit_gravity\",");
            stringBuilder.AppendLine("      \"PhysicalQuantity\": \"Acceleration\",");
            stringBuilder.AppendLine("      \"CardName\": \"\",");
            stringBuilder.AppendLine("      \"MachineName\": \"\",");
            stringBuilder.AppendLine("      \"Measurement\": \"\",");
            stringBuilder.AppendLine("      \"Tacho\": \"S_1\",");
            stringBuilder.AppendLine("      \"FailureResaon\": \"OK\"");
            stringBuilder.AppendLine("    },");
          }
        }
      }
      // Closes the channel list and appends one fixed trigger named "manual".
      stringBuilder.AppendLine("  ],");
      stringBuilder.AppendLine("  \"Trigger\": [");
      stringBuilder.AppendLine("    {");
      stringBuilder.AppendLine("      \"Name\": \"manual\",");
      stringBuilder.AppendLine("      \"ID\": 0,");
      stringBuilder.AppendLine("      \"EventType\": 3,");
      stringBuilder.AppendLine("      \"Time\": new Date(");
      stringBuilder.AppendLine("        1487576641504");
      stringBuilder.AppendLine("      )");
      stringBuilder.AppendLine("    }");
      stringBuilder.AppendLine("  ] ");
      stringBuilder.AppendLine("}");
      // Overwrites content.txt in the same folder as the channel files.
      System.IO.File.WriteAllText($"{folder}\\content.txt", stringBuilder.ToString());
    }

    /// <summary>
    /// Registers nothing with the Prism container.
    /// </summary>
    public void RegisterTypes(IContainerRegistry containerRegistry)
    {
    }
  }
}
