/*
 * Builds data-source entries in a BsonDocument for parts of a system-status block, using four
 * helpers that each handle one 16-bit word picked from SystemStatusExt by an expression. Every
 * helper writes a "Raw.DS" entry for the whole word and one entry per flag, each pairing the same
 * block address and expression with a bit mask. The path prefix is joined to each key with no
 * separator added, so the caller's prefix must supply its own. Each call writes its keys under its
 * own prefix, so several status words can share one document when called with different prefixes.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using System;
using System.Linq.Expressions;
using static PelraVia.GeneratedCode.SystemStatusExt;

namespace PelraVia.DefaultDataDescriptions;
public static partial class Dixon6MonitorStatusData {

    #region private method

    /// <summary>
    /// Adds the raw word and two function-state flags under pathPrefix, reading the masks from a
    /// FunctionStateConst instance.
    /// </summary>
    private static void AddSystemStatusFunctionData(BsonDocument doc, string pathPrefix, BlockAddress ba_SystemState, Expression<Func<SystemStatusExt, UInt16>> functionBlockExp) {
        // The masks are read from instance members, so an instance is created here rather than
        // using static access.
        FunctionStateConst functionStateFlags = new FunctionStateConst();
        // No postBits are passed, so this entry describes the unmasked word and lets consumers see
        // every bit at once.
        doc.SetElement(pathPrefix + $"Raw.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, functionBlockExp));
        // Flag entries pass postBitsLength 2 with a mask as postBits; every flag entry in these
        // four helpers uses that same length.
        doc.SetElement(pathPrefix + $"STATUS_FUNC_ENABLE.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, functionBlockExp, postBitsLength: 2, postBits: functionStateFlags.STATUS_FUNC_ENABLE));
        doc.SetElement(pathPrefix + $"STATUS_FUNC_ACTIVE.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, functionBlockExp, postBitsLength: 2, postBits: functionStateFlags.STATUS_FUNC_ACTIVE));
    }

    /// <summary>
    /// Adds the raw current-output word plus nine flag entries: six output-mode masks and three
    /// further masks named suppress-on, suppressed and breakpoint.
    /// </summary>
    private static void AddSystemStatusCurrentOutData(BsonDocument doc, string pathPrefix, BlockAddress ba_SystemState, Expression<Func<SystemStatusExt, UInt16>> currentOutBlockExp) {
        CurrentOutStateConst currentOutStateFlags = new();
        // Without a mask, this key carries the full word, which is the only entry that exposes
        // bits not named by the constants below.
        doc.SetElement(pathPrefix + "Raw.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, currentOutBlockExp));
        // Each mode key reuses the same address and expression and differs only in the mask, so
        // adding a mode means one more line of this shape.
        doc.SetElement(pathPrefix + "STATUS_CURR_OUT_MODE_0_20MA.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, currentOutBlockExp, postBitsLength: 2, postBits: currentOutStateFlags.STATUS_CURR_OUT_MODE_0_20MA));
        doc.SetElement(pathPrefix + "STATUS_CURR_OUT_MODE_4_20MA.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, currentOutBlockExp, postBitsLength: 2, postBits: currentOutStateFlags.STATUS_CURR_OUT_MODE_4_20MA));
        doc.SetElement(pathPrefix + "STATUS_CURR_OUT_MODE_20_0MA.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, currentOutBlockExp, postBitsLength: 2, postBits: currentOutStateFlags.STATUS_CURR_OUT_MODE_20_0MA));
        doc.SetElement(pathPrefix + "STATUS_CURR_OUT_MODE_20_4MA.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, currentOutBlockExp, postBitsLength: 2, postBits: currentOutStateFlags.STATUS_CURR_OUT_MODE_20_4MA));
        doc.SetElement(pathPrefix + "STATUS_CURR_OUT_MODE_0_21MA.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, currentOutBlockExp, postBitsLength: 2, postBits: currentOutStateFlags.STATUS_CURR_OUT_MODE_0_21MA));
        doc.SetElement(pathPrefix + "STATUS_CURR_OUT_MODE_21_0MA.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, currentOutBlockExp, postBitsLength: 2, postBits: currentOutStateFlags.STATUS_CURR_OUT_MODE_21_0MA));
        // The key names match the constant names, which keeps document paths and mask members easy
        // to pair when editing.
        doc.SetElement(pathPrefix + "STATUS_CURR_OUT_SUPPRESS_ON.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, currentOutBlockExp, postBitsLength: 2, postBits: currentOutStateFlags.STATUS_CURR_OUT_SUPPRESS_ON));
        doc.SetElement(pathPrefix + "STATUS_CURR_OUT_SUPPRESSED.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, currentOutBlockExp, postBitsLength: 2, postBits: currentOutStateFlags.STATUS_CURR_OUT_SUPPRESSED));
        doc.SetElement(pathPrefix + "STATUS_CURR_OUT_BREAKPOINT.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, currentOutBlockExp, postBitsLength: 2, postBits: currentOutStateFlags.STATUS_CURR_OUT_BREAKPOINT));
    }

    /// <summary>
    /// Adds the raw digital-output word plus six flag entries taken from DigitalOutStateConst.
    /// </summary>
    private static void AddSystemStatusDigitalOutData(BsonDocument doc, string pathPrefix, BlockAddress ba_SystemState, Expression<Func<SystemStatusExt, UInt16>> digitalOutBlockExp) {
        DigitalOutStateConst digitalOutStateFlags = new DigitalOutStateConst();
        doc.SetElement(pathPrefix + "Raw.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, digitalOutBlockExp));
        // The constant members begin with an underscore, but the document keys drop it, so keys
        // and member names differ by that prefix.
        doc.SetElement(pathPrefix + "STATUS_DIG_OUT_ON.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, digitalOutBlockExp, postBitsLength: 2, postBits: digitalOutStateFlags._STATUS_DIG_OUT_ON));
        doc.SetElement(pathPrefix + "STATUS_DIG_OUT_INVERT_ENABLED.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, digitalOutBlockExp, postBitsLength: 2, postBits: digitalOutStateFlags._STATUS_DIG_OUT_INVERT_ENABLED));
        doc.SetElement(pathPrefix + "STATUS_DIG_OUT_INVERT_ACTIVE.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, digitalOutBlockExp, postBitsLength: 2, postBits: digitalOutStateFlags._STATUS_DIG_OUT_INVERT_ACTIVE));
        doc.SetElement(pathPrefix + "STATUS_DIG_OUT_BYPASS_ENABLED.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, digitalOutBlockExp, postBitsLength: 2, postBits: digitalOutStateFlags._STATUS_DIG_OUT_BYPASS_ENABLED));
        doc.SetElement(pathPrefix + "STATUS_DIG_OUT_BYPASS_ACTIVE.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, digitalOutBlockExp, postBitsLength: 2, postBits: digitalOutStateFlags._STATUS_DIG_OUT_BYPASS_ACTIVE));
        doc.SetElement(pathPrefix + "STATUS_DIG_OUT_LOGIC_ON.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, digitalOutBlockExp, postBitsLength: 2, postBits: digitalOutStateFlags._STATUS_DIG_OUT_LOGIC_ON));
    }

    /// <summary>
    /// Unlike the other helpers, masks here are literal values with no constants class: STATUS is
    /// bit 15 and INPUT.n is 1 &lt;&lt; (n - 1), so INPUT.5 uses 0x0010, bit 4.
    /// </summary>
    private static void AddSystemStatusLogicData(BsonDocument doc, string pathPrefix, BlockAddress ba_SystemState, Expression<Func<SystemStatusExt, UInt16>> logicDataBlockExp) {
        doc.SetElement(pathPrefix + "Raw.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, logicDataBlockExp));
        // 1 << 15 is 0x8000, which still fits the UInt16 the expression returns; bits 8 to 14 get
        // no named entry and are only visible through Raw.
        doc.SetElement(pathPrefix + "STATUS.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, logicDataBlockExp, postBitsLength: 2, postBits: 1 << 15));
        // For a word of 0x8011, exactly the bits masked by STATUS (0x8000), INPUT.1 (0x0001) and
        // INPUT.5 (0x0010) are set.
        doc.SetElement(pathPrefix + "INPUT.1.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, logicDataBlockExp, postBitsLength: 2, postBits: 0x0001));
        doc.SetElement(pathPrefix + "INPUT.2.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, logicDataBlockExp, postBitsLength: 2, postBits: 0x0002));
        doc.SetElement(pathPrefix + "INPUT.3.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, logicDataBlockExp, postBitsLength: 2, postBits: 0x0004));
        doc.SetElement(pathPrefix + "INPUT.4.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, logicDataBlockExp, postBitsLength: 2, postBits: 0x0008));
        doc.SetElement(pathPrefix + "INPUT.5.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, logicDataBlockExp, postBitsLength: 2, postBits: 0x0010));
        doc.SetElement(pathPrefix + "INPUT.6.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, logicDataBlockExp, postBitsLength: 2, postBits: 0x0020));
        doc.SetElement(pathPrefix + "INPUT.7.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, logicDataBlockExp, postBitsLength: 2, postBits: 0x0040));
        doc.SetElement(pathPrefix + "INPUT.8.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, logicDataBlockExp, postBitsLength: 2, postBits: 0x0080));
    }
    #endregion
}
