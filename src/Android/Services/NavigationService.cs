using System.Linq;
using System.Threading.Tasks;
using RalriBex.Vr.Models;
using RalriBex.Vr.Services.Interfaces;

namespace RalriBex.Vr.Android.Services
{
    /// <summary>
    /// Moves between the screens the app has open, as App knows them (the main screen first,
    /// the top one last).
    /// </summary>
    public class NavigationService : INavigationService
    {
        private readonly App app;

        public NavigationService(App app)
        {
            this.app = app;
        }

        public void NavigateToAdd()
        {
            this.app.TopActivity.StartActivity(typeof(AddResourceActivity));
        }

        /// <summary>
        /// Opens the viewer screen unless it is on top, then loads the item in its game. A failure
        /// to load reaches the caller only when throwExceptions is set.
        /// </summary>
        public async Task NavigateToViewer(Resource resource, bool throwExceptions)
        {
            var viewer = this.app.TopActivity as ViewerActivity;
            if (viewer == null)
            {
                this.app.TopActivity.StartActivity(typeof(ViewerActivity));
                viewer = (ViewerActivity)this.app.TopActivity;
            }

            await viewer.Game.NavigateToViewer().LoadResource(resource.Id, throwExceptions);
        }

        public Task GoBack()
        {
            this.app.TopActivity.Finish();
            return Task.FromResult(true);
        }

        public Task GoBackFromViewer()
        {
            foreach (var viewer in this.app.Activities.OfType<ViewerActivity>())
            {
                viewer.Finish();
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// Closes every screen between the main screen and the top one.
        /// </summary>
        public void LeftBackOnlyMain()
        {
            var activities = this.app.Activities;
            for (int i = 1; i < activities.Length - 1; i++)
            {
                activities[i].Finish();
            }
        }
    }
}
