/*
 * Supplies admin metadata whose service data block sits at address (10, 46, 0). NonShared gives
 * each import its own instance.
 */
using DravaRia.AtgCommunication;
using System.ComponentModel.Composition;
using WendyBaseInterface.MetaDataHelper;

namespace MelbeNia.GalvetoMetaDataHelper
{
  [Export(typeof(IAdminMetaDataHelper))]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  internal class AdminMetaDataHelper : WendyMetaDataHelper.WendyMetaDataHelper, IAdminMetaDataHelper
  {
    private readonly BlockAddress _serviceDataBlockAddress = new BlockAddress(10, 46, 0);

    public override BlockAddress ServiceDataBlockAddress => _serviceDataBlockAddress;
  }
}
