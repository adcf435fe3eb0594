namespace JalbeVex.Profile
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using global::JalbeVex.Blocks;
    
    
    /// <summary>
    /// Library group shown in the UI. The display name is not set by the constructor but filled in
    /// by the i18n manager under the given key.
    /// </summary>
    public class LogicNodeLibraryGroup : Prism.Mvvm.BindableBase
    {
        
        // items group are using in UI
        private System.Collections.Generic.IEnumerable<LogicNodeLibraryItem> _items;
        
        // key of group display name  are using in UI
        private string _displayName;
        
        // createClass
        public LogicNodeLibraryGroup(string displayNameId, System.Collections.Generic.IEnumerable<LogicNodeLibraryItem> items)
        {
            this._items = items;
            // Registers this instance so DisplayName is set from the "JalbeVex" resources for
            // displayNameId, and set again when the language changes.
            CommonServiceLocator.ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>().RegisterPropertyUpdate<LogicNodeLibraryGroup>(this, "JalbeVex", displayNameId, (System.Linq.Expressions.Expression<System.Func<LogicNodeLibraryGroup, object>>)(x => x.DisplayName));
        }
        
        // items in group library
        public System.Collections.Generic.IEnumerable<LogicNodeLibraryItem> Items
        {
            get
            {
                return this._items;
            }
        }
        
        // display name of group
        public string DisplayName
        {
            get
            {
                return this._displayName;
            }
            set
            {
                this._displayName = value;
                this.RaisePropertyChanged("DisplayName");
            }
        }
    }
    
    /// <summary>
    /// Base of every library entry. DisplayDummy is only drawn in the library; CreateNode builds
    /// the node that is actually inserted.
    /// </summary>
    public abstract class LogicNodeLibraryItem : Prism.Mvvm.BindableBase
    {
        
        // item is avalabele in current config
        private bool _nodeAvailable;
        
        // flag if the item is avalabele in current config
        public bool NodeAvailable
        {
            get
            {
                return this._nodeAvailable;
            }
            set
            {
                this._nodeAvailable = value;
                this.RaisePropertyChanged("NodeAvailable");
            }
        }
        
        // instance of node to display in library
        public abstract LogicNode DisplayDummy { get; }
        
        // factory method for node
        public abstract LogicNode CreateNode(ConfigBlock g);
    }
    
    /// <summary>
    /// Library entry for a gate type. The same init action configures both the display dummy and
    /// every created gate, so they look alike.
    /// </summary>
    public class AbstractGateLibraryItem<T> : LogicNodeLibraryItem
        where T : AbstractGate, new()
    {
        
        private System.Action<T> _init;
        
        private LogicNode _displayDummy;
        
        // constructor, to configure the instance
        public AbstractGateLibraryItem(System.Action<T> init = null)
        {
            this._init = init;
            // The dummy is built once and shared, so it must never be inserted into a network.
            T temp = new T();
            if ((this._init != null))
            {
                this._init(temp);
            }
            this._displayDummy = temp;
        }
        
        // instance of node to display in library
        public override LogicNode DisplayDummy
        {
            get
            {
                return this._displayDummy;
            }
        }
        
        // factory method for new node
        public override LogicNode CreateNode(ConfigBlock g)
        {
            T instance = new T();
            if ((this._init != null))
            {
                this._init(instance);
            }
            // IDs already in use anywhere in the configuration, so the new gate gets an unused
            // one.
            System.Collections.Generic.List<AbstractGate> allNodes = GateFactory.TraversBlocks(g);
            // Gate IDs come from 600 to 855, 256 values. The first free one wins, so with 600 and
            // 601 taken the new gate gets 602.
            for (ushort i = IdRanges.GATE_RANGE_MIN; (i <= IdRanges.GATE_RANGE_MAX); i = (ushort)(i + 1))
            {
                if ((allNodes.Any((AbstractGate x) => (x.ID == i)) == false))
                {
                    instance.ID = i;
                    return instance;
                }
            }
            // All 256 IDs are taken. Callers get null and must treat it as "no node created".
            return null;
        }
    }
    
    /// <summary>
    /// Timer gates need a free gate ID and also a free hardware timer.
    /// </summary>
    public class AbstractTimerGateLibraryItem<T> : AbstractGateLibraryItem<T>
        where T : AbstractTimerGate, new()
    {
        
        // constructor, to configure the instance
        public AbstractTimerGateLibraryItem(System.Action<T> init = null) : 
                base(init)
        {
        }
        
        // factory method for new node
        public override LogicNode CreateNode(ConfigBlock g)
        {
            // The gate ID is taken first. If none is free, no timer is claimed.
            T instance = (base.CreateNode(g) as T);
            if ((instance == null))
            {
                return null;
            }
            System.Collections.Generic.IEnumerable<AbstractTimerGate> allNodes = GateFactory.TraversBlocks(g).OfType<AbstractTimerGate>();
            // Timers are numbered 300 to 331, 32 in all, and are cast directly to TimerEnum. With
            // timers 300 and 301 in use, the new gate gets 302.
            for (ushort i = IdRanges.TIMER_RANGE_MIN; (i <= IdRanges.TIMER_RANGE_MAX); i = (ushort)(i + 1))
            {
                if ((allNodes.Any((AbstractTimerGate x) => ((ushort)(x.TargetTimer) == i)) == false))
                {
                    instance.TargetTimer = ((TimerEnum)(i));
                    return instance;
                }
            }
            // No timer is free. The gate ID chosen above is dropped along with the instance.
            return null;
        }
    }
    
    /// <summary>
    /// Library entry for a digital input. Leaves need no ID, so CreateNode never returns null here.
    /// </summary>
    public class LogicLeafLibraryItem : LogicNodeLibraryItem
    {
        
        private DigitalInputEnum _input;
        
        private LogicNode _displayDummy;
        
        public LogicLeafLibraryItem(DigitalInputEnum input)
        {
            this._input = input;
            this._displayDummy = new LogicLeaf() { Input = this._input };
        }
        
        public override LogicNode DisplayDummy
        {
            get
            {
                return this._displayDummy;
            }
        }
        
        public override LogicNode CreateNode(ConfigBlock g)
        {
            return new LogicLeaf() { Input = this._input };
        }
    }
}
