/*
 * Holds the outcome of one text edit of a time value: whether it was valid, the new and old
 * TimeSpans, and the raw string entered.
 */
using System;
using System.Windows;

namespace TorriTro.TimeAxis
{
    [Obsolete("已迁移到 IxtaVan.Theme 中")]
    public class SpinTextBoxEditCompletedArguments
    {
        public bool IsValid
        {
            get;
            set;
        }

        public TimeSpan NewValue
        {
            get;
            set;
        }

        public TimeSpan OldValue
        {
            get;
            set;
        }

        public string RawString
        {
            get;
            set;
        }
    }
}
