// Stand-in for Mono.Android (the phone's OS): Android.App.Application.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public class Application : Context
    {
        private static Application current;
        private readonly List<IActivityLifecycleCallbacks> callbacks = new List<IActivityLifecycleCallbacks>();

        public Application(IntPtr javaReference, JniHandleOwnership transfer)
        {
            current = this;
        }

        public static Context Context
        {
            get { return current; }
        }

        public virtual void OnCreate()
        {
        }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            this.callbacks.Add(callback);
        }

        internal static void ActivityCreated(Activity activity, Bundle savedInstanceState)
        {
            foreach (var callback in current.callbacks)
            {
                callback.OnActivityCreated(activity, savedInstanceState);
            }
        }

        internal static void ActivityDestroyed(Activity activity)
        {
            foreach (var callback in current.callbacks)
            {
                callback.OnActivityDestroyed(activity);
            }
        }

        /// <summary>
        /// Android's interface also has started, resumed, paused, stopped and save-instance-state
        /// callbacks; this stub declares and calls only created and destroyed.
        /// </summary>
        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);

            void OnActivityDestroyed(Activity activity);
        }
    }
}
