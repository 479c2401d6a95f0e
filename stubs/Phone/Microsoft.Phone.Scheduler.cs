// Stand-in for the phone's Microsoft.Phone.Scheduler: reminders, which outlive the app as on a phone: kept in the
// file Phone/reminders.txt in the current directory, a reminder a line (name, begin and expiration time, title, content,
// recurrence, NavigationUri, split by tabs), read when first asked and written on each change; each change prints one line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Microsoft.Phone.Scheduler
{
    public abstract class ScheduledAction
    {
        protected ScheduledAction(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public DateTime BeginTime { get; set; }
        public DateTime ExpirationTime { get; set; }
    }

    public abstract class ScheduledNotification : ScheduledAction
    {
        protected ScheduledNotification(string name) : base(name)
        {
        }

        public string Title { get; set; }
        public string Content { get; set; }
        public RecurrenceInterval RecurrenceType { get; set; }
    }

    public sealed class Reminder : ScheduledNotification
    {
        public Reminder(string name) : base(name)
        {
        }

        public Uri NavigationUri { get; set; }
    }

    /// <summary>
    /// Only None is defined in this stub; the phone's RecurrenceInterval also has Daily, Weekly,
    /// Monthly, EndOfMonth and Yearly.
    /// </summary>
    public enum RecurrenceInterval { None }

    public static class ScheduledActionService
    {
        const string Folder = "Phone";
        static readonly string path = Path.Combine(Folder, "reminders.txt");
        static Dictionary<string, ScheduledAction> actions;

        static Dictionary<string, ScheduledAction> Actions => actions ??= File.Exists(path)
            ? File.ReadAllLines(path).Select(line => line.Split('\t')).ToDictionary(fields => fields[0], fields => (ScheduledAction)new Reminder(fields[0])
            {
                BeginTime = DateTime.Parse(fields[1], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind),
                ExpirationTime = DateTime.Parse(fields[2], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind),
                Title = fields[3],
                Content = fields[4],
                RecurrenceType = Enum.Parse<RecurrenceInterval>(fields[5]),
                NavigationUri = fields[6] == "" ? null : new Uri(fields[6], UriKind.Relative),
            })
            : new Dictionary<string, ScheduledAction>();

        static void Save()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllLines(path, actions.Values.Cast<Reminder>().Select(reminder => string.Join("\t", reminder.Name,
                reminder.BeginTime.ToString("o"), reminder.ExpirationTime.ToString("o"), reminder.Title, reminder.Content,
                reminder.RecurrenceType, reminder.NavigationUri?.OriginalString)));
        }

        public static void Add(ScheduledAction action)
        {
            // Here a name already held makes Dictionary.Add throw ArgumentException before
            // anything is saved or printed; the phone's service throws InvalidOperationException
            // for a duplicate name.
            Actions.Add(action.Name, action);
            Save();
            Console.WriteLine($"reminder added: {action.BeginTime:yyyy-MM-dd HH:mm:ss} {(action as Reminder)?.NavigationUri}");
        }

        public static void Remove(string name)
        {
            Actions.Remove(name);
            Save();
            Console.WriteLine($"reminder removed: {name}");
        }

        public static IEnumerable<T> GetActions<T>() where T : ScheduledAction
        {
            return Actions.Values.OfType<T>().ToList();
        }
    }
}
