/*
 * Shows one draggable tag on the time axis, bound to a data object. When DataContext changes it
 * reads TimePoint from the property named by the object's AcceptTimePoint attribute and uses the
 * object as its Content. Dragging PART_Thumb only passes deltas on through OnDragDelta, and
 * TimePoint is not changed here. On release, if the thumb moved, the current TimePoint is written
 * back to that property. Every release raises OnClick, and the PART_DeleteThis menu item raises
 * OnDeleteRequest.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace TorriTro.TimeAxis
{
    /// <summary>
    /// 标签
    /// </summary>
    [TemplatePart(Name = "PART_Thumb", Type = typeof(Thumb))]
    public class TagItem : ContentControl
    {
        /// <summary>
        /// True once any DragDelta has fired during the current press; it decides whether the
        /// release writes the time back.
        /// </summary>
        private bool _dragMoveFlag = false;

        /// <summary>
        /// 时间点
        /// </summary>
        public TimeSpan TimePoint { get; set; }

        public event EventHandler OnClick;        

        public event EventHandler<DragDeltaEventArgs> OnDragDelta;

        public event EventHandler OnDeleteRequest;


        public TagItem()
        {
            TimePoint = TimeSpan.Zero;
            DataContextChanged += TagItem_DataContextChanged;
        }

        private void TagItem_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The time is read before Content is replaced, both from the new DataContext.
            UpdateTimeFromSource();
            Content = DataContext;
        }

        public override void OnApplyTemplate()
        {
            // Both template parts are optional; if one is missing, that feature is simply not
            // wired.
            if (GetTemplateChild("PART_Thumb") is Thumb thumb)
            {
                thumb.DragStarted += Thumb_DragStarted;
                thumb.DragDelta += Thumb_DragDelta;
                thumb.DragCompleted += Thumb_DragCompleted;
            }
            if (GetTemplateChild("PART_DeleteThis") is MenuItem deleteButton)
            {
                deleteButton.Click += DeleteButton_Click;
            }
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            OnDeleteRequest?.Invoke(this, EventArgs.Empty);
        }

        private void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (_dragMoveFlag)
            {
                // Whatever value TimePoint holds by now, as set by whoever handled OnDragDelta, is
                // what gets written.
                UpdateTimeToSource();
            }

            // Raised on every release, after a drag as well as after a plain click.
            OnClick?.Invoke(this, EventArgs.Empty);
        }

        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            _dragMoveFlag = true;
            OnDragDelta?.Invoke(this, e);
        }

        private void Thumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            this._dragMoveFlag = false;
        }

        #region Source

        /// <summary>
        /// Returns without doing anything when there is no data, no attribute or no public property
        /// of that name, and throws only when the property exists but is not a TimeSpan.
        /// </summary>
        public void UpdateTimeToSource()
        {
            var myData = DataContext;
            if (myData == null) { return; }

            var dataType = myData.GetType();

            #region basic check

            var timeAttribute = dataType.GetCustomAttribute<Attributes.AcceptTimePointAttribute>();
            if (timeAttribute == null) { return; }

            #endregion

            var timePropertyName = timeAttribute.PropertyName;

            var targetProp = dataType.GetProperty(timePropertyName);
            if (targetProp == null) { return; }

            if (targetProp.PropertyType != typeof(TimeSpan))
            {
                throw new Exception("对应属性类型不为TimeSpan");
            }

            targetProp.SetValue(myData, TimePoint);
        }

        /// <summary>
        /// Uses the same lookup as UpdateTimeToSource, in the other direction; when the lookup
        /// returns early, TimePoint keeps its old value.
        /// </summary>
        public void UpdateTimeFromSource()
        {
            var myData = DataContext;
            if (myData == null) { return; }

            var dataType = myData.GetType();

            #region basic check

            var timeAttribute = dataType.GetCustomAttribute<Attributes.AcceptTimePointAttribute>();
            if (timeAttribute == null) { return; }

            #endregion

            var timePropertyName = timeAttribute.PropertyName;

            var targetProp = dataType.GetProperty(timePropertyName);
            if (targetProp == null) { return; }

            if (targetProp.PropertyType != typeof(TimeSpan))
            {
                throw new Exception("对应属性类型不为TimeSpan");
            }

            TimePoint = (TimeSpan)targetProp.GetValue(myData);
        }
        #endregion
    }
}
