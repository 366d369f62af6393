/*
 * Account queries for the current user, plus typed lookups keyed by a method name string.
 */
namespace IxtaVan.Core.Services;
public interface IAccountDataContextService
{
    bool IsCurrentUserIsProMember();

    bool GetCurrentUserUID();

    bool GetBool(string methodName);

    string GetString(string methodName);

    int GetInt(string methodName);
}
