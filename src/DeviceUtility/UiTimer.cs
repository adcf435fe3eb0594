/*
 * Runs delayed callbacks on the WPF UI thread: AddTimeOut stores each callback with a due time,
 * and a background-priority DispatcherTimer checks every 250 ms and runs those whose time has
 * passed. It is exported to MEF as IUiTimer and stops checking when MainWindowsClosedEvent is
 * published.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using CommonUIInterface.AppHandling;
using CommonUIInterface.UiTimer;
using Prism.Events;


namespace DeviceUtility
{
    [Export(typeof(IUiTimer))]
    public class UiTimer : IUiTimer
    {
        private readonly List<Tuple<DateTime, Action>> list;
        private DispatcherTimer dispatcherTimer;

        [ImportingConstructor]
        public UiTimer(IEventAggregator eventAggregator)
        {
            list = new List<Tuple<DateTime, Action>>();

            dispatcherTimer = new DispatcherTimer(DispatcherPriority.Background, Application.Current.Dispatcher);
            dispatcherTimer.Tick += DispatcherTimer_Tick;

            dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 250);
            dispatcherTimer.Start();

            eventAggregator.GetEvent<MainWindowsClosedEvent>().Subscribe(OnMainWindowsClosed);
        }

        private void OnMainWindowsClosed(object obj)
        {
            dispatcherTimer.Stop();
        }

        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Due items are copied with ToList before the loop, so removing them inside it is
            // allowed; a callback added with 1 second runs on the first tick after that second, up
            // to about 250 ms late.
            foreach (var item in list.Where(x => x.Item1 < DateTime.Now).ToList())
            {
                try
                {
                    item.Item2();
                }
                catch
                {
                }

                // Exceptions from a callback are discarded and the item is removed either way, so
                // each callback runs at most once.
                list.Remove(item);
            }
        }

        /// <summary>
        /// Zero or negative seconds make the callback due at the next tick.
        /// </summary>
        public void AddTimeOut(double seconds, Action callback)
        {
            list.Add(Tuple.Create(DateTime.Now.AddSeconds(seconds), callback));
        }
    }
}
