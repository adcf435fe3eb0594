namespace JalbeVex.Profile
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Input;
    using global::JalbeVex.Blocks;
    using global::JalbeVex.View;
    using CommonDAVFramework.Helper;
    using CommonUIInterfaces.I18n;
    using Prism.Commands;
    using CommonUIInterfaces.UiMessages;
    using Prism.Mvvm;
    
    /// <summary>
    /// View model for editing one logic network. It also handles drag and drop between the node
    /// library and the network tree.
    /// </summary>
    public class NetworkEditorViewModel : BindableBase, IDragDropHandler
    {
        private IMsgProvider msgProvider;
        
        private Ii18nManager i18nManager;
        
        private ResourceDictionary strings;
        
        private UserDefinedNamesModel _userDefinedNamesModel;
        
        private ChangeDetector<NetworkEditorViewModel> _changeDetector;
        private bool _hasChanges;
        
        private ConfigBlock _config;
        
        private NetworkGate _network;

        private DelegateCommand<LogicNode> _deleteNodeCmd;
        private DelegateCommand<LogicNode> _selectNodeCmd;

        private IEnumerable<LogicNodeLibraryGroup> _nodeLibrary;

        private LogicNode _selectedNode;

        /// <summary>
        /// Config must be set before the library is built and before any drag, because CreateNode
        /// and ConvertToGate read from it.
        /// </summary>
        public NetworkEditorViewModel(NetworkGate network, ConfigBlock cfg, UserDefinedNamesModel userDefinedNamesModel)
        {
            this.i18nManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<Ii18nManager>();
            this.strings = i18nManager.GetResourceDictionary("SharedDictionaries_Gobal");
            this._userDefinedNamesModel = userDefinedNamesModel;
            this.Config = cfg;
            this.Network = network;
            InitCommands();
            this._nodeLibrary = LogicNodeLibrary.CreateLibraryList();
            msgProvider = CommonServiceLocator.ServiceLocator.Current.GetInstance<IMsgProvider>();
            // A weak event subscription, so the names model does not keep this editor alive.
            System.ComponentModel.PropertyChangedEventManager.AddHandler(_userDefinedNamesModel, UserDefinedNamesModel_PropertyChanged, "UserDefinedNames");
            // Applies the current names once at start, because the handler only runs on later
            // changes.
            UserDefinedNamesModel_PropertyChanged(null, null);
        }

        public void UpdateLogicNodeLibrary()
        {
            LogicNodeLibrary.LibraryListUpdate(NodeLibrary, Config);
        }

        /// <summary>
        /// Names are pushed into the whole network tree and into every library dummy, so both show
        /// the user's names.
        /// </summary>
        private void UserDefinedNamesModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            SetUserDefinedNames(this.Network, this._userDefinedNamesModel.UserDefinedNames);
            foreach (LogicNodeLibraryGroup group in NodeLibrary)
            {
                foreach (LogicNodeLibraryItem item in group.Items)
                {
                    item.DisplayDummy.UserDefinedNames = this._userDefinedNamesModel.UserDefinedNames;
                }
            }
        }

        /// <summary>
        /// Creates the change detector and records the current property values as the originals for
        /// later comparison.
        /// </summary>
        private void InitChangeDetector()
        {
            // create change detector to check neccessity of saving
            _changeDetector = new ChangeDetector<NetworkEditorViewModel>(this);

            // set acction to set changes neccessity
            _changeDetector.SetHasChanges = x => HasChanges = x;

            // set original values of properties
            _changeDetector.SetOriginals();
        }

        public bool HasChanges
        {
            get { return _hasChanges; }
            private set { _hasChanges = value; RaisePropertyChanged("HasChanges"); }
        }

        private void InitCommands()
        {
            this._deleteNodeCmd = new DelegateCommand<LogicNode>(DeleteNode);
            this._selectNodeCmd = new DelegateCommand<LogicNode>(x => this.SelectedNode = x);
        }

        public ConfigBlock Config
        {
            get { return this._config; }
            set { this._config = value; RaisePropertyChanged("Config"); }
        }

        public NetworkGate Network
        {
            get { return this._network; }
            // The handler is moved from the old network to the new one, so edits to a replaced
            // network no longer mark changes.
            set
            {
                if (this._network != null)
                {
                    System.ComponentModel.PropertyChangedEventManager.RemoveHandler(this._network, this._network_PropertyChanged, string.Empty);
                }

                this._network = value;

                if (this._network != null)
                {
                    // An empty property name subscribes to every property change, so any change on
                    // the network sets HasChanges.
                    System.ComponentModel.PropertyChangedEventManager.AddHandler(this._network, this._network_PropertyChanged, string.Empty);
                }

                RaisePropertyChanged("Network");
            }
        }

        private void _network_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            HasChanges = true;
        }

        /// <summary>
        /// Finds the parent before any confirmation, by searching every gate for an input that
        /// holds this node.
        /// </summary>
        private void DeleteNode(LogicNode node)
        {
            AbstractGate parent = GateFactory.TraversBlocks(this.Network).FirstOrDefault(x => x.LogicInputsNodes.Any(y => y.Child == node));

            if (node != null && node is AbstractGate)
            {
                // suspect destructing gates
                if (((AbstractGate)node).LogicInputsNodes.Count(x => x.Child != null) > 1)
                {
                    // Only the first button, Delete, goes ahead. Cancel or closing the dialog
                    // keeps the gate.
                    if (msgProvider.ShowModalMsg(strings["lblConfirm"] as string, strings["msgDeleteGate"], 
                        ButtonSetEnum.OkCancel, ErrorLevelEnum.Question, 
                        new ButtonStrings("lblDeleteBtn", "lblDontDeleteBtn", null, null, this.i18nManager, null)) != ResultEnum.Ok)
                    {
                        return;
                    }
                }
            }
            // A node with no parent, such as the network root, is not removed. Only the selection
            // changes.
            if (parent != null)
            {
                parent.RemoveInput(node);
                HasChanges = true;
            }
            // Selection moves to the parent, except when the parent is the network itself, which
            // is never selected.
            this.SelectedNode = (parent is NetworkGate) ? null : parent;
        }

        public ICommand SetUserDefinedNameCmd { get { return _userDefinedNamesModel.SetUserDefinedNameCmd; } }

        public ICommand DeleteNodeCmd { get { return this._deleteNodeCmd; } }

        public ICommand SelectNodeCmd { get { return this._selectNodeCmd; } }

        public IEnumerable<LogicNodeLibraryGroup> NodeLibrary { get { return _nodeLibrary; } }

        /// <summary>
        /// Every concrete LogicNode type with a parameterless constructor, except ConfigBlock and
        /// NetworkGate.
        /// </summary>
        public List<Type> LogicBlockTypes
        {
            get
            {
                return
                    typeof(GateFactory).Assembly.GetTypes().
                        Where(x => x.IsAbstract == false).
                        Where(x => typeof(LogicNode).IsAssignableFrom(x)).
                        Where(x => x != typeof(ConfigBlock)).
                        Where(x => x != typeof(NetworkGate)).
                        Where(x => x.GetConstructor(new Type[] { }) != null).
                        ToList();
            }
        }

        /// <summary>
        /// Must agree with Drop. Any target and data pair accepted here needs a matching branch in
        /// Drop.
        /// </summary>
        public bool FitsDrop(object dropData, object dropTarget)
        {
            if (dropTarget != null && dropTarget is NetworkGate)
            {
                NetworkGate net = dropTarget as NetworkGate;
                if (dropData is AbstractGate)
                {
                    return true;
                }
                if (dropData is LogicLeaf)
                {
                    // A leaf dropped on the network either wraps the existing root as a new gate,
                    // or becomes the root if the network is empty.
                    return ((LogicLeaf)dropData).CanConvertToGate() || net.Root == null;
                }
            }
            if (dropTarget != null && dropTarget is LogicInput)
            {
                // A leaf dropped on an occupied input has to become a gate that keeps the existing
                // child. Otherwise that child would be lost.
                if (((LogicInput)dropTarget).Child != null && dropData!= null && dropData is LogicLeaf)
                {
                    return ((LogicLeaf)dropData).CanConvertToGate();
                }
                else if (dropData is LogicNode)
                {
                    return true;
                }
            }

            if (dropTarget != null && dropTarget is AbstractMultiInputBlock && dropData is LogicNode)
            {
                return true;
            }

            if (dropTarget != null && dropTarget is LogicLeaf && dropData is LogicLeaf)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Inserting never discards a subtree. The node already at the drop point becomes the first
        /// input of the dropped gate.
        /// </summary>
        public void Drop(object dropData, object dropTarget)
        {
            if (dropTarget is NetworkGate)
            {
                NetworkGate node = (NetworkGate)dropTarget;

                if (dropData is AbstractGate)
                {
                    AbstractGate gate = (AbstractGate)dropData;

                    // The old root is pushed below the new gate. Multi-input blocks get an extra
                    // input; other gates reuse their first input.
                    if (node.Root != null)
                    {
                        if (dropData != null && dropData is AbstractMultiInputBlock)
                        {
                            ((AbstractMultiInputBlock)dropData).LogicInputs.Add(new LogicInput()
                            {
                                Child = node.Root
                            });
                        }
                        else if (dropData != null && dropData is AbstractGate)
                        {
                            ((AbstractGate)dropData).LogicInputsNodes.FirstOrDefault().Child = node.Root;
                        }
                    }
                    node.Root = gate;
                }
                if (dropData is LogicLeaf)
                {
                    // A leaf that cannot be converted only becomes the root when there is no root.
                    // Otherwise nothing changes.
                    LogicNode newGate = ((LogicLeaf)dropData).ConvertToGate(this.Config);
                    if (newGate != null)
                    {
                        ((AbstractGate)newGate).LogicInputsNodes.FirstOrDefault().Child = node.Root;
                        node.Root = (AbstractGate)newGate;
                    }
                    else if (node.Root == null)
                    {
                        node.Root = (LogicLeaf)dropData;
                    }
                }
            }
            if (dropTarget is LogicInput && dropData is LogicNode)
            {
                LogicInput input = (LogicInput)dropTarget;
                LogicNode child = (LogicNode)dropData;

                if (input.Child != null)
                {
                    if (dropData != null && dropData is AbstractMultiInputBlock)
                    {
                        ((AbstractMultiInputBlock)dropData).LogicInputs.Add(new LogicInput()
                        {
                            Child = input.Child
                        });
                    }
                    else if (dropData != null && dropData is AbstractGate)
                    {
                        ((AbstractGate)dropData).LogicInputsNodes.FirstOrDefault().Child = input.Child;
                    }
                    else if (dropData != null && dropData is LogicLeaf)
                    {
                        LogicNode gate = ((LogicLeaf)dropData).ConvertToGate(this.Config);
                        if (gate != null)
                        {
                            ((AbstractGate)gate).LogicInputsNodes.FirstOrDefault().Child = input.Child;
                            child = gate;
                        }
                    }
                }
                // When a leaf was converted, the new gate replaces the original leaf as the
                // input's child.
                input.Child = child;
            }

            if (dropTarget is AbstractMultiInputBlock && dropData is LogicNode)
            {
                AbstractMultiInputBlock node = (AbstractMultiInputBlock)dropTarget;
                LogicNode child = (LogicNode)dropData;
                node.LogicInputs.Add(new LogicInput()
                {
                    Child = child
                });
            }

            // Dropping a leaf onto a leaf only swaps the input source. The target node object
            // stays in place.
            if (dropTarget is LogicLeaf && dropData is LogicLeaf)
            {
                LogicLeaf targetLeaf = (LogicLeaf)dropTarget;
                LogicLeaf sourceLeaf = (LogicLeaf)dropData;
                targetLeaf.Input = sourceLeaf.Input;
            }

            // Set for every drop, even when no branch matched.
            HasChanges = true;
        }

        /// <summary>
        /// Builds a new node for each drag, so the shared library dummy is never inserted. Returns
        /// null when no ID or timer is free.
        /// </summary>
        public object Drag(object dropTarget)
        {
            if (dropTarget is LogicNodeLibraryItem)
            {
                LogicNode node = ((LogicNodeLibraryItem)dropTarget).CreateNode(this.Config);
                if (node != null)
                {
                    // A newly created node does not have the user's names yet, so they are
                    // assigned before it is shown.
                    node.UserDefinedNames = this._userDefinedNamesModel.UserDefinedNames;
                    return node;
                }
            }
            return null;
        }

        public LogicNode SelectedNode
        {
            get { return this._selectedNode; }
            // Clears the flag on every gate and on every direct child, so at most one node shows
            // as selected.
            set
            {
                this._selectedNode = value;
                foreach (AbstractGate gate in GateFactory.TraversBlocks(this.Network))
                {
                    gate.IsSelected = false;
                    foreach (LogicInput input in gate.LogicInputsNodes)
                    {
                        if (input.Child != null)
                        {
                            input.Child.IsSelected = false;

                        }
                    }
                }
                if (value != null)
                {
                    value.IsSelected = true;
                }

                RaisePropertyChanged("SelectedNode");
            }
        }


        /// <summary>
        /// Recursive walk over the tree. Empty or null inputs are skipped, and leaves end the
        /// recursion.
        /// </summary>
        private void SetUserDefinedNames(LogicNode node, Dictionary<ushort, string> userDefinedNames)
        {
            node.UserDefinedNames = userDefinedNames;
            if (node is AbstractGate)
            {
                foreach (LogicInput input in ((AbstractGate)node).LogicInputsNodes)
                {
                    if (input != null && input.Child != null)
                    {
                        SetUserDefinedNames(input.Child, userDefinedNames);
                    }
                }
            }
        }
    }
}
