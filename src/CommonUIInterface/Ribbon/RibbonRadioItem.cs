/*
 * Ribbon item with check and enabled flags that raise PropertyChanged only when the value actually
 * changes; subclasses override OnIsCheckedChanged to react. IsEnabled starts false, unlike
 * RibbonMultiItem where it starts true.
 */
namespace CommonUIInterface.Ribbon
{
    public class RibbonRadioItem : RibbonItem
    {
        #region Private Fields

        private bool _isChecked;
        private bool _isEnabled;

        #endregion

        #region Public Prperties

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    RaisePropertyChanged();
                    // Called after the notification and only on a real change, so setting the same
                    // value twice runs the hook once.
                    OnIsCheckedChanged();
                }
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    RaisePropertyChanged();
                }
            }
        }
        #endregion

        #region Protected Methods and Functions

        protected virtual void OnIsCheckedChanged()
        {
        }

        #endregion
    }
}
