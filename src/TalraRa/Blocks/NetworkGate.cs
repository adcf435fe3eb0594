/*
 * Wraps one logic network whose Root is the final gate, serializes it as a list of blocks and
 * checks it against size limits. Any property change on the root re-raises HasError, through a
 * weak subscription moved whenever Root is replaced. HasError treats an empty network as fine but
 * flags a leaf root, an input error, more than five gate levels or more than 20 counted gates.
 * RemoveInput splices the root out when it has exactly one connected input.
 */
using CommonDAVFramework.Attributes;
using CommonUIInterfaces.I18n;
using TalraRa.Gates.GateSettings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace TalraRa.Blocks
{
    [GateFunctionCode(1)]
    public class NetworkGate : AbstractGate
    {
        [Visible(false)]
        public override UInt16 ID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
                RaisePropertyChanged(nameof(ID));
            }
        }

        private CommonUIInterfaces.I18n.I18NResourceDictionary strings = new I18NResourceDictionary()
        {
            ModuleId = "SharedDictionaries_Gobal"
        };

        private LogicNode _root;
        public LogicNode Root
        {
            get
            {
                return _root;
            }
            set
            {
                if (_root != null)
                {
                    // The old root is unsubscribed first, so only the current root can raise
                    // HasError here.
                    PropertyChangedEventManager.RemoveHandler(_root, _root_PropertyChanged, string.Empty);
                }
                _root = value;
                RaisePropertyChanged(nameof(Root));
                if (_root != null)
                {
                    PropertyChangedEventManager.AddHandler(_root, _root_PropertyChanged, string.Empty);
                }
                // Raises HasError once for the new root, including when it is null.
                _root_PropertyChanged(null, null);
            }
        }

        private void _root_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(HasError));
        }
        #region API

        /// <summary>
        /// Konvertiert den Block in eine Byte-Repräsentation
        /// </summary>
        public override byte[] GetBytes()
        {
            // Only a gate root is serialized; a leaf or null root yields an empty array.
            if (Root is AbstractGate)
            {
                return GateFactory.GetBlockBytes(GateFactory.TraversBlocks(Root as AbstractGate));
            }
            return new byte[0];
        }

        /// <summary>
        /// Erzeugt einen Block aus seiner Byte-Repräsentation
        /// </summary>
        public static NetworkGate ParseBytes(byte[] bodyBytes, List<AbstractGate> context)
        {
            // The root is the last block parsed from the body; an empty body gives a null Root.
            return new NetworkGate
            {
                Root = GateFactory.ParseBytes(bodyBytes).LastOrDefault()
            };
        }
        #endregion

        public override IEnumerable<LogicInput> LogicInputsNodes
        {
            get
            {
                // A new wrapper is built on every read, so changes made to it are not kept.
                return new List<LogicInput> { new LogicInput { Child = this.Root } }; ;
            }
        }

        public override string Name => "NW";

        public override void RemoveInput(LogicNode node)
        {
            AbstractGate gate = node as AbstractGate;
            if (Root == node)
            {
                // Example: removing a root OR gate with one connected input makes that input's
                // child the new root; with zero or several connected inputs, or a leaf root, the
                // network becomes empty. Nodes other than Root are ignored.
                if (gate != null && gate.LogicInputsNodes.Count(y => y.Child != null) == 1)
                {
                    Root = gate.LogicInputsNodes.First(y => y.Child != null).Child;
                }
                else
                {
                    Root = null;
                }
            }
        }

        public override bool HasError
        {
            get
            {
                if (Root == null)
                {
                    // not the networks problem
                    return false;
                }

                // The wrapper's ChildHasError here is Root.HasError, since Root is not null at
                // this point.
                return LogicInputsNodes.Any(x => x.ChildHasError) || !(Root is AbstractGate) || !checkNetworkLimits();
            }
        }

        protected override IEnumerable<AbstractGateSetting> CreateSettings()
        {
            return new List<AbstractGateSetting>();
        }


        private bool checkNetworkLimits()
        {
            // The count starts at 1 for the network output; the root gate itself is not added,
            // only the gate children of each visited gate.
            int gateCnt = 1; // the network output

            if (!(Root is AbstractGate))
            {
                return true;
            }

            return TraversAndCheckLimit(Root as AbstractGate, ref gateCnt) <= 5 && gateCnt <= 20;
        }


        private int TraversAndCheckLimit(AbstractGate node, ref int gateCnt)
        {
            // A gate reachable through two paths is counted and descended once per path.
            gateCnt += node.LogicInputsNodes.Count(x => x.Child is AbstractGate);
            int level = 0;
            foreach (var child in from x in node.LogicInputsNodes.Select(x => x.Child).OfType<AbstractGate>() select x)
            {
                level = Math.Max(level, TraversAndCheckLimit(child, ref gateCnt));
            }
            // A gate with no gate children is level 1. Example: a root with two gate children that
            // have only leaves returns depth 2 and leaves gateCnt at 3.
            return level + 1;
        }


        /// <summary>
        /// Returns null for an empty network or a leaf root, so callers must handle a missing entry.
        /// </summary>
        public override string ToJson()
        {
            if (!(Root is AbstractGate))
            {
                return null;
            }
            var strb = new StringBuilder("{");
            // Writes {"NW":id,"Output":root JSON}.
            strb.AppendFormat("\"NW\":{0},\"Output\":", (int)ID);
            strb.Append((Root as AbstractGate).ToJson());
            strb.Append("}");
            return strb.ToString();
        }


        public override string ToolTipText => "";

        public override string UserDefinedName => null;
    }
}
