/*
 * Base for logic gates. On construction it asks the subclass for its settings once and keeps them.
 * Each setting's HasError change is then forwarded as the gate's own HasError notification.
 * Subclasses supply the names, bytes, tooltip, input nodes and input removal.
 */
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using TalraRa.Gates.GateSettings;
using DryIocAttributes.ComponentModel;
using System;
using System.Collections.Generic;

namespace TalraRa.Blocks
{
    public abstract class AbstractGate : LogicNode
    {

        public AbstractGate()
        {
            // CreateSettings runs inside the base constructor, before any subclass constructor
            // body, so overrides must not depend on state set there.
            _settings = CreateSettings();
            foreach (AbstractGateSetting setting in _settings)
            {
                System.ComponentModel.PropertyChangedEventManager.AddHandler(setting, Setting_PropertyChanged, "HasError");
            }
        }

        private void Setting_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("HasError");
        }

        private IEnumerable<AbstractGateSetting> _settings;
        public IEnumerable<AbstractGateSetting> Settings
        {
            get
            {
                return _settings;
            }
        }

        /// <summary>
        /// Format templates that end in a comma; ToJson fills them and later trims the last comma.
        /// </summary>
        public const String JSON_TYPE_X = "\"Type\":{0},";
        public const String JSON_ID_X = "\"ID\":{0},";

        [Visible(false)]
        public abstract String Name { get; }
        [Visible(false)]
        public abstract String UserDefinedName { get; }
        public abstract byte[] GetBytes();

        [Visible(false)]
        public abstract String ToolTipText { get; }

        protected abstract IEnumerable<AbstractGateSetting> CreateSettings();
        public abstract IEnumerable<LogicInput> LogicInputsNodes { get; }

        public abstract void RemoveInput(LogicNode node);

    }
}
