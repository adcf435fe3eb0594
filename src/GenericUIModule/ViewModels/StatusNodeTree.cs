using System.Collections.Generic;
using System.Linq;

namespace GenericUIModule.ViewModels
{
    /// <summary>
    /// A status tree as shown in the Modbus configurator: every node knows its dotted path from
    /// the root, by name (Path) and by display name (DisplayPath), and a value that can be mapped
    /// to a Modbus register names its ModbusUserCfgGroupType.
    /// </summary>
    public class StatusNodeTree
    {
        private readonly AbstractStatusElement _node;
        private readonly string _path;
        private readonly string _displayPath;
        private readonly List<StatusNodeTree> _children;

        public StatusNodeTree(AbstractStatusElement node)
            : this(node, null, null)
        {
        }

        private StatusNodeTree(AbstractStatusElement node, string parentPath, string parentDisplayPath)
        {
            _node = node;
            _path = parentPath == null ? node.Name : parentPath + "." + node.Name;
            _displayPath = parentDisplayPath == null ? node.DisplayName : parentDisplayPath + "." + node.DisplayName;
            _children = node is StatusNodeElement sne
                ? sne.Childern.Select(x => new StatusNodeTree(x, _path, _displayPath)).ToList()
                : new List<StatusNodeTree>();
        }

        public AbstractStatusElement Node
        {
            get { return _node; }
        }

        public string Path
        {
            get { return _path; }
        }

        public string DisplayPath
        {
            get { return _displayPath; }
        }

        public List<StatusNodeTree> Children
        {
            get { return _children; }
        }

        /// <summary>
        /// The ModbusUserCfgGroupType name of a value read from the device, or null for groups,
        /// constants and values that no register type holds.
        /// </summary>
        public string ModbusUserCfgDataType
        {
            get
            {
                if (_node is NumericStatusValueElement numeric && !numeric.IsConstandValue)
                {
                    var type = numeric.NumDataType;
                    if (type == typeof(byte) || type == typeof(sbyte))
                        return ModbusUserCfgGroupType.INT8.ToString();
                    if (type == typeof(short) || type == typeof(ushort))
                        return ModbusUserCfgGroupType.INT16.ToString();
                    if (type == typeof(int) || type == typeof(uint))
                        return ModbusUserCfgGroupType.INT32.ToString();
                    if (type == typeof(long) || type == typeof(ulong))
                        return ModbusUserCfgGroupType.INT64.ToString();
                    if (type == typeof(float) || type == typeof(double))
                        return ModbusUserCfgGroupType.FLOAT32.ToString();
                }
                if (_node is BoolStatusValueElement boolean && !boolean.IsConstandValue)
                    return ModbusUserCfgGroupType.BOOL.ToString();
                if (_node is DateTimeStatusValueElement dateTime && !dateTime.IsConstandValue)
                    return ModbusUserCfgGroupType.DateTime.ToString();
                if (_node is TextStatusValueElement text && !text.IsConstandValue)
                    return ModbusUserCfgGroupType.STRING.ToString();
                return null;
            }
        }
    }
}
