using System;
using System.Linq;
using System.Threading.Tasks;
using IxtaVan.Pay.Enums;
using IxtaVan.Pay.Events;
using IxtaVan.Pay.ViewModels;
using IxtaVan.Pro.Events;
using IxtaVan.SharedEventBus;
using IxtaVan.Storage;
using IxtaVan.Storage.Models;
using Xunit;

namespace IxtaVan.Tests.Pay
{
    // PayViewModel's coin purchase (the path that touches no WPF type): packages load, the order is
    // created, its state is polled and, with the billing stand-in, never turns paid.
    [Collection("Ioc.Default")]
    public class PayViewModelTests
    {
        /// <summary>
        /// Polls the condition every 50 ms, up to 100 times (about 5 s), then asserts it once more.
        /// A condition that never turns true fails the test instead of hanging it.
        /// </summary>
        static async Task Until(Func<bool> done)
        {
            for (var i = 0; i < 100 && !done(); i++)
            {
                await Task.Delay(50);
            }
            Assert.True(done());
        }

        static async Task<(RecordingBus bus, MemoryStorage storage, PayViewModel vm)> Start()
        {
            var (_, token) = await StandInHost.SignedInUser();
            var storage = new MemoryStorage();
            // Upsert without a key files the record under UserInfo's full type name, which is the
            // key a keyless Get<UserInfo> reads.
            storage.Upsert(new UserInfo { Token = token });
            var bus = new RecordingBus();
            // Registered before the view model is built. TestServices keeps one instance per type,
            // so each Start replaces the previous test's storage and bus.
            TestServices.Set<IStorageService>(storage);
            TestServices.Set<IEventBus>(bus);
            var vm = new PayViewModel(PayViewEnum.CoinPay, 1);
            // Initialization runs asynchronously; the test waits until it is done and at least one
            // coin package has loaded.
            await Until(() => vm.IsInited && vm.CoinProductList.Count > 0);
            return (bus, storage, vm);
        }

        /// <summary>
        /// Target URIs of the navigation events, in the order they were sent.
        /// </summary>
        static string[] Navs(RecordingBus bus) => bus.Of<PayEventArgs>().Where(a => a.Type == PayEventArgs.ArgType.Nav).Select(a => a.Uri).ToArray();

        [Fact]
        public async Task CoinOrderIsPolledAndStaysUnpaid()
        {
            var (bus, _, vm) = await Start();
            // The first package is selected by default, with this name and a price of 6.
            Assert.Equal("60 星辰币", vm.CoinProductName);
            Assert.Equal(6m, vm.TotalPrice);

            vm.SubmitOrderCommand.Execute(null);
            await Until(() => vm.OrderId != null);
            Assert.Equal(6m, vm.TotalPriceFromBackEnd);
            Assert.NotNull(vm.QRCodeURL);
            // Exactly one navigation so far: to the waiting-for-payment view.
            Assert.EndsWith("/CoinWaitForPayView.xaml", Assert.Single(Navs(bus)));

            // A fixed wait on purpose: enough time for several polls to run and show that none
            // turns paid.
            await Task.Delay(1000); // several polls
            Assert.Empty(bus.Of<ProductPayedEventArgs>());
            Assert.DoesNotContain(Navs(bus), u => u.EndsWith("CompletedView.xaml"));

            // Closing the window ends polling; the last unpaid answer is reported.
            vm.Dispose();
            // After Dispose the poll reports its last unpaid answer as a single Error event, and
            // no paid event follows.
            await Until(() => bus.Of<PayEventArgs>().Any(a => a.Type == PayEventArgs.ArgType.Error));
            Assert.Equal("订单未支付", bus.Of<PayEventArgs>().Single(a => a.Type == PayEventArgs.ArgType.Error).Content);
            Assert.Empty(bus.Of<ProductPayedEventArgs>());
        }

        [Fact]
        public async Task ASecondOrderEndsTheFirstPoll()
        {
            var (bus, _, vm) = await Start();
            vm.SubmitOrderCommand.Execute(null);
            await Until(() => vm.OrderId != null);
            var first = vm.OrderId;
            vm.SubmitOrderCommand.Execute(null);
            // The second submit replaces OrderId; waiting for the change makes sure the second
            // order exists before the first poll is judged.
            await Until(() => vm.OrderId != first);
            await Task.Delay(1000);

            // Only the second order's poll is left to report when the window closes.
            vm.Dispose();
            await Until(() => bus.Of<PayEventArgs>().Any(a => a.Type == PayEventArgs.ArgType.Error));
            // The extra wait leaves room for a lingering first poll to report as well, so Single
            // would catch it.
            await Task.Delay(500);
            Assert.Single(bus.Of<PayEventArgs>(), a => a.Type == PayEventArgs.ArgType.Error);
        }

        [Fact]
        public async Task ServerErrorOnOrderIsShownAndNoPollStarts()
        {
            var (bus, storage, vm) = await Start();
            // The token is replaced after initialization, so packages were loaded with the valid
            // token and only order creation sees the expired one.
            storage.Upsert(new UserInfo { Token = "expired-token" });

            vm.SubmitOrderCommand.Execute(null);
            await Until(() => bus.Of<PayEventArgs>().Any(a => a.Type == PayEventArgs.ArgType.Error));

            // The server's refusal message becomes the error content.
            Assert.Equal("未登录或登录已过期", bus.Of<PayEventArgs>().Single(a => a.Type == PayEventArgs.ArgType.Error).Content);
            Assert.Null(vm.OrderId);
            // No order was made, so OrderId stays null and the back button remains available.
            Assert.True(vm.IsBackButtonVisible);
            vm.Dispose();
        }
    }
}
