// Stand-in for Prism.Events (Prism library, not served here): the event aggregator and PubSubEvent<T>.
// Delivers on the thread the subscriber asks for and through its filter; by default a subscriber
// is held weakly, so a collected subscriber is dropped (keepSubscriberReferenceAlive keeps it).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Prism.Events
{
    public enum ThreadOption
    {
        /// <summary>Inline, on the publisher's thread.</summary>
        PublisherThread,
        /// <summary>Posted to the UI context (the one current at subscription, else the aggregator's); inline when there is none.</summary>
        UIThread,
        /// <summary>On a thread-pool thread.</summary>
        BackgroundThread
    }

    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    /// <summary>One event instance per event type, created on first request.</summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();
        private readonly SynchronizationContext _syncContext = SynchronizationContext.Current;

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out var existing))
                {
                    existing = new TEventType { SynchronizationContext = _syncContext };
                    _events[typeof(TEventType)] = existing;
                }

                return (TEventType)existing;
            }
        }
    }

    /// <summary>Names one subscription; disposing it ends the subscription.</summary>
    public sealed class SubscriptionToken : IEquatable<SubscriptionToken>, IDisposable
    {
        private readonly Guid _token = Guid.NewGuid();
        private Action<SubscriptionToken> _unsubscribe;

        internal SubscriptionToken(Action<SubscriptionToken> unsubscribe)
        {
            _unsubscribe = unsubscribe;
        }

        public void Dispose()
        {
            _unsubscribe?.Invoke(this);
            _unsubscribe = null;
        }

        public bool Equals(SubscriptionToken other)
        {
            return other != null && other._token == _token;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SubscriptionToken);
        }

        public override int GetHashCode()
        {
            return _token.GetHashCode();
        }
    }

    public abstract class EventBase
    {
        /// <summary>The aggregator's context, used for UIThread subscribers that subscribe where there is none.</summary>
        public SynchronizationContext SynchronizationContext { get; set; }
    }

    /// <summary>Holds a delegate strongly, or only its target weakly.</summary>
    internal sealed class DelegateReference
    {
        private readonly Delegate _strong;
        private readonly WeakReference _target;
        private readonly MethodInfo _method;
        private readonly Type _delegateType;

        public DelegateReference(Delegate @delegate, bool keepReferenceAlive)
        {
            if (keepReferenceAlive || @delegate.Target == null)
            {
                _strong = @delegate;
            }
            else
            {
                _target = new WeakReference(@delegate.Target);
                _method = @delegate.GetMethodInfo();
                _delegateType = @delegate.GetType();
            }
        }

        /// <summary>The delegate, or null once its target has been collected.</summary>
        public Delegate Target
        {
            get
            {
                if (_strong != null)
                {
                    return _strong;
                }

                var target = _target.Target;
                return target == null ? null : Delegate.CreateDelegate(_delegateType, target, _method);
            }
        }
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        private sealed class Subscription
        {
            public SubscriptionToken Token;
            public DelegateReference Action;
            public DelegateReference Filter;
            public ThreadOption ThreadOption;
            public SynchronizationContext Context;
        }

        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption = ThreadOption.PublisherThread, bool keepSubscriberReferenceAlive = false, Predicate<TPayload> filter = null)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            var subscription = new Subscription
            {
                Token = new SubscriptionToken(Unsubscribe),
                Action = new DelegateReference(action, keepSubscriberReferenceAlive),
                Filter = filter == null ? null : new DelegateReference(filter, keepSubscriberReferenceAlive),
                ThreadOption = threadOption,
                Context = SynchronizationContext.Current ?? SynchronizationContext
            };
            lock (_subscriptions)
            {
                _subscriptions.Add(subscription);
            }

            return subscription.Token;
        }

        private void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => s.Token.Equals(token));
            }
        }

        public virtual void Publish(TPayload payload)
        {
            List<Subscription> current;
            lock (_subscriptions)
            {
                current = new List<Subscription>(_subscriptions);
            }

            foreach (var subscription in current)
            {
                var action = (Action<TPayload>)subscription.Action.Target;
                Predicate<TPayload> filter = null;
                if (subscription.Filter != null)
                {
                    filter = (Predicate<TPayload>)subscription.Filter.Target;
                }

                if (action == null || (subscription.Filter != null && filter == null))
                {
                    // The subscriber (or its filter) has been collected: drop the subscription.
                    lock (_subscriptions)
                    {
                        _subscriptions.Remove(subscription);
                    }

                    continue;
                }

                Deliver(subscription, action, filter, payload);
            }
        }

        private static void Deliver(Subscription subscription, Action<TPayload> action, Predicate<TPayload> filter, TPayload payload)
        {
            // The filter is asked on the publisher's thread; only the action moves.
            if (filter != null && !filter(payload))
            {
                return;
            }

            switch (subscription.ThreadOption)
            {
                case ThreadOption.BackgroundThread:
                    Task.Run(() => action(payload));
                    break;
                case ThreadOption.UIThread when subscription.Context != null:
                    subscription.Context.Post(_ => action(payload), null);
                    break;
                default:
                    action(payload);
                    break;
            }
        }
    }
}
