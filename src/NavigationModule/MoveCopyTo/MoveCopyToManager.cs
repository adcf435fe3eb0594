/*
 * Builds move and copy target trees from handlers registered per model type. Callers register
 * delegates for children, display names, and can/do move and copy, and set TopLevelElement as the
 * root. At call time each delegate is matched by reflecting on its method's parameters: the first
 * parameter type must accept the runtime type of the model object. GetTreeRoot wraps the root and
 * all its descendants in MoveCopyItem nodes that send their questions and actions back to the
 * manager. The HasAny methods walk the same child handlers to see whether any node accepts an
 * object.
 */
using CommonUIInterface.Navigation;
using CommonUIInterfaces.Regions;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using System.Windows.Documents;
using System.Windows;
using System.Reflection;

namespace NavigationModule.MoveCopyTo
{
    [Export(typeof(IMoveCopyToManager))]
    public class MoveCopyToManager : IMoveCopyToManager
    {
        /// <summary>
        /// Each children handler is stored with its order value, which sorts children handlers in
        /// GetChilds; the other lists keep registration order.
        /// </summary>
        List<Tuple<int, Delegate>> _getChilds = new List<Tuple<int, Delegate>>();
        List<Delegate> _getDisplayName = new List<Delegate>();
        List<Delegate> _canMoveTo = new List<Delegate>();
        List<Delegate> _moveTo = new List<Delegate>();
        List<Delegate> _canCopyTo = new List<Delegate>();
        List<Delegate> _copyTo = new List<Delegate>();

        /// <summary>
        /// Root for tree building and target searches; while null, GetTreeRoot returns null and
        /// both HasAny methods return false.
        /// </summary>
        object _topLevelElement;

        #region Prop

        public object TopLevelElement
        {
            get
            {
                return _topLevelElement;
            }
            set
            {
                _topLevelElement = value;
            }
        }

        #endregion

        #region Add

        public void AddGetChildsHandle<T>(Func<T, IEnumerable<object>> handle, int order = 0)
        {
            _getChilds.Add(Tuple.Create<int, Delegate>(order, handle));
        }

        public void AddGetDisplayNameHandle<T>(Func<T, string> handle)
        {
            _getDisplayName.Add(handle);
        }

        public void AddCanMoveToHandle<T>(Func<T, object, bool> handle)
        {
            _canMoveTo.Add(handle);
        }

        public void AddMoveToHandle<T>(Action<T, object> handle)
        {
            _moveTo.Add(handle);
        }

        public void AddCanCopyToHandle<T>(Func<T, object, bool> handle)
        {
            _canCopyTo.Add(handle);
        }

        public void AddCopyToHandle<T>(Action<T, object> handle)
        {
            _copyTo.Add(handle);
        }

        #endregion

        #region Private

        private IEnumerable<object> GetChilds(object parent)
        {
            List<object> results = new List<object>();
            if (parent != null)
            {
                // Every matching handler contributes, sorted by order ascending; OrderBy is
                // stable, so handlers with equal order keep registration order. Example: handlers
                // with order 1 and 0 for the same type give the order-0 children first.
                foreach (var item in _getChilds.OrderBy(x => x.Item1).Select(x => x.Item2))
                {
                    var parms = item.Method.GetParameters();
                    if (parms.Count() == 1 && parms[0].ParameterType.IsAssignableFrom(parent.GetType()))
                    {
                        // A handler that returns null adds nothing.
                        if(item.DynamicInvoke(parent) is IEnumerable<object>  res) {
                            results.AddRange(res); }
                    }
                }
            }
            return results;
        }

        private string GetDisplayName(object item)
        {
            if (item != null)
            {
                foreach(var handle in _getDisplayName)
                {
                    var parms = handle.Method.GetParameters();
                    // The first matching handler that returns a non-null string wins; a null
                    // result falls through to later handlers.
                    if (parms.Count() == 1 && parms[0].ParameterType.IsAssignableFrom(item.GetType()))
                    {
                        if (handle.DynamicInvoke(item) is string res) {
                            return res; }
                    }
                }
            }
            return null;
        }

        private bool CanMoveTo(object item, object scr)
        {
            if (item != null)
            {
                foreach (var handle in _canMoveTo)
                {
                    var parms = handle.Method.GetParameters();
                    // The first handler whose first parameter fits the item decides the answer;
                    // with none, the result is false. The item is the candidate target model and
                    // scr is passed through as the second argument.
                    if (parms.Count() == 2 && parms[0].ParameterType.IsAssignableFrom(item.GetType()))
                    {
                        if (handle.DynamicInvoke(item, scr) is bool res) {
                            return res; }
                    }
                }
            }
            return false;
        }

        private bool CanCopyTo(object item, object scr)
        {
            if (item != null)
            {
                foreach (var handle in _canCopyTo)
                {
                    var parms = handle.Method.GetParameters();
                    if (parms.Count() == 2 && parms[0].ParameterType.IsAssignableFrom(item.GetType()))
                    {
                        if (handle.DynamicInvoke(item, scr) is bool res) {
                            return res; }
                    }
                }
            }
            return false;
        }

        private void MoveTo(object item, object scr)
        {
            if (item != null)
            {
                foreach (var handle in _moveTo)
                {
                    var parms = handle.Method.GetParameters();
                    // Only the first matching handler runs; if none matches, nothing happens.
                    if (parms.Count() == 2 && parms[0].ParameterType.IsAssignableFrom(item.GetType()))
                    {
                        handle.DynamicInvoke(item, scr);
                        return;
                    }
                }
            }
        }

        private void CopyTo(object item, object scr)
        {
            if (item != null)
            {
                foreach (var handle in _copyTo)
                {
                    var parms = handle.Method.GetParameters();
                    if (parms.Count() == 2 && parms[0].ParameterType.IsAssignableFrom(item.GetType()))
                    {
                        handle.DynamicInvoke(item, scr);
                        return;
                    }
                }
            }
        }
        #endregion

        #region MoveCopyItem Implementations

        /// <summary>
        /// One node of the target tree, tied to a model object, the object being moved or copied,
        /// and the usage.
        /// </summary>
        private class MoveCopyItem : AbstractMoveCopyItem
        {
            private object model;
            private MoveCopyToManager mgr;
            private object srcObj;
            private MoveCopyEnum usage;
            private string _displayName;

            List<AbstractMoveCopyItem> _children = new List<AbstractMoveCopyItem>();

            public MoveCopyItem(MoveCopyToManager mgr, object model, object srcObj, MoveCopyEnum usage)
            {
                this.srcObj = srcObj;
                this.usage = usage;
                this.mgr = mgr;
                this.model = model;

                // Without a matching name handler, the runtime type name is shown.
                _displayName = mgr.GetDisplayName(model);
                if (_displayName == null)
                    _displayName = model.GetType().Name;

                // The whole subtree is built eagerly and recursively here; null children are
                // skipped.
                foreach (var child in mgr.GetChilds(model).Where(x=> x!=null))
                    _children.Add(new MoveCopyItem(mgr, child, srcObj, usage));
            }


            public override bool Focusable
            {
                get
                {
                    // Move asks whether this node can receive srcObj as a move; Copy, and any
                    // other value, asks about a copy.
                    switch (usage)
                    {
                        case MoveCopyEnum.Move:
                            return CanMoveTo(srcObj);
                        case MoveCopyEnum.Copy:
                        default:
                            return CanCopyTo(srcObj);
                    }
                }
            }

            public override string DisplayName
            {
                get
                {
                    return _displayName;
                }
            }

            public override bool CanMoveTo(object obj)
            {
                // The node's model is the first handler argument, the passed object the second.
                return mgr.CanMoveTo(model, obj);
            }
            public override bool CanCopyTo(object obj)
            {
                return mgr.CanCopyTo(model, obj);
            }
            public override void MoveTo(object obj)
            {
                mgr.MoveTo(model, obj);
            }
            public override void CopyTo(object obj)
            {
                mgr.CopyTo(model, obj);
            }

            public override IEnumerable<AbstractMoveCopyItem> Children
            {
                get { return _children; }
            }
        }
        #endregion

        #region Public
        public AbstractMoveCopyItem GetTreeRoot(object srcObj, MoveCopyEnum usage)
        {
            // Each call builds a new tree for the given source and usage.
            if (TopLevelElement != null)
            {
                return new MoveCopyItem(this, TopLevelElement, srcObj, usage);
            }
            return null;
        }

        private bool HasAnyCopyToTarget(object root, object obj)
        {
            // Depth-first search that stops at the first node that accepts the object, without
            // building tree nodes.
            if (CanCopyTo(root, obj))
                return true;

            foreach (object child in GetChilds(root))
                if (HasAnyCopyToTarget(child, obj))
                    return true;
            return false;
        }

        public bool HasAnyCopyToTarget(object obj)
        {
            return HasAnyCopyToTarget(TopLevelElement, obj);
        }

        private bool HasAnyMoveToTarget(object root, object obj)
        {
            if (CanMoveTo(root, obj))
                return true;

            foreach (object child in GetChilds(root))
                if (HasAnyMoveToTarget(child, obj))
                    return true;
            return false;
        }

        public bool HasAnyMoveToTarget(object obj)
        {
            return HasAnyMoveToTarget(TopLevelElement, obj);
        }
        #endregion
    }
}
