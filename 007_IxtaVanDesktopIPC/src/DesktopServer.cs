/*
 * Runs one background loop that accepts loopback connections one at a time, reads each into a
 * shared buffer, cuts the text at the end marker and raises OnMessageReceived. Repeat Launch calls
 * are ignored.
 */
namespace IxtaVan.Desktop.IPC;

using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public class DesktopListenerArgument : EventArgs
{
    public string Message;
}

public static class Listener
{
    public static event EventHandler<DesktopListenerArgument> OnMessageReceived;

    private static bool _launched;
    private static Socket _listenSocket;
    private static CancellationTokenSource _cancelSource;
    private static byte[] _buffer;

    public static void Launch()
    {
        if (_launched)
        {
            return;
        }

        _buffer = new byte[4096];
        _cancelSource = new CancellationTokenSource();
        _listenSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        // Bind throws if the port is already taken; because this comes before _launched is set, a
        // later Launch call tries again.
        _listenSocket.Bind(new IPEndPoint(IPAddress.Loopback, Common.LoopbackPort));
        _listenSocket.Listen(backlog: 10);
        _launched = true;
        Task.Run(() =>
        {
            while (!_cancelSource.IsCancellationRequested)
            {
                try
                {
                    using var clientSocket = _listenSocket.Accept();

                    ClearBuffer();
                    // Reads only what the first Receive returns, at most 4096 bytes.
                    clientSocket.Receive(_buffer);
                    var receivedStr = Encoding.UTF8.GetString(_buffer);

                    // The cleared buffer decodes to trailing NUL characters, so the marker bounds
                    // the text; without it IndexOf gives -1, Substring throws and the catch drops
                    // the message.
                    var index = receivedStr.IndexOf(Common.EndToken);
                    var receivedMessage = receivedStr.Substring(0, index);

                    clientSocket.Shutdown(SocketShutdown.Both);
                    clientSocket.Disconnect(reuseSocket: true);
                    clientSocket.Close();

                    RaiseEvent(receivedMessage);
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        });
    }

    public static void RaiseEvent(string message)
    {
        // The message string is passed as the sender; handlers run on the accept loop's thread, so
        // the next connection waits for them.
        OnMessageReceived?.Invoke(message, new DesktopListenerArgument { Message = message});
    }

    private static void ClearBuffer()
    {
        if (_buffer == null)
        {
            return;
        }

        for (var i = 0; i < _buffer.Length; i++)
        {
            _buffer[i] = 0;
        }
    }

    public static void Stop()
    {
        if (!_launched)
        {
            return;
        }

        // Ends the accept loop: the cancelled token stops the next round and closing the socket
        // breaks the pending Accept and frees the port for a later Launch.
        _cancelSource.Cancel();
        _listenSocket.Close();
        _launched = false;
    }
}
