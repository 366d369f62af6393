/*
 * Shared string constants: the JSON content type and the value file.
 */
namespace Dorlatra.CyteLor.Utils
{
    public static class MediaTypes
    {
        public static class Application
        {
            public const string Json = "application/json";
        }

        public const string File = "file";
    }
}
