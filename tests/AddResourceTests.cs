/*
 * Tests the add-resource screen through its view model and its activity. The first test resolves
 * the view model from Locator after TestApp.Start and reads the expected messages from
 * AppDriver.Text by key. It then checks Validate's result and each field's Errors list. The second
 * test opens the activity and clicks the two switches in turn, reading the ResourceType after each
 * click.
 */
using System.Threading.Tasks;
using Android;
using RalriBex.Vr.Android;
using RalriBex.Vr.Models;
using RalriBex.Vr.ViewModels;
using Xunit;

namespace RalriBex.Vr.Tests
{
    /// <summary>
    /// The add screen's rules: what name and URL must hold, with their messages, and the type the
    /// two switches choose.
    /// </summary>
    public class AddResourceTests
    {
        [Fact]
        public void NameAndUrlRulesGiveTheirLocalizedMessages()
        {
            TestApp.Start();
            var add = Locator.Instance.Resolve<AddResourceViewModel>();
            var nameRequired = AppDriver.Text("add-resource-name-required-message");
            var urlRequired = AppDriver.Text("add-resource-url-required-message");
            var urlInvalid = AppDriver.Text("add-resource-url-invalid-message");

            // A valid URL is set first, so that during the name loop only name errors can appear.
            add.ResourceUrl.Value = "https://media.example/a.jpg";
            foreach (var name in new[] { null, "", "  " })
            {
                // Null, empty and blank names each give exactly one message, the required one, so
                // whitespace counts as missing.
                add.ResourceName.Value = name;
                Assert.False(add.Validate());
                Assert.Equal(new[] { nameRequired }, add.ResourceName.Errors);
                Assert.Empty(add.ResourceUrl.Errors);
            }

            add.ResourceName.Value = "A";
            // A null URL gives only the required message, but an empty one gives both the required
            // and the invalid message, in that order.
            Check(add, null, urlRequired);
            Check(add, "", urlRequired, urlInvalid);
            Check(add, "/photos/a.jpg", urlInvalid);
            Check(add, "www.media.example/a.jpg", urlInvalid);
            Check(add, "file:///sdcard/a.jpg", urlInvalid);
            Check(add, "http://media.example/a.jpg");
            // Once the last URL passes, IsValid is true and the name errors are cleared, so
            // Validate refreshes both lists.
            Assert.True(add.IsValid);
            Assert.Empty(add.ResourceName.Errors);
        }

        [Fact]
        public void SwitchesChooseOneOfFourTypes()
        {
            var app = TestApp.Start();
            app.StartActivity(typeof(AddResourceActivity));
            var add = (AddResourceActivity)Device.TopActivity;

            // With no click yet, the type is a one-eye image; PhotoSwitch flips image and video,
            // and Is2dSwitch flips one eye and two.
            Assert.Equal(ResourceType.EquirectangularOneEyeImage, add.ViewModel.ResourceType);
            add.PhotoSwitch.PerformClick();
            Assert.Equal(ResourceType.EquirectangularOneEyeVideo, add.ViewModel.ResourceType);
            add.Is2dSwitch.PerformClick();
            Assert.Equal(ResourceType.EquirectangularTwoEyesVideo, add.ViewModel.ResourceType);
            add.PhotoSwitch.PerformClick();
            Assert.Equal(ResourceType.EquirectangularTwoEyesImage, add.ViewModel.ResourceType);
        }

        private static void Check(AddResourceViewModel add, string url, params string[] errors)
        {
            add.ResourceUrl.Value = url;
            // Validate must return true exactly when no errors are expected; the error list must
            // match in content and order.
            Assert.Equal(errors.Length == 0, add.Validate());
            Assert.Equal(errors, add.ResourceUrl.Errors);
        }
    }
}
