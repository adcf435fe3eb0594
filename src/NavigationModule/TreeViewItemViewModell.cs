/*
 * Abstract base for the tree's node view models. It stores the selection, expansion, bold and icon
 * state that the tree binds to, raising PropertyChanged through Prism's BindableBase on every
 * assignment. It also gives drag and drop defaults that refuse everything. Subclasses supply the
 * children, the text, the wrapped model and what happens on selection.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using CommonUIInterface.DragAndDrop;
using CommonUIInterface.Navigation;
using Prism.Mvvm;

namespace NavigationModule
{
    public abstract class TreeViewItemViewModell : BindableBase, IDropable, IDragable
    {
        private bool _isSelected;
        private bool _isExpanded;
        private bool _isOnSelectedPath;
        private bool _isBold;
        private Brush _stateIcon;
        private Brush _state2Icon;
        private Brush _icon;
        private Overlay _iconOverlay;
        private FrameworkElement _tooltipElement;

        public abstract IEnumerable<TreeViewItemViewModell> Children { get; }
        public abstract string Content { get; }
        protected abstract void OnSelection();
        public abstract object Model { get; }

        /// <summary>
        /// Setters in this class assign and notify unconditionally, even when the value is
        /// unchanged.
        /// </summary>
        public virtual bool IsBold { get { return _isBold; } set { _isBold = value; RaisePropertyChanged(nameof(IsBold)); } }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // OnSelection runs only on a false-to-true change. It runs before the field and
                // the notification update, so code in it still sees IsSelected as false. Setting
                // true again, or setting false, does not call it.
                if (!_isSelected && value) OnSelection();

                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        public bool IsOnSelectedPath
        {
            get { return _isOnSelectedPath; }
            set
            {
                _isOnSelectedPath = value;
                RaisePropertyChanged(nameof(IsOnSelectedPath));
                // Being on the selected path expands the node through the virtual IsExpanded, so
                // overrides see the change; clearing the flag leaves the node expanded.
                if (_isOnSelectedPath)
                {
                    IsExpanded = true;
                }
            }
        }

        public virtual bool IsExpanded { get { return _isExpanded; } set { _isExpanded = value; RaisePropertyChanged(nameof(IsExpanded)); } }

        public virtual Brush StateIcon
        {
            get { return _stateIcon; }
            set
            {
                _stateIcon = value; RaisePropertyChanged(nameof(StateIcon));
            }
        }

        public virtual Brush State2Icon
        {
            get { return _state2Icon; }
            set
            {
                _state2Icon = value; RaisePropertyChanged(nameof(State2Icon));
            }
        }

        public virtual Brush Icon
        {
            get { return _icon; }
            set { _icon = value; RaisePropertyChanged(nameof(Icon)); }
        }

        public virtual Overlay IconOverlay
        {
            get { return _iconOverlay; }
            set { _iconOverlay = value; RaisePropertyChanged(nameof(IconOverlay)); }
        }

        public FrameworkElement TooltipElement { get { return _tooltipElement; } set { _tooltipElement = value; RaisePropertyChanged(nameof(TooltipElement)); } }

        #region IDropable

        /// <summary>
        /// The default refuses every drop, so TreeView.SetEffects ends at None for this node unless
        /// a subclass overrides it.
        /// </summary>
        public virtual bool AcceptsDrop(object dropObjPreview, Type dropType, DragDropEffects effects)
        {
            return false;
        }

        public virtual void Drop(object dropObj)
        {
        }
        #endregion

        #region IDragable

        /// <summary>
        /// None here makes TreeView skip DoDragDrop for this node.
        /// </summary>
        public virtual DragDropEffects DragSupport { get { return DragDropEffects.None; } }

        public virtual Type DragType { get { return null; } }

        public virtual object GetDragObject(DragDropEffects effects)
        {
            return null;
        }

        public virtual object GetDragObjectPreview(DragDropEffects effects)
        {
            return null;
        }

        #endregion IDragable

    }
}
