/*
 * Pairs a ushort event ID with a function that turns a WPF ResourceDictionary into the
 * byte-encoded expression for that event's text.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace CommonDeviceInterface.LogEvent;

public class EventDef
{
    public Func<ResourceDictionary, IEnumerable<byte>> GetEventBytes;
    public EventDef(ushort id, Func<ResourceDictionary, IEnumerable<byte>> getEventBytes = null)
    {
        Id = id;
        GetEventBytes = getEventBytes;
    }

    public EventDef(ushort id, string lblKey)
    {
        Id = id;
        // The resource lookup happens each time the delegate runs, not here, so the text follows
        // whichever dictionary is passed in.
        GetEventBytes = (resDic) => TextGenerator.StaticString(resDic[lblKey] as string);
    }

    public ushort Id { get; }
}
