/*
 * Ribbon item adding a settable command parameter that raises PropertyChanged, stored beside the
 * inherited Command.
 */
namespace CommonUIInterface.Ribbon
{
    public abstract class RibbonSingleItem : RibbonItem
    {
        private object _commandParameter;

        public object CommandParameter
        {
            get
            {
                return _commandParameter;
            }
            set
            {
                _commandParameter = value;
                RaisePropertyChanged();
            }
        }
    }
}
