// Start: the app on the stand-in phone shows the splash, then (no stored registration) the registration start screen; the splash is not kept behind it.
using Xunit;

namespace ValneRio.Tests.App
{
    public class StartTests
    {
        [Fact]
        public void WithoutRegistration_SplashThenRegistrationStart()
        {
            string output = Phone.Run("screen\nwait 2\nscreen\nback\nscreen\n");

            string[] screens = output.Split("> ");
            Assert.StartsWith("screen SplashScreenActivity\n", screens[0]);
            Assert.StartsWith("screen\nscreen SplashScreenActivity\n", screens[1]);
            string start = screens[3];
            Assert.StartsWith("screen\nscreen NewDeviceRegistrationStartActivity\n", start);
            Assert.Contains(" textview_activity_title TextView \"Double tap the crown of your watch\" visible enabled", start);
            Assert.Contains(" connectnewdevice2_button FixedMaterialButton \"Connect a new watch\" visible enabled", start);
            // The splash is not kept (NoHistory): back leaves the app.
            Assert.Equal("screen\nscreen -\n", screens[5]);
        }
    }
}
