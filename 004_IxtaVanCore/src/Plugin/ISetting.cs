/*
 * Settings contract that holds a settable ID and a user name.
 */
namespace IxtaVan.Core.Plugin;

public interface ISetting
{
    string ID { get; set; }

    string UserName { get; set; }
}
