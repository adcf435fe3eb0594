/*
 * Runs a state machine whose states handle queued events one at a time on a worker thread that
 * exists only while events keep arriving. OnStateMachineEvent enqueues under the queue lock and
 * starts a thread when none is recorded. That thread dequeues, lets the current state return its
 * successor, waits up to two seconds for more, then clears its own thread field and exits. Because
 * the field is cleared while the queue lock is held, an event is either picked up by the ending
 * thread or starts a new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DravaRia.StateMaschine;
using log4net;

namespace AtgCommonModule.StateMaschine;

public class StateMaschine : IStateMachine, IDisposable
{
    private readonly object stateMaschineMutex = new();
    private readonly object _additionalContext;
    private Func<string>? _nameCallBack;
    private Func<Exception, AbstractState>? _errorStateCallback;
    private bool running = true;
    private Thread? StateMachineThread;
    private AbstractState? _currentState;
    private readonly Queue<IStateMachineEvent> eventQueue = new();


    private static readonly ILog log = LogManager.GetLogger(typeof(StateMaschine));

    /// <summary>
    /// The initial state gets its Context, but EnterState is not called for it; only later
    /// transitions through CurrentState call EnterState.
    /// </summary>
    public StateMaschine(AbstractState InitialState, object additionalContext,
        Func<Exception, AbstractState> errorStateCallback, Func<string>? nameCallBack)
    {
        _currentState = InitialState;
        _currentState.Context = this;
        _additionalContext = additionalContext;
        _nameCallBack = nameCallBack;
        _errorStateCallback = errorStateCallback;
    }

    private string Name
    {
        get
        {
            if (_nameCallBack == null) return "";
            return _nameCallBack();
        }
    }

    private void StateMachineTask()
    {
        IStateMachineEvent? evt = null;

        do
        {
            // Call Stae Machine
            if (evt != null && running)
            {
                if (log.IsDebugEnabled)
                    log.DebugFormat("StateMachine({2}) -> Handle \"{0}\"-Event in \"{1}\"-State",
                        evt.GetType().Name, CurrentState.GetType().Name, Name);
                try
                {
                    // A state returns itself to stay or another state to transition; when a
                    // handler throws, the exception goes to the error callback, whose state
                    // becomes current.
                    CurrentState = CurrentState.OnStateMachineEvent(evt);
                }
                catch (Exception e)
                {
                    CurrentState = _errorStateCallback.Invoke(e);
                    log.Error(
                        "StateMachine(" + Name + ") -> Handle \"" + evt.GetType().Name + "\"-Event in \"" +
                        CurrentState.GetType().Name + "\"-State Failed", e);
                }
            }

            evt = null;
            lock (eventQueue)
            {
                if (eventQueue.Count == 0)
                {
                    // Waits up to 2000 ms; a PulseAll from OnStateMachineEvent wakes it early, and
                    // a timeout with an empty queue ends the thread.
                    Monitor.Wait(eventQueue, 2000);
                }

                if (eventQueue.Count > 0 && running)
                {
                    // From 1000 queued events on, every dequeue logs an error; at exact multiples
                    // of 500 (1000, 1500, ...) the message also names the state and the last
                    // queued event.
                    if (eventQueue.Count >= 1000)
                    {
                        if (eventQueue.Count % 500 == 0)
                        {
                            log.ErrorFormat(
                                "Event queue overload in state machine \"{0}\". {1} items in queue while in state \"{2}\". Last queued event: \"{3}\"",
                                Name, eventQueue.Count, CurrentState.GetType().Name,
                                eventQueue.Last().GetType().Name);
                        }
                        else
                        {
                            log.ErrorFormat("Event queue overload in state machine \"{0}\". {1} items in queue.", Name, eventQueue.Count);
                        }
                    }
                    evt = eventQueue.Dequeue();
                    continue;
                }

                lock (stateMaschineMutex)
                {
                    StateMachineThread = null;
                    continue;
                }
            }
        } while (evt != null && running);

        // When Dispose ran while this thread was active, cleanup is left to this thread so it does
        // not overlap a running handler.
        if (!running)
        {
            FinalizeDispose();
        }
    }


    private void FinalizeDispose()
    {
        lock (eventQueue)
        {
            eventQueue.Clear();
        }

        if (_currentState != null)
        {
            _currentState.Context = null;
        }

        _currentState = null;
        _nameCallBack = null;
        _errorStateCallback = null;
    }

    public void OnStateMachineEvent(IStateMachineEvent evt)
    {
        lock (eventQueue)
        {
            eventQueue.Enqueue(evt);
            Monitor.PulseAll(eventQueue);
            // The queue lock held here pairs with the worker clearing StateMachineThread under the
            // same lock, so a new thread starts only after the old one has given up.
            if (eventQueue.Count >= 1)
            {
                lock (stateMaschineMutex)
                {
                    if (StateMachineThread == null)
                    {
                        StateMachineThread = new Thread(StateMachineTask);
                        StateMachineThread.Name = Name;
                        StateMachineThread.Start();
                    }
                }
            }
        }
    }


    public event EventHandler<string>? StateChanged;

    protected AbstractState? CurrentState
    {
        get => _currentState;
        set
        {
            // Only a different instance triggers a transition: the old state loses its Context,
            // the new one gets it, EnterState runs, and StateChanged reports the new type name.
            if (!ReferenceEquals(_currentState, value))
            {
                if (log.IsDebugEnabled) log.DebugFormat("StateMachine({1}) -> EnterState {0}", value!.GetType().Name, Name);
                _currentState!.Context = null;
                _currentState = value;
                _currentState.Context = this;
                _currentState.EnterState();
                StateChanged?.Invoke(this, _currentState.GetType().Name);
            }
        }
    }

    public object AdditionalContext => _additionalContext;

    public void Dispose()
    {
        Dispose(true /* Managed */);
    }

    /// <summary>
    /// With an active worker this only clears the run flag. The worker then stops handling events
    /// and calls FinalizeDispose after its current handler and at most one two-second wait.
    /// </summary>
    public virtual void Dispose(bool disposing)
    {
        running = false;
        if (StateMachineThread == null)
            FinalizeDispose();
    }
}
