// Stand-in for DevExpress.Drawing and DevExpress.Utils (DevExpress drawing primitives, not served here):
// the font, margins and float point that report layouts set. Plain values; no WPF.
namespace DevExpress.Drawing
{
    /// <summary>
    /// This stub declares only Regular and Bold, unlike DevExpress, whose DXFontStyle also has
    /// Italic, Underline and Strikeout.
    /// </summary>
    [System.Flags]
    public enum DXFontStyle
    {
        Regular = 0,
        Bold = 1
    }

    public class DXFont
    {
        public DXFont(string name, float size)
            : this(name, size, DXFontStyle.Regular)
        {
        }

        public DXFont(string name, float size, DXFontStyle style)
        {
            Name = name;
            Size = size;
            Style = style;
        }

        public string Name { get; }

        public float Size { get; }

        public DXFontStyle Style { get; }
    }

    public class DXMargins
    {
        public DXMargins(float left, float right, float top, float bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        public float Left { get; set; }

        public float Right { get; set; }

        public float Top { get; set; }

        public float Bottom { get; set; }
    }
}

namespace DevExpress.Utils
{
    public struct PointFloat
    {
        public PointFloat(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }

        public float Y { get; set; }
    }
}
