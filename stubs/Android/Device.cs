// Stand-in for Mono.Android (the phone's OS). No type of the real library: the device around the
// app, which starts its launcher screen, keeps the activity back stack, the shown dialogs and the
// intents that no activity of the app handles (such as the share sheet).
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;

namespace Android
{
    public static class Device
    {
        private static readonly List<Activity> activities = new List<Activity>();
        private static readonly List<AlertDialog> dialogs = new List<AlertDialog>();
        private static readonly List<Intent> externalIntents = new List<Intent>();

        public static Activity[] Activities
        {
            get { lock (activities) { return activities.ToArray(); } }
        }

        public static Activity TopActivity
        {
            get { lock (activities) { return activities.LastOrDefault(); } }
        }

        public static AlertDialog[] Dialogs
        {
            get { lock (dialogs) { return dialogs.ToArray(); } }
        }

        public static Intent[] ExternalIntents
        {
            get { lock (externalIntents) { return externalIntents.ToArray(); } }
        }

        /// <summary>
        /// Starts the activity marked MainLauncher in the application's assembly, as the home
        /// screen does; data, when given, is the intent's data URI (a link opened by the user).
        /// </summary>
        public static Activity Launch(Application application, string data)
        {
            var launcher = application.GetType().Assembly.GetTypes()
                .Single(x => x.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var intent = new Intent(application, launcher);
            if (data != null)
            {
                intent.SetData(Net.Uri.Parse(data));
            }

            application.StartActivity(intent);
            return TopActivity;
        }

        internal static void Start(Intent intent)
        {
            if (intent.ActivityType == null)
            {
                lock (externalIntents)
                {
                    externalIntents.Add(intent);
                }

                return;
            }

            var activity = (Activity)System.Activator.CreateInstance(intent.ActivityType);
            activity.Intent = intent;
            lock (activities)
            {
                activities.Add(activity);
            }

            activity.Create();
        }

        internal static void Finish(Activity activity)
        {
            bool removed;
            lock (activities)
            {
                removed = activities.Remove(activity);
            }

            if (removed)
            {
                activity.Destroy();
            }
        }

        internal static void Shown(AlertDialog dialog, bool showing)
        {
            lock (dialogs)
            {
                if (showing)
                {
                    dialogs.Add(dialog);
                }
                else
                {
                    dialogs.Remove(dialog);
                }
            }
        }
    }
}
