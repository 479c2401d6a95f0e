/*
 * Makes a PhoneApplicationFrame the application's root visual after InitializeComponent runs; Quit
 * ends the app through the current Application's Terminate.
 */
using System.Windows;
using Microsoft.Phone.Controls;

namespace tuya
{
    public partial class App : Application
    {
        public PhoneApplicationFrame RootFrame { get; private set; }

        public App()
        {
            this.InitializeComponent();

            this.RootFrame = new PhoneApplicationFrame();
            this.RootVisual = this.RootFrame;
        }

        public static void Quit()
        {
            Application.Current.Terminate();
        }
    }
}
