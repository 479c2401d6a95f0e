// Stand-in for Silverlight's System.Windows.Media: colours, brushes, transforms and the element tree's walk.
using System.Collections.Generic;
using System.Windows.Controls;

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }

        public override string ToString()
        {
            return $"#{A:X2}{R:X2}{G:X2}{B:X2}";
        }
    }

    public static class Colors
    {
        public static Color White => Color.FromArgb(255, 255, 255, 255);
        public static Color Transparent => Color.FromArgb(0, 255, 255, 255);
    }

    public abstract class Brush
    {
    }

    public sealed class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public abstract class ImageSource
    {
    }

    public abstract class Transform
    {
    }

    public sealed class TranslateTransform : Transform
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    public sealed class ScaleTransform : Transform
    {
        public double ScaleX { get; set; } = 1;
        public double ScaleY { get; set; } = 1;
    }

    public enum Stretch { Fill, Uniform }
    public enum PenLineCap { Round }

    public static class VisualTreeHelper
    {
        public static int GetChildrenCount(UIElement reference)
        {
            return Children(reference).Count;
        }

        public static UIElement GetChild(UIElement reference, int childIndex)
        {
            return Children(reference)[childIndex];
        }

        static IList<UIElement> Children(UIElement reference)
        {
            if (reference is Panel panel)
            {
                return panel.Children;
            }
            // In this stub, only a panel's Children or a content control's UIElement Content count
            // as children; Silverlight's visual tree also holds template parts, such as the
            // presenters that controls create.
            return (reference as ContentControl)?.Content is UIElement content ? new[] { content } : new UIElement[0];
        }
    }
}
