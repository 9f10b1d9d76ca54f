/*
 * Signs in through the login view model with direct authentication against the service fixture,
 * first with a wrong password and then the right one. The test watches the hub for the login
 * message and for the configuration manager's reload. The constructor logs out first, so each
 * sign-in starts with no user.
 */
using System.Threading.Tasks;
using FolderMonitor.Engine;
using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Infrastructure.WebService;
using FolderMonitor.Engine.Models.Messages;
using Xunit;

namespace FolderMonitor.Tests
{
    /// <summary>The sign-in job of the login dialog, through its view model, against the service stand-in.</summary>
    [Collection(EngineCollection.Name)]
    public class LoginTests
    {
        private readonly ServiceFixture _service;

        public LoginTests(ServiceFixture service)
        {
            _service = service;
            Engine.LogOut();
        }

        [Fact]
        public async Task Direct_sign_in_refuses_a_wrong_password_and_publishes_the_signed_in_user()
        {
            var model = Engine.Resolve<Login.ViewModel>();
            model.ServiceUrl = _service.Url;
            model.AuthenticationMethod = AuthenticationMethods.AuthenticationMethodDirect;
            model.UserName = "alice";
            model.Password = "wrong";
            var manager = Engine.Resolve<IConfigurationManager>();
            using (var loggedIn = new Watch<UserLoggedInMessage>())
            using (var loaded = new Watch<ConfigurationChangedMessage>(null, sender => sender == manager))
            {
                // A refused password comes back as an HttpProtocolException, and
                // TranslateLoginException turns it into the wrong-credentials text. No login
                // message follows within a second.
                var refused = await Assert.ThrowsAsync<ExceptionHelpers.HttpProtocolException>(() => model.SignIn());
                Assert.Equal(Resource.AuthenticationIncorrectUserInfo, ExceptionHelpers.TranslateLoginException(refused));
                Assert.False(loggedIn.Any(1));

                model.Password = "alice-pass";
                // A successful SignIn returns true and publishes UserLoggedInMessage with the
                // user's id and name as the service reports them.
                Assert.True(await model.SignIn());
                var user = loggedIn.Next().UserInfo;
                Assert.Equal(("10001", "Alice Example", _service.Url, AuthenticationMethods.AuthenticationMethodDirect),
                    (user.Uid, user.FullName, user.WebserviceUrl, user.AuthenticationMethod));
                // The user's settings are loaded; the engine restarts with them.
                loaded.Next();
            }
            Assert.Equal(("10001", "Alice Example", _service.Url), (Engine.Config.UserId, Engine.Config.FullName, Engine.Config.WebserviceUrl));
        }
    }
}
