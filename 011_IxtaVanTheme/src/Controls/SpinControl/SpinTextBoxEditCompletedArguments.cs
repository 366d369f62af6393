/*
 * Holds an edit's outcome: whether it was valid, the old and new TimeSpan values, and the raw
 * typed text.
 */
using System;

namespace IxtaVan.Theme.Controls.SpinControl
{
    public class SpinTextBoxEditCompletedArguments
    {
        public bool IsValid { get; set; }

        public TimeSpan NewValue { get; set; }

        public TimeSpan OldValue { get; set; }

        public string RawString { get; set; }
    }
}
