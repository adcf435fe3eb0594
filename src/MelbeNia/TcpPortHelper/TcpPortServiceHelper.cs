/*
 * Checks whether a TCP port is already used by another enabled network service on a device, by
 * reading the device's container 1 and scanning its NetworkServiceCfg blocks. A null result means
 * either no conflict or that the check could not run. A conflict yields an error-level CheckResult
 * tied to the given property.
 */
using System;
using System.Linq;
using System.Reflection;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDAVFramework.Helper;
using CommonUIInterfaces.I18n;
using log4net;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace MelbeNia.TcpPortHelper
{
    public static class TcpPortServiceHelper
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static CheckResult CheckPortUsageOfOtherServices(IEnhancedDataExechange dataExchange, PropertyInfo portProperty, ushort portValueToCheck, I18NResourceDictionary i18nString, params byte[] servicePortsToIgnore)
        {
            if (dataExchange?.Socket == null)
                return null;

            // The loop makes at most three attempts, with a one-second pause after each failure.
            // retryCount goes 0, 1, 2, 3 and the loop stops at 3.
            var retryCount = 0;
            AtgContainer deviceKnowledge = null;
            do
            {
                try
                {
                    deviceKnowledge = dataExchange.GetContainer(1);
                }
                catch (Exception ex)
                {
                    Log.Warn($"Failed to check for duplicate TCP port usages. GetContainer command failed. Retries={retryCount}", ex);
                    System.Threading.Thread.Sleep(1000);
                    retryCount++;
                }
            } while (deviceKnowledge == null && retryCount < 3);

            if (deviceKnowledge == null)
            {
                Log.Error("Check for duplicate TCP port usages aborted, because GetContainer command failed too often!");
                return null;
            }

            var networkServices = deviceKnowledge.AllBlocks.Select(x => x.Item2)
                .OfType<NetworkServiceCfg>()
                .Where(x => !servicePortsToIgnore.Contains(x.Index));

            foreach (var networkServiceCfg in networkServices)
            {
                // The first enabled service with the same port ends the search, and disabled
                // services with that port are ignored.
                if (networkServiceCfg != null
                    && networkServiceCfg._Enabled == 1
                    && networkServiceCfg._Port == portValueToCheck)
                {
                    return new CheckResult
                    {
                        Level = CheckLevel.Error,
                        Message = i18nString["msgPortAlreadyInUse"] as string,
                        PropertyInfos = { portProperty }
                    };
                }
            }
            return null;
        }
    }
}
