using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;

namespace CommonAdministrativeInterface.Reporting
{
    /// <summary>
    /// Wraps up to two report images. Each is held as a WPF BitmapImage and is also offered as a
    /// System.Drawing.Image and as PNG bytes, which are built on first read and cached.
    /// </summary>
    public class CustomImageSource
    {
        private BitmapImage _customBitmapImage;
        /// <summary>
        /// Holds the custom image of type BitmapImage.
        /// </summary>
        public BitmapImage CustomBitmapImage
        {
            get { return _customBitmapImage; }
            // Assigning a new bitmap clears both cached conversions, so the next read rebuilds
            // them from the new image.
            set
            {
                _customBitmapImage = value;
                _customImage = null;
                _customImage_AsByteArray = null;
            }
        }

        private System.Drawing.Image _customImage;
        /// <summary>
        /// Holds the custom image of type System.Drawing.Image.
        /// </summary>
        public System.Drawing.Image CustomImage
        {
            get
            {
                if (_customImage == null)
                {
                    // Built lazily. While the bitmap is null this stays null and is retried on
                    // every read.
                    _customImage = GetImage(_customBitmapImage);
                }
                return _customImage;
            }
            // Setting this does not touch the bitmap or the byte cache, so the three forms can
            // disagree until CustomBitmapImage is assigned again.
            set { _customImage = value; }
        }

        private byte[] _customImage_AsByteArray;
        /// <summary>
        /// Holds the custom image as a byte array.
        /// </summary>
        public byte[] CustomImageAsByteArray
        {
            get
            {
                if (_customImage_AsByteArray == null)
                {
                    // PNG encoding of the current bitmap. It is null when no bitmap is set.
                    _customImage_AsByteArray = GetBytes(CustomBitmapImage);
                }
                return _customImage_AsByteArray;
            }
        }

        private bool _isDefaultImage;
        /// <summary>
        /// Defines whether the default image, or, if custom, the CustomBitmapImage shall be used.
        /// </summary>
        public bool IsDefaultImage
        {
            get { return _isDefaultImage; }
            set { _isDefaultImage = value; }
        }


        /// <summary>
        /// Second image slot. It follows the same caching rules as the first, but its drawing image
        /// is read-only.
        /// </summary>
        private BitmapImage _customBitmapImage_2;
        /// <summary>
        /// Holds the custom image of type BitmapImage.
        /// </summary>
        public BitmapImage CustomBitmapImage_2
        {
            get { return _customBitmapImage_2; }
            set
            {
                _customBitmapImage_2 = value;
                _customImage_2 = null;
                _customImage_2_AsByteArray = null;
            }
        }

        private System.Drawing.Image _customImage_2;
        /// <summary>
        /// Holds the custom image of type System.Drawing.Image.
        /// </summary>
        public System.Drawing.Image CustomImage_2
        {
            get
            {
                if (_customImage_2 == null)
                {
                    _customImage_2 = GetImage(_customBitmapImage_2);
                }
                return _customImage_2;
            }
        }

        private byte[] _customImage_2_AsByteArray;
        /// <summary>
        /// Holds the custom image as a byte array.
        /// </summary>
        public byte[] CustomImage_2_AsByteArray
        {
            get
            {
                if (_customImage_2_AsByteArray == null)
                {
                    _customImage_2_AsByteArray = GetBytes(CustomBitmapImage_2);
                }
                return _customImage_2_AsByteArray;
            }
        }

        private bool _isDefaultImage2;
        /// <summary>
        /// Defines whether the default image, or, if custom, the CustomImage2 shall be used.
        /// </summary>
        public bool IsDefaultImage2
        {
            get { return _isDefaultImage2; }
            set { _isDefaultImage2 = value; }
        }
        /// <summary>
        /// Creates a new byte array representing the given BitmapImage.
        /// </summary>
        private byte[] GetBytes(BitmapImage img)
        {
            // A null bitmap gives null, not an empty array.
            if (img == null)
            {
                return null;
            }

            // Always re-encodes as PNG, whatever the source format, so the bytes are lossless.
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(img));
            byte[] bytes;
            using (MemoryStream stream = new MemoryStream())
            {
                encoder.Save(stream);
                bytes = stream.ToArray();
            }

            return bytes;
        }

        /// <summary>
        /// Creates a System.Drawing.Image from the given BitmapImage.
        /// </summary>
        private System.Drawing.Image GetImage(BitmapImage img)
        {
            if (img == null)
            {
                return null;
            }

            // Goes through an in-memory PNG so that System.Drawing can read a WPF bitmap.
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(img));
            System.Drawing.Bitmap bitmap = null;
            using (MemoryStream stream = new MemoryStream())
            {
                encoder.Save(stream);
                using (System.Drawing.Bitmap streamBitmap = new System.Drawing.Bitmap(stream))
                {
                    bitmap = new System.Drawing.Bitmap(streamBitmap);
                }
            }

            return bitmap;
        }
    }
}
