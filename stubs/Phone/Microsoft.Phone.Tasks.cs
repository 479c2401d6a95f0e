// Stand-in for the phone's photo picker: it reads the chosen photo's path from standard input
// (an empty line, or the end of input, cancels) and raises Completed; then, as on a phone, the app comes back
// to the page that showed it, which is navigated to again.
using System;
using System.IO;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;

namespace Microsoft.Phone.Tasks
{
    public sealed class PhotoChooserTask
    {
        public event EventHandler<PhotoResult> Completed;

        /// <summary>
        /// Blocks and raises Completed before returning; on a phone Show returns at once.
        /// </summary>
        public void Show()
        {
            Console.WriteLine("photo chooser: the path of a photo, or an empty line to cancel");
            string path = Console.ReadLine();
            var result = string.IsNullOrEmpty(path) ? new PhotoResult(TaskResult.Cancel, null) : new PhotoResult(TaskResult.OK, File.OpenRead(path));
            Completed?.Invoke(this, result);
            ((PhoneApplicationPage)((PhoneApplicationFrame)Application.Current.RootVisual).Content).OnNavigatedTo(new NavigationEventArgs());
        }
    }

    public class TaskEventArgs : EventArgs
    {
        public TaskResult TaskResult { get; protected set; }
    }

    public sealed class PhotoResult : TaskEventArgs
    {
        internal PhotoResult(TaskResult taskResult, Stream chosenPhoto)
        {
            TaskResult = taskResult;
            ChosenPhoto = chosenPhoto;
        }

        public Stream ChosenPhoto { get; }
    }

    public enum TaskResult { OK, Cancel }
}
