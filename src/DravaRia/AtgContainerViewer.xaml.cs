using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using DravaRia.AtgCommunication;

namespace DravaRia
{
    /// <summary>
    /// A window of a container's blocks, one row each: address, type and the block's bytes (header
    /// and body). Each call shows a new window.
    /// </summary>
    [Export(typeof(IAtgContainerViewer))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class AtgContainerViewer : Window, IAtgContainerViewer
    {
        public AtgContainerViewer()
        {
            InitializeComponent();
        }

        public void Show(AtgContainer container)
        {
            Title = "Container " + container.Index;
            blockList.ItemsSource = container.AllBlocks.Select(x => new
            {
                Address = x.Item2.ComponentAddr + "." + x.Item2.Index,
                Type = x.Item2.GetType().Name,
                Bytes = BitConverter.ToString(x.Item2.GetBlockBytes())
            }).ToList();
            Show();
        }
    }
}
