using Prism.Mvvm;

namespace CommonUIInterface.MainViewLayout
{
    /// <summary>
    /// Tells the views whether a drag and drop is running, so they can show where a drop goes.
    /// </summary>
    public class DragIndicator : BindableBase
    {
        private static readonly DragIndicator _instance = new DragIndicator();

        private bool _isDragging;

        public static DragIndicator Instance
        {
            get { return _instance; }
        }

        public bool IsDragging
        {
            get { return _isDragging; }
            set { SetProperty(ref _isDragging, value); }
        }
    }
}
