/*
 * Converts dotted IPv4 strings to and from a 32-bit value, and checks a model's IPv4, subnet-mask
 * and gateway properties, adding the PropertyInfo of any failing property to a CheckResult. Each
 * check finds its property with PropertyHelper.GetProperty from a lambda expression and tests the
 * value against the shared ipRegex. CheckPropGatewayLogic builds on the others: it runs
 * CheckPropSubnet on a throwaway CheckResult and uses ParseIpToUint for the network comparison.
 */
using CommonDAVFramework.Helper;
using System;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.RegularExpressions;

namespace DeviceUtilityConfigureModule.Helper
{
    public class IPHelper
    {
        /// <summary>
        /// Anchored pattern for four dot-separated decimal octets from 0 to 255, captured in groups
        /// 1 to 4; leading zeros such as "001" are accepted.
        /// </summary>
        public static Regex ipRegex = new Regex(@"^(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)$");

        public static uint ParseIpToUint(string ip)
        {
            uint result = 0;

            var match = ipRegex.Match(ip ?? "");

            if (match.Success
              && byte.TryParse(match.Groups[1].Value, out var b1)
              && byte.TryParse(match.Groups[2].Value, out var b2)
              && byte.TryParse(match.Groups[3].Value, out var b3)
              && byte.TryParse(match.Groups[4].Value, out var b4))
            {
                result |= b4;
                result <<= 8;
                result |= b3;
                result <<= 8;
                result |= b2;
                result <<= 8;
                result |= b1;
            }

            return result;
        }

        public static string ParseIpToString(uint ip)
        {
            byte b1 = (byte)((ip >> 24) & 0xFF);
            byte b2 = (byte)((ip >> 16) & 0xFF);
            byte b3 = (byte)((ip >> 8) & 0xFF);
            byte b4 = (byte)(ip & 0xFF);

            return $"{b4}.{b3}.{b2}.{b1}";
        }

        public static void CheckPropIP<TValue>(object model, Expression<Func<TValue>> prop, CheckResult cr)
        {
            var pi = PropertyHelper.GetProperty(prop);

            if (!ipRegex.IsMatch(pi.GetValue(model) as string ?? ""))
            {
                cr.PropertyInfos.Add(pi);
            }
        }

        public static void CheckPropSubnet<TValue>(object model, Expression<Func<TValue>> prop, CheckResult cr)
        {
            var pi = PropertyHelper.GetProperty(prop);
            var address = pi.GetValue(model) as string ?? "";
            var match = ipRegex.Match(address);

            if (match.Success)
            {
                uint mask;
                uint ip = 0;

                // Here the first octet goes to the highest byte, unlike ParseIpToUint, so that
                // shifting the all-ones mask left walks through the contiguous prefixes.
                if (byte.TryParse(match.Groups[1].Value, out var b1)
                    && byte.TryParse(match.Groups[2].Value, out var b2)
                    && byte.TryParse(match.Groups[3].Value, out var b3)
                    && byte.TryParse(match.Groups[4].Value, out var b4))
                {
                    ip |= b1;
                    ip <<= 8;
                    ip |= b2;
                    ip <<= 8;
                    ip |= b3;
                    ip <<= 8;
                    ip |= b4;

                    for (mask = 0xFFFFFFFF; mask > 0; mask <<= 1)
                    {
                        if (ip == mask)
                            return;
                    }
                }
            }

            // Also reached when the regex does not match, so a missing or malformed value is
            // flagged the same way as a non-contiguous mask.
            cr.PropertyInfos.Add(pi);

        }

        public static void CheckPropGatewayLogic<TValue>(
          object model,
          Expression<Func<TValue>> propIpAddr,
          Expression<Func<TValue>> propSubnet,
          Expression<Func<TValue>> propGateway,
          CheckResult cr)
        {
            var ip = PropertyHelper.GetProperty(propIpAddr).GetValue(model) as string ?? "";
            var subnet = PropertyHelper.GetProperty(propSubnet).GetValue(model) as string ?? "";
            var pi = PropertyHelper.GetProperty(propGateway);
            var gw = pi.GetValue(model) as string ?? "";

            // If the IP or the gateway is malformed, the gateway is not flagged here; the logic
            // check below runs only on two well-formed addresses.
            if (!ipRegex.IsMatch(ip)
                || !ipRegex.IsMatch(gw))
            {
                return;
            }

            // A separate result, so an invalid subnet can be detected without adding the subnet
            // property to the caller's cr.
            var cr2 = new CheckResult();

            CheckPropSubnet(model, propSubnet, cr2);

            if (cr2.PropertyInfos.Count > 0)
                return;

            var ipUint = ParseIpToUint(ip);
            var subnetUint = ParseIpToUint(subnet);
            var gwUint = ParseIpToUint(gw);

            if ((ipUint & subnetUint) != (gwUint & subnetUint))
            {
                cr.PropertyInfos.Add(pi);
            }

        }
    }
}
