using Android.Content;
using RalriBex.Vr.Services;

namespace RalriBex.Vr.Android.Services
{
    public class DeviceScreenService : IDeviceScreenService
    {
        private readonly Context context;

        public DeviceScreenService(Context context)
        {
            this.context = context;
        }

        /// <summary>
        /// Widens or heightens the design size to the display's aspect ratio, so the whole design
        /// stays in view. For example, 1920×1080 on a 2:1 display gives 2160×1080.
        /// </summary>
        public void CalculateViewportSize(float designWidth, float designHeight, out float width, out float height)
        {
            var metrics = this.context.Resources.DisplayMetrics;
            var aspectRatio = (float)metrics.WidthPixels / metrics.HeightPixels;

            if (aspectRatio > designWidth / designHeight)
            {
                width = designHeight * aspectRatio;
                height = designHeight;
            }
            else
            {
                width = designWidth;
                height = designWidth / aspectRatio;
            }
        }
    }
}
