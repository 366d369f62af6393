/*
 * Starts the single-instance loopback listener and sends a file path through Client, as a second
 * launch would. It then waits up to five seconds for OnMessageReceived to carry the path back
 * unchanged, Chinese text and spaces included. After Stop, binding a new TcpListener to the same
 * port shows that the port was released.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using IxtaVan.Desktop.IPC;
using Xunit;

namespace IxtaVan.Tests.Leaf
{
    public class ListenerTests
    {
        [Fact]
        public async Task SecondStartHandsItsFileToTheRunningCopyAndStopFreesThePort()
        {
            var received = new TaskCompletionSource<string>();
            // TrySetResult ignores any repeat firings after the first.
            EventHandler<DesktopListenerArgument> handler = (s, e) => received.TrySetResult(e.Message);
            Listener.OnMessageReceived += handler;
            try
            {
                Listener.Launch();
                Client.SendMessage(@"C:\packs\intro 动画.anyi");
                // Racing a 5 s delay bounds the wait; if the delay wins, Assert.Same fails instead
                // of the test hanging.
                var done = await Task.WhenAny(received.Task, Task.Delay(5000));
                Assert.Same(received.Task, done);
                Assert.Equal(@"C:\packs\intro 动画.anyi", received.Task.Result);
            }
            finally
            {
                // The event and the listener are static, so the handler is removed and the
                // listener stopped even when an assertion fails.
                Listener.OnMessageReceived -= handler;
                Listener.Stop();
            }

            var again = new TcpListener(IPAddress.Loopback, Common.LoopbackPort);
            again.Start();
            again.Stop();
        }
    }
}
