/*
 * Event signalling that a block-change unregistration failed; it stores nothing and instead logs
 * any given exception at error level as it is built.
 */
using DravaRia.StateMaschine;
using log4net;
using System;
using System.Reflection;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    public class OnBlockChangedUnregisteredFailedEvent : IStateMachineEvent
    {

        /// <summary>
        /// One logger shared by all instances, named after this class through reflection on the
        /// running method.
        /// </summary>
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public OnBlockChangedUnregisteredFailedEvent(Exception e = null)
        {
            // A null exception, the default, logs nothing.
            if(e != null)
            {
                Log.Error(e, e);
            }
        }
    }
}
