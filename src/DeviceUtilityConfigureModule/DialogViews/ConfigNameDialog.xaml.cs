/*
 * Backs a dialog for entering a configuration name: it shows the starting name, reports a conflict
 * while the text equals any entry in the supplied list of used names, and returns the current text
 * as its result. The conflict check runs once in the constructor and again on every text change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CommonUIInterfaces.UiMessages;

namespace DeviceUtilityConfigureModule.DialogViews
{
    public partial class ConfigNameDialog : UserControl, IMsgResultInterface
    {
        /// <summary>
        /// May be null, in which case no name ever counts as a conflict.
        /// </summary>
        private readonly IEnumerable<string> _usedNames;
        private bool _resultReady = true;

        public ConfigNameDialog(string name, IEnumerable<string> usedNames)
        {
            InitializeComponent();
            TBName.Text = name;
            _usedNames = usedNames;
            CheckForNamingConflicts();
        }

        public object Result
        {
            // The text is returned as typed even while it conflicts, because a conflict only
            // changes the warning's visibility and never changes ResultReady.
            get { return TBName.Text; }
        }

        public void OnCloseDialog(ResultEnum result)
        {
        }

        public Action<ResultEnum> CloseCallback { get; set; }

        private void CheckForNamingConflicts()
        {
            var name = TBName.Text;
            // String == is an exact, case-sensitive comparison, so "Config" and "config" do not
            // conflict.
            if (_usedNames != null && _usedNames.Any(x => x == name))
                NameConflictGrid.Visibility = Visibility.Visible;
            else
                NameConflictGrid.Visibility = Visibility.Collapsed;
        }

        private void TBName_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckForNamingConflicts();
        }

        public bool ResultReady
        {
            get => _resultReady;
            set
            {
                _resultReady = value;
                // The event is raised on every assignment, even when the value does not change.
                OnResultReadyChanged?.Invoke(this, _resultReady);
            }
        }

        public event EventHandler<bool> OnResultReadyChanged;
    }
}
