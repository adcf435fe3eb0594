/*
 * MEF creates one shared instance, so every importer sees the same switch for showing optional
 * parameters. Assigning the current value again raises no PropertyChanged.
 */
using CommonUIInterface.GlobalApplicationSettings;
using Prism.Mvvm;
using System.ComponentModel.Composition;

namespace GenericUIModule.OptionalParameter
{
    [Export(typeof(IOptionalParameterManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class OptionalParameterManager : BindableBase, IOptionalParameterManager
    {
        private bool _showOptionalParameter = false;
        public bool ShowOptionalParameter
        {
            get { return _showOptionalParameter; }
            set { if (_showOptionalParameter != value) { _showOptionalParameter = value; RaisePropertyChanged(); } }
        }
    }
}
