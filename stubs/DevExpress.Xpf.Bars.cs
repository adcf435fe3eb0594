// Stand-in for DevExpress.Xpf.Bars (DevExpress WPF bar items, not served here) as plain WPF controls:
// a bar button is a Button, a check item a ToggleButton, a sub item an ItemsControl of its item links.
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace DevExpress.Xpf.Bars
{
    /// <summary>The DependencyProperties all bar items share: glyphs and a settable IsVisible (shown as Visibility).</summary>
    internal static class BarItemProperties
    {
        /// <summary>
        /// Glyphs are only stored; the Button and ToggleButton bases do not draw them themselves,
        /// unlike DevExpress bar items, which show their glyph.
        /// </summary>
        public static DependencyProperty Glyph(System.Type owner)
        {
            return DependencyProperty.Register("Glyph", typeof(ImageSource), owner, new PropertyMetadata(null));
        }

        public static DependencyProperty LargeGlyph(System.Type owner)
        {
            return DependencyProperty.Register("LargeGlyph", typeof(ImageSource), owner, new PropertyMetadata(null));
        }

        /// <summary>
        /// Setting IsVisible to false collapses the control so it takes no space;
        /// UIElement.IsVisible read through a base reference is still WPF's own read-only value.
        /// </summary>
        public static DependencyProperty IsVisible(System.Type owner)
        {
            return DependencyProperty.Register("IsVisible", typeof(bool), owner, new PropertyMetadata(true,
                (d, e) => ((UIElement)d).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));
        }
    }

    public class BarButtonItem : Button
    {
        public static readonly DependencyProperty GlyphProperty = BarItemProperties.Glyph(typeof(BarButtonItem));
        public static readonly DependencyProperty LargeGlyphProperty = BarItemProperties.LargeGlyph(typeof(BarButtonItem));
        public static new readonly DependencyProperty IsVisibleProperty = BarItemProperties.IsVisible(typeof(BarButtonItem));

        public ImageSource Glyph
        {
            get => (ImageSource)GetValue(GlyphProperty);
            set => SetValue(GlyphProperty, value);
        }

        public ImageSource LargeGlyph
        {
            get => (ImageSource)GetValue(LargeGlyphProperty);
            set => SetValue(LargeGlyphProperty, value);
        }

        public new bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }
    }

    public class BarCheckItem : ToggleButton
    {
        public static readonly DependencyProperty GlyphProperty = BarItemProperties.Glyph(typeof(BarCheckItem));
        public static readonly DependencyProperty LargeGlyphProperty = BarItemProperties.LargeGlyph(typeof(BarCheckItem));
        public static new readonly DependencyProperty IsVisibleProperty = BarItemProperties.IsVisible(typeof(BarCheckItem));

        public ImageSource Glyph
        {
            get => (ImageSource)GetValue(GlyphProperty);
            set => SetValue(GlyphProperty, value);
        }

        public ImageSource LargeGlyph
        {
            get => (ImageSource)GetValue(LargeGlyphProperty);
            set => SetValue(LargeGlyphProperty, value);
        }

        public new bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }
    }

    /// <summary>A captioned list of its item links (shown through the implicit templates in scope).</summary>
    public class BarSubItem : ItemsControl
    {
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register(nameof(Content), typeof(object), typeof(BarSubItem), new PropertyMetadata(null));

        /// <summary>
        /// The links become the control's own items laid out in place, where a DevExpress sub item
        /// lists them in a drop-down menu.
        /// </summary>
        public static readonly DependencyProperty ItemLinksSourceProperty =
            DependencyProperty.Register(nameof(ItemLinksSource), typeof(IEnumerable), typeof(BarSubItem),
                new PropertyMetadata(null, (d, e) => ((ItemsControl)d).ItemsSource = (IEnumerable)e.NewValue));

        public static readonly DependencyProperty GlyphProperty = BarItemProperties.Glyph(typeof(BarSubItem));
        public static readonly DependencyProperty LargeGlyphProperty = BarItemProperties.LargeGlyph(typeof(BarSubItem));
        public static new readonly DependencyProperty IsVisibleProperty = BarItemProperties.IsVisible(typeof(BarSubItem));

        public object Content
        {
            get => GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public IEnumerable ItemLinksSource
        {
            get => (IEnumerable)GetValue(ItemLinksSourceProperty);
            set => SetValue(ItemLinksSourceProperty, value);
        }

        public ImageSource Glyph
        {
            get => (ImageSource)GetValue(GlyphProperty);
            set => SetValue(GlyphProperty, value);
        }

        public ImageSource LargeGlyph
        {
            get => (ImageSource)GetValue(LargeGlyphProperty);
            set => SetValue(LargeGlyphProperty, value);
        }

        public new bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }
    }
}
