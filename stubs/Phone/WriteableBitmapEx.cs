// Stand-in for the WriteableBitmapEx library: the drawing calls MainPage makes on a WriteableBitmap.
// Filling is done here; blitting, resizing and rotating are handed to SkiaSharp.
using SkiaSharp;

namespace System.Windows.Media.Imaging
{
    public static class WriteableBitmapExtensions
    {
        public enum BlendMode { Alpha, None }
        public enum Interpolation { NearestNeighbor, Bilinear }

        // a picture of the application's own resources, such as "images/pen.png"
        public static WriteableBitmap FromResource(this WriteableBitmap bmp, string relativePath)
        {
            var bitmap = new WriteableBitmap(0, 0);
            bitmap.SetSource(Application.GetResourceStream(new Uri(relativePath, UriKind.Relative)).Stream);
            return bitmap;
        }

        // fills x1 <= x < x2, y1 <= y < y2
        public static void FillRectangle(this WriteableBitmap bmp, int x1, int y1, int x2, int y2, Color color)
        {
            int value = (color.A << 24) | (color.R * color.A / 255 << 16) | (color.G * color.A / 255 << 8) | (color.B * color.A / 255);
            for (int y = Math.Max(y1, 0); y < Math.Min(y2, bmp.PixelHeight); y++)
            {
                for (int x = Math.Max(x1, 0); x < Math.Min(x2, bmp.PixelWidth); x++)
                {
                    bmp.Pixels[y * bmp.PixelWidth + x] = value;
                }
            }
        }

        // draws source's sourceRect at destPosition, tinted by color; None copies, Alpha blends over
        public static void Blit(this WriteableBitmap bmp, Point destPosition, WriteableBitmap source, Rect sourceRect, Color color, BlendMode blendMode)
        {
            using (SKBitmap target = Skia.ToBitmap(bmp))
            using (SKBitmap image = Skia.ToBitmap(source))
            using (var canvas = new SKCanvas(target))
            using (SKColorFilter tint = SKColorFilter.CreateBlendMode(new SKColor(color.R, color.G, color.B, color.A), SKBlendMode.Modulate))
            using (var paint = new SKPaint { BlendMode = blendMode == BlendMode.None ? SKBlendMode.Src : SKBlendMode.SrcOver, ColorFilter = tint })
            {
                var from = SKRect.Create((float)sourceRect.X, (float)sourceRect.Y, (float)sourceRect.Width, (float)sourceRect.Height);
                from.Intersect(SKRect.Create(image.Width, image.Height));
                canvas.DrawBitmap(image, from, SKRect.Create((float)destPosition.X, (float)destPosition.Y, from.Width, from.Height), paint);
                canvas.Flush();
                bmp.SetPixels(target);
            }
        }

        public static WriteableBitmap Resize(this WriteableBitmap bmp, int width, int height, Interpolation interpolation)
        {
            var sampling = new SKSamplingOptions(interpolation == Interpolation.Bilinear ? SKFilterMode.Linear : SKFilterMode.Nearest);
            using (SKBitmap source = Skia.ToBitmap(bmp))
            using (SKBitmap resized = source.Resize(Skia.Info(width, height), sampling))
            {
                return Skia.FromBitmap(resized);
            }
        }

        // rotates by angle degrees about the centre, keeping the size
        public static WriteableBitmap RotateFree(this WriteableBitmap bmp, double angle)
        {
            // WriteableBitmapEx's RotateFree takes a crop argument that defaults to true; this
            // stub has none and always keeps the size, as cropping does.
            using (SKBitmap source = Skia.ToBitmap(bmp))
            using (var rotated = new SKBitmap(source.Info))
            using (var canvas = new SKCanvas(rotated))
            {
                canvas.Clear(SKColors.Transparent);
                canvas.RotateDegrees((float)angle, source.Width / 2f, source.Height / 2f);
                canvas.DrawBitmap(source, 0, 0);
                canvas.Flush();
                return Skia.FromBitmap(rotated);
            }
        }
    }
}
