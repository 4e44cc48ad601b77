/*
 * Converts icons and bitmaps into WPF image sources: icons go through a toolkit helper, and
 * bitmaps go through an in-memory PNG.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MELDERIA.Toolkit.WPF.Utilities;

namespace AutoCAD.Extensions.UI.Utilities
{
    /// <summary>
    ///     Turns resource images into WPF image sources for dialogs and the ribbon.
    /// </summary>
    public static class ImageSourceExtensions
    {
        public static ImageSource ToImageSource(this Icon icon) => ImagingExtensions.ToImageSource(icon);

        public static ImageSource ToImageSource(this Bitmap bitmap)
        {
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                stream.Position = 0;
                // OnLoad decodes the whole stream at once, which is needed because the using block
                // disposes of the stream as soon as this method returns.
                return BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
        }
    }
}
