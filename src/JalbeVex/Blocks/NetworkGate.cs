/*
 * The top of a logic network: holds the root node of a tree of gates and leaves, and wraps that
 * tree for binary and JSON output. Bytes are produced by walking the tree through GateFactory, and
 * parsing takes the last block from the body as the root. HasError is raised whenever the root is
 * replaced or raises any property change. The error check covers child errors, a root that is not
 * a gate, and the limits of 5 levels and 20 gates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using CommonDAVFramework.Attributes;
using CommonUIInterfaces.I18n;
using Newtonsoft.Json.Linq;
using JalbeVex.Gates.GateSettings;

namespace JalbeVex.Blocks
{
    /// <summary>
    ///     Datenklasse für das Netzwerk-Gatter
    /// </summary>
    [GateFunctionCode(1)]
    public class NetworkGate : AbstractGate
    {
        
        private readonly I18NResourceDictionary strings = new I18NResourceDictionary { ModuleId = "SharedDictionaries_Gobal" };
        private LogicNode _root;

        [Visible(false)]
        public override ushort ID
        {
            get { return _id; }
            set { _id = value; RaisePropertyChanged("ID"); }
        }

        public LogicNode Root
        {
            get { return _root; }
            set
            {
                if (_root != null)
                {
                    // Unsubscribe from the old root so that it no longer re-raises HasError on
                    // this network.
                    PropertyChangedEventManager.RemoveHandler(_root, _root_PropertyChanged, string.Empty);
                }
                _root = value;
                RaisePropertyChanged("Root");
                if (_root != null)
                {
                    PropertyChangedEventManager.AddHandler(_root, _root_PropertyChanged, string.Empty);
                }
                // Called with null arguments so that HasError is raised for the new root even if
                // the root itself raises nothing.
                _root_PropertyChanged(null, null);
            }
        }

        private void _root_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on the root re-raises HasError. Changes deeper in the tree
            // arrive here only when the root itself raises an event.
            RaisePropertyChanged("HasError");
        }

        public override byte[] GetBytes() {
            // A null root or a leaf root produces an empty body.
            if (!(Root is AbstractGate))
                return new byte[0];
            return GateFactory.GetBlockBytes(GateFactory.TraversBlocks(Root as AbstractGate));
        }

        public static NetworkGate ParseBytes(byte[] bodyBytes, List<AbstractGate> context)
        {
            return new NetworkGate
            {
                Root = GateFactory.ParseBytes(bodyBytes).LastOrDefault()
            };
        }

        public override IEnumerable<LogicInput> LogicInputsNodes
        {
            // A new slot wrapping the root is built on every call. HasError uses it to fold the
            // root's own error in through ChildHasError.
            get { return new List<LogicInput> {new LogicInput {Child = Root}}; }
        }

        /// <summary>
        ///     Reserviert - wird im GUI nicht verwendet.
        /// </summary>
        public override string Name
        {
            get { return "NW"; }
        }

        /// <summary>
        ///     Entfernt einen Eingang aus dem Baum
        /// </summary>
        /// <param name="node"></param>
        public override void RemoveInput(LogicNode node)
        {
            // Only the root is handled; for any other node this method changes nothing.
            var gate = node as AbstractGate;
            if (Root == node)
            {
                if (gate != null)
                {
                    // If the root gate has exactly one connected input, that input's child is
                    // promoted to root. Otherwise, for example with two connected inputs or with a
                    // leaf root, the whole tree is cleared.
                    if (gate.LogicInputsNodes.Count(y => y.Child != null) == 1)
                    {
                        Root = gate.LogicInputsNodes.First(y => y.Child != null).Child;
                        return;
                    }
                }
                Root = null; 
            }
        }

        public override bool HasError
        {
            get
            {
                // An empty network is not an error. Otherwise, the network is in error if the root
                // has an error, is a leaf rather than a gate, or breaks the size limits.
                return Root != null &&
                       (LogicInputsNodes.Any(x => x.ChildHasError) || !(Root is AbstractGate) || !checkNetworkLimits());
            }
        }
        protected override IEnumerable<AbstractGateSetting> CreateSettings()
        {
            return new List<AbstractGateSetting>();
        }
        /// <summary>
        /// Prüft, ob die Netzwerk-Grenzen eingehalten werden
        /// </summary>
        /// <returns>Wahrheitswert des Tests</returns>
        private bool checkNetworkLimits()
        {
            // Starts at 1 so that the root gate itself is counted.
            var count = 1;
            var parent = Root as AbstractGate;
            // Example: an OR root with two AND children that have only leaf inputs. Each AND
            // returns 1, so the OR returns 2, and the count is 1 + 2 = 3, which is within the
            // limits of 5 and 20.
            return parent == null || (TraversAndCheckLimit(parent, ref count) <= 5 && count <= 20);
        }

        private int TraversAndCheckLimit(AbstractGate node, ref int gateCnt) {
            // Counts this node's gate children before descending into them; leaves add nothing. A
            // gate reached through two inputs is counted twice.
            gateCnt += node.LogicInputsNodes.Count(x => x.Child is AbstractGate);
            var maximum = 0;
            foreach (var g in node.LogicInputsNodes.Select(x => x.Child).OfType<AbstractGate>()) {
                maximum = Math.Max(maximum, TraversAndCheckLimit(g, ref gateCnt));
            }
            // Returns the number of gate levels from this node down, including the node itself.
            return maximum + 1;
        }
        /// <summary>
        /// Zur Ausgabe in das JSON-Dashboard
        /// </summary>
        public override string ToJson()
        {
            // An empty network, or one whose root is a plain leaf, is given as null, not as an
            // empty object.
            if (!(Root is AbstractGate))
                return null;

            var result = new StringBuilder("{");
            // Produces, for example, {"NW":3,"Output":{...}}, with the root gate's own JSON nested
            // under "Output".
            result.AppendFormat("\"NW\":{0},\"Output\":", ID);
            result.Append((Root as AbstractGate).ToJson());
            result.Append("}");
            return result.ToString();
        }

        public override string ToolTipText
        {
            // The network shows no tooltip and has no user-defined name.
            get { return ""; }
        }
        public override string UserDefinedName
        {
            get { return null; }
        }
    }
}
