/*
 * Describes one simulation channel: its index, its block address and the value id used when a
 * SoftwareSwitch block is pointed at a data source. setDataSource fetches the switch block at the
 * item's address from a config container. It then copies the source's component and index, plus
 * the item's Valueid, into that block. SimBlockAddress is a BlockAddress whose Identifier setter
 * keeps Valueid in step.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using log4net;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace DixonProfileModule.ProfileDixon
{
    public class SimulationModeItem
    {
        public byte Index { get; internal set; }
        public SimChannelType Channel { get; set; }
        public Int16 Valueid { get; set; }
        public string Evaluation { get; set; }
        public string Unit { get; internal set; }
        public bool SelectedSrc { get; set; }
        public SimBlockAddress MyBlockAddress { get; internal set; }
        public SoftwareSwitch MySimulatioBlock { get; internal set; }
        public SimChannelType InputChannelType { get; internal set; }
        public List<string> InputChannelNames { get; internal set; }

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public SimulationModeItem(byte index)
        {
            Index = index;
            MySimulatioBlock = new SoftwareSwitch();
            // The component is fixed and the index reuses the item's index, so items with the same
            // index share one block address.
            MyBlockAddress = new SimBlockAddress(52, index);
        }

        public SimBlockAddress getBlock()
        {
            return MyBlockAddress;
        }

        public SoftwareSwitch setDataSource(AtgContainer configContainer, BlockAddress datasource)
        {
            // If the container returns no block, this method returns null and leaves datasource
            // untouched.
            var swSwitch = createBlockInContainer(configContainer);
            if (null != swSwitch)
            {
                swSwitch.Datasource.Component = datasource.Component;
                swSwitch.Datasource.Index = datasource.Index;
                swSwitch.Datasource.Valueid = Valueid;

                // Also writes the item's value id into the caller's datasource object.
                datasource.Valueid = Valueid;
                // Guarded so the message is formatted only when debug logging is on.
                if (Log.IsDebugEnabled)
                    Log.DebugFormat("Set data source: Index: {0} Channel: {1} DS: {2} ValueId: {3}", Index, Channel, swSwitch.Datasource, Valueid);
                return swSwitch;
            }

            return null;
        }

        private SoftwareSwitch createBlockInContainer(AtgContainer configContainer)
        {
            return configContainer.GetBlock<SoftwareSwitch>(MyBlockAddress);
        }
    }

    public class SimBlockAddress : BlockAddress
    {
        private short _identifier = 0;
        public short Identifier
        {
            get
            {
                return _identifier;
            }

            // The constructor does not set Identifier, so it stays 0 until assigned, whatever
            // value was passed.
            set
            {
                _identifier = value;
                Valueid = value;
            }
        }

        public SimBlockAddress(byte comp, byte idx = 0, short value = 0)
            : base(comp, idx, value)
        {
        }
    }
}
