/*
 * Lets callers follow one typed value inside a status tree by its path. Each registration becomes
 * a callback node that looks the path up in the current root, listens for value changes on the
 * element it finds and passes every new value to the caller's delegate. Assigning StatusRoot
 * rebinds every registered node to the new tree, so callbacks survive a root swap without
 * registering again. A missing element, an element of another type, or a root that is not a
 * StatusNodeElement leaves a node unbound and silent until a later root supplies a match.
 */
using System;
using System.Linq;
using GenericUIModule.ViewModels;
using System.ComponentModel;
using System.Collections.Generic;

namespace GenericUIModule.ViewModels
{
    public partial class StatusRootObserver
    {
        /// <summary>
        /// Held as the abstract type but used only as a StatusNodeElement; any other root unbinds
        /// every node.
        /// </summary>
        private AbstractStatusElement _statusRoot;

        public AbstractStatusElement StatusRoot
        {
            get => _statusRoot;
            set
            {
                _statusRoot = value;
                // Rebinding runs on every assignment, even of the same root, so each bound
                // callback receives its current value again.
                OnStatusRootChanged();
            }
        }

        /// <summary>
        /// Serves both as the registry and as the lock object for registering, unregistering and
        /// rebinding.
        /// </summary>
        private readonly List<CallbackNodeBase> _callbackNodeList = new List<CallbackNodeBase>();

        private partial class CallbackNode<TNode, Ttarget> : CallbackNodeBase
            where TNode : AbstractStatusValueElement<Ttarget>
        {
            /// <summary>
            /// Null while the path resolves to nothing usable; this is the element whose change
            /// events are being followed.
            /// </summary>
            private TNode _boundNode = null;
            private string _pathToNode;
            private Action<Ttarget> _updateCallback;

            /// <summary>
            /// The node starts unbound; the caller must run UpdateStatusRoot before values arrive.
            /// </summary>
            public CallbackNode(string pathToNode, Action<Ttarget> updateCallback)
            {
                _updateCallback = updateCallback;
                _pathToNode = pathToNode;
            }

            public override void UpdateStatusRoot(StatusNodeElement rootNode)
            {
                // A missing element or one of another type gives a null binding.
                BoundNode = rootNode != null ? rootNode[_pathToNode] as TNode : null;
            }

            private TNode BoundNode
            {
                get
                {
                    return _boundNode;
                }
                set
                {
                    // Detaches from the previous element first, so a replaced element stops
                    // driving this callback.
                    if ( _boundNode != null )
                    {
                        PropertyChangedEventManager.RemoveHandler(_boundNode, BoundNodeValuePropertyChanged, "value");
                    }

                    _boundNode = value;
                    // Null arguments only trigger a push of the newly bound element's current
                    // value; with nothing bound the call does nothing.
                    BoundNodeValuePropertyChanged(null, null);
                    
                    if ( _boundNode != null )
                    {
                        // The weak-event manager subscribes only to notifications named "value",
                        // so other property changes on the element do not reach the callback.
                        PropertyChangedEventManager.AddHandler(_boundNode, BoundNodeValuePropertyChanged, "value");
                    }
                }
            }

            public string PathToNode
            {
                get { return _pathToNode; }
                private set { _pathToNode = value; }
            }

            public Action<Ttarget> UpdateCallback
            {
                get { return _updateCallback; }
                private set { _updateCallback = value; }
            }

            private void BoundNodeValuePropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if ( BoundNode != null )
                {
                    _updateCallback(BoundNode.Value);
                }
            }
        }

        /// <summary>
        /// Lets nodes of different generic types share one list and be rebound together.
        /// </summary>
        private abstract class CallbackNodeBase
        {
            public abstract void UpdateStatusRoot(StatusNodeElement rootNode);
        }

        public void RegisterForStatusRootUpdates<TNode, Ttarget>(string pathToElement, Action<Ttarget> UpdateCallback) where TNode : AbstractStatusValueElement<Ttarget>
        {
            lock ( _callbackNodeList )
            {
                CallbackNode<TNode, Ttarget> node = new CallbackNode<TNode, Ttarget>(pathToElement, UpdateCallback);
                // Binding before the node joins the list means the delegate can fire with the
                // current value inside this call.
                node.UpdateStatusRoot(StatusRoot as StatusNodeElement);
                _callbackNodeList.Add(node);
            }
        }

        public void UnregisterForStatusRootUpdates<TNode, Ttarget>(string pathToElement, Action<Ttarget> UpdateCallback) where TNode : AbstractStatusValueElement<Ttarget>
        {
            lock ( _callbackNodeList )
            {
                // Matching needs the same generic types, path and an equal delegate, meaning the
                // same method on the same target; only the first match is removed.
                CallbackNode<TNode, Ttarget> node =
                   _callbackNodeList.OfType<CallbackNode<TNode, Ttarget>>().FirstOrDefault(
                        n => (n.PathToNode == pathToElement) && (n.UpdateCallback == UpdateCallback));
                // When no node matches, node is null and the list is left unchanged.
                _callbackNodeList.Remove(node);
            }
        }

        protected virtual void OnStatusRootChanged()
        {
            lock ( _callbackNodeList )
            {
                foreach ( CallbackNodeBase node in _callbackNodeList )
                {
                    // Callbacks run inside the lock and while the list is being enumerated.
                    node.UpdateStatusRoot(StatusRoot as StatusNodeElement);
                }
            }
        }
    }
}
