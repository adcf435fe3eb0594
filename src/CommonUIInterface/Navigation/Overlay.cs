/*
 * Pairs an icon brush with a mask brush as plain settable properties.
 */
using System.Windows.Media;

namespace CommonUIInterface.Navigation
{
    public class Overlay
    {
        public Brush Icon { get; set; }

        public Brush Mask { get; set; }
    }
}
