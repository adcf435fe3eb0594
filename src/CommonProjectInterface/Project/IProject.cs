/*
 * Declares the open project as two device containers, a typed device query with a filter, and
 * moving a device between containers. It also keeps configs per device key in three forms: one
 * running config, a history list, and configs stored under names.
 */
using CommonDeviceInterfaces.Device;
using System;
using System.Collections.Generic;

namespace CommonProjectInterface.Project
{
    /// <summary>
    /// The open project: its physical and workspace device trees and the configs kept per device.
    /// </summary>
    public interface IProject
    {
        string ProjectPath { get; }

        bool HasChanges { get; }

        IDeviceContainer PhysicalDevices { get; }

        IDeviceContainer WorkspaceDevices { get; }

        IEnumerable<T> GetAllDevices<T>(Func<T, bool> filter) where T : IDevice;

        IDeviceContainer GetParent(IDevice device);

        /// <summary>
        /// The target has the type that GetParent returns, so a parent found there can serve as a
        /// target.
        /// </summary>
        void MoveDevice(IDevice device, IDeviceContainer target);

        IDeviceConfig GetRunningConfig(IDeviceKey key);

        void SetRunningConfig(IDeviceKey key, IDeviceConfig config);

        List<IDeviceConfig> GetConfigHistory(IDeviceKey key);

        List<string> GetConfigNames(IDeviceKey key);

        IDeviceConfig GetNamedConfig(IDeviceKey key, string cfgName);

        void SetNamedConfig(IDeviceKey key, IDeviceConfig config, string cfgName);

        void DeleteNamedConfig(IDeviceKey key, string cfgName);
    }
}
