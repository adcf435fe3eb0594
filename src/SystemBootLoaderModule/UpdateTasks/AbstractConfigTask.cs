/*
 * Holds state shared by all configuration update tasks and builds per-device key strings. The
 * configuration file dictionary is static, so every task instance reads and writes the same one.
 * It is created lazily on first read under a lock. InitConfigurationFiles discards it so the next
 * read starts from an empty dictionary. The device helpers combine into one string key for that
 * dictionary.
 */
using log4net;

using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;

using CommonDeviceInterface.BootLoader;
using CommonDeviceInterfaces.Device;
using WendyBaseInterface.WendyServices;

namespace SystemBootLoaderModule.UpdateTasks
{
   public abstract class AbstractConfigTask : UpdateTask
   {
      #region member variables
      protected static readonly ILog Log = LogManager.GetLogger(
         MethodBase.GetCurrentMethod().DeclaringType);
      private static readonly Object Mutex = new Object();
      #endregion

      #region properties
      public bool NeedsConfigAction { get; set; }
      public static string ConfigFolder { get; set; }
      public static IDeviceKey LatestUpdatedComCardsDeviceKey { get; set; }

      /// <summary>
      /// Stays null until ConfigurationFiles is first read, and again after InitConfigurationFiles
      /// runs.
      /// </summary>
      private static IDictionary<string, string> _configurationFiles = null;

      public IDictionary<string, string> ConfigurationFiles
      {
         get
         {
            // The outer check skips the lock once the dictionary exists. The inner check stops two
            // threads that both saw null from each creating a dictionary.
            if (_configurationFiles == null)
            {
               lock (Mutex)
               {
                  if (_configurationFiles == null)
                  {
                     if (Log.IsDebugEnabled)
                     {
                        Log.Debug("create new _configurationFiles!");
                     }
                     _configurationFiles =
						   new Dictionary<string, string>();
                  }
               }
            }
            return _configurationFiles;
         }
      }
      #endregion

      #region public methods
      /// <summary>
      /// Clearing before nulling empties the old dictionary for any caller still holding a
      /// reference to it. The lock keeps this from interleaving with the lazy creation in
      /// ConfigurationFiles.
      /// </summary>
      public static void InitConfigurationFiles()
      {
         LatestUpdatedComCardsDeviceKey = null;
         lock (Mutex)
         {
            if (Log.IsDebugEnabled) { Log.Debug(">" + MethodBase.GetCurrentMethod().Name); }

            if (_configurationFiles != null)
            {
               if (Log.IsDebugEnabled)
               {
                  Log.Debug("clear _configurationFiles and set to null!");
               }
               _configurationFiles.Clear();
               _configurationFiles = null;
            }

            if (Log.IsDebugEnabled) { Log.Debug("<" + MethodBase.GetCurrentMethod().Name); }
         }
      }
      #endregion

      #region protected methods
      protected string GetDeviceName()
      {
         if (!(dev.Key is PseudoKey))
         {
            return "";
         }
         if (!string.IsNullOrWhiteSpace(dev.DisplayName))
         {
            // Strips every character outside letters, digits and underscore, so "Com Card #1"
            // becomes "ComCard1".
            return Regex.Replace(dev.DisplayName, "[^a-zA-Z0-9_]+", "",
               RegexOptions.Compiled);
         }
         return "DeviceName";
      }

      protected string GetDeviceKey()
      {
         if (!(dev.Key is PseudoKey))
         {
            return dev.Key.ToString();
         }
         return "PseudoKey";
      }

      /// <summary>
      /// A PseudoKey device named "Com Card #1" yields "PseudoKey_ComCard1". Any other device
      /// yields its key text followed by "_", since its name is empty.
      /// </summary>
      protected string GetDeviceConfigFileKey()
      {
         return GetDeviceKey() + "_" + GetDeviceName();
      }
      #endregion

      #region constructors and destructor
      protected AbstractConfigTask(IDevice _dev,
                                   IEnumerable<IFirmwarePackage> _firmwarePackages,
                                   IEnumerable<UpdateTask> _blockTasks = null) :
          base(_dev, _firmwarePackages, _blockTasks)
      {
      }
      #endregion
   }
}
