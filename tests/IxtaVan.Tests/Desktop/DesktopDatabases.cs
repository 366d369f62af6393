using Xunit;

namespace IxtaVan.Tests.Desktop
{
    /// <summary>
    /// The desktop's local databases are files shared by the whole test run: the test classes
    /// that open them run one at a time.
    /// </summary>
    [CollectionDefinition(Name)]
    public class DesktopDatabases
    {
        public const string Name = "IxtaVan.Desktop databases";
    }
}
