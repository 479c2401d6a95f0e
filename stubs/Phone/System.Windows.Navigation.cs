// Stand-in for Silverlight's System.Windows.Navigation: what a page is handed when it is navigated to.
using System.Collections.Generic;

namespace System.Windows.Navigation
{
    public sealed class NavigationContext
    {
        internal NavigationContext(IDictionary<string, string> queryString)
        {
            QueryString = queryString;
        }

        public IDictionary<string, string> QueryString { get; }
    }

    /// <summary>
    /// No Uri or Content here, unlike Silverlight's.
    /// </summary>
    public sealed class NavigationEventArgs : EventArgs
    {
    }
}
