using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Dorlatra.CyteLor.API;
using Dorlatra.CyteLor.Vo.Plugins;
using Dorlatra.CyteLor.Vo.User;
using IxtaVan.AccountCenter.Events;
using IxtaVan.AccountCenter.Helpers;
using IxtaVan.Core.Services;
using IxtaVan.SharedEventBus;
using IxtaVan.Storage;
using IxtaVan.Storage.Models;
using IxtaVan.Stubs.ApiServer;
using IxtaVan.Tests.Pay;
using Xunit;

namespace IxtaVan.Tests.AccountCenter
{
    // The account centre's sign-in steps (LoginHelper, run by LoginViewModel's commands) and its
    // membership check (UserHelper) against the API stand-in, with the services a host registers.
    [Collection("Ioc.Default")]
    public class SignInTests
    {
        const string LoginViewToken = "LoginViewqe15yrqw1rf";

        static (MemoryStorage storage, RecordingBus bus) Services()
        {
            var storage = new MemoryStorage();
            var bus = new RecordingBus();
            TestServices.Set<IStorageService>(storage);
            TestServices.Set<IEventBus>(bus);
            TestServices.Set<IComponentEnvService>(new Channel());
            return (storage, bus);
        }

        static LoginUserEventArgs LastMessage(RecordingBus bus)
        {
            lock (bus.Sent) return bus.Sent.Where(s => s.token == LoginViewToken).Select(s => s.args).OfType<LoginUserEventArgs>().Last();
        }

        [Fact]
        public async Task PasswordSignInStoresTheUser()
        {
            var (phone, _) = await StandInHost.SignedInUser("secret1");
            var (storage, bus) = Services();

            Assert.True(await LoginHelper.LoginWithPassword(phone, "secret1"));
            var user = storage.Get<UserInfo>();
            Assert.Equal(phone, user.PhoneNumber);
            Assert.Equal("eastar", user.LastLoginChannel);
            Assert.True((await API.GetUserInfo(new GetUserInfoRequestVo(user.Token))).Success);
            Assert.Equal("登录成功", LastMessage(bus).Content);
        }

        [Fact]
        public async Task WrongPasswordAndBadInputAreRefused()
        {
            var (phone, _) = await StandInHost.SignedInUser("secret1");
            var (storage, bus) = Services();

            Assert.False(await LoginHelper.LoginWithPassword(phone, "secret2"));
            var refused = LastMessage(bus);
            Assert.Equal(LoginUserEventArgs.ArgType.Error, refused.Type);
            Assert.Equal("异常", refused.Title);
            Assert.Equal("用户名或密码错误", refused.Content);

            Assert.False(await LoginHelper.LoginWithPassword("", "secret1"));
            Assert.Equal("请输入正确格式的手机号", LastMessage(bus).Content);
            Assert.False(await LoginHelper.LoginWithPassword(phone, " "));
            Assert.Equal("请输入密码", LastMessage(bus).Content);
            Assert.Null(storage.Get<UserInfo>().Token);
        }

        [Fact]
        public async Task SmsCodeSignIn()
        {
            var (phone, _) = await StandInHost.SignedInUser();
            var (storage, bus) = Services();
            Assert.True((await API.SendSms(new SendSmsRequestVo(phone, SendSmsTypes.Login))).Success);

            Assert.False(await LoginHelper.LoginWithCheckCode(phone, "000000"));
            Assert.Equal(LoginUserEventArgs.ArgType.Error, LastMessage(bus).Type);
            Assert.Null(storage.Get<UserInfo>().Token);

            Assert.True(await LoginHelper.LoginWithCheckCode(phone, StandInHost.SmsCode(phone, SendSmsTypes.Login)));
            Assert.Equal(phone, storage.Get<UserInfo>().PhoneNumber);
            Assert.True((await API.GetUserInfo(new GetUserInfoRequestVo(storage.Get<UserInfo>().Token))).Success);
        }

        // The stand-in never makes anyone a member; only this test sets a user's expiry, in its memory.
        static void SetMemberExpiry(string phone, DateTime expiry)
        {
            var users = (IDictionary)typeof(ApiStandIn).GetField("_users", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(StandInHost.Server);
            var user = users[phone];
            user.GetType().GetField("MemberExpiredDate").SetValue(user, (DateTime?)expiry);
        }

        [Fact]
        public async Task MembershipHoldsUntilItsExpiry()
        {
            var (storage, _) = Services();
            foreach (var (days, member) in new[] { (30, true), (-1, false) })
            {
                var (phone, token) = await StandInHost.SignedInUser();
                SetMemberExpiry(phone, DateTime.Now.AddDays(days));
                storage.Upsert(new UserInfo { Token = token, PhoneNumber = phone });
                Assert.Equal(member, await UserHelper.IsMember());
                Assert.Equal(member, (await API.GetUserInfo(new GetUserInfoRequestVo(token))).IsMember);
                Assert.Equal(member, (await API.GetComponents(new GetComponentsRequestVo(token, 103))).Success); // the PRO component
            }
        }

        // The host's channel: sign-in records it as the user's last login channel.
        sealed class Channel : IComponentEnvService
        {
            public string GetCurrentChannel() => "eastar";
            public string GetPath(string componentId) => null;
            public string GetCommandImage(string commandLabel) => null;
            public string GetCurrentHostDevVersion() => null;
            public string GetCurrentHostPublishVersion() => null;
            public string GetCurrentChannelDisplayName() => null;
            public string GetCurrentChannelIconPath() => null;
            public void TryUpdateCurrentHostVersion(string token, string version) { }
            public bool CheckSupportVersion(string componentRuntimeVersion) => false;
        }
    }
}
