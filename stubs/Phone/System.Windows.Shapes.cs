// Stand-in for Silverlight's System.Windows.Shapes: the shapes MainPage's unjoined FingerMove and selectColor name.
using System.Windows.Media;

namespace System.Windows.Shapes
{
    /// <summary>
    /// Unlike Silverlight's Shape, this one has no Fill property and draws nothing.
    /// </summary>
    public abstract class Shape : FrameworkElement
    {
        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; }
        public PenLineCap StrokeStartLineCap { get; set; }
        public PenLineCap StrokeEndLineCap { get; set; }
    }

    public sealed class Line : Shape
    {
        public double X1 { get; set; }
        public double Y1 { get; set; }
        public double X2 { get; set; }
        public double Y2 { get; set; }
    }

    public sealed class Ellipse : Shape
    {
    }
}
