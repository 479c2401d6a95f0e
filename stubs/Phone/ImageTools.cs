// Stand-in for the ImageTools library: an image taken from a WriteableBitmap and written out by the
// encoder registered for its file's extension. PNG encoding is handed to SkiaSharp; decoding, which
// MainPage registers but never asks of ImageTools, is SkiaSharp's through BitmapSource.SetSource.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using ImageTools.IO;
using SkiaSharp;

namespace ImageTools
{
    public sealed class ExtendedImage
    {
        internal ExtendedImage(WriteableBitmap bitmap)
        {
            Bitmap = new WriteableBitmap(bitmap);
        }

        internal WriteableBitmap Bitmap { get; }

        public void WriteToStream(Stream stream, string path)
        {
            string extension = Path.GetExtension(path).TrimStart('.');
            Encoders.GetAvailableEncoders().First(encoder => encoder.IsSupportedFileExtension(extension)).Encode(this, stream);
        }
    }

    public static class ImageExtensions
    {
        public static ExtendedImage ToImage(this WriteableBitmap bitmap)
        {
            return new ExtendedImage(bitmap);
        }
    }
}

namespace ImageTools.IO
{
    public interface IImageEncoder
    {
        bool IsSupportedFileExtension(string extension);
        void Encode(ExtendedImage image, Stream stream);
    }

    public static class Encoders
    {
        static readonly List<IImageEncoder> encoders = new List<IImageEncoder>();

        public static void AddEncoder<TEncoder>() where TEncoder : IImageEncoder, new()
        {
            if (!encoders.Any(encoder => encoder is TEncoder))
            {
                encoders.Add(new TEncoder());
            }
        }

        public static IEnumerable<IImageEncoder> GetAvailableEncoders()
        {
            return encoders;
        }
    }

    public static class Decoders
    {
        static readonly List<object> decoders = new List<object>();

        public static void AddDecoder<TDecoder>() where TDecoder : new()
        {
            if (!decoders.Any(decoder => decoder is TDecoder))
            {
                decoders.Add(new TDecoder());
            }
        }
    }
}

namespace ImageTools.IO.Png
{
    public sealed class PngEncoder : IImageEncoder
    {
        public bool IsSupportedFileExtension(string extension)
        {
            return extension.ToLowerInvariant() == "png";
        }

        public void Encode(ExtendedImage image, Stream stream)
        {
            Skia.Encode(image.Bitmap, SKEncodedImageFormat.Png, 100, stream);
        }
    }

    /// <summary>
    /// An empty class in this stub, unlike ImageTools, whose PngDecoder implements its decoder
    /// interface and decodes PNG data; registering it here only adds an instance to a list.
    /// </summary>
    public sealed class PngDecoder
    {
    }
}
