// Stand-in for Silverlight's System.Windows.Media.Imaging and the phone's SaveJpeg. Pixels are premultiplied
// ARGB ints, as on the phone; pictures are decoded and encoded by SkiaSharp. The renderer draws nothing:
// a bitmap of an element is blank, of the element's size times the transform's scale.
using System.IO;
using System.Runtime.InteropServices;
using SkiaSharp;

namespace System.Windows.Media.Imaging
{
    public abstract class BitmapSource : ImageSource
    {
        public int PixelWidth { get; private set; }
        public int PixelHeight { get; private set; }
        internal int[] pixels = new int[0];

        public void SetSource(Stream streamSource)
        {
            using (SKData data = SKData.Create(streamSource))
            using (SKCodec codec = SKCodec.Create(data))
            using (SKBitmap bitmap = SKBitmap.Decode(codec, Skia.Info(codec.Info.Width, codec.Info.Height)))
            {
                SetPixels(bitmap);
            }
        }

        internal void SetPixels(SKBitmap bitmap)
        {
            SetSize(bitmap.Width, bitmap.Height);
            Marshal.Copy(bitmap.GetPixels(), pixels, 0, pixels.Length);
        }

        internal void SetSize(int width, int height)
        {
            PixelWidth = width;
            PixelHeight = height;
            pixels = new int[width * height];
        }
    }

    public sealed class BitmapImage : BitmapSource
    {
        public BitmapImage()
        {
        }

        public BitmapImage(Uri uriSource)
        {
            // Nothing is read from the URI in this stub, so PixelWidth and PixelHeight stay 0 and
            // the pixels stay empty, whereas the phone's BitmapImage decodes the picture the URI
            // names.
            UriSource = uriSource;
        }

        public Uri UriSource { get; }
    }

    public class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(int pixelWidth, int pixelHeight)
        {
            SetSize(pixelWidth, pixelHeight);
        }

        public WriteableBitmap(BitmapSource source) : this(source.PixelWidth, source.PixelHeight)
        {
            source.pixels.CopyTo(pixels, 0);
        }

        public WriteableBitmap(UIElement element, Transform transform)
        {
            var scale = transform as ScaleTransform ?? new ScaleTransform();
            var frameworkElement = (FrameworkElement)element;
            SetSize((int)Math.Round(frameworkElement.ActualWidth * scale.ScaleX), (int)Math.Round(frameworkElement.ActualHeight * scale.ScaleY));
        }

        public int[] Pixels => pixels;

        public void Render(UIElement element, Transform transform)
        {
        }

        public void Invalidate()
        {
        }
    }

    public static class Extensions
    {
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            WriteableBitmap target = bitmap.Resize(targetWidth, targetHeight, WriteableBitmapExtensions.Interpolation.Bilinear);
            Skia.Encode(target, SKEncodedImageFormat.Jpeg, quality, targetStream);
        }
    }

    internal static class Skia
    {
        public static SKImageInfo Info(int width, int height)
        {
            return new SKImageInfo(width, height, SKColorType.Bgra8888, SKAlphaType.Premul);
        }

        public static SKBitmap ToBitmap(WriteableBitmap source)
        {
            var bitmap = new SKBitmap(Info(source.PixelWidth, source.PixelHeight));
            Marshal.Copy(source.Pixels, 0, bitmap.GetPixels(), source.Pixels.Length);
            return bitmap;
        }

        public static WriteableBitmap FromBitmap(SKBitmap bitmap)
        {
            var result = new WriteableBitmap(0, 0);
            result.SetPixels(bitmap);
            return result;
        }

        public static void Encode(WriteableBitmap source, SKEncodedImageFormat format, int quality, Stream stream)
        {
            using (SKBitmap bitmap = ToBitmap(source))
            using (SKData data = bitmap.Encode(format, quality))
            {
                data.SaveTo(stream);
            }
        }
    }
}
