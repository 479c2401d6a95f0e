// Stand-in for Silverlight's System.Windows.Ink. HitTest is real geometry: the points, joined into a
// path, hit a stroke where they come within half its width of the stroke's path.
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows.Ink
{
    public sealed class DrawingAttributes
    {
        public Color Color { get; set; }
        public Color OutlineColor { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public sealed class Stroke
    {
        public Stroke()
        {
        }

        public Stroke(StylusPointCollection stylusPoints)
        {
            StylusPoints.Add(stylusPoints);
        }

        public StylusPointCollection StylusPoints { get; } = new StylusPointCollection();
        public DrawingAttributes DrawingAttributes { get; set; } = new DrawingAttributes();

        public bool HitTest(StylusPointCollection stylusPoints)
        {
            for (int i = 0; i < StylusPoints.Count; i++)
            {
                StylusPoint a = StylusPoints[i], b = StylusPoints[Math.Min(i + 1, StylusPoints.Count - 1)];
                for (int j = 0; j < stylusPoints.Count; j++)
                {
                    StylusPoint c = stylusPoints[j], d = stylusPoints[Math.Min(j + 1, stylusPoints.Count - 1)];
                    // Only Width is used here, as for a round pen of that diameter; Silverlight's
                    // stroke hit test also takes the pen's Height into account.
                    if (SegmentDistance(a, b, c, d) <= DrawingAttributes.Width / 2)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        static double SegmentDistance(StylusPoint a, StylusPoint b, StylusPoint c, StylusPoint d)
        {
            double side1 = Cross(a, b, c), side2 = Cross(a, b, d), side3 = Cross(c, d, a), side4 = Cross(c, d, b);
            if (side1 * side2 < 0 && side3 * side4 < 0)
            {
                return 0; // the segments cross
            }
            return new[] { PointDistance(a, c, d), PointDistance(b, c, d), PointDistance(c, a, b), PointDistance(d, a, b) }.Min();
        }

        static double Cross(StylusPoint from, StylusPoint to, StylusPoint p)
        {
            return (to.X - from.X) * (p.Y - from.Y) - (to.Y - from.Y) * (p.X - from.X);
        }

        // distance from p to the segment from-to
        static double PointDistance(StylusPoint p, StylusPoint from, StylusPoint to)
        {
            double dx = to.X - from.X, dy = to.Y - from.Y, length = dx * dx + dy * dy;
            double t = length == 0 ? 0 : Math.Clamp(((p.X - from.X) * dx + (p.Y - from.Y) * dy) / length, 0, 1);
            double x = from.X + t * dx - p.X, y = from.Y + t * dy - p.Y;
            return Math.Sqrt(x * x + y * y);
        }
    }

    public sealed class StrokeCollection : Collection<Stroke>
    {
        public StrokeCollection HitTest(StylusPointCollection stylusPoints)
        {
            var hit = new StrokeCollection();
            foreach (Stroke stroke in this.Where(stroke => stroke.HitTest(stylusPoints)))
            {
                hit.Add(stroke);
            }
            return hit;
        }
    }
}
