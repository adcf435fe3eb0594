/*
 * MEF-exported factory that passes its arguments straight to a new StateMaschine; the name
 * callback defaults to null, which gives an empty thread and log name.
 */
using System;
using System.ComponentModel.Composition;
using DravaRia.StateMaschine;

namespace AtgCommonModule.StateMaschine;

[Export(typeof(IStateMachineFactory))]
public class StateMaschineFactory : IStateMachineFactory
{
    public IStateMachine CreateStateMaschine(AbstractState initialState, object additionalContext,
        Func<Exception, AbstractState> errorStateCallback, Func<string>? nameCallBack = null)
    {
        return new StateMaschine(initialState, additionalContext, errorStateCallback, nameCallBack);
    }
}
