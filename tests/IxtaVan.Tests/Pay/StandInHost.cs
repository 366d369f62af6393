using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Messaging;
using Dorlatra.CyteLor.API;
using Dorlatra.CyteLor.Vo.User;
using IxtaVan.SharedEventBus;
using IxtaVan.Stubs.ApiServer;
using IxtaVan.Storage;
using Xunit;

namespace IxtaVan.Tests.Pay
{
    // One API stand-in per test run: API.9 reads IXTAVAN_API_BASE once, when its HttpClient is made,
    // so every test that reaches the API must touch StandInHost first.
    public static class StandInHost
    {
        static readonly StringWriter log = new StringWriter();
        public static readonly ApiStandIn Server;

        static StandInHost()
        {
            Server = new ApiStandIn(0, TextWriter.Synchronized(log));
            Environment.SetEnvironmentVariable("IXTAVAN_API_BASE", Server.BaseAddress);
        }

        static int next = 100;

        /// <summary>A phone number no test has used yet in this run.</summary>
        public static string NewPhone() => "1380000" + System.Threading.Interlocked.Increment(ref next).ToString("D4");

        /// <summary>The last SMS code the stand-in printed for the phone and type.</summary>
        public static string SmsCode(string phone, string type)
        {
            lock (log)
            {
                return Regex.Matches(log.ToString(), $"SMS to {phone} \\({type}\\): (\\d+)").Last().Groups[1].Value;
            }
        }

        /// <summary>Registers a new user through the API client and signs in; gives the phone and token.</summary>
        public static async Task<(string phone, string token)> SignedInUser(string password = "secret1")
        {
            var phone = NewPhone();
            Assert.True((await API.SendSms(new SendSmsRequestVo(phone, SendSmsTypes.Register))).Success);
            var register = await API.Register(new RegisterRequestVo(phone, "tester", SmsCode(phone, "register"), "test") { Password = password });
            Assert.True(register.Success, register.Message);
            var login = await API.Login(new LoginRequestVo(phone, password, "test"));
            Assert.True(login.Success, login.Message);
            return (phone, login.Token);
        }
    }

    // Ioc.Default takes one provider per process; tests put the services they need into it.
    public sealed class TestServices : IServiceProvider
    {
        static readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        static TestServices() => Ioc.Default.ConfigureServices(new TestServices());

        public static void Set<T>(T service) where T : class
        {
            lock (services) services[typeof(T)] = service;
        }

        public object GetService(Type serviceType)
        {
            lock (services) return services.TryGetValue(serviceType, out var s) ? s : null;
        }
    }

    // Keeps the records it is given; a fresh Get<T>() gives a new T.
    public sealed class MemoryStorage : IStorageService
    {
        readonly Dictionary<string, object> items = new Dictionary<string, object>();
        public void Upsert<T>(string key, T data) where T : ISaveChangable => items[key] = data;
        public void Upsert<T>(T data) where T : ISaveChangable => Upsert(typeof(T).FullName, data);
        public T Get<T>(string key) where T : ISaveChangable => items.TryGetValue(key, out var v) ? (T)v : Activator.CreateInstance<T>();
        public T Get<T>() where T : ISaveChangable => Get<T>(typeof(T).FullName);
        public void SaveChange() { }
    }

    // Records every message sent, with its token, and hands it to the recipients registered on that token.
    public sealed class RecordingBus : IEventBus
    {
        public readonly List<(object args, string token)> Sent = new List<(object, string)>();
        public void Register<T>(IRecipient<T> recipient, string token) where T : class { }
        public void Remove<T>(IRecipient<T> recipient, string token) where T : class { }
        public void Send<T>(T args, string token)
        {
            lock (Sent) Sent.Add((args, token));
        }
        public List<T> Of<T>()
        {
            lock (Sent) return Sent.Select(s => s.args).OfType<T>().ToList();
        }
    }
}
