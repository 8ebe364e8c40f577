// Stand-in for Mono.Android (the phone's OS): Android.Content.Res.Resources; the display is
// 1920×1080 unless a caller sets its metrics.
using Android.Util;

namespace Android.Content.Res
{
    public class Resources
    {
        public Resources()
        {
            this.DisplayMetrics = new DisplayMetrics { WidthPixels = 1920, HeightPixels = 1080 };
        }

        public DisplayMetrics DisplayMetrics { get; }
    }
}
