/*
 * Gives a TreeView a bindable, two-way SelectedItem, since TreeView's own SelectedItem is
 * read-only. A selection made in the tree is written to SelectedItem, except that a
 * ProfileConfigGroup without a UI is refused. Setting SelectedItem walks the tree, expands the
 * groups on the path and selects the matching container. The walk is retried whenever the item
 * container generator's status or items change, because containers under collapsed or not yet
 * generated nodes do not exist until they are generated.
 */
using CommonDeviceInterface.Profile;
using Microsoft.Xaml.Behaviors;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace GenericUIModule.TreeHelper
{
    public class BindableSelectedItemBehavior : Behavior<TreeView>
    {
        #region SelectedItem Property
        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public static readonly DependencyProperty SelectedItemProperty =
          DependencyProperty.Register("SelectedItem", typeof(object), typeof(BindableSelectedItemBehavior),
            new UIPropertyMetadata(null, OnSelectedItemChanged));
        #endregion

        #region Event Hooks
        private static void OnSelectedItemChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var item = sender as BindableSelectedItemBehavior;
            if (item != null)
                SetSelection(item.AssociatedObject, e.NewValue);
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            if (this.AssociatedObject != null)
            {
                this.AssociatedObject.ItemContainerGenerator.StatusChanged += OnItemContainerItemsOrStatusChanged;
                this.AssociatedObject.ItemContainerGenerator.ItemsChanged += OnItemContainerItemsOrStatusChanged;
                this.AssociatedObject.SelectedItemChanged += OnTreeViewSelectedItemChanged;
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            if (this.AssociatedObject != null)
            {
                this.AssociatedObject.ItemContainerGenerator.StatusChanged -= OnItemContainerItemsOrStatusChanged;
                this.AssociatedObject.ItemContainerGenerator.ItemsChanged -= OnItemContainerItemsOrStatusChanged;
                this.AssociatedObject.SelectedItemChanged -= OnTreeViewSelectedItemChanged;
            }
        }

        private void OnItemContainerItemsOrStatusChanged(object sender, System.EventArgs e)
        {
            SetSelection(this.AssociatedObject, this.SelectedItem);
        }

        private void OnTreeViewSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if(e.NewValue is ProfileConfigGroup returnItem)
            {
                if (returnItem.HasUi)
                {
                    this.SelectedItem = e.NewValue;
                }
                else
                {
                    // The bound value stays on the previously selected item, so consumers never
                    // receive a group that has no UI.
                    this.SelectedItem = e.OldValue;
                }
            }
            else
            {
                this.SelectedItem = e.NewValue;
            }
        }
        #endregion

        #region Helpers
        /// <summary>
        /// True when grp is the item itself or when any descendant reached through ConfigGroups is;
        /// the test is by reference. A null ConfigGroups counts as a leaf.
        /// </summary>
        private static bool IsOnPath(ProfileConfigGroup grp, object selectedItem)
        {
            if (grp == selectedItem)
                return true;

            return (grp.ConfigGroups?.Any(subgrp => IsOnPath(subgrp, selectedItem)) == true);
        }

        /// <summary>
        /// Recurses one tree level at a time. For example, with target C under A, then B: it
        /// expands A, recurses into A's containers, expands B, recurses again, selects C and stops.
        /// A missing container is skipped here, and the generator events retry the walk later.
        /// </summary>
        private static void SetSelection(ItemsControl ctrl, object selectedItem)
        {
            if (ctrl == null || selectedItem == null)
                return;

            foreach (var item in ctrl.ItemContainerGenerator.Items)
            {
                if (item is ProfileConfigGroup grp && IsOnPath(grp, selectedItem))
                {
                    var treeItem = ctrl.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                    if (treeItem != null)
                    {
                        if (item == selectedItem)
                        {
                            // IsSelected is set to the container's Focusable value, so a container
                            // that cannot take focus is left unselected.
                            treeItem.SetValue(TreeViewItem.IsSelectedProperty, treeItem.Focusable);
                            break;
                        }
                        else
                        {
                            treeItem.IsExpanded = true;
                            // Forces the expanded node's child containers to be generated now, so
                            // that the recursive call can find them.
                            treeItem.UpdateLayout();
                            SetSelection(treeItem, selectedItem);
                        }
                    }
                }
            }
        }
        #endregion
    }

}
