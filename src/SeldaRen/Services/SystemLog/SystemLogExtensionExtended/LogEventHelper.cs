/*
 * Collects diagnostic data from controller cards through an IEnhancedDataExechange connection and
 * writes it to local files. GetLogItems lists a card's event log folder, downloads each log,
 * inflates the zipped ones, parses them into entries and stops at a cap; WriteLogItemsToFile turns
 * those entries into a tab-separated text file. WriteDevSystemInfoToFile builds a zip archive in
 * memory. The archive holds an inventory report PDF, the running config of each rack device, log
 * files from the active and passive cards, and each card's latest redundant serials file. The
 * archive is written to disk only after it has been closed.
 */
namespace SeldaRen.Services.SystemLog.SystemLogExtensionExtended;

using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows;

using DravaRia.AtgCommunication;

using CommonAdministrativeInterface.Reporting;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;

using DixonBaseInterface.DixonProtocol.EnhancedDataExechangeProtocol;

using ReportingModule.Reports;

using ServiceLocator = CommonServiceLocator.ServiceLocator;
using System.Reflection;
using System.Threading.Tasks;

using WendyBaseInterface;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendySystem;

public class LogEventHelper
{
    /// <summary>
    /// Per-class log4net logger. Download and parse failures are reported here instead of being
    /// thrown.
    /// </summary>
    private static readonly ILog Log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// These card paths start with a backslash and are relative to the card's root. When a path is
    /// reused as a zip entry name, that leading backslash is trimmed off.
    /// </summary>
    public static readonly string LATEST_REDUNDANT_CC_SERIALS = "\\latest_redundant_cc_serials.txt";
    public static readonly string EVENT_LOGS_FOLDER_PATH = "\\eventlogs";
    public static readonly string DEBUG_LOGS_FOLDER_PATH = "\\debuglogs";

    /// <summary>
    /// Attribute bit checked in each listing filter. Entries with this bit set are skipped as
    /// directories.
    /// </summary>
    private const ushort IS_DIR = 0x10;

    /// <summary>
    /// Resolved from the service locator only on the first access to Value, which happens in
    /// WriteSystemInventoryReportToFile. Later calls reuse the same list.
    /// </summary>
    public static Lazy<IEnumerable<IReport>> allReports = new(() => ServiceLocator.Current.GetAllInstances<IReport>());

    public static async Task WriteLogItemsToFile(IEnhancedDataExechange dataExechange, string fileName)
    {
        // int.MaxValue removes the cap, so every event log file on the card is read.
        await WriteLogItemsToFile(await GetLogItems(dataExechange, int.MaxValue), fileName);
    }

    public static async Task WriteLogItemsToFile(IEnumerable<SystemLogItemExtended> allLogItems, string fileName)
    {
        // File.CreateText replaces any existing file at fileName.
        using (StreamWriter writer = File.CreateText(fileName))
        {
            await writer.WriteLineAsync("SequenceID\tSeverity\tLocalDate\tLocalTime\tDateUTC\tTimeUTC\tRack\tSlot\tChannel\tEventNo\tMessage");
            // Rows are sorted by SeqNr ascending, whatever order the files were read in.
            foreach (SystemLogItemExtended logItem in from X in allLogItems
                                                      orderby X.SeqNr
                                                      select X)
            {
                // Called before Message is read so that the message and channel name are filled in
                // for the row.
                logItem.UpdateMessageAndChannelName();
                // The local date converts Time with ToLocalTime, while the two UTC columns format
                // Time unchanged. The local time column uses FilterTime instead.
                var localDate = logItem.Time.ToLocalTime().ToString("dd-MM-yyyy");
                var UtcDate = logItem.Time.ToString("dd-MM-yyyy");
                var UtcTime = logItem.Time.ToString("HH:mm:ss,fff");
                // The slot is padded to two digits, so slot 5 becomes "05" and slot 12 stays "12".
                await writer.WriteLineAsync($"{logItem.SeqNr}\t{logItem.LogLevel}\t{localDate}\t{logItem.FilterTime}\t{UtcDate}\t{UtcTime}\t{logItem.Rack}\t{((logItem.Slot < 10) ? "0" : "")}{logItem.Slot}\t{logItem.Channel}\t{logItem.EventNr}\t{logItem.Message}");
            }
        }
    }

    public static async Task<IEnumerable<SystemLogItemExtended>> GetLogItems(IEnhancedDataExechange dataExechange, int max)
    {
        List<SystemLogItemExtended> result = new List<SystemLogItemExtended>();
        // Skips directories and dot-named files, then keeps only .zip and .log files. Plain .log
        // files come first, because true sorts ahead of false in descending order; each group is
        // then ordered by name, descending. For example, a.zip, b.log and c.zip are read as b.log,
        // c.zip, a.zip.
        var logFilePaths = (await dataExechange.ListFilesAsync(EVENT_LOGS_FOLDER_PATH))
            .Where(x => ((int)x.Attributes & IS_DIR) == 0 && !x.Name.StartsWith("."))
            .Select(x => EVENT_LOGS_FOLDER_PATH + "\\" + x.Name)
            .Where(x => x.EndsWith(".zip") || x.EndsWith(".log"))
            .OrderByDescending(x => x.EndsWith(".log"))
            .ThenByDescending(x => x);
        foreach (var logFilePath in logFilePaths)
        {
            try
            {
                // A missing file throws FileNotFoundException, which is caught below so the loop
                // moves on to the next file.
                var allDataLog = await dataExechange.GetFileDataAsync(logFilePath);
                LogSource logSource = logFilePath.EndsWith(".log") ? LogSource.LogFile : LogSource.ZipFile;

                var allData = allDataLog;
                if (logSource == LogSource.ZipFile)
                {
                    // The first two bytes are discarded because DeflateStream decodes raw deflate
                    // data only. The zipped logs are therefore expected to carry a two-byte prefix
                    // before the compressed data.
                    MemoryStream ms = new(allDataLog);
                    ms.ReadByte();
                    ms.ReadByte();
                    DeflateStream gzip = new(ms, CompressionMode.Decompress);
                    using (var output = new MemoryStream())
                    {
                        var buffer = new byte[4096];
                        int count = 0;
                        // Reads 4096-byte chunks until a read returns 0, collecting the inflated
                        // bytes in output.
                        do
                        {
                            count = await gzip.ReadAsync(buffer, 0, buffer.Length);
                            if (count > 0)
                            {
                                await output.WriteAsync(buffer, 0, count);
                            }
                        }
                        while (count > 0);
                        allData = output.ToArray();
                    }
                }

                var entries = LogEventFile.ParseLogFileBytesToEntryList(logSource, allData);
                // Takes only as many entries as the cap still allows. With max 100, 90 items
                // already collected and a file of 25 entries, 10 are taken and the method returns
                // with 100. With max 0, the first file parsed returns an empty list.
                result.AddRange(entries.Take(Math.Min(entries.Count, max - result.Count)));
                if (result.Count >= max)
                {
                    return result;
                }
            }
            catch (FileNotFoundException)
            {
                // Failed files are logged and skipped, so the result can be partial or empty
                // without any exception reaching the caller.
                Log.Warn("FileNotFoundException: " + logFilePath);
            }
            catch (Exception ex)
            {
                Log.Error("Exception: " + logFilePath + " | Exception: " + ex.Message);
            }
        }
        return result;
    }

    public static async Task WriteDevSystemInfoToFile(IEnhancedDataExechange? dataExechangeActiveCC, byte? slotNoActiveCC, IEnhancedDataExechange? dataExechangePassiveCC, byte? slotNoPassiveCC, string fileName,
        IWendySystem systemDevice)
    {
        // Folder prefix for this card inside the archive, for example "activeCC_Slot3\" for slot
        // 3, or "activeCC_SlotUnknown\" when no slot is given.
        string activeCCPath = "activeCC_Slot" + (slotNoActiveCC != null ? slotNoActiveCC.ToString() : "Unknown") + "\\";

        string passiveCCPath = "passiveCC_Slot" + (slotNoPassiveCC != null ? slotNoPassiveCC.ToString() : "Unknown") + "\\";

        using (MemoryStream memoryStream = new())
        {
            // leaveOpen is true so memoryStream survives the archive's disposal. The archive must
            // be closed before the copy below, because only then is the complete zip data written
            // into the stream.
            using (ZipArchive archive = new(memoryStream, ZipArchiveMode.Create, true))
            {
                // Any exception from the inventory report is not caught here, so it aborts the
                // whole export.
                WriteSystemInventoryReportToFile(archive, systemDevice, fileName);

                // Only devices held inside rack devices are visited, and of those only
                // WendyBaseDevice instances.
                foreach (IDevice device in systemDevice.Devices)
                {
                    if (device is IRackDevice rack)
                    {
                        foreach (IDevice rackDevice in rack.Devices)
                        {
                            if (rackDevice is not WendyBaseDevice gbDevice)
                            {
                                continue;
                            }

                            // Devices whose running config is neither config type get no config
                            // entry.
                            AtgContainer configContainer = null;
                            if (gbDevice.RunningConfigGen is AbstractWendyConfig galvetoConfig)
                            {
                                configContainer = galvetoConfig.ConfigContainer;
                            }
                            else if (gbDevice.RunningConfigGen is AbstractServiceConfig serviceConfig)
                            {
                                configContainer = serviceConfig.ConfigContainer;
                            }

                            if(configContainer != null)
                            {
                                // For example, rack 1 slot 7 gives "configs\R1S07.bcon".
                                var filen = $"configs\\R{gbDevice.RackNo}S{(gbDevice.SlotNo < 10 ? "0" : "")}{gbDevice.SlotNo}.bcon";
                                var f = archive.CreateEntry(filen);
                                var data = configContainer.GetBytes();
                                using (var writer = new BinaryWriter(f.Open()))
                                {
                                    writer.Write(data);
                                }
                            }
                        }
                    }
                }

                // Each card has its own try block, so a failed listing on one card does not stop
                // the other card or the serials files.
                if (dataExechangeActiveCC != null)
                {
                    try
                    {
                        // write log files from active card
                        var debugLogs = await dataExechangeActiveCC.ListFilesAsync(DEBUG_LOGS_FOLDER_PATH);
                        IEnumerable<string> debugLogFilePaths = debugLogs
                            .Where(x => ((int)x.Attributes & IS_DIR) == 0 && !x.Name.StartsWith("."))
                            .Select(x => DEBUG_LOGS_FOLDER_PATH + "\\" + x.Name)
                            .Where(x => x.EndsWith(".zip") || x.EndsWith(".dbg"));

                        var eventLogs = (await dataExechangeActiveCC.ListFilesAsync(EVENT_LOGS_FOLDER_PATH))
                            .Where(x => ((int)x.Attributes & IS_DIR) == 0 && !x.Name.StartsWith("."))
                            .Select(x => EVENT_LOGS_FOLDER_PATH + "\\" + x.Name)
                            .Where(x => x.EndsWith(".zip") || x.EndsWith(".log"));

                        // Debug logs are archived before event logs, each in listing order.
                        IEnumerable<string> logFilePaths = debugLogFilePaths.Concat(eventLogs);

                        await WriteLogFilesToFile(dataExechangeActiveCC, logFilePaths, archive, activeCCPath);
                    }
                    catch (Exception e)
                    {
                        Log.Error("Can't export events and logs of active card. Check that SD card is plugged", e);
                    }
                }

                if (dataExechangePassiveCC != null)
                {
                    try
                    {
                        // write log files from passive card
                        var debugLogs = await dataExechangePassiveCC.ListFilesAsync(DEBUG_LOGS_FOLDER_PATH);
                        // Only debug logs are taken from the passive card; its event log folder is
                        // not read.
                        IEnumerable<string> logFilePaths = debugLogs
                            .Where(x => ((int)x.Attributes & IS_DIR) == 0 && !x.Name.StartsWith("."))
                            .Select(x => DEBUG_LOGS_FOLDER_PATH + "\\" + x.Name)
                            .Where(x => x.EndsWith(".zip") || x.EndsWith(".dbg"));

                        await WriteLogFilesToFile(dataExechangePassiveCC, logFilePaths, archive, passiveCCPath);
                    }
                    catch (Exception e)
                    {
                        Log.Error("Can't export events and logs of passive card. Check that SD card is plugged", e);
                    }
                }

                // write latest redundant active card
                if (dataExechangeActiveCC != null)
                {
                    // Read failures in this call are logged inside it, so a missing file leaves
                    // out only that one entry.
                    await WriteLatestRedundantCCToFile(dataExechangeActiveCC, archive, activeCCPath);
                }

                // write latest redundant passive card
                if (dataExechangePassiveCC != null)
                {
                    await WriteLatestRedundantCCToFile(dataExechangePassiveCC, archive, passiveCCPath);
                }
            }

            using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
            {
                // The position is at the end after writing, so it is rewound before copying.
                // FileMode.Create overwrites any existing file.
                memoryStream.Seek(0, SeekOrigin.Begin);
                await memoryStream.CopyToAsync(fileStream);
            }
        }
    }

    /// <summary>
    /// Adds "inventory_report.pdf" to the archive only when the system supports the inventory
    /// report type, a matching report is registered, and the system is Online, Pending or
    /// OnlineBootloader. In every other case nothing is added.
    /// </summary>
    private static void WriteSystemInventoryReportToFile(ZipArchive archive, IWendySystem systemDevice, string fileName)
    {
        if(systemDevice is IReportable systemReportable && systemReportable.IsSupportedReportType<SystemInventoryReportSource>())
        {
            var report = allReports.Value.FirstOrDefault(r => r is AbstractReport<SystemInventoryReportSource>);
            if(report != null && report.IsSupportedReport((IReportable)systemDevice))
            {
                if (!(systemDevice.OnlineState == OnlineStateEnum.Online 
                    || systemDevice.OnlineState == OnlineStateEnum.Pending 
                    || systemDevice.OnlineState == OnlineStateEnum.OnlineBootloader))
                {
                    return;
                }

                var rep = report as IReportWindowAccessable<SystemInventoryReportSource>;
                SystemInventoryReportSource data = ((IReportable)systemDevice).GetReportData<SystemInventoryReportSource>();
                rep.CreateReport(data, false);
                // The PDF is exported to a temporary file next to the output, so "export.zip"
                // produces "export.zip_tmp.pdf", and is then copied into the archive.
                var tempFileName = fileName + "_tmp.pdf";
                try
                {
                    ((CustomDocumentPreviewControl)rep.GetDocumentPreviewControl()).ExportDirectToPdf(tempFileName);
                    if (File.Exists(tempFileName))
                    {
                        var tempFileData = File.ReadAllBytes(tempFileName);
                        var zipFileName = "inventory_report.pdf";
                        var f = archive.CreateEntry(zipFileName);
                        using (var writer = new BinaryWriter(f.Open()))
                        {
                            writer.Write(tempFileData);
                        }
                    }
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    // Runs whether the export succeeded or threw, so the temporary PDF does not
                    // remain on disk.
                    if (File.Exists(tempFileName))
                    {
                        File.Delete(tempFileName);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Copies each card file into the archive unchanged. The entry name is the prefix plus the card
    /// path without its leading backslash: "\debuglogs\a.dbg" becomes
    /// "activeCC_Slot3\debuglogs\a.dbg". Per-file failures are logged and skipped.
    /// </summary>
    private static async Task WriteLogFilesToFile(IEnhancedDataExechange dataExechange, IEnumerable<string> logFilePaths, ZipArchive archive, string targetPathPrefix)
    {
        foreach (var logFilePath in logFilePaths)
        {
            try
            {
                var logFileData = await dataExechange.GetFileDataAsync(logFilePath);
                var zipFileName = targetPathPrefix + logFilePath.TrimStart('\\');
                var f = archive.CreateEntry(zipFileName);
                using (var writer = new BinaryWriter(f.Open()))
                {
                    writer.Write(logFileData);
                }
            }
            catch (FileNotFoundException)
            {
                Log.Warn("FileNotFoundException: " + logFilePath);
            }
            catch (Exception ex)
            {
                Log.Error("Exception: " + logFilePath + " | Exception: " + ex.Message);
            }
        }
    }

    /// <summary>
    /// Copies the card's redundant serials file to "&lt;prefix&gt;latest_redundant_cc_serials.txt".
    /// If the read fails, the error is logged, tmpFileData stays null and no entry is created.
    /// </summary>
    private static async Task WriteLatestRedundantCCToFile(IEnhancedDataExechange dataExechange, ZipArchive archive, string targetPathPrefix)
    {
        byte[] tmpFileData = null;
        try
        {
            tmpFileData = await dataExechange.GetFileDataAsync(LATEST_REDUNDANT_CC_SERIALS);
        }
        catch (Exception)
        {
            Log.Error("Can't read \"LatestRedundantCC.txt\". Check that SD card is plugged");
        }

        if (tmpFileData != null)
        {
            var f = archive.CreateEntry(targetPathPrefix + LATEST_REDUNDANT_CC_SERIALS.TrimStart('\\'));
            using (var writer = new BinaryWriter(f.Open()))
            {
                writer.Write(tmpFileData);
            }
        }
    }
}
