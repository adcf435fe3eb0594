/*
 * Chooses which digital-input function blocks a speed digital output. Redundant profiles and
 * stored profiles at version "0.0" always use the general bypass function. Otherwise outputs 1 and
 * 2 use the channel 1 blocking address, 3 and 4 use the channel 2 address, and any other number
 * uses the bypass.
 */
using System;
using CommonProfileModule.Profile.Speed;
using WendyProfileModule;
using CommonDAVFramework.Attributes;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using WendyProfileModule.Output;
using WendyBaseInterface.Config;
using WendyProfileModule.Interfaces;
using ZalmevanBaseInterface;

namespace CommonProfileModule.ProfileZalmevan2.Speed
{
    public class Zalmevan2SpeedDigitalOutDataObject : SpeedDigitalOutDataObject
    {
        public Zalmevan2SpeedDigitalOutDataObject(byte number, IScalarMeasurement[] feeder, bool isRedundantProfile)
            : base(number, feeder)
        {
            IsRedundantProfile = isRedundantProfile;
        }

        public bool IsRedundantProfile { get; }

        protected override BlockAddress GetExternalBlockingAddress(BasisInfo basisInfo)
        {
            // The redundancy flag is checked before the version, so a redundant profile gets the
            // bypass even when basisInfo is null. For example, output 3 of a non-redundant profile
            // stored as "0.1" gets _ba_ExternBlockingCh2Fct.
            if (IsRedundantProfile || (basisInfo != null &&
                basisInfo.PathExist("Profile.Version") && basisInfo.GetValue<string>("Profile.Version") == "0.0"))
            {
                return Zalmevan2SpeedDigitalInViewModel._ba_FunctionBypass;
            }

            switch (_number)
            {
                case 1:
                case 2:
                    return Zalmevan2SpeedDigitalInViewModel._ba_ExternBlockingCh1Fct;
                case 3:
                case 4:
                    return Zalmevan2SpeedDigitalInViewModel._ba_ExternBlockingCh2Fct;
                default:
                    return Zalmevan2SpeedDigitalInViewModel._ba_FunctionBypass;
            }
        }
    }
}
