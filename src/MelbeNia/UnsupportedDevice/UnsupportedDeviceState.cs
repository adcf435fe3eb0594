/*
 * Declares the three UnsupportedDeviceState values; nothing in this file assigns or interprets
 * them.
 */
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Ribbon;
using GenericUIModule.ViewModels;
using Prism.Mvvm;
using System.Windows;
using WendyBaseInterface;

namespace MelbeNia.UnsupportedDevice
{
    public enum UnsupportedDeviceState { NoSocket, LimitedConnection, UnknownDeviceType }
}
