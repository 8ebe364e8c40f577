using System.Threading.Tasks;
using Android;
using RalriBex.Vr.Android;
using Xunit;

namespace RalriBex.Vr.Tests
{
    public class SmokeTests
    {
        [Fact]
        public async Task MainScreenShowsSeededItems()
        {
            var app = TestApp.Start();
            var main = (MainActivity)Device.Launch(app, null);
            await main.Loaded;
            Assert.Equal(3, main.Items.ChildCount);
        }
    }
}
