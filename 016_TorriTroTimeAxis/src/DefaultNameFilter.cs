/*
 * Names pass through unchanged: the base virtual Filter returns its input, and DefaultNameFilter
 * overrides it identically.
 */
namespace TorriTro.TimeAxis
{
    public abstract class NameFilter
    {
        public virtual string Filter(string originName)
        {
            return originName;
        }
    }

    public class DefaultNameFilter : NameFilter
    {
        public override string Filter(string originName)
        {
            return originName;
        }
    }
}
