// Stand-in for the phone's Microsoft.Phone.Controls: the frame that navigates to a page, and the page.
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Linq;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationFrame : ContentControl
    {
        // creates the page that the XAML at the path names, hands it the query (unescaped), then loads it
        public bool Navigate(Uri source)
        {
            string[] parts = source.OriginalString.Split('?', 2);
            XAttribute xClass;
            using (Stream xaml = Application.GetResourceStream(new Uri(parts[0], UriKind.Relative)).Stream)
            {
                xClass = XElement.Load(xaml).Attribute(XName.Get("Class", XamlNamespaces.Xaml));
            }
            var page = (PhoneApplicationPage)Activator.CreateInstance(Application.Current.GetType().Assembly.GetType(xClass.Value));
            page.NavigationContext = new NavigationContext((parts.Length > 1 ? parts[1].Split('&') : new string[0])
                .Select(pair => pair.Split('=', 2))
                .ToDictionary(pair => Uri.UnescapeDataString(pair[0]), pair => Uri.UnescapeDataString(pair.Length > 1 ? pair[1] : "")));
            Content = page;
            page.OnNavigatedTo(new NavigationEventArgs());
            page.RaiseLoaded();
            return true;
        }
    }

    public class PhoneApplicationPage : ContentControl
    {
        public NavigationContext NavigationContext { get; internal set; }
        public SupportedPageOrientation SupportedOrientations { get; set; }
        public PageOrientation Orientation { get; set; }

        public event EventHandler<CancelEventArgs> BackKeyPress;

        protected internal virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        // the phone's Back key, pressed in the example and the tests
        public void RaiseBackKeyPress()
        {
            BackKeyPress?.Invoke(this, new CancelEventArgs());
        }
    }

    public enum SupportedPageOrientation { Portrait }
    public enum PageOrientation { Portrait }
}
