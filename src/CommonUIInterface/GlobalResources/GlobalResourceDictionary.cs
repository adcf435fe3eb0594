using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CommonUIInterface.GlobalResources
{
    /// <summary>
    /// Shared brushes and icons of the program, looked up by key (e.g. "brush_card", "ico_info").
    /// The icon resources are not shipped, so a key the dictionary does not hold gives a blank
    /// placeholder: a transparent brush for a brush key, an empty image for any other key.
    /// </summary>
    public class GlobalResourceDictionary : ResourceDictionary
    {
        private static readonly ImageSource BlankImage = CreateBlankImage();

        public new object this[object key]
        {
            get
            {
                if (Contains(key))
                    return base[key];

                return key is string name && name.IndexOf("brush", StringComparison.OrdinalIgnoreCase) >= 0
                    ? Brushes.Transparent
                    : BlankImage;
            }
            set { base[key] = value; }
        }

        private static ImageSource CreateBlankImage()
        {
            // One transparent pixel.
            var image = BitmapSource.Create(1, 1, 96, 96, PixelFormats.Bgra32, null, new byte[4], 4);
            image.Freeze();
            return image;
        }
    }
}
