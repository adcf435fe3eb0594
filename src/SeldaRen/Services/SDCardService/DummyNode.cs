/*
 * A placeholder node that stands in for a folder's contents while they load, with no date, no icon
 * brush and a plain label as its view.
 */
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;

namespace SeldaRen.Services.SDCardService
{
    internal class DummyNode : FileNode
    {
        public DummyNode(SDCardServiceImpl sdCard) : base(sdCard)
        {
            this.Name = Strings["lblLoadingDotDotDot"] as string;
        }

        public override bool HasDateTime => false;

        public override Brush IconBrush => null;

        protected override FrameworkElement CreateView()
        {
            // The label binds to this node but shows the "lblLoading" resource, not the
            // "lblLoadingDotDotDot" text used for Name.
            return new Label() { DataContext = this, Content = Strings["lblLoading"] };
        }
    }
}
