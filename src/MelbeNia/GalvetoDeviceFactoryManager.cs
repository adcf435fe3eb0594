/*
 * Builds the device at a rack/slot position. It reads block (20, 1) over the given socket through
 * the enhanced data exchange service, then offers that block to each imported factory in turn and
 * keeps the first one that accepts it. On every failure path the caller still gets an
 * UnsupportedWendyDevice whose state records why.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reflection;
using WendyBaseInterface;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using MelbeNia.UnsupportedDevice;

namespace MelbeNia
{
  [Export(typeof(IWendyDeviceFactoryManager))]
  public class GalvetoDeviceFactoryManager : IWendyDeviceFactoryManager
  {
    #region Private Fields

    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    [Import]
    private IEnumerable<WendyBaseInterface.IWendyDeviceFactory> melvazoFactories = null;

    #endregion Private Fields

    #region Public Methods

    /// <summary>
    /// Never returns null: unknown, failing or socket-less devices become an
    /// UnsupportedWendyDevice.
    /// </summary>
    public IWendyDevice CreateDevice(IAtgSocket melvazoSocket, byte rack, byte slot, IDeviceKey key)
    {
      IWendyDevice createdDevice = null;
      // This stays UnknownDeviceType only when the block read succeeds and every factory declines
      // without throwing.
      var udState = UnsupportedDeviceState.UnknownDeviceType;

      if (melvazoSocket != null)
      {
        var ede = ServiceLocator.Current.GetInstance<IEnhancedDataExechange>();
        ede.Socket = melvazoSocket;
        try
        {
          AbstractBlock block;
          try
          {
            block = ede.GetBlock(20, 1);
          }
          finally
          {
            // CleanUp runs even when GetBlock throws. That exception then reaches the outer catch,
            // so no factory is consulted.
            ede.CleanUp();
          }

          foreach (var melvazoFactory in melvazoFactories)
          {
            try
            {
              if (melvazoFactory.CanCreateDevice(melvazoSocket, rack, slot, key, block))
              {
                createdDevice = melvazoFactory.CreateDevice(melvazoSocket, rack, slot, key);
                break;
              }
            }
            catch (Exception ex)
            {
              // A throwing factory is logged and skipped, and later factories are still tried. If
              // one of them succeeds, its device is returned despite the LimitedConnection state.
              Log.Error(ex, ex);
              udState = UnsupportedDeviceState.LimitedConnection;
            }
          }
        }
        catch (Exception ex)
        {
          Log.Error(ex, ex);
          udState = UnsupportedDeviceState.LimitedConnection;
        }
      }
      else
      {
        udState = UnsupportedDeviceState.NoSocket;
      }

      if (createdDevice == null)
      {
        // This fallback replaces every null result, which is why the method never returns null.
        createdDevice = new UnsupportedWendyDevice { RackNo = rack, SlotNo = slot, Key = key, PositionQuality = CommonDeviceInterface.Device.PositionQualityEnum.Unknown, UDState = udState };
      }

      return createdDevice;
    }

    #endregion Public Methods
  }
}
