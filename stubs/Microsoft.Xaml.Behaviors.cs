// Stand-in for Microsoft.Xaml.Behaviors (XAML behaviors library, not served here): Behavior<T> and the
// Interaction.Behaviors attached collection that attaches them to an element, from code or XAML.
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Media.Animation;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>A Freezable, so that bindings on a behavior's properties find the element's DataContext.</summary>
    public abstract class Behavior : Animatable
    {
        private readonly Type _associatedType;

        protected Behavior(Type associatedType)
        {
            _associatedType = associatedType;
        }

        protected DependencyObject AssociatedObjectBase { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == AssociatedObjectBase)
            {
                return;
            }

            if (AssociatedObjectBase != null)
            {
                throw new InvalidOperationException("The behavior is already attached to another element.");
            }

            if (dependencyObject != null && !_associatedType.IsInstanceOfType(dependencyObject))
            {
                throw new InvalidOperationException($"{GetType().Name} can only be attached to a {_associatedType.Name}.");
            }

            AssociatedObjectBase = dependencyObject;
            OnAttachedCore();
        }

        public void Detach()
        {
            if (AssociatedObjectBase == null)
            {
                return;
            }

            OnDetachingCore();
            AssociatedObjectBase = null;
        }

        internal abstract void OnAttachedCore();

        internal abstract void OnDetachingCore();

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected Behavior()
            : base(typeof(T))
        {
        }

        protected T AssociatedObject => (T)AssociatedObjectBase;

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        internal override void OnAttachedCore()
        {
            OnAttached();
        }

        internal override void OnDetachingCore()
        {
            OnDetaching();
        }
    }

    /// <summary>The behaviors of one element; a behavior added is attached to it, one removed is detached.</summary>
    public sealed class BehaviorCollection : FreezableCollection<Behavior>
    {
        internal BehaviorCollection(DependencyObject owner)
        {
            Owner = owner;
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        internal DependencyObject Owner { get; }

        /// <summary>
        /// Clear raises a Reset change that carries no OldItems, so in this stub the cleared
        /// behaviors stay attached to the owner; the library detaches each of them on Reset.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (Behavior behavior in e.OldItems)
                {
                    behavior.Detach();
                }
            }

            if (e.NewItems != null)
            {
                foreach (Behavior behavior in e.NewItems)
                {
                    behavior.Attach(Owner);
                }
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new BehaviorCollection(Owner);
        }
    }

    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

        /// <summary>The element's behaviors, created on first request (XAML adds to this collection).</summary>
        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection(obj);
                obj.SetValue(BehaviorsProperty, behaviors);
            }

            return behaviors;
        }
    }
}
