/*
 * Holds whether a dialog succeeded and the path it returned, and runs a callback with that path
 * only on success.
 */
using IxtaVan.Theme.DialogSystem;

using System;

namespace IxtaVan.Desktop.Model
{
    public class AnImDialogResult
    {
        public AnImDialogResult(bool successed, string pathResult)
        {
            Successed = successed;
            Path = pathResult;
        }

        public string Path { get; private set; }

        public bool Successed { get; private set; }

        public void RunOnSuccessed(Action<string> action)
        {
            if (Successed)
            {
                action.Invoke(Path);
            }
        }

        public override string ToString()
        {
            // On failure only the flag is printed, e.g. "False"; on success the output is "True, "
            // followed by the path.
            return Successed ? $"{this.Successed}, {this.Path}" : $"{this.Successed}";
        }
    }
}
