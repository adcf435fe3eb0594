/*
 * Ties the eccentricity channel part to the name "Dixon4Eccentricity" and version "0.0" and builds
 * the Dixon4 measurement view model for its channel. On load it checks that the container metadata
 * for that channel carries the same name and an accepted version, and throws otherwise.
 */
using System;
using DravaRia.AtgCommunication;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual.Eccentricity;
using WendyBaseInterface.WendyProfile;
using System.Windows;
using PelraVia.GeneratedCode;
using BsonParser;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using DixonProfileModule.Common;
using WendyBaseInterface;
using DixonProfileModule.ProfileDixon.Speed;
using DixonProfileModule.ProfileDixon.Linearization;
using WendyBaseInterface.WendyProfil;
using Prism.Events;
using CommonUIInterface;
using CommonUIInterface.I18n;
using log4net;
using WendyProfileModule;
using CommonDAVFramework.Helper;
using System.Linq.Expressions;
using CommonDAVFramework;
using CommonUIInterface.Extensions;
using CommonServiceLocator;

namespace GalriLio.ProfileDixon.Dual.Eccentricity
{
    [CommonDAVFramework.Attributes.I18N("GalriLio")]
    public class Dixon4EccentricitySingleChannelPart
        : EccentricitySingleChannelPart
        
    {
        public const string PROFILE_PART_NAME = "Dixon4Eccentricity";
        public const string PROFILE_PART_VERSION = "0.0";

        public Dixon4EccentricitySingleChannelPart(byte channelNo,
           AbstractDigitalInViewModel _feederDI,
           IBasicOperationModeSettings _basicFeeder)
            : base(channelNo, _feederDI, _basicFeeder)
        {
        }

        protected override EccentricityMeasurementViewModel GetMeasurementViewModel()
        {
            // Passes the part itself as parent, along with its sensor input, channel number and
            // linearization.
            return new Dixon4EccentricityMeasurementViewModel(this, this.SensorInput, base.ChannelNo, base.Linearization);
        }

        /// <summary>
        /// Accepts only an exact match with "0.0"; any other string, including null, is rejected.
        /// </summary>
        public static bool IsValidProfileVersion(string version)
        {
            if (version == PROFILE_PART_VERSION)
            {
                return true;
            }
            return false;
        }

        #region ACB Config
        protected override void ReadBasisInfoFromContainer(DravaRia.AtgCommunication.AtgContainer configContainer)
        {
            BasisInfo basicInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);

            string profileNamePath = WendyBaseInterface.WendyProfil.AbstractSingleChannelPartFactory.GetProfilePartNamePath(base.ChannelNo);
            string profileVersionPath = WendyBaseInterface.WendyProfil.AbstractSingleChannelPartFactory.GetProfilePartVersionPath(base.ChannelNo);

            // The name is checked before the version. A missing path raises ProfileLoadException,
            // while a present but different value raises ProfileConstandException.
            if (basicInfo.PathExist(profileNamePath))
            {
                if (basicInfo.GetValue<string>(profileNamePath) != this.ProfilePartName)
                {
                    throw new ProfileConstandException("Profile.Name");
                }
            }
            else
            {
                throw new ProfileLoadException("Profile name missing: " + Dixon4EccentricitySingleChannelPart.PROFILE_PART_NAME);
            }

            // The presence check and the read both use the channel-specific version path.
            if (basicInfo.PathExist(profileVersionPath))
            {
                if (!IsValidProfileVersion(basicInfo.GetValue<string>(profileVersionPath)))
                {
                    throw new ProfileConstandException("Profile.Version");
                }
            }
            else
            {
                throw new ProfileLoadException("Profile version missing: " + Dixon4EccentricitySingleChannelPart.PROFILE_PART_VERSION);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// This is the value the stored profile name must equal in ReadBasisInfoFromContainer.
        /// </summary>
        protected override string ProfilePartName
        {
            get { return PROFILE_PART_NAME; }
        }

        protected override string ProfilePartVersion
        {
            get { return PROFILE_PART_VERSION; }
        }
        #endregion
    }
}
