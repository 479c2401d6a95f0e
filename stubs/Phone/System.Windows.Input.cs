// Stand-in for Silverlight's System.Windows.Input: touch events and stylus points.
using System.Collections.ObjectModel;

namespace System.Windows.Input
{
    public delegate void MouseEventHandler(object sender, MouseEventArgs e);
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public class MouseEventArgs : RoutedEventArgs
    {
        internal MouseEventArgs(Point position)
        {
            StylusDevice = new StylusDevice(position);
        }

        public StylusDevice StylusDevice { get; }
    }

    public class MouseButtonEventArgs : MouseEventArgs
    {
        internal MouseButtonEventArgs(Point position) : base(position)
        {
        }
    }

    public sealed class StylusDevice
    {
        readonly Point position;

        internal StylusDevice(Point position)
        {
            this.position = position;
        }

        // the touch's point; the example and the tests give it relative to the note
        public StylusPointCollection GetStylusPoints(UIElement relativeTo)
        {
            // This stub ignores relativeTo and returns the raw point, whereas Silverlight gives
            // the point in relativeTo's coordinate space.
            return new StylusPointCollection { new StylusPoint { X = position.X, Y = position.Y } };
        }
    }

    public struct StylusPoint
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    public sealed class StylusPointCollection : Collection<StylusPoint>
    {
        public void Add(StylusPointCollection stylusPoints)
        {
            foreach (StylusPoint point in stylusPoints)
            {
                Add(point);
            }
        }
    }
}
