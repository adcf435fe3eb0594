/*
 * Base for single-channel part factories. It passes the module key, display-name id and part name
 * up to AbstractSingleChannelPartFactory and keeps an extra version string of its own.
 */
using System;
using WendyBaseInterface.WendyProfil;

namespace CommonProfileModule.Profile.Dual
{
    abstract public class AbstractCommonSingleChannelPartFactory : AbstractSingleChannelPartFactory
    {
        private string _profilePartVersion;

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="moduleKey"></param>
        /// <param name="displayNameId"></param>
        /// <param name="profilePartName"></param>
        /// <param name="profilePartVersion"></param>
        public AbstractCommonSingleChannelPartFactory(string moduleKey, string displayNameId, string profilePartName, string profilePartVersion) : base(moduleKey, displayNameId, profilePartName)
        {
            // Assigned only here, and ProfilePartVersion has no setter, so the version is fixed
            // for the factory's lifetime.
            _profilePartVersion = profilePartVersion;
        }

        public string ProfilePartVersion
        {
            get { return _profilePartVersion; }
        }

        /// <summary>
        /// To create the instance
        /// </summary>
        public virtual AbstractSingleChannelPart Create(Byte channelNo, AbstractDigitalInViewModel _feederDi)
        {
            // Returns null here, so a derived factory that does not override Create gives its
            // callers null for every channel.
            return null;
        }
    }

}
