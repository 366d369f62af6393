/*
 * Result pair: an IsOK flag and a text Content value.
 */
namespace IxtaVan.Core.Model
{
    public class InputTextResult
    {
        public bool IsOK { get; set; }
        public string Content { get; set; }
    }
}
