/*
 * Chooses boot loader factories imported through MEF for a device, and reads firmware packages
 * from files or from resources embedded in an assembly. The three factory methods each scan the
 * imported factory list in its enumeration order and use the first match. Both package loaders
 * open an Open Packaging Conventions zip read-only and pass it to GetInternalPackages. That method
 * reads FileFormatInfo.xml to pick the layout, deserializes each ContentDescription.xml and copies
 * the matching Image part into a byte array, so the returned packages stay usable after the zip is
 * closed. GetFirmwarePackage then sets the spare and SIL flags from each resource name.
 */
using CommonDeviceInterface.BootLoader;
using CommonDeviceInterfaces.Device;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Serialization;
using System.Reflection;


namespace AtgCommonModule.FirmwarePackage
{
    [Export(typeof(IBootLoaderManager))]
    public class BootLoaderManager : IBootLoaderManager
    {
        #region fields

        /// <summary>
        /// Filled by the composition container; the factory methods below walk this sequence in its
        /// enumeration order.
        /// </summary>
        [Import]
        private IEnumerable<IBootLoaderFactory> _bootLoaderFactories;

        #endregion fields



        #region methods

        /// <summary>
        /// Factories that also report they can make a downgrade loader are skipped. A device served
        /// by both a normal and a downgrade factory therefore gets the normal loader here and the
        /// downgrade one from CreateDowngradeBootLoader.
        /// </summary>
        public CommonDeviceInterface.BootLoader.IBootLoader CreateBootLoader(IDevice dev)
        {
            // factory to use is determined by DI
            var factory = _bootLoaderFactories.FirstOrDefault(x => x.CanCreateBootLoader(dev) && !x.CanCreateDowngradeBootLoader(dev));
            return factory?.CreateBootLoader(dev);          // if no factory is able to create a boot loader NULL will be returned
        }

        public IDowngradeBootloader CreateDowngradeBootLoader(IDevice dev)
        {
            var factory = _bootLoaderFactories.FirstOrDefault(x => x.CanCreateDowngradeBootLoader(dev));
            // The result is cast with as, so a factory whose loader does not implement
            // IDowngradeBootloader also yields null.
            return factory?.CreateBootLoader(dev) as IDowngradeBootloader;          // if no factory is able to create a downgrade boot loader NULL will be returned
        }

        public bool CanCreateBootLoader(IDevice dev)
        {
            // Unlike CreateBootLoader, this does not exclude factories that also offer a downgrade
            // loader, so it returns true as soon as any factory accepts the device.
            return _bootLoaderFactories.Any(x => x.CanCreateBootLoader(dev));
        }

        //-------------------------------------------------------------------------

        /// <summary>
        /// new loader
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public IEnumerable<IFirmwarePackage> LoadFirmwarePackages(string filePath)
        {
            Package zip = null;
            try
            {
                zip = Package.Open(filePath, FileMode.Open, FileAccess.Read);
                // GetInternalPackages copies every image into memory before returning, so closing
                // the package in the finally block leaves the result intact. It may itself return
                // null for an unknown format version.
                return GetInternalPackages(zip);
            }
            catch (Exception)
            {
                // Any failure is reported as null rather than thrown. This includes a missing
                // file, a file that is not a valid package, or a missing FileFormatInfo.xml or
                // ContentDescription.xml part, because GetPart throws when a part does not exist.
                return null;
            }
            finally
            {
                zip?.Close();
            }
        }


        private List<IFirmwarePackage> GetInternalPackages(Package zip)
        {
            List<IFirmwarePackage> packages = new List<IFirmwarePackage>();

            // load and deserialize FileFormatInfo
            Uri uri = PackUriHelper.CreatePartUri(new Uri("FileFormatInfo.xml", UriKind.Relative));
            PackagePart part = zip.GetPart(uri);
            XmlSerializer serializer = new XmlSerializer(typeof(FileFormatInfo));
            FileFormatInfo info = serializer.Deserialize(part.GetStream()) as FileFormatInfo;

            // load and deserialize ContentDescription
            if (info == null)
            {
                return null;
            }
            // Only the exact strings 1.0 and 2.0 to 2.3 are accepted. A file whose Version element
            // is absent keeps the FileFormatInfo default of "1", which matches neither branch, so
            // null is returned.
            if (info.Version == "1.0")
            {
                uri = PackUriHelper.CreatePartUri(new Uri("ContentDescription.xml", UriKind.Relative));
                part = zip.GetPart(uri);
                serializer = new XmlSerializer(typeof(ContentDescription));
                // Version 1.0 holds a single firmware, stored in a fixed ContentDescription.xml
                // part and a fixed Image part at the package root.
                FirmwarePackage package = new FirmwarePackage() { ContentDescription = serializer.Deserialize(part.GetStream()) as ContentDescription };

                // load and Image
                uri = PackUriHelper.CreatePartUri(new Uri("Image", UriKind.Relative));
                part = zip.GetPart(uri);
                if (part != null)
                {
                    Stream partStream = part.GetStream();
                    using (MemoryStream memstream = new MemoryStream())
                    {
                        partStream.CopyTo(memstream);
                        package.Image = memstream.ToArray();
                        packages.Add(package);
                    }
                }
            }
            else if (info.Version == "2.0" || info.Version == "2.1" || info.Version == "2.2"
                || info.Version == "2.3")
            {
#pragma warning disable CS0219
                // object actually isnt nulsl when it is used (its getting set)
                FirmwarePackage package = null;
#pragma warning restore
                // Version 2.x may hold several firmwares in any folders, and parts are matched by
                // substring. A part whose URI contains ContentDescription.xml starts a new
                // package, and the next part whose URI contains Image completes it and adds it.
                // For example, /A/ContentDescription.xml followed by /A/Image gives one package.
                // An image part met before any description is ignored.
                foreach (PackagePart pkgPart in zip.GetParts())
                {
                    string fullname = pkgPart.Uri.OriginalString;
                    string parentDirectory = Path.GetDirectoryName(pkgPart.Uri.OriginalString);
                    if (fullname.Contains("ContentDescription.xml"))
                    {
                        serializer = new XmlSerializer(typeof(ContentDescription));
                        package = new FirmwarePackage() { ContentDescription = serializer.Deserialize(pkgPart.GetStream()) as ContentDescription };
                    }

                    if ((fullname.Contains("Image")) && package != null)
                    {
                        Stream partStream = pkgPart.GetStream();
                        using (MemoryStream memstream = new MemoryStream())
                        {
                            partStream.CopyTo(memstream);
                            package.Image = memstream.ToArray();
                            packages.Add(package);
                        }
                    }
                }
            }
            else
            {
                return null;
            }

            return packages;
        }

        /// <summary>
        /// As a FWP is stored as a xap this method transforms a FWP stored as a embedded zip into a Fwp
        /// </summary>
        /// <param name="deviceBaseType"></param>
        /// <returns></returns>
        public IEnumerable<IFirmwarePackage> GetFirmwarePackage(string deviceBaseType, Assembly assembly)
        {
            List<IFirmwarePackage> firmwarePackages = new List<IFirmwarePackage>();

            // Resources are selected by name. For deviceBaseType A6500-UM, a resource whose name
            // ends in A6500-UM.Spare.fwp is loaded and flagged as spare.
            foreach (string fwpFileName in new List<string>(assembly.GetManifestResourceNames())
                .Where(x => x.EndsWith(".fwp") && x.Contains(deviceBaseType)))
            {
                using (Stream fwpStream = assembly.GetManifestResourceStream(fwpFileName))
                using (MemoryStream zipEntry = new MemoryStream())
                {
                    fwpStream.CopyTo(zipEntry);
                    Package zip = Package.Open(zipEntry, FileMode.Open, FileAccess.Read);
                    // Nothing is caught in this method. A malformed resource, or one with an
                    // unsupported format version that makes this call return null, ends the whole
                    // call with an exception.
                    var fwp = GetInternalPackages(zip);
                    if (fwpFileName.Contains(".Spare."))
                    {
                        foreach(IFirmwarePackage p in fwp)
                        {
                            p.IsSpare = true;
                        }
                    }
                    if (fwpFileName.Contains(".SIL."))
                    {
                        foreach (var p in fwp)
                        {
                            p.IsSil = true;
                        }
                    }
                    firmwarePackages.AddRange(fwp);
                    zip.Close();
                }
            }

            return firmwarePackages;
        }

        #endregion methods
    }
}
