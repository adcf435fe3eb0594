/*
 * The root block of a configuration, holding a version number and a list of networks. In binary it
 * is the version in two bytes followed by the networks as a nested GateFactory block stream. In
 * JSON it is an object with Version, an optional CustomNames list that maps target IDs to user
 * names, and Networks. FromJson fills this existing instance rather than creating a new one, and
 * ToJson writes whatever names the instance holds in UserDefinedNames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using log4net;
using log4net.Appender;
using log4net.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JalbeVex.Gates.GateSettings;
using CommonDAVFramework;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using ByteSerializer;
using Newtonsoft.Json.Converters;
using WendyBaseInterface;
using System.Windows.Media.Animation;

namespace JalbeVex.Blocks
{
    [GateFunctionCode(00)]
    public class ConfigBlock : AbstractGate
    {


        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public ConfigBlock() : base()
        {
        }

        /// <summary>
        /// Hidden from the property UI; each set raises PropertyChanged for ID.
        /// </summary>
        [Visible(false)]
        public override ushort ID {
            get { return _id; }
            set
            {
                _id = value;
                RaisePropertyChanged("ID");
            }
        }

        private List<NetworkGate> _networks = new List<NetworkGate>();

        public List<NetworkGate> Networks
        {
            get { return _networks; }
            set { _networks = value; }
        }

        private UInt16 _version = 0;

        public UInt16 Version
        {
            get { return _version; }
            set { _version = value; }
        }

        public override byte[] GetBytes()
        {
            List<byte> result = new List<byte>();
            // The version comes first so ParseBytes can read it from the first two bytes before
            // handing the rest to GateFactory.
            result.AddRange(BitConverter.GetBytes(Version));
            result.AddRange(GateFactory.GetBlockBytes(Networks.Cast<AbstractGate>().ToList()));
            return result.ToArray();
        }

        public new static ConfigBlock ParseBytes(byte[] bodyBytes, List<AbstractGate> context)
        {
            var block = new ConfigBlock();
            block.Version = BitConverter.ToUInt16(bodyBytes, 0);
            // Everything after the two version bytes is a nested header-and-body stream. Each
            // block in it must be a NetworkGate, or the Cast throws InvalidCastException when
            // AddRange enumerates it.
            byte[] networkBytes = new byte[bodyBytes.Length - 2];
            Array.Copy(bodyBytes, 2, networkBytes, 0, networkBytes.Length);
            block._networks.AddRange(GateFactory.ParseBytes(networkBytes).Cast<NetworkGate>());
            return block;
        }

        /// <summary>
        /// Each network is wrapped in a new LogicInput on every call, so HasError covers every
        /// network even though the block keeps no real inputs.
        /// </summary>
        public override IEnumerable<LogicInput> LogicInputsNodes => Networks.Select(x => new LogicInput() { Child = x});

        /// <summary>
        /// Networks are not removed through the input-removal path, so this call does nothing.
        /// </summary>
        public override void RemoveInput(LogicNode node)
        {
            return;
        }

        public override string Name => "Config";

        public override bool HasError => LogicInputsNodes.Any(x => x.ChildHasError);

        //Keine Einstellungen
        protected override IEnumerable<AbstractGateSetting> CreateSettings()
        {
            return new List<AbstractGateSetting>() { };
        }

        public override bool ShouldSerializeUserDefinedNames()
        {
            return true;
        }

        public override string ToJson()
        {
            StringBuilder result = new StringBuilder("{");
            StringBuilder customNames = new StringBuilder("");
            // When UserDefinedNames is null, the CustomNames property is left out entirely.
            if (UserDefinedNames != null)
            {
                customNames.Append(",\"CustomNames\":[");
                foreach (var item in UserDefinedNames)
                {
                    // Names are written as escaped JSON strings.
                    customNames.AppendFormat("{{\"TargetID\":{0},\"Name\":{1}}},", item.Key, JsonConvert.ToString(item.Value));
                }
                // The comma after the last name is dropped, and an empty dictionary gives [].
                // Example with one name:
                // {"Version":2,"CustomNames":[{"TargetID":7,"Name":"Pump"}],"Networks":[...]}.
                if (UserDefinedNames.Count > 0) 
                    customNames.Remove(customNames.Length - 1, 1);

                customNames.Append("]");
            }
            result.AppendFormat("\"Version\":{0}{1},\"Networks\":[", Version, customNames.ToString());

            result.Append(GateFactory.ToJson(Networks.Cast<AbstractGate>().ToList()));
            result.Append("]}");

            return result.ToString();
        }

        /// <summary>
        /// Returns null if the text does not parse to a JSON object; otherwise it overwrites the
        /// version, names and networks of this instance and returns it.
        /// </summary>
        public ConfigBlock FromJson(string json)
        {
            var root = JsonConvert.DeserializeObject(json) as JObject;
            if (root == null)
                return null;


            SetVersion(root.Property("Version"));
            SetUserDefinedNames(root.Property("CustomNames"));
            
            var networks = new List<NetworkGate>();
            foreach (var item in root["Networks"])
            {
                // A network that fails to parse is logged and skipped, so one bad entry does not
                // stop the rest from loading.
                try
                {
                    var network = new NetworkGate();
                    network.ID = (UInt16)item["NW"];
                    network.Root = GateFactory.ParseJson(item["Output"]);
                    networks.Add(network);
                }
                catch (Exception e)
                {
                    Log.Error(e,e);
                }

            }
            // The old list is cleared in place first, so if no network parsed, that emptied list
            // stays as Networks.
            Networks.Clear();
            if (networks.Count > 0)
                Networks = networks;
            return this;
        }

        private void SetVersion(JProperty version)
        {
            // Version stays unchanged when the property is absent.
            if (version != null && version.HasValues)
                Version = (UInt16)version.Value;
        }

        private void SetUserDefinedNames(JProperty customNames)
        {
            // Names are replaced only when CustomNames is present. Entries without a TargetID are
            // skipped, and a repeated TargetID makes Dictionary.Add throw.
            if (customNames != null && customNames.HasValues)
            {
                if(UserDefinedNames == null)
                    UserDefinedNames = new Dictionary<UInt16, string>();

                UserDefinedNames.Clear();
                foreach (JObject item in customNames.Values())
                {
                    var targetId = item.Property("TargetID");
                    if (targetId != null && targetId.HasValues)
                    {
                        UserDefinedNames.Add((UInt16)targetId.Value, (item.Property("Name").Value).ToString());
                    }
                }
            }
        }

        public override string ToolTipText => "";

        public override string UserDefinedName => null;
    }
}
