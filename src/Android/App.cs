/*
 * Keeps a list of the live activities in the order they were created, by registering itself for
 * the lifecycle callbacks in OnCreate. The navigation, dialog and share services read TopActivity
 * to reach the newest screen. The list is locked on every access, and Activities returns a copy,
 * so callers can iterate over it while screens open or close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Runtime;

namespace RalriBex.Vr.Android
{
    /// <summary>
    /// The application. It follows the activities' life cycle, so the platform services know the
    /// screens that are open and which one is on top.
    /// </summary>
    [Application]
    public class App : Application, Application.IActivityLifecycleCallbacks
    {
        private readonly List<Activity> activities = new List<Activity>();

        public App(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public Activity[] Activities
        {
            get { lock (this.activities) { return this.activities.ToArray(); } }
        }

        public Activity TopActivity
        {
            // This is the newest activity not yet destroyed, or null when none has been created.
            get { return this.Activities.LastOrDefault(); }
        }

        public override void OnCreate()
        {
            base.OnCreate();
            // Registered before Dependencies.Setup, which receives this App, so the services set
            // up there can read the tracked activities.
            this.RegisterActivityLifecycleCallbacks(this);
            Dependencies.Setup(this);
        }

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
            lock (this.activities)
            {
                this.activities.Add(activity);
            }
        }

        public void OnActivityDestroyed(Activity activity)
        {
            lock (this.activities)
            {
                this.activities.Remove(activity);
            }
        }
    }
}
