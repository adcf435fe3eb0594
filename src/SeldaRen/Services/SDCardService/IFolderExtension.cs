/*
 * Merges an SD card directory listing into a folder's child nodes. Update sorts directory entries
 * into plain folders and snapshot items by name pattern, and loads content for snapshots not yet
 * listed. Then, on the GUI thread, it adds each node whose Path is new and removes DummyNode
 * placeholders. Each new Folder carries its own DummyNode, which the next Update on that folder
 * removes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonUIInterface.UiTaskHandler;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using System.Text.RegularExpressions;

namespace SeldaRen.Services.SDCardService
{
    public static class IFolderExtension
    {
        private static Folder CreateFolder(string path, SDCardServiceImpl service, SdListFileInfo info)
        {
            // Root path "\\" becomes empty so only one separator joins the parts: parent "\\" and
            // name "12" give "\\12", while parent "\\A" gives "\\A\\12".
            return new Folder(service)
            {
                Path = (path == "\\" ? "" : path) + "\\" + info.Name,
                Name = info.Name,
                FileNodes =
                {
                    new DummyNode(service)
                }
            };
        }

        private static SnapshotItem CreateSnapshotItem(string path, SDCardServiceImpl service, SdListFileInfo info)
        {
            return new SnapshotItem(service)
            {
                Path = (path == "\\" ? "" : path) + "\\" + info.Name,
                Name = info.Name,
            };
        }

        private static int TryConvertFolderNameToInt(string folderName)
        {
            int id;
            // Non-numeric names map to 0, so they sort alongside a folder named 0.
            if (!int.TryParse(folderName, out id))
                return 0;
            return id;
        }

        public static void Update(this IFolder folder, SDCardServiceImpl service, string path, IEnumerable<SdListFileInfo> info)
        {
            const ushort IS_DIR = 0x0010;

            // The pattern is unanchored, so any name containing it counts as a snapshot.
            Regex snapshotRegex = new Regex(@"Grp[0-9]+_Rec[0-9]+");

            List<Folder> dirs = info.Where(x => (x.Attributes & IS_DIR) > 0 && !x.Name.StartsWith(".") && !snapshotRegex.IsMatch(x.Name)).Select(x => CreateFolder(path, service, x)).ToList();
            List<SnapshotItem> snapshot = info.Where(x => (x.Attributes & IS_DIR) > 0 && !x.Name.StartsWith(".") && snapshotRegex.IsMatch(x.Name)).Select(x => CreateSnapshotItem(path, service, x)).ToList();

            foreach (SnapshotItem s in snapshot)
            {
                if (!folder.FileNodes.Any(x => x.Path == s.Path))
                {
                    // Content loads outside the GUI block and only for snapshots whose Path is not
                    // already listed.
                    s.GetContent();
                }
            }

            UiTaskHandler.DoInGUISync(delegate
            {
                foreach (Folder d in dirs.OrderBy(x => TryConvertFolderNameToInt(x.Name)))
                {
                    // A node already listed under the same Path is kept, not replaced.
                    if (!folder.FileNodes.Any(x => x.Path == d.Path))
                    {
                        folder.FileNodes.Add(d);
                    }
                }
                foreach (SnapshotItem s in snapshot.OrderBy(x => x.Time))
                {
                    if (!folder.FileNodes.Any(x => x.Path == s.Path))
                    {
                        folder.FileNodes.Add(s);
                    }
                }

                // ToList copies the matches so removal does not alter the collection being
                // enumerated.
                foreach (FileNode f in folder.FileNodes.Where(x => x is DummyNode).ToList())
                {
                    folder.FileNodes.Remove(f);
                }
            });
        }
    }
}
