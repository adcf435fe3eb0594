/*
 * Passes the Uid of the element found at a path to a callback, and does nothing if the element is
 * missing or has no Uid.
 */
using GenericUIModule.ViewModels;
using System;

namespace WendyBaseInterface.Modbus
{
    public static class StatusNodeElementExtensions
    {
        public static void MapUid(this StatusNodeElement me, string path, Action<ushort> setAction)
        {
            var el = me[path];
            if (el != null) { if (el.Uid.HasValue) { setAction(el.Uid.Value); } }
        }
    }
}
