using DravaRia.AtgCommunication;
using CommonDeviceInterfaces.Device;
using System;
using System.Collections.Generic;

namespace DravaRia.TunableParameters
{
  public interface ITunableParamatersDevice
  {
    void SendTuningConfigBlocks(IEnumerable<AbstractBlock> tunableBlocksToSend);
    /// <summary>
    /// Returns the check result together with the addressed blocks that differ and can be tuned.
    /// </summary>
    Tuple<TunableCheckResult, IEnumerable<Tuple<short, AbstractBlock>>> CheckTunableChanges(IDeviceConfig currentRunningConfig,
                                                                                            IDeviceConfig newConfig);
    /// <summary>
    /// Copies block revisions of the running config into the new one.
    /// </summary>
    void CopyBlockRevisions(IDeviceConfig currentConfig, IDeviceConfig newConfig);
    /// <summary>
    /// Increments revisions only for the listed blocks.
    /// </summary>
    void IncrementBlockRevisions(IDeviceConfig config, IEnumerable<Tuple<short, AbstractBlock>> blocksToIncrement);
  }

  public enum TunableCheckResult
  {
    Equal,
    TunableChangesOnly,
    NonTunableChanges,
    EqualButStillTuneBlock, //For a special case where every tune block has identical content, because the content is written in another block

    /// <summary>
    /// Names under which the tunable check of the Dixon cards (FenbeRio ConfigUpdateHelper and its
    /// whitelist entries) reads the results above.
    /// </summary>
    NoChange = Equal,
    NoChanges = Equal,
    OK = Equal,
    TunableAlarmConfigChanges = TunableChangesOnly,
    AllTunableChanges = TunableChangesOnly,
    DeviceConfigChanges = NonTunableChanges,
    NoTunableChanges = NonTunableChanges,
    NOT_OK = NonTunableChanges,
    TunableAlarmConfigAllowedChanges = EqualButStillTuneBlock,
    SomeTunableChanges = EqualButStillTuneBlock
  }
}
