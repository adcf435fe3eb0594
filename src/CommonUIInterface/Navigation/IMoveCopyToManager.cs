using System;
using System.Collections.Generic;
using System.Windows;

namespace CommonUIInterface.Navigation
{
    /// <summary>
    /// Passed to GetTreeRoot to choose between moving and copying the source object.
    /// </summary>
    public enum MoveCopyEnum
    {
        Move,
        Copy
    }

    /// <summary>
    /// Used for Moving Elements inside a tree structure.
    /// Move/ Copy Workflow:
    /// 
    /// 1) object/ used for move or copy: do nothing
    /// 2) keep the the object (double click),
    /// =>selected IMoveTarget TopLevelElement must hold the original parent into a structure (not in tree!)
    /// "cut" the object and add it to TopLevelElement until new place fund (click on NavigationControl)
    /// 
    /// optional:
    /// 3) If a new Parent is requested (click in navigation control):
    /// =>The selected IMoveTarget TopLevelElement must contain the structure and paste it to the new place (if function available)
    /// </summary>
    public interface IMoveCopyToManager
    {
        // Tree-View structure like parent=>child relation
        object TopLevelElement { get; set; }

        // Track object Move/Copy structure
        void AddGetChildsHandle<T>(Func<T, IEnumerable<object>> handle, int order = 0);

        // Get  object display name
        void AddGetDisplayNameHandle<T>(Func<T, string> handle);

        /// <summary>
        /// Predicate per source type T: may the object be moved under the given target object?
        /// </summary>
        void AddCanMoveToHandle<T>(Func<T, object, bool> handle);

        /// <summary>
        /// Carries out the move of a T into the given target.
        /// </summary>
        void AddMoveToHandle<T>(Action<T, object> handle);

        /// <summary>
        /// The copy counterpart of the move predicate, also registered per source type T.
        /// </summary>
        void AddCanCopyToHandle<T>(Func<T, object, bool> handle);

        void AddCopyToHandle<T>(Action<T, object> handle);

        // check, if move/copy target exists
        // e.g. se to enable/disable button/ text
        bool HasAnyCopyToTarget(object obj);
        bool HasAnyMoveToTarget(object obj);

        // make move/ copy tree structure
        AbstractMoveCopyItem GetTreeRoot(object srcObj, MoveCopyEnum usage);
    }
}
