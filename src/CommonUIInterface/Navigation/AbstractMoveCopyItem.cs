/*
 * Abstract node for a move/copy tree: subclasses supply the display name, children, focusability,
 * and the checks and actions for moving or copying to a target, while IsSelected is a plain stored
 * flag without change notification.
 */
using System.ComponentModel;
using System.Collections.Generic;

namespace CommonUIInterface.Navigation
{
    public abstract class AbstractMoveCopyItem
    {
        bool isSelected;

        public abstract string DisplayName
        {
            get;
        }

        public abstract bool CanMoveTo(object obj);

        public abstract bool CanCopyTo(object obj);

        public abstract void MoveTo(object obj);

        public abstract void CopyTo(object obj);

        public abstract IEnumerable<AbstractMoveCopyItem> Children
        {
            get;
        }

        public abstract bool Focusable
        {
            get;
        }

        public bool IsSelected
        {
            get => isSelected;
            set { isSelected = value; }
        }
    }
}
