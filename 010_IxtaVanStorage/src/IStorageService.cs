/*
 * Saves and loads records by string key; the keyless overloads leave key choice to the
 * implementation.
 */
namespace IxtaVan.Storage
{
    public interface IStorageService
    {
        void Upsert<T>(string key,T data) where T : ISaveChangable;
        void Upsert<T>(T date) where T : ISaveChangable;
        T Get<T>(string key) where T : ISaveChangable;
        T Get<T>() where T : ISaveChangable;
        void SaveChange();

    }
}
