// Stand-in for Silverlight's System.Windows.Controls: the elements MainPage.xaml and its code use.
using System.Collections.ObjectModel;
using System.Windows.Ink;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class ContentControl : FrameworkElement
    {
        public object Content { get; set; }
    }

    public class Panel : FrameworkElement
    {
        /// <summary>
        /// A plain collection in this stub, unlike Silverlight's UIElementCollection: adding a
        /// child sets no parent and triggers no layout.
        /// </summary>
        public Collection<UIElement> Children { get; } = new Collection<UIElement>();
        public Brush Background { get; set; }
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; }
    }

    public class InkPresenter : Panel
    {
        public StrokeCollection Strokes { get; set; } = new StrokeCollection();
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
        public Stretch Stretch { get; set; }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
        public double FontSize { get; set; }
        public Brush Foreground { get; set; }
    }

    public enum Orientation { Vertical, Horizontal }
}
