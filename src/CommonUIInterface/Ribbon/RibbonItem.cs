/*
 * Base view model for one ribbon entry with name, images, visibility, order and command, each
 * raising PropertyChanged on set. RibbonGroup reads the images for its icon and RibbonMultiItem
 * reads Command to decide enablement.
 */
using System.Windows;
using System.Windows.Media;
using Prism.Mvvm;
using System.Windows.Input;

namespace CommonUIInterface.Ribbon
{
    public abstract class RibbonItem : BindableBase
    {
        private string _name;
        private ImageSource _smallImage;
        private ImageSource _largeImage;
        /// <summary>
        /// Starts as Visible, the zero value of the Visibility enum.
        /// </summary>
        private Visibility _visibility;
        private int _order;
        private ICommand _command;

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged();
            }
        }

        public ImageSource SmallImage
        {
            get { return _smallImage; }
            set
            {
                _smallImage = value;
                RaisePropertyChanged();
            }
        }

        public ImageSource LargeImage
        {
            get { return _largeImage; }
            set
            {
                _largeImage = value;
                RaisePropertyChanged();
            }
        }

        public Visibility Visibility
        {
            get { return _visibility; }
            set
            {
                _visibility = value;
                RaisePropertyChanged();
            }
        }

        public int Order
        {
            get { return _order; }
            set
            {
                _order = value;
                RaisePropertyChanged();
            }
        }

        public ICommand Command
        {
            get { return _command; }
            // A RibbonMultiItem parent subscribes to CanExecuteChanged of the command present when
            // this item is added or the list is replaced, so it listens to that command instance.
            protected set
            {
                _command = value;
                RaisePropertyChanged();
            }
        }
    }
}
