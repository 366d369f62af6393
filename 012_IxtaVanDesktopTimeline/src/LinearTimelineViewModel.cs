/*
 * Holds the timeline state for the current slide: the view window, the selected effect block's
 * start, delay, duration and end, its easing values, and the slide's named markers. The block
 * setters keep these values consistent with each other. Some of them write backing fields directly
 * so they don't set off each other's recalculation. Markers are loaded into Tags when a slide
 * becomes current. When another slide replaces it, they are written back as XML in a custom XML
 * part whose Id is kept in a slide tag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TorriTro.TimeAxis;
using IxtaVan.Core;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Office = Microsoft.Office.Core;
using System.Xml.Serialization;
using IxtaVan.Core.Utils;

namespace IxtaVan.Desktop.Timeline
{
    /// <summary>
    /// 线性时间轴视图模型
    /// </summary>
    public class LinearTimelineViewModel : ObservableObject
    {
        /// <summary>
        /// Name of the slide tag whose value is the Id of the custom XML part holding the markers.
        /// </summary>
        public const string TagsKey = "ANIM_TIMELINE_TAGSGUID";
        #region field
        TimeSpan _currentTime;
        public TimeSpan CurrentTime { get { return _currentTime; } set { _currentTime = value; OnPropertyChanged(nameof(CurrentTime)); } }
        TimeSpan _viewStartTime;
        /// <summary>
        /// 设置或获取视图的开始时间
        /// </summary>
        public TimeSpan ViewStartTime { get { return _viewStartTime; } set { _viewStartTime = value; OnPropertyChanged(nameof(ViewStartTime)); } }
        TimeSpan _viewEndTime;
        /// <summary>
        /// 设置或获取视图的结束时间
        /// </summary>
        public TimeSpan ViewEndTime { get { return _viewEndTime; } set { _viewEndTime = value; OnPropertyChanged(nameof(ViewEndTime)); } }
        TimeSpan _viewDuration;
        /// <summary>
        /// 设置或获取视图的持续时间
        /// </summary>
        public TimeSpan ViewDuration { get { return _viewDuration; } set { _viewDuration = value; OnPropertyChanged(nameof(ViewDuration)); } }
        TimeSpan _blockStartTime;
        /// <summary>
        /// 设置或获取视图动画块的开始时间
        /// </summary>
        public TimeSpan BlockStartTime
        {
            get
            {
                return _blockStartTime;
            }
            set
            {
                // Keeps the end and recomputes the duration, then mirrors the start into the delay
                // through its field, because the BlockDelay setter would keep the duration and
                // move the end instead. For start 1 s and end 4 s, setting start to 2 s gives
                // duration 2 s with the end still at 4 s.
                _blockStartTime = value;
                OnPropertyChanged(nameof(BlockStartTime));
                UpdateDuration();
                _blockDelay = value;
                OnPropertyChanged(nameof(BlockDelay));
            }
        }

        TimeSpan _blockEndTime;
        /// <summary>
        /// 设置或获取视图动画块的结束时间
        /// </summary>
        public TimeSpan BlockEndTime
        {
            get
            {
                return _blockEndTime;
            }
            set
            {
                // Recomputes the duration from the new end. The latest allowed start becomes the
                // end minus CommonData.MinInterval, in seconds.
                _blockEndTime = value;
                OnPropertyChanged(nameof(BlockEndTime));
                UpdateDuration();
                BlockMaxStartTime = (value - CommonData.MinInterval).TotalSeconds;
            }
        }
        double _blockMaxStartTime;
        /// <summary>
        /// 设置或获取视图动画块中的动画的最大开始时间
        /// </summary>
        /// <remarks>
        /// 在设置 <see cref="BlockEndTime"/> 的时候也同时设置这个值
        /// </remarks>
        public double BlockMaxStartTime { get { return _blockMaxStartTime; } set { _blockMaxStartTime = value; OnPropertyChanged(nameof(BlockMaxStartTime)); } }
        TimeSpan _blockDelay;
        /// <summary>
        /// 设置或获取视图动画块中的动画开始时间
        /// </summary>
        public TimeSpan BlockDelay { get { return _blockDelay; }
            set
            {
                // Moves the whole block: start and delay both take the value, and UpdateEndTime
                // keeps the duration. For start 1 s and duration 3 s (end 4 s), a delay of 2 s
                // gives an end of 5 s.
                _blockDelay = _blockStartTime = value; 
                OnPropertyChanged(nameof(BlockDelay));
                _blockStartTime = value;
                OnPropertyChanged(nameof(BlockStartTime));
                UpdateEndTime();
            }
        }
        TimeSpan _blockDuration;
        /// <summary>
        /// 设置或获取视图动画块中的动画的持续时间
        /// </summary>
        public TimeSpan BlockDuration
        {
            get
            { 
                return _blockDuration; 
            }
            set 
            {
                // The start stays and the end follows, so end = start + duration.
                _blockDuration = value; OnPropertyChanged(nameof(BlockDuration));
                UpdateEndTime();
            }
        }
        double _blockSmoothStart;
        /// <summary>
        /// 设置或获取视图动画块中的动画中加速部分的值
        /// </summary>
        public double BlockSmoothStart { get { return _blockSmoothStart; } set { _blockSmoothStart = value; OnPropertyChanged(nameof(BlockSmoothStart)); } }
        double _blockSmoothEnd;
        /// <summary>
        /// 设置或获取视图动画块中的动画中减速部分的值
        /// </summary>
        public double BlockSmoothEnd { get { return _blockSmoothEnd; } set { _blockSmoothEnd = value; OnPropertyChanged(nameof(BlockSmoothEnd));
                // A nonzero smooth end clears the elastic end through its field, so the two
                // setters never call each other and only one kind of ending stays set.
                if (value != 0)
                {
                    _blockElasticEnd = 0;
                    OnPropertyChanged(nameof(BlockElasticEnd));
                }
            } }
        double _blockElasticEnd;
        /// <summary>
        /// 设置或获取视图动画块中的动画中弹性停止部分的值
        /// </summary>
        public double BlockElasticEnd
        {
            get
            {
                return _blockElasticEnd;
            }
            set
            {
                _blockElasticEnd = value; OnPropertyChanged(nameof(BlockElasticEnd));
                // Mirror of the BlockSmoothEnd rule: a nonzero elastic end clears the smooth end.
                if (value != 0)
                {
                    _blockSmoothEnd = 0;
                    OnPropertyChanged(nameof(BlockSmoothEnd));
                }
            }
        }
        ObservableCollection<TagViewModel> _tags;
        /// <summary>
        /// 设置或获取视图动画块中的动画中的标记
        /// </summary>
        public ObservableCollection<TagViewModel> Tags { get { return _tags; } set { _tags = value; OnPropertyChanged(nameof(Tags)); } }

        /// <summary>
        /// Unique slide Id, which stays with the slide when the deck is reordered, of the slide
        /// whose markers are loaded. It is 0 until the first slide is shown.
        /// </summary>
        int _lastSlideId;
        /// <summary>
        /// Slide the current Tags belong to. Markers are written back to it when another slide is
        /// loaded.
        /// </summary>
        PowerPoint.Slide _lastSlide;
        #endregion

        public LinearTimelineViewModel()
        {
            Tags = new ObservableCollection<TagViewModel>();
        }

        /// <summary>
        /// Saves Tags to the slide, turning each marker into its start tick and text.
        /// </summary>
        private void SetTimeTags(PowerPoint.Slide slide)
        {
            if(slide == null)
            {
                return;
            }

            var tags = Tags;
            var tagsModel = new TagsModel()
            {
                 Tags = new List<TagModel>()
            };

            if (tags != null)
            {
                foreach (var tag in tags)
                {
                    tagsModel.Tags.Add(new TagModel()
                    {
                        Tick = tag.StartTime.Ticks,
                        Content = tag.Content
                    });
                }
            }

            // When the tag is missing, an empty part is created and its Id is recorded so there is
            // a key to replace.
            var id = GetSlideTag(slide, TagsKey);    
            if(!IsSlideContainTag(slide, TagsKey))
            {
                id = slide.CustomerData.Add().Id;
                SetSlideTag(slide, TagsKey, id);
            }

            // SetCustomData deletes that part and adds a new one. The tag is then pointed at the
            // new part's Id so the next load finds it.
            var newId = this.SetCustomData(slide, id, tagsModel);
            SetSlideTag(slide, TagsKey, newId);
        }
        /// <summary>
        /// Assigns a new collection through the Tags property so bound views are notified, then
        /// fills it with the slide's saved markers.
        /// </summary>
        private void GetTimeTags(PowerPoint.Slide slide)
        {
            if (slide == null)
            {
                return;
            }

            var tags = GetTimeTagsCore(slide);

            Tags = new ObservableCollection<TagViewModel>();
            if (tags != null)
            {
                foreach (var tag in tags)
                {
                    Tags.Add(new TagViewModel()
                    {
                        Content = tag.Content,
                        StartTime = tag.StartTime
                    });
                }
            }
        }
        /// <summary>
        /// Any missing piece (no tag, no part text, or no list) gives an empty list rather than
        /// null.
        /// </summary>
        private IEnumerable<TagViewModel> GetTimeTagsCore(PowerPoint.Slide slide)
        {
            var results = new List<TagViewModel>();

            if (slide == null)
            {
                return results;
            }

            if(!IsSlideContainTag(slide, TagsKey))
            {
                return results;
            }

            var id = GetSlideTag(slide, TagsKey);

            var tagsModel = this.GetCustomData<TagsModel>(slide, id);
            if (tagsModel == null)
            {
                return results;
            }

            if(tagsModel.Tags == null)
            {
                return results;
            }

            foreach(var tag in tagsModel.Tags)
            {
                results.Add(new TagViewModel()
                {
                    Content = tag.Content,
                    StartTime = TimeSpan.FromTicks(tag.Tick)
                });
            }

            return results;
        }


        /// <summary>
        /// Ignored when the same slide is passed again.
        /// </summary>
        public void UpdateSlide(PowerPoint.Slide slide)
        {             
            if(_lastSlideId== slide.SlideID)
            {
                return;
            }

            // The outgoing slide's markers must be saved before GetTimeTags replaces Tags; in the
            // other order the new slide's markers would be written to the old slide. On the first
            // call _lastSlide is null, so nothing is saved.
            SetTimeTags(_lastSlide);
            GetTimeTags(slide);


            _lastSlide = slide;
            _lastSlideId = slide.SlideID;

            // Resets the view for each new slide: time 0, visible range 0 to 30 s, and a duration
            // value of 60 s.
            CurrentTime = TimeSpan.Zero;
            ViewStartTime = TimeSpan.Zero;
            ViewEndTime = TimeSpan.FromSeconds(30);
            ViewDuration = TimeSpan.FromSeconds(60);
        }


        private T GetCustomData<T>(PowerPoint.Slide slide, string key)
            where T : class
        {
            return GetCustomData(slide, key, typeof(T)) as T;
        }
        /// <summary>
        /// Blank or missing text gives null. Otherwise the XML is deserialized as the given type,
        /// and malformed XML throws.
        /// </summary>
        private object GetCustomData(PowerPoint.Slide slide, string key, System.Type type)
        {
            var customDataText = GetCustomData(slide, key);
            if (string.IsNullOrWhiteSpace(customDataText))
            {
                return null;
            }

            // 为序列化准备 XML
            var xml = new XmlSerializer(type);

            object obj = null;
            using (StringReader sr = new StringReader(customDataText))
            {
                obj = xml.Deserialize(sr);
            }

            return obj;
        }
        /// <summary>
        /// Parts are compared by Id, ignoring case. The collection is indexed by the key only when
        /// a part matched; otherwise null is returned.
        /// </summary>
        private string GetCustomData(PowerPoint.Slide slide, string key)
        {
            var xid = false;
            foreach (Office.CustomXMLPart item in slide.CustomerData)
            {
                if (item.Id.Equals(key, StringComparison.OrdinalIgnoreCase))
                {
                    xid = true;
                }
            }
            if (xid)
            {
                return slide.CustomerData[key].XML;
            }

            return null;
        }
        private string SetCustomData<T>(PowerPoint.Slide slide, string key, T value)
            where T : class
        {
            return SetCustomData(slide, key, typeof(T), value);
        }
        private string SetCustomData(PowerPoint.Slide slide, string key, System.Type type, object value)
        {
            // 为序列化准备 XML
            var xml = new XmlSerializer(type);

            var customDataText = string.Empty;
            using (StringWriter sw = new StringWriter())
            {
                xml.Serialize(sw, value);
                customDataText = sw.ToString();
            }

            return SetCustomData(slide, key, customDataText);
        }
        /// <summary>
        /// Replaces the part stored under the key with a new one. The new part's Id is read before
        /// loading and returned so callers can record it.
        /// </summary>
        private string SetCustomData(PowerPoint.Slide slide, string key, string xmlText)
        {
            // 删除旧配置
            slide.CustomerData.Delete(key);

            // 新起的自定义数据
            var tagCustomData = slide.CustomerData.Add();

            // 先获取 自定义XML的 Id
            var id = tagCustomData.Id;

            // 最后载入数据
            tagCustomData.LoadXML(xmlText);

            return id;
        }

        /// <summary>
        /// Returns the tag's value. IsSlideContainTag treats a blank value as no tag.
        /// </summary>
        private string GetSlideTag(PowerPoint.Slide slide, string key)
        {
            return slide.Tags[key];
        }
        private void SetSlideTag(PowerPoint.Slide slide, string key, string value)
        {
            if (slide == null)
            {
                return;
            }

            slide.Tags.Add(key, value); 
        }
        /// <summary>
        /// A slide has the tag only when its value is not blank. A null slide has none.
        /// </summary>
        private bool IsSlideContainTag(PowerPoint.Slide slide, string tag)
        {
            if(slide == null)
            {
                return false;
            }

            var tags = slide.Tags;
            var count = tags.Count;

            var key = tags[tag];
            return !string.IsNullOrWhiteSpace(key);
        }

        /// <summary>
        /// Writes the field directly so the BlockEndTime setter doesn't recompute the duration from
        /// the end being derived here.
        /// </summary>
        private void UpdateEndTime()
        {
            _blockEndTime = BlockStartTime + BlockDuration;
            OnPropertyChanged(nameof(BlockEndTime));
        }

        /// <summary>
        /// Writes the field directly so the BlockDuration setter doesn't move the end again.
        /// </summary>
        private void UpdateDuration()
        {
            _blockDuration = _blockEndTime - _blockStartTime;
            OnPropertyChanged(nameof(BlockDuration));
        }

        /// <summary>
        /// 设置动画区域时间
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        public void SetBlockRange(double start, double end)
        {
            // Takes seconds, so 2 and 5 give a block from 2 s to 5 s.
            SetBlockRange(TimeSpan.FromSeconds(start), TimeSpan.FromSeconds(end));
        }
        /// <summary>
        /// 设置动画区域时间
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        public void SetBlockRange(TimeSpan start, TimeSpan end)
        {
            // BlockDelay first moves the start, and the end by the old duration. BlockEndTime then
            // sets the real end and the latest start, and the duration is set last from the
            // arguments. With an old duration of 1 s and a range of 2 to 5 s, the end is briefly 3
            // s, then 5 s, and the duration is 3 s.
            BlockDelay = start;
            BlockEndTime = end;
            _blockDuration = end - start;
            OnPropertyChanged(nameof(BlockDuration));
        }
        
        /// <summary>
        /// 设置动效区间的平滑属性
        /// </summary>
        /// <param name="effects"></param>
        public void SetSmooth(EffectBlockRange effects)
        {
            // Easing values come from the first effect only. With no effects, all three are 0.
            double start = 0, end = 0, elastic = 0;
            if (effects != null && effects.Effects != null && effects.Effects.Any())
            {
                var firstEffect = effects.Effects.First();
                var timing = firstEffect.Timing;
                start = timing.Accelerate;
                end = timing.Decelerate;
                elastic = timing.BounceEndIntensity;
            }
            // Elastic is set after smooth end, so when an effect has both nonzero, elastic wins
            // and smooth end is cleared. Decelerate 0.3 with bounce 0.5 gives smooth end 0 and
            // elastic 0.5; with bounce 0, smooth end stays 0.3.
            BlockSmoothStart = start;
            BlockSmoothEnd = end;
            BlockElasticEnd = elastic;
        }

       
    }
}
