/*
 * Base class for logic gates. The constructor asks the subclass for its settings and subscribes
 * weakly to each setting's HasError changes. Each such change is raised again as the gate's own
 * HasError change, so views bound to the gate refresh when a setting turns valid or invalid.
 * Subclasses supply the byte encoding, their inputs, input removal and display names.
 */
using CommonDAVFramework.Attributes;
using System.Collections.Generic;
using JalbeVex.Gates.GateSettings;

namespace JalbeVex.Blocks
{
    public abstract class AbstractGate : LogicNode
    {
        /// <summary>
        /// Format strings for JSON fragments; the argument replaces {0} as given, without quoting,
        /// and each fragment ends in a comma for the next key.
        /// </summary>
        public const string JSON_TYPE_X = @"""Type"":{0},";
        public const string JSON_ID_X = @"""ID"":{0},";

        private IEnumerable<AbstractGateSetting> _settings;

        public AbstractGate()
        {
            // CreateSettings runs here, before the derived constructor body, so it must not rely
            // on state that body sets.
            this._settings = CreateSettings();

            foreach (var setting in _settings)
            {
                // The weak manager filters on the HasError property name, so other property
                // changes of a setting are not forwarded.
                System.ComponentModel.PropertyChangedEventManager.AddHandler(setting, Setting_PropertyChanged, nameof(setting.HasError));
            }
        }

        private void Setting_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(HasError));
        }

        public abstract byte[] GetBytes();

        protected abstract IEnumerable<AbstractGateSetting> CreateSettings();

        public IEnumerable<AbstractGateSetting> Settings => _settings;
        public abstract IEnumerable<LogicInput> LogicInputsNodes { get; }
        public abstract void RemoveInput(LogicNode node);
        [Visible(false)]
        public abstract string Name { get; }
        [Visible(false)]
        public abstract string UserDefinedName { get; }
        [Visible(false)]
        public abstract string ToolTipText { get; }
    }
}
