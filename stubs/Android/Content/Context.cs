// Stand-in for Mono.Android (the phone's OS): Android.Content.Context, with the app's assets
// (the Assets/ folder beside the program) and resources (display metrics).
using System;
using Android.Content.Res;

namespace Android.Content
{
    public abstract class Context
    {
        private static readonly AssetManager assets = new AssetManager();
        private static readonly Resources resources = new Resources();

        public AssetManager Assets
        {
            get { return assets; }
        }

        public Resources Resources
        {
            get { return resources; }
        }

        public void StartActivity(Type type)
        {
            this.StartActivity(new Intent(this, type));
        }

        public void StartActivity(Intent intent)
        {
            Device.Start(intent);
        }
    }
}
