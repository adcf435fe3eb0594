/*
 * Keeps the simulation items of a profile and turns them into BSON metadata for the HMI and into
 * OPC data-source bindings. Items are created only when the manager was built active. Scalar
 * sources whose source is a SimBlockAddress then set their unit and selection, matched on block
 * identifier and evaluation name. WriteMetaDataToContainer writes one GUI.Simulation.<Index> group
 * per selected index and one Data.IO binding per item. The static
 * WriteMetaDataForFunctionsToContainer does the same for function properties and the five digital
 * inputs.
 */
using DravaRia.AtgCommunication;
using BsonParser;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DixonProfileModule.ProfileDixon
{
    public class SimulationModeManager
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Filled here only through CreateSimItem; the internal setter lets code in the same
        /// assembly replace the whole list.
        /// </summary>
        public List<SimulationModeItem> SimItems
        {
            get;
            internal set;
        }

        /// <summary>
        /// Set once in the constructor; when false, CreateSimItem adds nothing and createNewItem
        /// returns null.
        /// </summary>
        readonly bool _active;

        public SimulationModeManager(bool active = false)
        {
            _active = active;
            SimItems = new List<SimulationModeItem>();
        }

        /// <summary>
        /// Returns a new list, so later changes to SimItems do not change it, but the items in it
        /// are the same objects the manager holds.
        /// </summary>
        public List<SimulationModeItem> getEnumeratorOfSelectedSources(SimChannelType channel)
        {
            return SimItems.Where(x => x.Channel == channel && x.SelectedSrc).ToList();
        }

        /// <summary>
        /// Same filter as the one-channel overload, except an item counts if its channel equals any
        /// of the three; repeating a channel is harmless.
        /// </summary>
        public List<SimulationModeItem> getEnumeratorOfSelectedSources(SimChannelType channel_a, SimChannelType channel_b, SimChannelType channel_c)
        {
            return SimItems.Where(x => (x.Channel == channel_a || x.Channel == channel_b || x.Channel == channel_c) && x.SelectedSrc).ToList();
        }

        /// <summary>
        /// Clears SelectedSrc on every item of the channel, selected or not; items on other
        /// channels keep their state.
        /// </summary>
        public void deSelectSelectedSourcesOfChannel(SimChannelType channel)
        {
            SimItems.Where(x => x.Channel == channel).ToList().ForEach(x => { x.SelectedSrc = false; });
        }

        /// <summary>
        /// The new item is added to SimItems before the caller fills in its other fields, so it is
        /// already listed while createNewItem sets them.
        /// </summary>
        private SimulationModeItem CreateSimItem(SimChannelType channel, short identifier = 0)
        {
            if (_active)
            {
                var newItem = new SimulationModeItem((byte)channel);

                newItem.MyBlockAddress.Identifier = identifier;

                SimItems.Add(newItem);
                return newItem;
            }

            return null;
        }

        public SimulationModeItem createNewItem(SimChannelType channel, string name, string unit, DravaRia.AtgCommunication.BlockAddress origBlock)
        {
            // The block address text, with its dots removed, is parsed as an integer and narrowed
            // to short; for example, an address text of "1.2.3" gives identifier 123. SetUnit and
            // SetSelectedSources later match scalar sources against this identifier.
            var identifier = (short)int.Parse(origBlock.ToString().Replace(".", string.Empty));
            var simItem = CreateSimItem(channel, identifier);

            if (simItem != null)
            {
                // Evaluation holds the name that later lookups compare with a scalar source's
                // DisplayNameStringId.
                simItem.Channel = channel;
                simItem.Valueid = origBlock.Valueid;
                simItem.Evaluation = name;
                simItem.Unit = unit;
                return simItem;
            }
            return null;
        }

        /// <summary>
        /// Only sources whose runtime type is exactly SimBlockAddress are handled, so derived types
        /// are skipped. For each one, the first item with the same identifier and an Evaluation
        /// equal to the display name id takes the source's unit, and sources with no match change
        /// nothing.
        /// </summary>
        public void SetUnit(IEnumerable<WendyProfileModule.Interfaces.AbstractScalarSource> scalarSources)
        {
            foreach (WendyProfileModule.Interfaces.AbstractScalarSource scalarSource in scalarSources)
            {
                if (scalarSource != null)
                {
                    var source = scalarSource.Source;
                    if (source.GetType() == typeof(SimBlockAddress))
                    {
                        var sba = source as SimBlockAddress;

                        List<SimulationModeItem> simItems = SimItems.ToList().Where(item => item.MyBlockAddress.Identifier == sba.Identifier && item.Evaluation == scalarSource.DisplayNameStringId).ToList();
                        SimulationModeItem simItem = simItems.FirstOrDefault();
                        if (simItem != null)
                        {
                            simItem.Unit = scalarSource.UnitId;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same match as SetUnit but marks the item selected; this only adds selections,
        /// so earlier ones stay until deSelectSelectedSourcesOfChannel clears them.
        /// </summary>
        public void SetSelectedSources(IEnumerable<WendyProfileModule.Interfaces.AbstractScalarSource> scalarSources)
        {
            foreach (WendyProfileModule.Interfaces.AbstractScalarSource scalarSource in scalarSources)
            {
                if (scalarSource != null)
                {
                    var source = scalarSource.Source;
                    if (source.GetType() == typeof(SimBlockAddress))
                    {
                        var sba = source as SimBlockAddress;

                        List<SimulationModeItem> simItems = SimItems.ToList().Where(item => item.MyBlockAddress.Identifier == sba.Identifier && item.Evaluation == scalarSource.DisplayNameStringId).ToList();
                        SimulationModeItem simItem = simItems.FirstOrDefault();
                        if (simItem != null)
                        {
                            simItem.SelectedSrc = true;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Writes the meta data to container.
        /// </summary>
        /// <remarks>Namespace has to be 'GUI.Simulation' for the data to be readable by HMI</remarks>
        public void WriteMetaDataToContainer(BsonDocument bson, string MeasurementKey, double rangeMin, double rangeMax, Func<int, BlockDataSource> getActiveMaskSimModeByIndex)
        {
            // Every key is built as GUI.Simulation.<Index>.<Field> plus a suffix; MeasurementKey,
            // rangeMin and rangeMax are the same for all items written in one call.
            string ns = "GUI.Simulation";
            // These counters are shared across the loop, so each further non-zero index of
            // channel 1 or 2 takes the next data name for that channel.
            int nameIndexCh_1 = 0;
            int nameIndexCh_2 = 0;
            // Ordering by Index fixes which channel-1 or channel-2 item gets "SimulationCH1" and
            // which gets "SimulationCH1Value2". Items of one index share one simulation block, so
            // only the last of them is written, as it is the one that sets the block's source.
            foreach (var itemObj in SimItems.Where(x => x.SelectedSrc).OrderBy(x => x.Index).GroupBy(x => x.Index).Select(x => x.Last()))
            {
                var item = (SimulationModeItem)itemObj;

                string index = item.Index.ToString();
                bson.SetElement(ns + "." + index + ".Index.C", index);

                // Measurement channels get a text key under '.TT' and digital inputs a literal "DI
                // n" under '.C'; any other channel writes no Channel entry.
                switch (item.Channel)
                {
                    case SimChannelType.Me_Ch_1:
                        bson.SetElement(ns + "." + index + ".Channel.TT", "lblChannel1");
                        break;
                    case SimChannelType.Me_Ch_2:
                        bson.SetElement(ns + "." + index + ".Channel.TT", "lblChannel2");
                        break;

                    case SimChannelType.Me_Ch_1b:
                        bson.SetElement(ns + "." + index + ".Channel.TT", "lblChannel1");
                        break;
                    case SimChannelType.Me_Ch_2b:
                        bson.SetElement(ns + "." + index + ".Channel.TT", "lblChannel2");
                        break;
                    case SimChannelType.Me_Ch_C:
                        bson.SetElement(ns + "." + index + ".Channel.TT", "lblChannelCombined");
                        break;
                    case SimChannelType.Me_Ch_C_2:
                        bson.SetElement(ns + "." + index + ".Channel.TT", "lblChannelCombined");
                        break;

                    case SimChannelType.Me_Ch_1c:
                        bson.SetElement(ns + "." + index + ".Channel.TT", "lblChannel1");
                        break;
                    case SimChannelType.Me_Ch_2c:
                        bson.SetElement(ns + "." + index + ".Channel.TT", "lblChannel2");
                        break;

                    case SimChannelType.Di_Ch_1:
                        bson.SetElement(ns + "." + index + ".Channel.C", "DI 1");
                        break;
                    case SimChannelType.Di_Ch_2:
                        bson.SetElement(ns + "." + index + ".Channel.C", "DI 2");
                        break;
                    case SimChannelType.Di_Ch_3:
                        bson.SetElement(ns + "." + index + ".Channel.C", "DI 3");
                        break;
                    case SimChannelType.Di_Ch_4:
                        bson.SetElement(ns + "." + index + ".Channel.C", "DI 4");
                        break;
                    case SimChannelType.Di_Ch_5:
                        bson.SetElement(ns + "." + index + ".Channel.C", "DI 5");
                        break;
                    default:
                        break;
                }

                // Type holds the channel's numeric enum value as text, so the b, c and combined
                // variants can still be told apart where they share a label.
                bson.SetElement(ns + "." + index + ".Type.C", ((byte)item.Channel).ToString());
                bson.SetElement(ns + "." + index + ".Profile.TT", MeasurementKey);
                bson.SetElement(ns + "." + index + ".Evaluation.C", item.Evaluation);
                bson.SetElement(ns + "." + index + ".Unit.C", item.Unit);
                bson.SetElement(ns + "." + index + ".RangeMin.C", rangeMin);
                bson.SetElement(ns + "." + index + ".RangeMax.C", rangeMax);

                // Must be called in loop order because it advances the shared counters; the name
                // it returns decides which Data.IO path gets the binding.
                var textForCh1_2_ABC = GetTextForCh1_2_ABC(item.Channel, item.Index, ref nameIndexCh_1, ref nameIndexCh_2);
                WriteOPCDataForFunctionToContainer(bson, item.Channel, item.Index, getActiveMaskSimModeByIndex, textForCh1_2_ABC);
            }
        }

        /// <summary>
        /// Returns "" for index 0 and for any channel other than 1 or 2, leaving both counters
        /// unchanged. For a non-zero index it takes the next name of that channel and advances its
        /// counter. Channel-1 items at indexes 3 and 5 get "SimulationCH1" and then
        /// "SimulationCH1Value2". A third gets "", which WriteOPCDataForFunctionToContainer turns
        /// back into "SimulationCH1".
        /// </summary>
        private string GetTextForCh1_2_ABC(SimChannelType channel, int index, ref int nameIndexCh_1, ref int nameIndexCh_2)
        {

            var textForCh1_2_ABC = "";

            var nameForSimCh1Values = new string[] { "SimulationCH1", "SimulationCH1Value2", ""};
            var nameForSimCh2Values = new string[] { "SimulationCH2", "SimulationCH2Value2", ""};

            switch (channel)
            {
                case SimChannelType.Me_Ch_1:
                case SimChannelType.Me_Ch_1b:
                case SimChannelType.Me_Ch_1c:
                    textForCh1_2_ABC = index == 0 ? "" : nameForSimCh1Values[nameIndexCh_1++];
                    break;
                case SimChannelType.Me_Ch_2:
                case SimChannelType.Me_Ch_2b:
                case SimChannelType.Me_Ch_2c:
                    textForCh1_2_ABC = index == 0 ? "" : nameForSimCh2Values[nameIndexCh_2++];
                    break;
            }
            return textForCh1_2_ABC;
        }

        /// <summary>
        /// Writes the meta data for functions to container.
        /// </summary>
        /// <remarks>Namespace has to be 'GUI.Simulation' for the data to be readable by HMI</remarks>
        public static void WriteMetaDataForFunctionsToContainer(BsonDocument bson, List<DixonMonitorFunctionProperty> allSimFunctions, uint opModeCount, string[] opModeNames, Func<int, BlockDataSource> getActiveMaskSimModeByIndex = null, bool bDisableSimulation = false)
        {
            if (Log.IsDebugEnabled) Log.Debug(">" + MethodBase.GetCurrentMethod().Name);
            // OfType leaves out null entries, so null functions in the list are skipped by every
            // step below.
            var allDixonSimFunctions = allSimFunctions.OfType<DixonMonitorFunctionProperty>().ToList();
            // Operation-mode functions first get their mode count and names. Every function, these
            // included, then gets its general metadata under the same GUI.Simulation.<Index>
            // group, under different keys.
            foreach (var operationModeFunctionProperty in allDixonSimFunctions.OfType<OperationModeFunctionProperty>().ToList())
            {
                WriteMetaDataForOperationModeFunctionToContainer(bson, operationModeFunctionProperty.SimItem, opModeCount, opModeNames);
            }
            foreach (var item in allDixonSimFunctions)
            {
                WriteMetaDataForFunctionToContainer(bson, item.SimItem);
            }
            if (bDisableSimulation)
            {
                bson.SetElement("GUI.Simulation.DisableSimulation.C", "true");
            }

            // Start value for digital inputs bound to an operation-mode function.
            // ChooseFunctionIndex hands it back raised by one after each such input, so if DI 1
            // and DI 3 both use one, DI 1 binds at 17 and DI 3 at 18.
            int diChannel = 17;

            // Each input binds only the first function that uses it; the five calls keep input
            // order, which is the order the counter is handed out in.
            var simDi1 = allDixonSimFunctions.Where(x => x.UseDin1).FirstOrDefault();
            diChannel = ChooseFunctionIndex(bson, SimChannelType.Di_Ch_1, diChannel, simDi1, getActiveMaskSimModeByIndex);

            var simDi2 = allDixonSimFunctions.Where(x => x.UseDin2).FirstOrDefault();
            diChannel = ChooseFunctionIndex(bson, SimChannelType.Di_Ch_2, diChannel, simDi2, getActiveMaskSimModeByIndex);

            var simDigIn3 = allDixonSimFunctions.Where(x => x.UseDin3).FirstOrDefault();
            diChannel = ChooseFunctionIndex(bson, SimChannelType.Di_Ch_3, diChannel, simDigIn3, getActiveMaskSimModeByIndex);

            var simDigIn4 = allDixonSimFunctions.Where(x => x.UseDin4).FirstOrDefault();
            diChannel = ChooseFunctionIndex(bson, SimChannelType.Di_Ch_4, diChannel, simDigIn4, getActiveMaskSimModeByIndex);

            var simDigIn5 = allDixonSimFunctions.Where(x => x.UseDin5).FirstOrDefault();
            diChannel = ChooseFunctionIndex(bson, SimChannelType.Di_Ch_5, diChannel, simDigIn5, getActiveMaskSimModeByIndex);

            // The operation-mode binding uses the first function on the operation-mode channel, or
            // index 0 (which writes false) when there is none.
            var simGwm = allDixonSimFunctions.Where(x => x.SimItem.Channel == SimChannelType.Di_Fct_Operation_Mode).FirstOrDefault();
            WriteOPCDataForFunctionToContainer(bson, SimChannelType.Di_Fct_Operation_Mode, simGwm?.SimItem.Index ?? 0, getActiveMaskSimModeByIndex);

            if (Log.IsDebugEnabled) Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
        }
        public static readonly int SIM_DI_OFFSET = 25;

        /// <summary>
        /// If the function is on the operation-mode channel, the binding takes the current
        /// opDiIndex and the caller gets it back plus one. Otherwise the value is returned
        /// unchanged: other functions bind at their own item index, and a missing function binds at
        /// 0.
        /// </summary>
        private static int ChooseFunctionIndex(BsonDocument bson, SimChannelType channel, int opDiIndex, DixonMonitorFunctionProperty simDiX, Func<int, BlockDataSource> getActiveMaskSimModeByIndex = null)
        {
            if (simDiX != null)
            {
                if (simDiX.SimItem.Channel == SimChannelType.Di_Fct_Operation_Mode)
                {
                    WriteOPCDataForFunctionToContainer(bson, channel, opDiIndex++, getActiveMaskSimModeByIndex);
                }
                else
                {
                    WriteOPCDataForFunctionToContainer(bson, channel, simDiX.SimItem.Index, getActiveMaskSimModeByIndex);
                }
            }
            else
            {
                WriteOPCDataForFunctionToContainer(bson, channel, 0, getActiveMaskSimModeByIndex);
            }
            return opDiIndex;
        }

        /// <summary>
        /// Binds one channel's Data.IO.&lt;name&gt; entry. Channel 1 and 2 variants share one name
        /// unless textForCh1_2_ABC gives another, and unlisted channels get "Simulation???" plus
        /// the enum name. getActiveMaskSimModeByIndex is only called for a non-zero index, so it
        /// may be null only when every index passed is 0.
        /// </summary>
        public static void WriteOPCDataForFunctionToContainer(BsonDocument bson, SimChannelType channel, int index, Func<int, BlockDataSource> getActiveMaskSimModeByIndex, string textForCh1_2_ABC = "")
        {
            string path = "Data.IO.";
            switch (channel)
            {
                case SimChannelType.Me_Ch_1:
                case SimChannelType.Me_Ch_1b:
                case SimChannelType.Me_Ch_1c:
                    path += textForCh1_2_ABC == "" ? "SimulationCH1" : textForCh1_2_ABC;
                    break;
                case SimChannelType.Me_Ch_2:
                case SimChannelType.Me_Ch_2b:
                case SimChannelType.Me_Ch_2c:
                    path += textForCh1_2_ABC == "" ? "SimulationCH2" : textForCh1_2_ABC;
                    break;
                case SimChannelType.Me_Ch_C_2:
                    path += "SimulationCombinedValue2";
                    break;
                case SimChannelType.Me_Ch_C:
                    path += "SimulationCombined";
                    break;
                case SimChannelType.Di_Ch_1:
                    path += "SimulationDI1";
                    break;
                case SimChannelType.Di_Ch_2:
                    path += "SimulationDI2";
                    break;
                case SimChannelType.Di_Ch_3:
                    path += "SimulationDI3";
                    break;
                case SimChannelType.Di_Ch_4:
                    path += "SimulationDI4";
                    break;
                case SimChannelType.Di_Ch_5:
                    path += "SimulationDI5";
                    break;
                case SimChannelType.Di_Fct_Operation_Mode:
                    path += "SimulationOperationMode";
                    break;
                default:
                    path = path + "Simulation???" + channel.ToString();
                    break;
            }

            if (index == 0)
            {
                bson.SetElement(path + ".C", false);
            }
            else
            {
                // Item indexes start at 1 while the callback is zero-based, so index 4 reads entry
                // 3.
                int indexInArray = index - 1;
                bson.SetElement(path + ".DS", getActiveMaskSimModeByIndex(indexInArray));
            }
        }

        /// <summary>
        /// Writes the meta data for function to container.
        /// </summary>
        /// <param name="bson">The bson.</param>
        /// <param name="SimItem">The sim item.</param>
        /// <remarks>Namespace has to be 'GUI.Simulation' for the data to be readable by HMI</remarks>
        private static void WriteMetaDataForFunctionToContainer(BsonDocument bson, SimulationModeItem SimItem)
        {
            // Writes a function's group with Channel fixed to "Function" and its evaluation stored
            // twice, as plain text and under '.TT'.
            string ns = "GUI.Simulation";

            string index = SimItem.Index.ToString();
            string path = ns + "." + index + ".";
            bson.SetElement(path + "Index.C", index);
            bson.SetElement(path + "Channel.C", "Function");
            bson.SetElement(path + "Type.C", ((byte)SimItem.Channel).ToString());
            bson.SetElement(path + "Evaluation.C", SimItem.Evaluation);
            bson.SetElement(path + "Function.TT", SimItem.Evaluation);
            bson.SetElement(path + "DigitalInput_Id.C", ((byte)SimItem.InputChannelType).ToString());
            // Input names are numbered from 0; when InputChannelNames is null the comparison is
            // false and no names are written.
            for (int i = 0; i < SimItem.InputChannelNames?.Count; i++)
            {
                bson.SetElement(path + "DigitalInput_Names_" + i.ToString() + ".C", SimItem.InputChannelNames[i]);
            }
        }

        private static void WriteMetaDataForOperationModeFunctionToContainer(BsonDocument bson, SimulationModeItem SimItem, uint opModeCount, string[] opModeNames)
        {
            if (Log.IsDebugEnabled) Log.Debug(">" + MethodBase.GetCurrentMethod().Name);
            string ns = "GUI.Simulation";

            // The count is written as given and the names are numbered from 1, so opModeCount is
            // not checked against the length of opModeNames.
            string index = SimItem.Index.ToString();
            bson.SetElement(ns + "." + index + ".OpModes_Count.C", opModeCount);
            int i = 0;
            foreach (var name in opModeNames)
            {
                bson.SetElement(ns + "." + index + ".OpModes_Name_" + (i + 1).ToString() + ".C", name);
                i++;
            }
            if (Log.IsDebugEnabled) Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Enum.ToObject does not validate, so an integer with no matching member still yields a
        /// SimChannelType value.
        /// </summary>
        public static SimChannelType channelToChannelType(int channel) => (SimChannelType)Enum.ToObject(typeof(SimChannelType), channel);

    }
}
