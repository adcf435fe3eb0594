using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.IO;
using log4net;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using DravaRia.AtgCommunication;

namespace DixonBaseInterface.DixonProtocol.EnhancedDataExechangeProtocol
{
    /// <summary>
    /// Wraps the callback-based exchange calls in tasks and adds paged and chunked downloads with
    /// retries.
    /// </summary>
    public static class DixonDataExchangeExtension
    {
        /// <summary>
        /// The logger is named after the declaring class.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()
                                                                   .DeclaringType);

        #region GetBlock
        /// <summary>
        /// Retrieves the block bound to the specified block identifiers.
        /// </summary>
        /// <param name="me"></param>
        /// <param name="component">The identifier of the container block belongs to.</param>
        /// <param name="index">The index of the component.</param>
        /// <returns>The block that is bound to the specified identifiers.</returns>
        public static async Task<AbstractBlock> GetBlockAsync(this IEnhancedDataExechange me, byte component, byte index)
        {
            // The callback completes the task exactly once. A second call would make SetResult or
            // SetException throw.
            TaskCompletionSource<AbstractBlock> tcs = new TaskCompletionSource<AbstractBlock>();
            me.GetBlockAsync(component, index, (ex, list) =>
            {
                if (ex != null)
                    tcs.SetException(ex);
                else
                    tcs.SetResult(list);
            });
            return await tcs.Task;
        }
        #endregion

        #region GetContainer
        /// <summary>
        /// Retrieves the container with the specified identifier.
        /// </summary>
        /// <param name="me"></param>
        /// <param name="containerId">The identifier of the container that shall be returned.</param>
        /// <returns>The container that is bound to the specified identifier.</returns>
        public static async Task<AtgContainer> GetContainerAsync(this IEnhancedDataExechange me, ushort containerId)
        {
            TaskCompletionSource<AtgContainer> tcs = new TaskCompletionSource<AtgContainer>();
            me.GetContainerAsync(containerId, (ex, list) =>
            {
                if (ex != null)
                    tcs.SetException(ex);
                else
                    tcs.SetResult(list);
            });
            return await tcs.Task;
        }
        #endregion

        #region SetBlock
        /// <summary>
        /// Stores the specified block.
        /// <para>
        /// The setter is reserved to change settings of a device.
        /// </para>
        /// </summary>
        /// <param name="me"></param>
        /// <param name="block">The block that shall be stored.</param>
        public static async Task<object> SetBlockAsync(this IEnhancedDataExechange me, AbstractBlock block)
        {
            TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();
            me.SetBlockAsync(block, (ex) =>
            {
                // The callback carries no value, so success is signalled with null.
                if (ex != null)
                    tcs.SetException(ex);
                else
                    tcs.SetResult(null);
            });
            return await tcs.Task;
        }
        #endregion

        #region SetContainer
        /// <summary>
        /// Stores the specified container.
        /// <para>
        /// The setter is reserved to change settings of a device.
        /// </para>
        /// </summary>
        /// <param name="me"></param>
        /// <param name="container">The container that shall be stored.</param>
        public static async Task<object> SetContainerAsync(this IEnhancedDataExechange me, AtgContainer container)
        {
            TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();
            me.SetContainerAsync(container, (ex) =>
            {
                if (ex != null)
                    tcs.SetException(ex);
                else
                    tcs.SetResult(null);
            });
            return await tcs.Task;
        }
        #endregion

        #region DeleteFileOrDirectory
        /// <summary>
        /// Deletes the file or directory with the given path. If the given path is
        /// a folder, the folder needs to be empty in order to be deleted. Return an
        /// error if there is no file or folder at the given path.
        /// </summary>
        /// <param name="me"></param>
        /// <param name="path">Path and filename of the file or path to delete.</param>
        public static async Task<object> DeleteAsync(this IEnhancedDataExechange me, string path)
        {
            TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();
            me.DeleteAsync(path, (ex) =>
            {
                if (ex != null)
                    tcs.SetException(ex);
                else
                    tcs.SetResult(null);
            });
            return await tcs.Task;
        }
        #endregion

        #region GetFileData
        /// <summary>
        /// Reads the data from the file that has the specified name starting from the specified
        /// position in the file.
        /// The amount of data being read is limited by the size in bytes that has been specified.
        /// </summary>
        /// <param name="me"></param>
        /// <param name="fileName">The name of the file that shall be read.</param>
        /// <param name="position">The offset in bytes from the beginning of the file that shall be read.</param>
        /// <param name="size">The maximum amount of data in bytes that shall be read from the file.</param>
        public static async Task<FileDataResult> GetFileDataAsync(this IEnhancedDataExechange me, string fileName, uint position, uint size)
        {
            TaskCompletionSource<FileDataResult> tcs = new TaskCompletionSource<FileDataResult>();
            me.GetFileDataAsync(fileName, position, size, (ex, data) =>
            {
                if (ex != null)
                    tcs.SetException(ex);
                else
                    tcs.SetResult(data);
            });
            return await tcs.Task;
        }
        #endregion

        #region ListFiles
        /// <summary>
        /// Returns a list of all files in the root directory of the file system of a
        /// device. The total amount of files can be higher than the amount of result
        /// parameters will reply. You can request for a certain amount of files by
        /// setting the offset parameter accordingly.
        /// </summary>
        /// <param name="me"></param>
        /// <param name="pageNumber">The page number of the file list starting at zero.</param>
        /// <param name="path">Path of the directory to list.</param>
        public static async Task<ListFilesResult> ListFilesAsync(this IEnhancedDataExechange me, ushort pageNumber, string path)
        {
            TaskCompletionSource<ListFilesResult> tcs = new TaskCompletionSource<ListFilesResult>();
            me.ListFilesAsync(pageNumber, path, (ex, data) =>
            {
                if (ex != null)
                    tcs.SetException(ex);
                else
                    tcs.SetResult(data);
            });
            return await tcs.Task;
        }

        /// <summary>
        /// Returns a list of all files in the root directory of the file system of a
        /// device.
        /// </summary>
        /// <param name="me"></param>
        /// <param name="path">Path of the directory to list.</param>
        public static async Task<IEnumerable<SdListFileInfo>> ListFilesAsync(this IEnhancedDataExechange me, string path)
        {
            List<SdListFileInfo> result = new List<SdListFileInfo>();
            ListFilesResult response = null;
            ushort page = 0;
            int retries = 0;
            do
            {
                try
                {
                    response = await me.ListFilesAsync(page, path);
                    // FileItems may hold more entries than are valid, so only the first
                    // NumberOfFiles are kept.
                    result.AddRange(response.FileItems.Take(response.NumberOfFiles));
                    page++;
                    // Resetting the counter makes the limit apply per page. The fourth consecutive
                    // failure of one page rethrows, and the pages already collected are discarded.
                    retries = 0;
                }
                catch
                {
                    retries++;
                    if (retries > 3)
                        throw;
                    if (Log.IsDebugEnabled)
                        Log.Debug($"Retry {retries}: ListFilesAsync({page}, {path})");
                    // A fixed pause of 500 ms separates retries, and there is no growing back-off.
                    await Task.Delay(500);
                }
            } while (response == null || response.MoreAvailable > 0);
            return result;
        }
        #endregion

        #region Get whole file content
        /// <summary>
        /// Completely retrieves the content of the specified file
        /// from the device's SD card.
        /// </summary>
        /// <param name="me"></param>
        /// <param name="path">Path and filename of the file to download.</param>
        public static async Task<byte[]> GetFileDataAsync(this IEnhancedDataExechange me, string path)
        {
            // The whole file is buffered in memory before it is returned as one array.
            using (var memory = new MemoryStream())
            {
                FileDataResult response = null;
                uint receivedBytes = 0;
                int retries = 0;
                do
                {
                    try
                    {
                        // The offset is the byte count already written, so a retry asks again for
                        // the same chunk and nothing is duplicated.
                        response = await me.GetFileDataAsync(path, receivedBytes, (uint)FileDataResult.MAX_READBLOCKSIZE);
                        // Write buffer to memory stream
                        await memory.WriteAsync(response.FileData, 0, (int)response.Size);
                        receivedBytes += response.Size;
                        // Resetting the counter makes the limit apply to consecutive failures of
                        // one chunk. The fourth failure in a row rethrows, so each chunk gets one
                        // attempt plus three retries.
                        retries = 0;
                    }
                    catch (FileNotFoundException)
                    {
                        // A missing file is rethrown at once without retries, because asking again
                        // cannot succeed.
                        throw;
                    }
                    catch (Exception)
                    {
                        retries++;
                        if (retries > 3)
                            throw;
                        if (Log.IsDebugEnabled)
                            Log.Debug($"Retry: GetFileDataAsync({path}, {receivedBytes}, {FileDataResult.MAX_READBLOCKSIZE})");
                        await Task.Delay(500);
                    }
                } while (response == null || response.Size == FileDataResult.MAX_READBLOCKSIZE);
                return memory.ToArray();
            }
        }
        #endregion
    }
}
