/*
 * A configurable device that exposes its latest logic status as JSON and raises an event on
 * configuration changes.
 */
using System;

using CommonDeviceInterfaces.Device;

namespace CommonDeviceInterface.Device
{
    public interface IOnlineViewableDevice : IConfigurableDevice
    {
        string LatestLogicStatusJson { get; }

        event EventHandler ConfigurationChanged;
    }
}
