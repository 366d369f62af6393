/*
 * Sends one text message to the listener on the loopback port, with the end marker appended.
 */
namespace IxtaVan.Desktop.IPC;
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public static class Client
{
    public static async void SendMessage(string message)
    {
        using var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        try
        {
            socket.Connect(new IPEndPoint(IPAddress.Loopback, Common.LoopbackPort));
            var buffer = Encoding.UTF8.GetBytes(message + Common.EndToken);
            socket.Send(buffer);
            // Connect and Send run synchronously on the caller; only this one-second wait happens
            // after control returns to it.
            await Task.Delay(1000);
        }
        catch (Exception)
        {
            // ignored
        }
    }
}
