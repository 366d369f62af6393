/*
 * What the host hands Core at start: how to reach PowerPoint's Application (the VSTO add-in sets
 * ApplicationHandler; unset, GetApplication gives null), where errors are reported, whether Core
 * runs inside the VSTO add-in, and what the program knows about its versions. IsOutdate is the
 * expiry check: the program's own version against the newest published version it has learned of.
 */
using System;
using IxtaVan.Core.Interfaces;
using Microsoft.Office.Interop.PowerPoint;

namespace IxtaVan.Core
{
    public static class Initializer
    {
        public static GetApplicationHandler ApplicationHandler { get; set; }

        public static IErrorReporter ErrorReporter { get; set; }

        /// <summary>True when hosted by the PowerPoint VSTO add-in, false for the desktop/WPS host.</summary>
        public static bool IsVSTOProject { get; set; }

        /// <summary>The running program's own version, e.g. "V0.6.0.24060601".</summary>
        public static string CurrentVersion { get; set; }

        /// <summary>The newest published version the program has learned of (null while none is known).</summary>
        public static string LatestPublishedVersion { get; set; }

        public static Application GetApplication()
        {
            return ApplicationHandler?.Invoke();
        }

        /// <summary>
        /// True when a published version newer than CurrentVersion is known.
        /// </summary>
        public static bool IsOutdate()
        {
            return TryParseVersion(CurrentVersion, out Version current)
                && TryParseVersion(LatestPublishedVersion, out Version latest)
                && latest > current;
        }

        private static bool TryParseVersion(string text, out Version version)
        {
            version = null;
            return !string.IsNullOrWhiteSpace(text) && Version.TryParse(text.Trim().TrimStart('V', 'v'), out version);
        }
    }
}
