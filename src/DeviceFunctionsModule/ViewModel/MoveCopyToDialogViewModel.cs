/*
 * Dialog view model exposing the move/copy target tree for a source object and the item the user
 * has selected in it. The tree comes from IMoveCopyToManager; if getting it throws, Root stays
 * null and SelectedDevice is null.
 */
using CommonServiceLocator;
using CommonUIInterface.Navigation;
using Prism.Mvvm;

namespace DeviceFunctionsModule.ViewModel
{
    public class MoveCopyToDialogViewModel : BindableBase
    {
        private AbstractMoveCopyItem _root;

        public MoveCopyToDialogViewModel(object srcObj, MoveCopyEnum usage)
        {
            try
            {
                IMoveCopyToManager mng = ServiceLocator.Current.GetInstance<IMoveCopyToManager>();

                Root = mng.GetTreeRoot(srcObj, usage);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Searches depth-first, parent before children. With root A unselected, child B unselected
        /// with its child C selected, and child D selected, the result is C.
        /// </summary>
        private AbstractMoveCopyItem GetSelect (AbstractMoveCopyItem item)
        {
            if (item.IsSelected)
            {
                return item;
            }

            foreach (var child in item.Children)
            {
                AbstractMoveCopyItem x = GetSelect(child);

                if (x != null)
                {
                    return x;
                }
            }

            return null;
        }

        public AbstractMoveCopyItem SelectedDevice
        {
            get
            {
                return Root == null ? null : GetSelect(Root);
            }
        }

        public AbstractMoveCopyItem Root
        {
            get { return _root; }
            private set
            {
                _root = value;
            }
        }
    }
}
