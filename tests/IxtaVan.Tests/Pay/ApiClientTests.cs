using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Dorlatra.CyteLor.API;
using Dorlatra.CyteLor.Common;
using Dorlatra.CyteLor.Helpers;
using Dorlatra.CyteLor.Vo.Pay;
using Dorlatra.CyteLor.Vo.User;
using Xunit;

namespace IxtaVan.Tests.Pay
{
    // The API client (014 API.9) against the local stand-in: sign-in, user info and pay orders.
    public class ApiClientTests
    {
        [Fact]
        public async Task SignInByPasswordAndSmsCodeGivesTokens()
        {
            var (phone, token) = await StandInHost.SignedInUser("secret1");
            Assert.False(string.IsNullOrEmpty(token));

            // Same phone, wrong password: the call is refused with the credentials code rather
            // than a generic failure.
            var wrong = await API.Login(new LoginRequestVo(phone, "secret2", "test"));
            Assert.False(wrong.Success);
            Assert.Equal(ResultCode.USER_CREDENTIALS_ERROR, wrong.Code);

            Assert.True((await API.SendSms(new SendSmsRequestVo(phone, SendSmsTypes.Login))).Success);
            var byCode = await API.PhoneNumberLogin(new PhoneNumberLoginRequestVo(phone, StandInHost.SmsCode(phone, "login"), "test"));
            Assert.True(byCode.Success, byCode.Message);
            // A code sign-in opens a new session, so its token differs from the one the password
            // sign-in gave.
            Assert.NotEqual(token, byCode.Token);

            // A code is good once.
            var again = await API.PhoneNumberLogin(new PhoneNumberLoginRequestVo(phone, StandInHost.SmsCode(phone, "login"), "test"));
            Assert.Equal(ResultCode.SMSCODE_EXPIRE, again.Code);
        }

        [Fact]
        public void DownloadKeepsASecureAddressSecure()
        {
            // The stand-in speaks plain HTTP only, so the https address must fail, not be fetched over http.
            var secure = new Uri(StandInHost.Server.BaseAddress.Replace("http://", "https://") + "files/avatar.png");
            Assert.ThrowsAny<WebException>(() => FileDownloadHelper.DownloadUnsafe(secure, Path.GetTempFileName()));
        }

        [Fact]
        public async Task UserInfoNeedsAValidToken()
        {
            var (phone, token) = await StandInHost.SignedInUser();
            var info = await API.GetUserInfo(new GetUserInfoRequestVo(token));
            Assert.True(info.Success, info.Message);
            Assert.Equal(phone, info.PhoneNumber);
            // "tester" is the user name SignedInUser registers every user with.
            Assert.Equal("tester", info.UserName);
            Assert.NotNull(info.Avatar);
            Assert.Empty(info.Badges);

            var bad = await API.GetUserInfo(new GetUserInfoRequestVo("not-a-token"));
            Assert.False(bad.Success);
            // A malformed token reaches the server and comes back as UN_AUTHORIZED.
            Assert.Equal(ResultCode.UN_AUTHORIZED, bad.Code);
            // A missing token fails in the client without a request.
            Assert.Contains("token 为空", (await API.GetUserInfo(new GetUserInfoRequestVo(null))).Message);
        }

        [Fact]
        public async Task MemberOrderIsPricedAndStaysUnpaid()
        {
            var (_, token) = await StandInHost.SignedInUser();
            // Plan 2 of the stand-in's data costs 198 after discount.
            var order = await API.CreateMemberPayOrder(new CreateMemberPayOrderRequestVo(token, 2, 3));
            Assert.True(order.Success, order.Message);
            Assert.False(string.IsNullOrEmpty(order.PayUrl));

            var state = await API.GetUserOrderState(new GetUserOrderStateRequestVo(token, order.MchOrderId));
            Assert.True(state.Success, state.Message);
            // The order's actual payment is the plan price times the quantity: 198 × 3 = 594.
            Assert.Equal(594m, state.ActualPayment);

            var paid = await API.GetPayOrderState(new GetPayOrderStateRequestVo(token, order.PayOrderId));
            // No payment has been made, so querying the pay order by its id does not report
            // success.
            Assert.False(paid.Success);

            var unknownPlan = await API.CreateMemberPayOrder(new CreateMemberPayOrderRequestVo(token, 999, 1));
            Assert.False(unknownPlan.Success);
        }
    }
}
