/*
 * Rasterizes a VisualBrush into a PNG-encoded BitmapImage of the given pixel size, 16 by 16 by
 * default.
 */
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CommonDAVFramework.Helper
{
    public class ImageHelper
    {
        public static BitmapImage ConvertToBitmapSource(System.Windows.Media.VisualBrush brush,int width=16, int height=16)
        {
            // At 96 DPI one device-independent unit is one pixel, so the rectangle drawn below
            // fills the bitmap exactly.
            var bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);

            var visual = new DrawingVisual();
            using (var context = visual.RenderOpen())
            {
                context.DrawRectangle(brush, null, new Rect(new System.Windows.Point(0, 0), new System.Windows.Point(width, height)));
            }
            bitmap.Render(visual);


            var imageSource = new BitmapImage();

            var pngBitmapEncoder = new PngBitmapEncoder();
            pngBitmapEncoder.Frames.Add(BitmapFrame.Create(bitmap));

            using (var stream = new MemoryStream())
            {
                pngBitmapEncoder.Save(stream);
                // Rewinds after Save; otherwise the image would start reading at the end of the
                // stream.
                stream.Seek(0, SeekOrigin.Begin);
                imageSource.BeginInit();
                // OnLoad decodes the whole stream during EndInit, so the image stays usable after
                // the using block disposes the MemoryStream.
                imageSource.CacheOption = BitmapCacheOption.OnLoad;
                imageSource.StreamSource = stream;
                imageSource.EndInit();

            }
            return imageSource;
        }
    }
}
