// Stand-in for the phone's Microsoft.Phone.Scheduler: reminders kept in memory; each change prints one line.
using System;
using System.Collections.Generic;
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

    public enum RecurrenceInterval { None }

    public static class ScheduledActionService
    {
        static readonly Dictionary<string, ScheduledAction> actions = new Dictionary<string, ScheduledAction>();

        public static void Add(ScheduledAction action)
        {
            actions.Add(action.Name, action);
            Console.WriteLine($"reminder added: {action.BeginTime:yyyy-MM-dd HH:mm:ss} {(action as Reminder)?.NavigationUri}");
        }

        public static void Remove(string name)
        {
            actions.Remove(name);
            Console.WriteLine($"reminder removed: {name}");
        }

        public static IEnumerable<T> GetActions<T>() where T : ScheduledAction
        {
            return actions.Values.OfType<T>().ToList();
        }
    }
}
