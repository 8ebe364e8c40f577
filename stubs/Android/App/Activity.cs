// Stand-in for Mono.Android (the phone's OS): Android.App.Activity. The device keeps the back
// stack; Finish takes the activity off it, so the one below is on top again.
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Activity : Context
    {
        public Intent Intent { get; set; }

        public void SetContentView(View view)
        {
        }

        public virtual void Finish()
        {
            Device.Finish(this);
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
            Application.ActivityCreated(this, savedInstanceState);
        }

        protected virtual void OnDestroy()
        {
            Application.ActivityDestroyed(this);
        }

        internal void Create()
        {
            this.OnCreate(null);
        }

        internal void Destroy()
        {
            this.OnDestroy();
        }
    }
}
