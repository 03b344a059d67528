using Xunit;

namespace Runner.Tests
{
    public class LoginTests
    {
        [Fact]
        public void BootShowsLoginPageAndPrivacyToast()
        {
            var game = new Game();
            string screen = game.WaitFor("page: LoginFrameWrapper");
            Assert.Contains("LoginBtn_Text: Log In", screen);
            Assert.Contains("Toggle[ ]", screen);
            game.Do("tap LoginBtn");
            Assert.Contains("Please read and accept the privacy policy first.", game.Screen());
            game.Do("wait 1.5");
            Assert.DoesNotContain("privacy policy", game.Screen());
        }
    }
}
