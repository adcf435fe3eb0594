/*
 * Base for all system log states: each one inherits a handler that turns an incoming log event
 * into a SystemLogItem for the owning extension, and a fallback that stays put on other events.
 * The message manager that renders the text is resolved once through the service locator and
 * shared by every state.
 */
using WendyBaseInterface.StateMachine.StateMachineEvents;
using DravaRia.StateMaschine;
using Prism.Ioc;
using WendyBaseInterface.LogMessages;

namespace SeldaRen.Services.SystemLog.SystemLogExtension.StateMaschine
{
    public abstract class AbstractSystemLogBaseState : AbstractState
    {
        static readonly object _logMessageManagerMutex = new object();
        static ILogMessageManager _logMessageManager;

        public static ILogMessageManager LogMessageManager
        {
            get
            {
                // Double-checked locking: the second test under the lock stops two threads from
                // both resolving the manager.
                if (_logMessageManager == null)
                {
                    lock (_logMessageManagerMutex)
                    {
                        if (_logMessageManager == null)
                        {
                            _logMessageManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<ILogMessageManager>();
                        }
                    }
                }
                return _logMessageManager;
            }
        }


        public override AbstractState DefaultEvtHandler(IStateMachineEvent evt)
        {
            return this;
        }

        /// <summary>
        /// Null unless the context's AdditionalContext is a SystemLogExtensionImpl, which the
        /// handlers below require.
        /// </summary>
        protected SystemLogExtensionImpl Service => (Context?.AdditionalContext as SystemLogExtensionImpl);

        public AbstractState OnCardEvent(OnLogEventEvent evt)
        {

            // The one LogLevel field drives both values: 1 gives Info with Developer access, 20
            // Debug with Maintenance, 30 Debug with Customer, anything else Debug with Developer.
            SysLogLevel level = SysLogLevel.Debug;
            if (evt.Event.LogLevel == 1)
            {
                level = SysLogLevel.Info;
            }
            else
            {
                level = SysLogLevel.Debug;
            }

            SysLogAccessLevel accesslevel = SysLogAccessLevel.Developer;
            switch (evt.Event.LogLevel)
            {
                case 20:
                    accesslevel = SysLogAccessLevel.Maintenance;
                    break;
                case 30:
                    accesslevel = SysLogAccessLevel.Customer;
                    break;
                case 10:
                default:
                    accesslevel = SysLogAccessLevel.Developer;
                    break;
            }

            Service.AddLogItem(new SystemLogItem(level, accesslevel, evt.Event.Time, evt.Event.MsgId, LogMessageManager.GetMessage(evt.Event.Msg)));

            return this;
        }
    }
}
