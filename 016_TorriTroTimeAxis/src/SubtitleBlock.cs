/*
 * Holds one subtitle entry, with StartTime as the time property named by its AcceptTimePoint
 * attribute, which TagItem uses through reflection. Only a change to Content raises
 * PropertyChanged; StartTime does not notify.
 */
using System;
using System.ComponentModel;
using TorriTro.TimeAxis.Attributes;

namespace TorriTro.TimeAxis
{
    [AcceptTimePoint(nameof(StartTime))]
    public class SubtitleBlock : INotifyPropertyChanged
    {
        public TimeSpan StartTime { get; set; }

        private string _content;
        public string Content
        {
            get => _content;
            set { _content = value; RaiseEvent(nameof(Content)); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaiseEvent(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
