/*
 * Builds, stores and serializes the configuration document of a Speedy converter device, which is
 * held as a BSON tree under dotted paths such as "Settings.UI" and "Settings.Debug".
 * GetDefaultConfig fills a fresh document from the static configuration database resolved through
 * the service locator, chaining the Write* helpers in a fixed order so later steps can rely on
 * earlier keys. The XML round trip stores the BSON bytes as Base64 text in a Date-stamped element,
 * and Clone reuses that round trip. The static conversion helpers rescale linearization outputs
 * between two voltage conventions around a shared center value.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;


using CommonDeviceInterface.ComponentsDatabase;

using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;

using CommonServiceLocator;

using log4net;

using Prism.Mvvm;

using SpeedyBaseInterface;
using SpeedyBaseInterface.Configuration;
using SpeedyBaseInterface.Linearization;

using SpeedyConverterModule.Profile;
using SpeedyConverterModule.Profile.LinearizationDatabase;

using static System.Math;

using BsonDocument = BsonParser.BsonDocument;

#endregion


namespace SpeedyConverterModule
{
    public class AbstractSpeedyConfig : BindableBase, CommonDeviceInterfaces.Device.IDeviceConfig, IXmlSerializable
    {
        #region Private Fields

        /// <summary>
        /// Root path for values the device keeps so a configuration can be restored; shared by the
        /// factories and the getters at the end of the class.
        /// </summary>
        private const string PREFIX_CONFIG_RESTORE = "Settings.ConfigRestore";


        /// <summary>
        /// Logger named after the declaring type, used for entry and exit tracing and for logging
        /// XML read failures.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        /// <summary>
        /// Resolved once when the type is initialized, so the service locator must be set up before
        /// any member of this class is first touched; the as cast leaves this null when the
        /// registered instance is of another type.
        /// </summary>
        private static SpeedyCfgDatabaseImpl speedyConfigDatabase =
            ServiceLocator.Current.GetInstance<ISpeedyCfgDatabase>() as SpeedyCfgDatabaseImpl;

        /// <summary>
        /// Component database searched by GetMRangeMinMax to find the sensor matching a data key's
        /// sensor id.
        /// </summary>
        private static CommonDeviceInterfaces.ComponentsDatabase.IDatabase _componentDatabase =
            ServiceLocator.Current.GetInstance<CommonDeviceInterfaces.ComponentsDatabase.IDatabase>();

        #endregion


        #region IDeviceConfig Members


        /// <summary>
        /// Raw configuration document; LastChangeBy and LastChangeDate are read from it.
        /// </summary>
        public BsonDocument BSon
        {
            get
            {
                return _bson;
            }
            set
            {
                // Setting a new document also raises change events for LastChangeBy and
                // LastChangeDate, because both are computed from this document rather than stored.
                _bson = value;
                RaisePropertyChanged("BSon");
                RaisePropertyChanged("LastChangeBy");
                RaisePropertyChanged("LastChangeDate");
            }
        }


        /// <summary>
        /// Separate metadata document, written to XML as an optional MetaData element next to the
        /// configuration.
        /// </summary>
        public BsonDocument MetaDataBSon
        {
            get
            {
                return _metaDatabson;
            }
            set
            {
                _metaDatabson = value;
                RaisePropertyChanged("MetaDataBSon");
            }
        }


        /// <summary>
        /// Constant; an instance of this class always reports itself as configured.
        /// </summary>
        public bool IsUnconfigured => false;


        public string LastChangeBy
        {
            get
            {
                // Falls back to "-" both when there is no document and when the
                // DeviceInfo.UserLastChange path is missing.
                return BSon == null
                           ? "-"
                           : (BSon.PathExist("DeviceInfo.UserLastChange")
                                  ? BSon.GetElementValue<string>("DeviceInfo.UserLastChange")
                                  : "-");
            }
            // The value comes only from BSon, so assignments here have no effect.
            set
            {
            }
        }


        public DateTime LastChangeDate
        {
            get
            {
                // Without a document, the current moment is returned as a UTC-kind DateTime.
                if (BSon == null)
                {
                    return DateTime.FromFileTimeUtc(DateTime.Now.ToFileTimeUtc());
                }

                // The stored value is a Windows file time; 0 (also the fallback for a missing
                // path) maps to default(DateTime) instead of the 1601 epoch.
                long fileTime = BSon.GetElementValueOrFallback("DeviceInfo.DateLastChange", 0L);
                return fileTime == 0L ? default(DateTime) : DateTime.FromFileTimeUtc(fileTime);
            }
            // Like LastChangeBy, the date is derived from BSon only and this setter discards its
            // value.
            set
            {
            }
        }


        /// <summary>
        /// Constant; this configuration never signals a maintenance need.
        /// </summary>
        public bool NeedsMaintenance => false;


        /// <summary>
        /// Makes a deep copy by serializing this instance with XmlSerializer into memory and
        /// reading it back, which drives WriteXml and ReadXml; the copy has the runtime type of
        /// this instance.
        /// </summary>
        public CommonDeviceInterfaces.Device.IDeviceConfig Clone()
        {
            using (var memoryStream = new MemoryStream())
            {
                var xmlSerializer = new XmlSerializer(GetType());
                xmlSerializer.Serialize(memoryStream, this);
                // Rewinds the stream so deserialization starts at the first byte just written.
                memoryStream.Position = 0L;
                return (CommonDeviceInterfaces.Device.IDeviceConfig)xmlSerializer.Deserialize(memoryStream);
            }
        }


        /// <summary>
        /// Two configurations match only when the other one is an AbstractSpeedyConfig with a
        /// document and both documents produce the same hash; any other type or a null document
        /// yields false.
        /// </summary>
        public bool ContentEquals(CommonDeviceInterfaces.Device.IDeviceConfig config)
        {
            return config is AbstractSpeedyConfig && (config as AbstractSpeedyConfig).BSon != null &&
                   (config as AbstractSpeedyConfig).BSon.GetDocumentHash().Equals(BSon.GetDocumentHash());
        }


        /// <summary>
        /// The IXmlSerializable schema hook; returning null is the usual answer when ReadXml and
        /// WriteXml handle the format themselves.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }


        /// <summary>
        /// Reads the layout WriteXml produces: a Date attribute on the wrapper element, a Config
        /// element holding Base64 BSON bytes, then an optional MetaData element.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            try
            {
                // The attribute must match yyyyMMddHHmmss exactly, for example "20240101120000",
                // and is taken as UTC; another format or a missing attribute throws and lands in
                // the outer catch.
                var dateTime = DateTime.ParseExact(
                                                   reader.GetAttribute("Date"),
                                                   "yyyyMMddHHmmss",
                                                   CultureInfo.InvariantCulture,
                                                   DateTimeStyles.AssumeUniversal).ToUniversalTime();
                LastChangeDate = dateTime;
                // Steps into the wrapper element so the reader is positioned at the Config child.
                reader.ReadStartElement();
                reader.ReadStartElement("Config");
                if (!reader.IsEmptyElement)
                {
                    var configBytes = Convert.FromBase64String(reader.ReadContentAsString());
                    reader.ReadEndElement();
                    // A fresh document is created before decoding, so an empty Base64 payload
                    // leaves an empty tree instead of keeping the previous one.
                    BSon = new BsonDocument();
                    if (configBytes.Length != 0)
                    {
                        // Decoding uses the same alignment that WriteXml uses when producing
                        // bytes; the two must match or the tree cannot be read back.
                        BSon.Read(configBytes, SpeedyComControl.SPEEDY_ALIGNMENT);
                    }
                }
                else
                {
                    // An empty Config element also yields an empty document rather than null.
                    BSon = new BsonDocument();
                }

                var metaDataBytes = (byte[])null;
                // MetaData is optional, since WriteXml omits it when there is no metadata.
                if (reader.IsStartElement("MetaData") && !reader.IsEmptyElement)
                {
                    reader.ReadStartElement("MetaData");
                    metaDataBytes = Convert.FromBase64String(reader.ReadContentAsString());
                    reader.ReadEndElement();
                    MetaDataBSon = new BsonDocument();
                    if (metaDataBytes.Length != 0)
                    {
                        MetaDataBSon.Read(metaDataBytes, SpeedyComControl.SPEEDY_ALIGNMENT);
                    }
                }
                else
                {
                    // When MetaData is missing or empty, the metadata document is reset to an
                    // empty tree.
                    MetaDataBSon = new BsonDocument();
                }

                // Closing the wrapper element is attempted only when the reader still has a node;
                // an XML error here is logged and swallowed so the already read documents are
                // kept.
                try
                {
                    var nodeType = reader.NodeType;
                    if (nodeType != XmlNodeType.None)
                    {
                        reader.ReadEndElement();
                    }
                }
                catch (XmlException ex)
                {
                    Log.Error(ex, ex);
                }
            }
            catch (Exception exception)
            {
                // Any other failure is logged and rethrown unchanged, so XmlSerializer callers
                // such as Clone still see the exception.
                Log.Error(exception, exception);
                throw;
            }
        }


        /// <summary>
        /// Writes the counterpart of ReadXml; the wrapper element itself is opened and closed by
        /// the caller, so only the attribute and the child elements are produced here.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            // A null document is written as an empty Config element, which ReadXml turns back into
            // an empty tree.
            var configBytes = new byte[0];
            if (BSon != null)
            {
                configBytes = BSon.GetBytes(SpeedyComControl.SPEEDY_ALIGNMENT);
            }

            // The attribute is written before any child element, as XmlWriter requires attributes
            // to come first.
            writer.WriteAttributeString(
                                        "Date",
                                        LastChangeDate.ToUniversalTime().ToString(
                                                                                  "yyyyMMddHHmmss",
                                                                                  CultureInfo.InvariantCulture));
            var configText = Convert.ToBase64String(configBytes);
            writer.WriteStartElement("Config");
            writer.WriteString(configText);
            writer.WriteEndElement();
            // MetaData is emitted only for a non-null metadata document; the field starts as an
            // empty document, so it is present unless set to null.
            if (MetaDataBSon == null)
            {
                return;
            }

            var metaDataText = Convert.ToBase64String(MetaDataBSon.GetBytes(SpeedyComControl.SPEEDY_ALIGNMENT));
            writer.WriteStartElement("MetaData");
            writer.WriteString(metaDataText);
            writer.WriteEndElement();
        }


        /// <summary>
        /// Starts as an empty document, so the getters and GetDefaultConfig can write paths without
        /// a null check.
        /// </summary>
        private BsonDocument _bson = new BsonDocument();


        private BsonDocument _metaDatabson = new BsonDocument();

        #endregion


        #region Functions

        /// <summary>
        /// Creates a complete default configuration for one key: blank device info, UI defaults,
        /// then values from the database, and finally the DAC calibration points and restore
        /// markers.
        /// </summary>
        public static AbstractSpeedyConfig GetDefaultConfig(SpeedyCfgDataKey speedyCfgDataKey)
        {
            Log.Debug(">" + MethodBase.GetCurrentMethod().Name);
            var abstractSpeedyConfig = new AbstractSpeedyConfig();
            var deviceInfoPrefix = "DeviceInfo";
            var uiPrefix = "Settings.UI";
            abstractSpeedyConfig.BSon.SetElement(deviceInfoPrefix + ".DeviceName", "");
            abstractSpeedyConfig.BSon.SetElement(deviceInfoPrefix + ".Machine", "");
            abstractSpeedyConfig.BSon.SetElement(deviceInfoPrefix + ".Area", "");
            abstractSpeedyConfig.BSon.SetElement(deviceInfoPrefix + ".Plant", "");
            abstractSpeedyConfig.BSon.SetElement(deviceInfoPrefix + ".UserLastChange", "");
            abstractSpeedyConfig.BSon.SetElement(deviceInfoPrefix + ".DateLastChange", 0L);
            abstractSpeedyConfig.BSon.SetElement(uiPrefix + ".PointId", "");
            abstractSpeedyConfig.BSon.SetElement(uiPrefix + ".SensType", "EZ 10801 (5 m)");
            abstractSpeedyConfig.BSon.SetElement(uiPrefix + ".SensVariant", "");
            // SensCableLength and SysCableLength below both take the key's system cable length.
            abstractSpeedyConfig.BSon.SetElement(uiPrefix + ".SensCableLength", speedyCfgDataKey.SystemCableLength);
            abstractSpeedyConfig.BSon.SetElement(uiPrefix + ".SensSerialNo", "");
            abstractSpeedyConfig.BSon.SetElement(uiPrefix + ".ExtCableType", "No extension cable");
            abstractSpeedyConfig.BSon.SetElement(uiPrefix + ".ExtCableVariant", "");
            abstractSpeedyConfig.BSon.SetElement(uiPrefix + ".ExtCableLength", 0f);
            abstractSpeedyConfig.BSon.SetElement(uiPrefix + ".CableSerialNo", "");
            abstractSpeedyConfig.BSon.SetElement(uiPrefix + ".SysCableLength", speedyCfgDataKey.SystemCableLength);
            abstractSpeedyConfig.BSon.SetElement(PREFIX_CONFIG_RESTORE + ".SensGUID", "9ADEC92E-991D-4BA6-B9B2-3D5015B8E556");
            abstractSpeedyConfig.BSon.SetElement(PREFIX_CONFIG_RESTORE + ".CableGUID", "aba50c14-1776-4c14-9ba9-2dd3f60624bb");
            // The key's measuring range is stored scaled by a tenth; an MRange of 10 gives a
            // factor of 1.0, the same factor GetMRangeMinMax applies.
            abstractSpeedyConfig.BSon.SetElement(uiPrefix + ".MeasuringRangeFactor", speedyCfgDataKey.MRange / 10f);
            abstractSpeedyConfig.BSon.SetElement(uiPrefix + ".TargetMat", "42CrMo4");
            abstractSpeedyConfig.BSon.SetElement(uiPrefix + ".Detune", speedyCfgDataKey.Detune);
            abstractSpeedyConfig.BSon.SetElement(uiPrefix + ".UOut", 8f);
            abstractSpeedyConfig.BSon.SetElement(PREFIX_CONFIG_RESTORE + ".TargetMatGUID", speedyCfgDataKey.Material.ToString());
            // Throws NullReferenceException when the database returns no linearization data for
            // this key, so a key without data cannot produce a default configuration.
            WriteDefaultLinearizationValues(
                                            speedyConfigDatabase.GetLinearizationData(speedyCfgDataKey), abstractSpeedyConfig);
            WriteBaseDacValues(speedyCfgDataKey, abstractSpeedyConfig);
            // Writes calibration set 1 from this key and set 2 from a copy of the key with a 10 m
            // system cable.
            WriteEasyCalibrationValues(speedyCfgDataKey, abstractSpeedyConfig);
            // A single-element version array is passed, so the K-factor layout follows this key's
            // own CfgVersion.
            WriteCompensationValues(
                                    abstractSpeedyConfig,
                                    speedyConfigDatabase.GetTemperaturCompensationConverter(
                                                                                            speedyCfgDataKey),
                                    speedyConfigDatabase.GetTemperaturCompensationSensor(speedyCfgDataKey),
                                    new ushort[] {
                                                     speedyCfgDataKey.CfgVersion
                                    });
            abstractSpeedyConfig.BSon.SetElement(uiPrefix + ".CalUglSensGain", 1f);
            abstractSpeedyConfig.BSon.SetElement(uiPrefix + ".CalUglSensOffset", 0f);
            abstractSpeedyConfig.BSon.SetElement(uiPrefix + ".CalUglCableGain", 1f);
            abstractSpeedyConfig.BSon.SetElement(uiPrefix + ".CalFSensCableOffset", 0f);
            abstractSpeedyConfig.BSon.SetElement(uiPrefix + ".CalFSensOffset", 0f);
            // Must run after the range factor is known; it derives three positions from the
            // sensor's measuring range for the same key.
            WriteDefaultLinearizationPoints(speedyCfgDataKey, abstractSpeedyConfig);
            abstractSpeedyConfig.BSon.SetElement(PREFIX_CONFIG_RESTORE + ".SelectedCalibration", 0);
            abstractSpeedyConfig.BSon.SetElement(PREFIX_CONFIG_RESTORE + ".ConfigurationType", (short)ConfigurationType.Undefined);
            Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            return abstractSpeedyConfig;
        }


        /// <summary>
        /// Pairs each linearization input with the output at the same position, after the outputs
        /// are converted to the API convention when needed.
        /// </summary>
        public static IEnumerable<LinearizationDataEntry> GetLinearizationData(
            LinearizationOutputEntry linOut,
            LinearizationInputEntry linIn,
            OuputSensitivitySelect outputType)
        {
            // A missing input or output table yields null rather than an empty list.
            if (linIn == null || linOut == null)
            {
                return null;
            }

            var entries = new List<LinearizationDataEntry>();
            var inputEnumerator = linIn.LinearizationIn.GetEnumerator();
            var outputEnumerator = CalculateAPI(outputType, linOut.LinearizationOut).GetEnumerator();
            // Stops at the shorter sequence; with 5 inputs and 4 outputs, 4 entries are produced
            // and the extra input is dropped.
            while (inputEnumerator.MoveNext() && outputEnumerator.MoveNext())
            {
                entries.Add(new LinearizationDataEntry {
                                                        Input = inputEnumerator.Current,
                                                        Output = outputEnumerator.Current
                                                    });
            }

            // An empty pairing is reported as null as well, so callers only need one check.
            return entries.Count <= 0 ? null : entries;
        }


        /// <summary>
        /// Default configuration with a different sensor GUID and calibration set 2 rewritten for a
        /// 10 m cable.
        /// </summary>
        public static AbstractSpeedyConfig GetDefaultConfigDemo(SpeedyCfgDataKey speedyCfgDataKey)
        {
            var defaultConfig = GetDefaultConfig(speedyCfgDataKey);
            defaultConfig.BSon.SetElement(PREFIX_CONFIG_RESTORE + ".SensGUID", "30988D3E-999F-4053-BC6C-795C3D9784E8");
            // This changes the caller's key object itself, so the caller sees a 10 m system cable
            // afterwards.
            speedyCfgDataKey.SystemCableLength = 10f;
            WriteEasyCal2Dacs(defaultConfig, speedyCfgDataKey);
            return defaultConfig;
        }


        /// <summary>
        /// Default configuration marked in its visible text fields as a test configuration, with
        /// neutral temperature compensation.
        /// </summary>
        public static AbstractSpeedyConfig GetTestConfig(SpeedyCfgDataKey speedyCfgDataKey)
        {
            var abstractSpeedyConfig = GetDefaultConfig(speedyCfgDataKey);
            var deviceInfoPrefix = "DeviceInfo";
            var uiPrefix = "Settings.UI";
            abstractSpeedyConfig.BSon.SetElement(deviceInfoPrefix + ".DeviceName", "!!! TEST CONFIGURATION !!!");
            abstractSpeedyConfig.BSon.SetElement(deviceInfoPrefix + ".Machine", "!!! DO NOT USE IN PRODUCTION ENVIRONMENTS !!!");
            abstractSpeedyConfig.BSon.SetElement(deviceInfoPrefix + ".Area", "");
            abstractSpeedyConfig.BSon.SetElement(deviceInfoPrefix + ".Plant", "");
            abstractSpeedyConfig.BSon.SetElement(deviceInfoPrefix + ".UserLastChange", "");
            abstractSpeedyConfig.BSon.SetElement(deviceInfoPrefix + ".DateLastChange", 0L);
            abstractSpeedyConfig.BSon.SetElement(
                                                 uiPrefix + ".PointId",
                                                 "!!! TEST CONFIGURATION - DO NOT USE IN PRODUCTION ENVIRONMENTS !!!");
            // Rewrites the compensation block with defaultCompensation set, replacing the database
            // gain, offset and AS terms that GetDefaultConfig wrote.
            WriteCompensationValues(
                                    abstractSpeedyConfig,
                                    speedyConfigDatabase.GetTemperaturCompensationConverter(
                                                                                            speedyCfgDataKey),
                                    speedyConfigDatabase.GetTemperaturCompensationSensor(speedyCfgDataKey),
                                    new ushort[] {
                                                     speedyCfgDataKey.CfgVersion
                                    },
                                    true);
            // Overrides the UOutOffset that WriteBaseDacValues took from the database.
            abstractSpeedyConfig.BSon.SetElement("Settings.Debug.UOutOffset", -1200f);
            return abstractSpeedyConfig;
        }


        /// <summary>
        /// Lists the serialized document bytes four per line, each line prefixed with the byte
        /// offset it starts at.
        /// </summary>
        public static string ConfigToHex(AbstractSpeedyConfig config)
        {
            var stringBuilder = new StringBuilder("pos: 0\t");
            var i = 0;
            foreach (var b in config.BSon.GetBytes(
                                                   SpeedyComControl
                                                       .SPEEDY_ALIGNMENT))
            {
                i++;
                stringBuilder.AppendFormat("0x{0:X2},", b);
                if (i % 4 == 0)
                {
                    // After 6 bytes the text reads "pos: 0\t" plus four bytes, then a line "pos:
                    // 4\t" with two bytes; each byte keeps its trailing comma.
                    stringBuilder.AppendFormat("\r\npos: {0}\t", i);
                }
            }

            return stringBuilder.ToString();
        }


        /// <summary>
        /// Lists the serialized bytes as comma-separated hex literals, blockSize per line, with the
        /// trailing separator removed.
        /// </summary>
        public static string GetConfigAsHex(BsonDocument bson, int blockSize = 16)
        {
            var stringBuilder = new StringBuilder();
            var i = 0;
            var bytes = bson.GetBytes(SpeedyComControl.SPEEDY_ALIGNMENT);
            foreach (var b in bytes)
            {
                i++;
                stringBuilder.AppendFormat("0x{0:X2},", b);
                if (i % blockSize == 0)
                {
                    stringBuilder.Append("\r\n\t");
                }
            }

            // The last byte's separator is either "," alone or ",\r\n\t" when it closed a full
            // line; with 32 bytes and blockSize 16 the text ends on a line break, so 4 characters
            // are cut, while with 20 bytes only the final comma is cut.
            var separatorLength = i % blockSize == 0 ? 4 : 1;
            stringBuilder.Remove(stringBuilder.Length - separatorLength, separatorLength);
            return stringBuilder.ToString();
        }


        /// <summary>
        /// Write the base dac values
        /// </summary>
        /// <param name="speedyCfgDataKey">the key for the item set to determine the base dac values</param>
        /// <param name="config">The configuration to write</param>
        public static void WriteBaseDacValues(ISpeedyCfgDataKey speedyCfgDataKey, AbstractSpeedyConfig config)
        {
            var baseDac = speedyConfigDatabase.GetBaseDac(speedyCfgDataKey);
            var debugPrefix = "Settings.Debug";
            config.BSon.SetElement(debugPrefix + ".ConfigVersion", speedyCfgDataKey.CfgVersion);
            // Database values are stored as floats regardless of their source type.
            config.BSon.SetElement(debugPrefix + ".Dac1Value", (float)baseDac.Dac1);
            config.BSon.SetElement(debugPrefix + ".Dac2Value", (float)baseDac.Dac2);
            config.BSon.SetElement(debugPrefix + ".UOutOffset", (float)baseDac.UOutOffset);
            var scatterCompPrefix = "Settings.Debug.ScatterComp";
            config.BSon.SetElement(scatterCompPrefix + ".AN.1", (float)baseDac.AN1);
            config.BSon.SetElement(scatterCompPrefix + ".AN.0", (float)baseDac.AN0);
            config.BSon.SetElement(scatterCompPrefix + ".BN.1", (float)baseDac.BN1);
            config.BSon.SetElement(scatterCompPrefix + ".BN.0", (float)baseDac.BN0);
            config.BSon.SetElement(scatterCompPrefix + ".CN.1", (float)baseDac.CN1);
            config.BSon.SetElement(scatterCompPrefix + ".CN.0", (float)baseDac.CN0);
            config.BSon.SetElement(scatterCompPrefix + ".DN.1", (float)baseDac.DN1);
            config.BSon.SetElement(scatterCompPrefix + ".DN.0", (float)baseDac.DN0);
            config.BSon.SetElement(scatterCompPrefix + ".EN.1", (float)baseDac.EN1);
            config.BSon.SetElement(scatterCompPrefix + ".EN.0", (float)baseDac.EN0);
            // The FN pair exists only for configuration version 2 and later.
            if (speedyCfgDataKey.CfgVersion >= AbstractSpeedyConfigProfile.SPEEDY_CONFIG_VERSION_2)
            {
                config.BSon.SetElement(scatterCompPrefix + ".FN.1", (float)baseDac.FN1);
                config.BSon.SetElement(scatterCompPrefix + ".FN.0", (float)baseDac.FN0);
            }

            // Keys older than version 4 stop here, so their documents have no GN pair.
            if (speedyCfgDataKey.CfgVersion < AbstractSpeedyConfigProfile.SPEEDY_CONFIG_VERSION_4)
            {
                return;
            }

            config.BSon.SetElement(scatterCompPrefix + ".GN.1", (float)baseDac.GN1);
            config.BSon.SetElement(scatterCompPrefix + ".GN.0", (float)baseDac.GN0);
        }


        /// <summary>
        /// Writes the easy calibration tolerances and set 1, then delegates set 2 to
        /// WriteEasyCal2Dacs.
        /// </summary>
        private static void WriteEasyCalibrationValues(ISpeedyCfgDataKey speedyCfgDataKey, AbstractSpeedyConfig config)
        {
            var easyCalibrationData = speedyConfigDatabase.GetEasyCalibrationData(speedyCfgDataKey);
            var prefix = "Settings.Debug";
            config.BSon.SetElement(prefix + ".ECalDac1", easyCalibrationData.ECalDac1);
            config.BSon.SetElement(prefix + ".ECalDac2", easyCalibrationData.ECalDac2);
            prefix = "Settings.Debug.Calibration";
            config.BSon.SetElement(prefix + ".FSensTol", easyCalibrationData.FsensTol);
            config.BSon.SetElement(prefix + ".UglTol", easyCalibrationData.UglTol);
            config.BSon.SetElement(prefix + ".FTFSensCal", easyCalibrationData.FTFSensCal);
            config.BSon.SetElement(prefix + ".FTUglCal", easyCalibrationData.FTUglCal);
            prefix = "Settings.Debug.Calibration.1";
            // Set 1 repeats the ECalDac values written just above under Settings.Debug.
            config.BSon.SetElement(prefix + ".Dac1Value", easyCalibrationData.ECalDac1);
            config.BSon.SetElement(prefix + ".Dac2Value", easyCalibrationData.ECalDac2);
            config.BSon.SetElement(prefix + ".FSens", easyCalibrationData.Fsens1);
            config.BSon.SetElement(prefix + ".Ugl", easyCalibrationData.Ugl1);
            config.BSon.SetElement(prefix + ".SensAMG", easyCalibrationData.SensAMG1);
            config.BSon.SetElement(prefix + ".SensANG", easyCalibrationData.SensANG1);
            config.BSon.SetElement(prefix + ".SensAMO", easyCalibrationData.SensAMO1);
            config.BSon.SetElement(prefix + ".SensANO", easyCalibrationData.SensANO1);
            // Set 2 is looked up with a cloned key whose cable length is 10, so the caller's key
            // keeps its own length.
            var speedyCfgDataKey10m = speedyCfgDataKey.Clone();
            speedyCfgDataKey10m.SystemCableLength = 10f;
            WriteEasyCal2Dacs(config, speedyCfgDataKey10m);
        }


        /// <summary>
        /// Writes calibration set 2 from the database row for the given key; callers pass a key
        /// with a 10 m cable.
        /// </summary>
        private static void WriteEasyCal2Dacs(AbstractSpeedyConfig config, ISpeedyCfgDataKey speedyCfgDataKey_10m)
        {
            var easyCalibrationData = speedyConfigDatabase.GetEasyCalibrationData(speedyCfgDataKey_10m);
            var prefix = "Settings.Debug.Calibration.2";
            config.BSon.SetElement(prefix + ".Dac1Value", easyCalibrationData.ECalDac1);
            config.BSon.SetElement(prefix + ".Dac2Value", easyCalibrationData.ECalDac2);
            config.BSon.SetElement(prefix + ".FSens", easyCalibrationData.Fsens1);
            // Unlike the other entries, Ugl is a fixed constant here and is not taken from the
            // database row.
            config.BSon.SetElement(prefix + ".Ugl", 42460);
            config.BSon.SetElement(prefix + ".SensAMG", easyCalibrationData.SensAMG1);
            config.BSon.SetElement(prefix + ".SensANG", easyCalibrationData.SensANG1);
            config.BSon.SetElement(prefix + ".SensAMO", easyCalibrationData.SensAMO1);
            config.BSon.SetElement(prefix + ".SensANO", easyCalibrationData.SensANO1);
        }


        /// <summary>
        /// Writes converter and sensor temperature compensation coefficients as indexed paths; with
        /// defaultCompensation the sensor gain, offset and AS terms are replaced by neutral values.
        /// </summary>
        public static void WriteCompensationValues(
            AbstractSpeedyConfig config,
            TemperatureCompensationConverter tempCompConv,
            TemperatureCompensationSensor tempCompSens,
            ushort[] cfgVersions,
            bool defaultCompensation = false)
        {
            var prefix = "Settings.Debug.TempCompConv.KFactor";
            var index = 0;
            // If any listed version is 4 or later, four indexed K-factors are written as KFactor.0
            // to KFactor.3; otherwise only Kfactor1 is written as one value at the bare KFactor
            // path.
            if (cfgVersions.Any(x => x >= AbstractSpeedyConfigProfile.SPEEDY_CONFIG_VERSION_4))
            {
                config.BSon.SetElement($"{prefix}.{index}", tempCompConv.Kfactor0);
                // The pre-increment makes these calls write indices 1, 2 and 3 after the index 0
                // write above.
                config.BSon.SetElement($"{prefix}.{++index}", tempCompConv.Kfactor1);
                config.BSon.SetElement($"{prefix}.{++index}", tempCompConv.Kfactor2);
                config.BSon.SetElement($"{prefix}.{++index}", tempCompConv.Kfactor3);
            }
            else
            {
                config.BSon.SetElement(prefix, tempCompConv.Kfactor1);
            }

            // Each group resets the index so its paths start at .0; for example AM gets .0, .1 and
            // .2.
            prefix = "Settings.Debug.TempCompConv.AM.";
            index = 0;
            config.BSon.SetElement(prefix + index, tempCompConv.A0m);
            config.BSon.SetElement(prefix + ++index, tempCompConv.A1m);
            config.BSon.SetElement(prefix + ++index, tempCompConv.A2m);
            prefix = "Settings.Debug.TempCompConv.AN.";
            index = 0;
            config.BSon.SetElement(prefix + index, tempCompConv.A0n);
            config.BSon.SetElement(prefix + ++index, tempCompConv.A1n);
            config.BSon.SetElement(prefix + ++index, tempCompConv.A2n);
            // Converter and sensor AM and AN terms always come from the database, even when
            // defaultCompensation is set.
            prefix = "Settings.Debug.TempCompSens.AM.";
            index = 0;
            config.BSon.SetElement(prefix + index, tempCompSens.A0m);
            config.BSon.SetElement(prefix + ++index, tempCompSens.A1m);
            config.BSon.SetElement(prefix + ++index, tempCompSens.A2m);
            config.BSon.SetElement(prefix + ++index, tempCompSens.A3m);
            config.BSon.SetElement(prefix + ++index, tempCompSens.A4m);
            prefix = "Settings.Debug.TempCompSens.AN.";
            index = 0;
            config.BSon.SetElement(prefix + index, tempCompSens.A0n);
            config.BSon.SetElement(prefix + ++index, tempCompSens.A1n);
            config.BSon.SetElement(prefix + ++index, tempCompSens.A2n);
            config.BSon.SetElement(prefix + ++index, tempCompSens.A3n);
            config.BSon.SetElement(prefix + ++index, tempCompSens.A4n);
            prefix = "Settings.Debug.TempCompSens.AG.";
            index = 0;
            // The neutral gain polynomial is 1, 0, 0, 0, so with defaultCompensation the gain
            // becomes a factor of one.
            config.BSon.SetElement(prefix + index, defaultCompensation ? 1f : tempCompSens.A0g);
            config.BSon.SetElement(prefix + ++index, defaultCompensation ? 0.0f : tempCompSens.A1g);
            config.BSon.SetElement(prefix + ++index, defaultCompensation ? 0.0f : tempCompSens.A2g);
            config.BSon.SetElement(prefix + ++index, defaultCompensation ? 0.0f : tempCompSens.A3g);
            // With defaultCompensation all offset and AS coefficients are zero.
            prefix = "Settings.Debug.TempCompSens.AO.";
            index = 0;
            config.BSon.SetElement(prefix + index, defaultCompensation ? 0.0f : tempCompSens.A0o);
            config.BSon.SetElement(prefix + ++index, defaultCompensation ? 0.0f : tempCompSens.A1o);
            config.BSon.SetElement(prefix + ++index, defaultCompensation ? 0.0f : tempCompSens.A2o);
            config.BSon.SetElement(prefix + ++index, defaultCompensation ? 0.0f : tempCompSens.A3o);
            prefix = "Settings.Debug.TempCompSens.AS.";
            index = 0;
            config.BSon.SetElement(prefix + index, defaultCompensation ? 0.0f : tempCompSens.A0s);
            config.BSon.SetElement(prefix + ++index, defaultCompensation ? 0.0f : tempCompSens.A1s);
            config.BSon.SetElement(prefix + ++index, defaultCompensation ? 0.0f : tempCompSens.A2s);
            config.BSon.SetElement(prefix + ++index, defaultCompensation ? 0.0f : tempCompSens.A3s);
        }


        /// <summary>
        /// Works out the measuring window from the sensor's range scaled by MRange/10 and shifted
        /// by the database gap; (0.5, 2.5) is returned when the key is not a SpeedyCfgDataKey or no
        /// sensor has its id.
        /// </summary>
        public static Tuple<float, float> GetMRangeMinMax(ISpeedyCfgDataKey _speedyCfgDataKey)
        {
            var tuple = new Tuple<float, float>(0.5f, 2.5f);
            if (_speedyCfgDataKey is SpeedyCfgDataKey)
            {
                var speedyCfgDataKey = _speedyCfgDataKey as SpeedyCfgDataKey;
                var eZ10801Sensor = _componentDatabase.GetComponent<AbstractEZEddyCurrentSensor>(
                                                                                                 e => e.ID ==
                                                                                                      speedyCfgDataKey
                                                                                                       .SensorId)
                                                       .FirstOrDefault();
                if (eZ10801Sensor != null)
                {
                    var rangeFactor = speedyCfgDataKey.MRange / 10f;
                    var rangeMin = eZ10801Sensor.MRangeMin * rangeFactor;
                    var rangeMax = eZ10801Sensor.MRangeMax * rangeFactor;
                    var sensorGap = speedyConfigDatabase.GetSensorGap(speedyCfgDataKey);
                    // A missing gap record falls back to an offset of 0.5.
                    var offset = (float)(sensorGap?.Gap ?? 0.5);
                    // A negative lower bound is pushed up by its size; for sensor range -0.5..2,
                    // MRange 10 and no gap, the offset becomes 1.0 and the result is (0.5, 3.0).
                    if (rangeMin < 0f)
                    {
                        offset += Abs(rangeMin);
                    }

                    rangeMin += offset;
                    rangeMax += offset;
                    tuple = new Tuple<float, float>(rangeMin, rangeMax);
                }
            }

            return tuple;
        }


        public static void WriteDefaultLinearizationValues(
            IEnumerable<LinearizationDataEntry> linData,
            AbstractSpeedyConfig config)
        {
            var inputPath = "Settings.UI.Lin.Value.{0}.I";
            var outputPath = "Settings.UI.Lin.Value.{0}.O";
            // Both a null and an empty sequence fall through to the exception below, which
            // GetDefaultConfig does not catch.
            if (linData != null && linData.Count() > 0)
            {
                for (var i = 0; i < linData.Count(); i++)
                {
                    config.BSon.SetElement(string.Format(outputPath, i), linData.ElementAt(i).Output);
                    config.BSon.SetElement(string.Format(inputPath, i), linData.ElementAt(i).Input);
                }

                return;
            }

            throw new NullReferenceException("No linearization data found for this device.");
        }


        /// <summary>
        /// Writes three DAC calibration points from the measuring window: its upper end, its middle
        /// and its lower end, each with a fixed voltage.
        /// </summary>
        public static void WriteDefaultLinearizationPoints(
            ISpeedyCfgDataKey speedyCfgDataKey,
            AbstractSpeedyConfig config)
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat(
                                ">{0}(speedyCfgDataKey.OutputType: {1})", MethodBase.GetCurrentMethod().Name,
                                speedyCfgDataKey?.OutputType);
            }

            var positionPath = "Settings.ConfigRestore.Dac.{0}.Pos";
            var voltagePath = "Settings.ConfigRestore.Dac.{0}.Volt";
            var mRangeMinMax = GetMRangeMinMax(speedyCfgDataKey);
            config.BSon.SetElement(string.Format(positionPath, 1), mRangeMinMax.Item2);
            config.BSon.SetElement(string.Format(voltagePath, 1), -18f);
            // The middle point is halfway across the window; for (0.5, 3.0) the positions written
            // are 3.0, 1.75 and 0.5.
            config.BSon.SetElement(string.Format(positionPath, 2), (mRangeMinMax.Item2 - mRangeMinMax.Item1) / 2f + mRangeMinMax.Item1);
            config.BSon.SetElement(string.Format(voltagePath, 2), -10f);
            config.BSon.SetElement(string.Format(positionPath, 3), mRangeMinMax.Item1);
            config.BSon.SetElement(string.Format(voltagePath, 3), -2f);
            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            }
        }


        /// <summary>
        /// Rescales ISO-style outputs around the center value 10000 to the narrower API span; input
        /// that is already API is returned as the same sequence.
        /// </summary>
        public static IEnumerable<ushort> CalculateAPI(
            OuputSensitivitySelect inputsType,
            IEnumerable<ushort> inputs)
        {
            if (inputsType == OuputSensitivitySelect.API)
            {
                return inputs;
            }

            var isoMin = 2000;
            var isoMax = 18000;
            var apiVolts = 7.87f;
            var isoSpan = (short)(isoMax - isoMin);
            // The API span is about 15740, twice 7.87 V in millivolts, compared with an ISO span
            // of 16000.
            var apiSpan = (short)(apiVolts * 2f * 1000f);
            var center = (short)((isoMax + isoMin) / 2);
            var result = new List<ushort>();
            foreach (var item in inputs)
            {
                // Integer arithmetic: 10000 stays 10000, 18000 maps to about 17870 and 2000 to
                // about 2130, matching the API limits in CalculateISO; the division truncates
                // toward zero.
                var scaled = (item - center) * apiSpan / isoSpan + center;
                result.Add((ushort)scaled);
            }

            return result;
        }


        /// <summary>
        /// Inverse of CalculateAPI, stretching API values around the center 10000 back to the 16000
        /// ISO span.
        /// </summary>
        public static IEnumerable<ushort> CalculateISO(IEnumerable<ushort> API_Inputs)
        {
            var isoVolts = 8f;
            var apiMin = (short)2130;
            var apiMax = (short)17870;
            var isoSpan = (short)(isoVolts * 2f * 1000f);
            var apiSpan = 15737.5f;
            var center = (short)((apiMax + apiMin) / 2);
            var result = new List<ushort>();
            foreach (var item in API_Inputs)
            {
                // The float span makes this division fractional, and the ushort cast truncates;
                // 17870 gives 10000 + 7870 * 16000 / 15737.5 ≈ 18001.27, stored as 18001.
                var scaled = (item - center) * isoSpan / apiSpan + center;
                result.Add((ushort)scaled);
            }

            return result;
        }


        /// <summary>
        /// A missing path reads as 0, cast to the enum.
        /// </summary>
        public ConfigurationType GetConfigurationType()
        {
            return (ConfigurationType)BSon.GetElementValueOrFallback("Settings.ConfigRestore.ConfigurationType", (short)0);
        }


        public int GetSelectedCalibration()
        {
            // A missing path yields calibration index 0, the value GetDefaultConfig writes.
            return BSon.GetElementValueOrFallback("Settings.ConfigRestore.SelectedCalibration", 0);
        }


        /// <summary>
        /// Three states: null when the path was never written, otherwise the stored flag.
        /// </summary>
        public bool? GetAlreadyCalibratedConfig()
        {
            var path = "Settings.ConfigRestore.AlreadyCalibratedConfig";
            return BSon.PathExist(path) ? (bool?)BSon.GetElementValue<bool>(path) : null;
        }

        #endregion
    }
}
