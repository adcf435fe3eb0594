/*
 * Declares a factory that decides whether it supports a device, then creates the system for it.
 */
using DravaRia.AtgCommunication;
using System.Collections.Concurrent;

namespace WendyBaseInterface.WendySystem
{
    public interface IWendySystemFactory
    {
        bool CanCreateDevice(IAtgComInterface atgComInterface, AbstractBlock abstractInfo);
        /// <summary>
        /// Unlike the check, creation receives only the communication interface and no block.
        /// </summary>
        IWendySystem CreateDevice(IAtgComInterface atgComInterface);
    }
}
