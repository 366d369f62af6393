/*
 * Tests EventBus routing by token with CommunityToolkit recipients, and PowerPointOfficialBar's
 * name and code lookups. ExecuteCode is run against a faked PowerPoint Application whose
 * CommandBars proxy records the command names it is given.
 */
extern alias Desktop;
using System;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.Messaging;
using Desktop::IxtaVan.Desktop.Events;
using Desktop::IxtaVan.Desktop.Ribbon.SystemOfficial;
using IxtaVan.Core;
using IxtaVan.Tests.Core;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Xunit;

namespace IxtaVan.Tests.Desktop
{
    public class EventsAndCommandsTests
    {
        /// <summary>
        /// Records each message it receives; setting Throw makes it fail instead, to check how the
        /// bus handles a failing recipient.
        /// </summary>
        public class Recipient : IRecipient<string>
        {
            public readonly List<string> Got = new List<string>();
            public bool Throw;
            public void Receive(string message)
            {
                if (Throw) throw new InvalidOperationException(message);
                Got.Add(message);
            }
        }

        [Fact]
        public void EventBusDeliversToTheRecipientOfTheToken()
        {
            var bus = new EventBus();
            var first = new Recipient();
            var second = new Recipient();
            // A message sent to a token with no recipient is dropped. The asserts show one
            // recipient per token: registering second under "xmlribbon" takes over from first, so
            // first never sees "Rename". Once second is removed, "logout" reaches neither.
            bus.Register(first, "xmlribbon");
            bus.Send("Login", "xmlribbon");
            bus.Send("lost", "nobody");

            bus.Register(second, "xmlribbon");
            bus.Send("Rename", "xmlribbon");
            bus.Remove(second, "xmlribbon");
            bus.Send("logout", "xmlribbon");

            Assert.Equal(new[] { "Login" }, first.Got);
            Assert.Equal(new[] { "Rename" }, second.Got);

            // A failing recipient is logged, not thrown to the sender.
            bus.Register(new Recipient { Throw = true }, "bad");
            bus.Send("x", "bad");
        }

        [Fact]
        public void OfficialCommandsLookUpByNameAndRunThroughExecuteMso()
        {
            // Lookups work in both directions, and an unknown name gives an empty string rather
            // than null.
            var bar = PowerPointOfficialBar.Default;
            Assert.Equal("FormatPainter", bar.GetButtonCode("格式刷"));
            Assert.Equal("格式刷", bar.GetButtonName("FormatPainter"));
            Assert.True(bar.IsGetButtonCodeValid("ObjectsUngroup"));
            Assert.False(bar.IsGetButtonCodeValid("NoSuchCommand"));
            Assert.Equal(string.Empty, bar.GetButtonCode("nothing"));

            var run = new List<string>();
            var commandBars = new MsoRecorder(run);
            // Supplies a presentation and a window selection with slide and shape ranges; any
            // other property read on these fakes returns null or a default.
            var app = Fake.Of<Application>(new
            {
                ActivePresentation = Fake.Of<Presentation>(),
                CommandBars = commandBars.Proxy,
                ActiveWindow = Fake.Of<DocumentWindow>(new { Selection = Fake.Of<Selection>(new { SlideRange = Fake.Of<SlideRange>(), ShapeRange = Fake.Of<ShapeRange>() }) }),
            });
            // The application accessor is a static delegate, so it is swapped in and put back in
            // the finally block.
            var old = Initializer.ApplicationHandler;
            Initializer.ApplicationHandler = () => app;
            try
            {
                bar.ExecuteCode("FormatPainter");
            }
            finally
            {
                Initializer.ApplicationHandler = old;
            }
            // Exactly one call reached CommandBars, carrying the command code.
            Assert.Equal(new[] { "FormatPainter" }, run);
        }

        /// <summary>
        /// A proxy over CommandBars; the constructor that takes a list creates a separate proxy
        /// instance and gives that instance the list.
        /// </summary>
        class MsoRecorder : System.Reflection.DispatchProxy
        {
            public CommandBars Proxy;
            private List<string> _run;

            public MsoRecorder(List<string> run)
            {
                Proxy = Create<CommandBars, MsoRecorder>();
                ((MsoRecorder)(object)Proxy)._run = run;
            }

            /// <summary>
            /// DispatchProxy.Create builds its instance through this parameterless constructor.
            /// </summary>
            public MsoRecorder() { }

            /// <summary>
            /// Records the first argument of each call as a string and returns null for every call.
            /// </summary>
            protected override object Invoke(System.Reflection.MethodInfo method, object[] args)
            {
                _run.Add((string)args[0]);
                return null;
            }
        }
    }
}
