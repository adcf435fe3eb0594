/*
 * Writes a fixed set of digital filter parameters into a filter block with SetFilter, or compares
 * a block against the same parameters with CheckFilter. CheckFilter stops at the first field that
 * differs and throws ProfileConstandException naming that field, so a config whose filter differs
 * from the expected values is rejected.
 */
using System;
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using WendyProfileModule.Interfaces;
using WendyProfileModule.Common;
using WendyBaseInterface.Config;
using DixonProfileModule.ProfileDixon;

namespace DixonProfileModule.Common
{
    public class FilterHelper
    {

        public static void SetFilter(PelraVia.GeneratedCode.DigitalFilter filter,
             FilterType type, short order, short ripple, short damping,
            float cutofffrequencylow, float cutofffrequencyhigh)
        {
            // Assigns every field that CheckFilter later compares, so a block set here with the
            // same arguments passes that check.
            filter.Type = type;
            filter.Order = order;
            filter.Ripple = ripple;
            filter.Damping = damping;
            filter.Cutofffrequencylow = cutofffrequencylow;
            filter.Cutofffrequencyhigh = cutofffrequencyhigh;
        }

        public static void CheckFilter(PelraVia.GeneratedCode.DigitalFilter filter,
             FilterType type, short order, short ripple, short damping,
            float cutofffrequencylow, float cutofffrequencyhigh)
        {
            // When checkInactive returns true, no field is compared and the method returns without
            // error.
            if (WendyProfileModule.ProfileHelper.checkInactive())
                return;

            {
                // Fields are checked in parameter order, so a block wrong in both Order and
                // Damping reports only DigitalFilter.Order.
                if (filter.Type != type)
                {
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException("DigitalFilter.Type");
                }

                if (filter.Order != order)
                {
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException("DigitalFilter.Order");
                }

                if (filter.Ripple != ripple)
                {
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException("DigitalFilter.Ripple");
                }

                if (filter.Damping != damping)
                {
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException("DigitalFilter.Damping");

                }

                // Cutoff frequencies are compared with exact float equality, so an expected 50f
                // against a stored 50.0001f throws.
                if (filter.Cutofffrequencylow != cutofffrequencylow)
                {
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException("DigitalFilter.Cutofffrequencylow");
                }

                if (filter.Cutofffrequencyhigh != cutofffrequencyhigh)
                {
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException("DigitalFilter.Cutofffrequencyhigh");
                }
            }
        }
    }
}
