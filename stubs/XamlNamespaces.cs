// Stand-in for the Windows Phone XAML namespaces: which CLR namespaces an xmlns names.
// Shared by the markup step (stubs/XamlGenerator) and Application.LoadComponent (stubs/Phone).
namespace System.Windows
{
    internal static class XamlNamespaces
    {
        public const string Xaml = "http://schemas.microsoft.com/winfx/2006/xaml";
        public const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        public static string[] ClrNamespaces(string xmlns)
        {
            if (xmlns == Presentation)
            {
                // Silverlight also maps Media, Ink and other namespaces here.
                return new[] { "System.Windows.Controls", "System.Windows.Shapes", "System.Windows" };
            }
            return new[] { xmlns.Substring("clr-namespace:".Length).Split(';')[0] };
        }
    }
}
