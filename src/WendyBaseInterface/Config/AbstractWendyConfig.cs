/*
 * Base class for device configurations that keep their data in an AtgContainer and take part in
 * IDeviceConfig and custom XML serialization. The last-change user and UTC time live in the
 * BasisInfo block at address (10, 1) of that container, and LastChangeDate, LastChangeBy and
 * IsUnconfigured all read that block. Subclasses supply the XML layout and ContentEquals, which
 * can use ContainerAreEqual for a byte-level block comparison. Clone depends on the subclass
 * ReadXml/WriteXml pair. One metadata helper is looked up lazily and shared by all instances.
 */
using System;
using System.Linq;
using DravaRia.AtgCommunication;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using System.Xml.Schema;
using DravaRia;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;
using WendyBaseInterface.MetaDataHelper;
using BsonParser;
using WendyBaseInterface.StatusParser;
using WendyBaseInterface.LogMessages;
using GenericUIModule.WidgetDescription;

namespace WendyBaseInterface.Config {
   abstract public class AbstractWendyConfig : BindableBase, IDeviceConfig, IXmlSerializable, IShowStructure {
      public const string INFO_USER = "Info.User";
      public const string INFO_LASTCHANGE = "Info.LastChange";
      /// <summary>
      /// Lock object for the lazy, one-time lookup of _metaDataHelper.
      /// </summary>
      private static readonly object _metaDataHelperMutex = new object();

      /// <summary>
      /// Field initializers run on every construction, so a service locator must be configured
      /// before any config object is created.
      /// </summary>
      protected IDatabase componentsDatabase = ServiceLocator.Current.GetInstance<IDatabase>();
      protected Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

      public abstract bool ContentEquals(IDeviceConfig config);

      private AtgContainer _configContainer = new AtgContainer();
      private static IWendyMetaDataHelper _metaDataHelper;
      public abstract XmlSchema GetSchema();
      public abstract void ReadXml(XmlReader reader);
      public abstract void WriteXml(XmlWriter writer);
      /// <summary>
      /// Double-checked lookup: the outer null test lets later calls skip the lock, and the inner
      /// test keeps two threads that both saw null from both assigning.
      /// </summary>
      public static IWendyMetaDataHelper MetaDataHelper {
         get {
            if (_metaDataHelper == null) {
               lock (_metaDataHelperMutex) {
                  if (_metaDataHelper == null) {
                     _metaDataHelper = ServiceLocator.Current.GetInstance<IWendyMetaDataHelper>();

                  }
               }
            }
            return _metaDataHelper;
         }
      }

      public AtgContainer ConfigContainer {
         get { return _configContainer; }
         set {
            _configContainer = value;
         }
      }

      /// <summary>
      /// With no BasisInfo block the getter returns the current UTC time. With a block, the
      /// fallback passed for the stored value is DateTime.MinValue when IsUnconfigured is true and
      /// the current UTC time otherwise.
      /// </summary>
      public DateTime LastChangeDate {
         get {
            var basisInfo = this.ConfigContainer.GetBlock<BasisInfo>(10, 1);
            if (basisInfo != null) {
               return basisInfo.GetValueOrFallback(INFO_LASTCHANGE, IsUnconfigured ? DateTime.MinValue : DateTime.UtcNow);
            }
            return DateTime.UtcNow;

         }
         // Only DateTimeKind.Utc is accepted; Local or Unspecified values throw before anything is
         // written to block (10, 1).
         set {
            if (value.Kind != DateTimeKind.Utc)
               throw new ArgumentException("Time must be in UTC");
            this.ConfigContainer.GetBlock<BasisInfo>(10, 1).SetValue(INFO_LASTCHANGE, value);
         }
      }

      /// <summary>
      /// Two nulls are equal and one null is unequal. Otherwise blocks are matched by Item1 and
      /// their bytes compared. A block with no partner compares as an empty array. For example, a
      /// 3-byte block against a missing one gives lengths 3 and 0, so the result is false. Any
      /// exception during the comparison also returns false.
      /// </summary>
      protected bool ContainerAreEqual(AtgContainer aConf, AtgContainer bConf) {
         if (aConf == null && bConf == null) return true;
         if (aConf == null && bConf != null) return false;
         if (aConf != null && bConf == null) return false;

         // The loop only walks aConf's blocks, so this count check is what catches extra blocks in
         // bConf.
         if (aConf.AllBlocks.Count() != bConf.AllBlocks.Count()) return false;

         try {
            foreach (var a_blk in aConf.AllBlocks) {
               var a_bytes = a_blk.Item2.GetBlockBytes();
               var b_blk = bConf.AllBlocks.FirstOrDefault(x => x.Item1 == a_blk.Item1);
               var b_bytes = b_blk != null ? b_blk.Item2.GetBlockBytes() : new byte[0];
               if (a_bytes.Length != b_bytes.Length) return false;
               for (int i = 0; i < a_bytes.Length; ++i) {
                  if (a_bytes[i] != b_bytes[i]) return false;
               }
            }
         } catch {
            return false;
         }

         return true;
      }

      /// <summary>
      /// The copy is made by serializing through XmlSerializer for the runtime type and reading the
      /// result back, so the container comes back rebuilt from its bytes. The stream has to be
      /// rewound to 0 before Deserialize can read from the start.
      /// </summary>
      public IDeviceConfig Clone() {
         using (var stream = new MemoryStream()) {
            var serializer = new XmlSerializer(this.GetType());
            serializer.Serialize(stream, this);
            stream.Position = 0;
            return (IDeviceConfig)serializer.Deserialize(stream);
         }
      }

      /// <summary>
      /// Returns "-" when there is no block or it holds no INFO_USER entry.
      /// </summary>
      public string LastChangeBy {
         get {
            var basisInfo = this.ConfigContainer.GetBlock<BasisInfo>(10, 1);
            if (basisInfo != null && basisInfo.PathExist(INFO_USER)) {
               return basisInfo.GetValue<string>(INFO_USER);
            }
            return "-";
         }
         set {
            this.ConfigContainer.GetBlock<BasisInfo>(10, 1).SetValue(INFO_USER, value);
         }
      }

      /// <summary>
      /// A config is unconfigured when its container holds no BasisInfo block, or when the (10, 1)
      /// BasisInfo document has no elements. A null container reports false.
      /// </summary>
      public bool IsUnconfigured {
         get {
            if (_configContainer != null) {
               if (!_configContainer.AllBlocks.Any(x => x.Item2 is BasisInfo)) {
                  return true;
               }
               if (_configContainer.GetBlock<BasisInfo>(10, 1).bsonDoc.Elements.Count == 0) {
                  return true;
               }
            }
            return false;
         }
      }

      abstract public bool NeedsMaintenance { get; }

      /// <summary>
      /// Does nothing when there is no container. The viewer is looked up at call time rather than
      /// stored.
      /// </summary>
      public void ShowStructure() {
         if (this.ConfigContainer != null) {
            // "Circumvent" Dependency cycle. DravaRia needs depend to this (base) interface library.
            ServiceLocator.Current.GetInstance<IAtgContainerViewer>().Show(this.ConfigContainer);
         }

      }
   }
}
