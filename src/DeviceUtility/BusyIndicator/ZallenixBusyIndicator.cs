/*
 * Shows an overlay and a busy dialog while IsBusy is true, optionally after a delay. Setting
 * IsBusy goes through the static property-changed callback to the instance OnIsBusyChanged. That
 * method either shows the parts at once, when DisplayAfter is zero, or starts a DispatcherTimer
 * whose tick shows them later; clearing IsBusy stops the timer and hides them. IsContentVisible is
 * the shared state, and UpdateVisualState copies it onto the template parts PART_Overlay and
 * PART_BusyDialog, which OnApplyTemplate looks up. UpdateVisualState also runs on Loaded and after
 * the template is applied, so the parts match the state whichever happens first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace DeviceUtility.BusyIndicator
{
    public class ZallenixBusyIndicator : ContentControl
    {
        #region Overrides

        /// <summary>
        /// One timer per instance is reused for every busy period, and its Interval is set again
        /// each time IsBusy turns on.
        /// </summary>
        private readonly DispatcherTimer _displayAfterTimer = new DispatcherTimer();
        /// <summary>
        /// These stay null until OnApplyTemplate runs, or when the template has no element of that
        /// name; UpdateVisualState then skips them.
        /// </summary>
        private FrameworkElement _overlay;
        private FrameworkElement _busyDialog;

        public ZallenixBusyIndicator()
        {
            // Syncing again on Loaded covers IsBusy being set before the control entered the
            // visual tree.
            Loaded += BusyIndicator_Loaded;
            _displayAfterTimer.Tick += DisplayAfterTimerElapsed;
        }

        private void BusyIndicator_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateVisualState();
        }

        #endregion

        #region Busy

        protected virtual void OnIsBusyChanged()
        {
            // With the default DisplayAfter of 0.1 s, a busy period shorter than that stops the
            // timer before it ticks, so nothing is ever shown.
            if (IsBusy == true)
            {
                if (DisplayAfter == TimeSpan.Zero)
                {
                    IsContentVisible = true;
                }
                else
                {
                    // DisplayAfter is read only here, so changing it while busy affects only the
                    // next busy period.
                    _displayAfterTimer.Interval = DisplayAfter;
                    _displayAfterTimer.Start();
                }
            }
            else
            {
                // Stopping first keeps a pending tick from showing the parts after busy has
                // already ended.
                _displayAfterTimer.Stop();
                IsContentVisible = false;
            }
            UpdateVisualState();
        }

        /// <summary>
        /// Gets the IsContentVisible.
        /// </summary>
        public bool IsContentVisible { get; private set; }

        private void DisplayAfterTimerElapsed(object sender, EventArgs e)
        {
            // Stopping on the first tick makes the timer act as a one-shot delay.
            _displayAfterTimer.Stop();
            IsContentVisible = true;
            UpdateVisualState();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The 'as' cast gives null instead of throwing when a part is missing or is not a
            // FrameworkElement.
            _overlay = GetTemplateChild("PART_Overlay") as FrameworkElement;
            _busyDialog = GetTemplateChild("PART_BusyDialog") as FrameworkElement;
            // Applies the current state to the new parts, since a template may be applied after
            // IsBusy was already set.
            UpdateVisualState();
        }

        private void UpdateVisualState()
        {
            if (_overlay is not null)
            {
                // Both parts always share one visibility, and Collapsed rather than Hidden means
                // they take no layout space while idle.
                _overlay.Visibility = IsContentVisible ? Visibility.Visible : Visibility.Collapsed;
            }

            if (_busyDialog is not null)
            {
                _busyDialog.Visibility = IsContentVisible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        #endregion

        #region IsBusy

        /// <summary>
        /// IsBusyProperty
        /// </summary>
        public static readonly DependencyProperty IsBusyProperty =
            DependencyProperty.Register(
                nameof(IsBusy),
                typeof(bool),
                typeof(ZallenixBusyIndicator),
                new PropertyMetadata(false, OnIsBusyChanged));

        /// <summary>
        /// Gets or sets whether the BusyIndicator is busy.
        /// </summary>
        /// <value>
        ///     <c>true</c> if busy; otherwise, <c>false</c>.
        /// </value>
        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }

        /// <summary>
        /// PropertyMetadata needs a static callback, which fires only when the value actually
        /// changes; it forwards to the virtual instance method so subclasses can override the
        /// reaction.
        /// </summary>
        private static void OnIsBusyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var busyIndicator = (ZallenixBusyIndicator)d;
            busyIndicator.OnIsBusyChanged();
        }
        #endregion

        #region BusyContent

        /// <summary>
        /// BusyContentProperty
        /// </summary>
        public static readonly DependencyProperty BusyContentProperty =
            DependencyProperty.Register(
                nameof(BusyContent),
                typeof(object),
                typeof(ZallenixBusyIndicator), null);

        /// <summary>
        /// Gets or sets the busy content.
        /// </summary>
        /// <value>
        /// The busy content.
        /// </value>
        public object BusyContent
        {
            get => GetValue(BusyContentProperty);
            set => SetValue(BusyContentProperty, value);
        }

        #endregion

        #region BusyContentTemplate

        /// <summary>
        /// BusyContentTemplateProperty
        /// </summary>
        public static readonly DependencyProperty BusyContentTemplateProperty =
            DependencyProperty.Register(
                nameof(BusyContentTemplate),
                typeof(DataTemplate),
                typeof(ZallenixBusyIndicator), null);

        /// <summary>
        /// Gets or sets the busy content template.
        /// </summary>
        /// <value>The busy content template.</value>
        public DataTemplate BusyContentTemplate
        {
            get => (DataTemplate)GetValue(BusyContentTemplateProperty);
            set => SetValue(BusyContentTemplateProperty, value);
        }

        #endregion

        #region DisplayAfter

        /// <summary>
        /// DisplayAfterProperty
        /// </summary>
        public static readonly DependencyProperty DisplayAfterProperty =
            DependencyProperty.Register(
                nameof(DisplayAfter),
                typeof(TimeSpan),
                typeof(ZallenixBusyIndicator),
                new PropertyMetadata(TimeSpan.FromSeconds(0.1)));

        /// <summary>
        /// Gets or sets the display after.
        /// </summary>
        /// <value>
        /// The display after.
        /// </value>
        public TimeSpan DisplayAfter
        {
            // The metadata default is 0.1 s, and TimeSpan.Zero shows the busy parts immediately.
            get => (TimeSpan)GetValue(DisplayAfterProperty);
            set => SetValue(DisplayAfterProperty, value);
        }

        #endregion
        #region DefaultStyleKey
        /// <summary>
        /// Initializes the <see cref="ZallenixBusyIndicator"/> class.
        /// </summary>
        static ZallenixBusyIndicator()
        {
            // Pointing the default style key at this type makes WPF look up this control's theme
            // style, which supplies the named parts, instead of the ContentControl style.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ZallenixBusyIndicator),
                new FrameworkPropertyMetadata(typeof(ZallenixBusyIndicator)));
        }
        #endregion
    }
}
