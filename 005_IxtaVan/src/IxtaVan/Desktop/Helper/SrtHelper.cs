/*
 * Builds an SRT subtitle track with one cue per slide, labelled with the slide number and laid end
 * to end from time zero. Each cue lasts GetSlideDuration plus five seconds. GetSlideDuration adds
 * the transition time to the length of each animation group in the slide's main sequence. The
 * finished track is written to path, replacing any existing file.
 */
using HappyStudio.Parsing.Subtitle.SRT;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Forms = System.Windows.Forms;
namespace IxtaVan.Desktop.Helper
{
    public static class SrtHelper
    {
        /// <summary>
        /// 导出PPT幻灯片srt文件
        /// </summary>
        public static void ExportSrtFile(IEnumerable<Slide> slideRange,string path)
        {
            SrtBlock srtBlock = new SrtBlock();
            TimeSpan startTime = TimeSpan.Zero;
            int lineNumber = 0;
            foreach(var slide in slideRange)
            {
                // Cues chain end to end: a slide with a 2 s transition and 3 s of animation gets a
                // 10 s cue, and the next cue starts at 10 s.
                var duration = GetSlideDuration(slide) + 5; //5是最后5s用来切换
                var endTime=startTime + TimeSpan.FromSeconds(duration);
                var srtLine = new SrtLine(startTime, endTime);
                srtLine.Content = $"幻灯片 {slide.SlideNumber}";
                startTime = endTime;
                srtBlock.Lines.Add(srtLine);
                lineNumber++;
            }
            using (var fileStream=new FileStream(path,FileMode.Create,FileAccess.Write))
            using (StreamWriter writer = new StreamWriter(fileStream))
            {

                writer.Write(srtBlock.ToString());
            }
        }
        /// <summary>
        /// 获取PPT幻灯片播放时长，单位为秒
        /// </summary>
        public static double GetSlideDuration(Slide slide)
        {
            float duration =0;
            // Transition time counts only when an entry effect is set.
            if(slide.SlideShowTransition.EntryEffect != PpEntryEffect.ppEffectNone)
                duration += slide.SlideShowTransition.Duration;
            var seqc=slide.TimeLine.MainSequence;
            var eCount=seqc.Count;
            //按照每个以withPrevious为组的方式划分子序列的时长
            List<int> markPoints = new List<int>();
            // Each group starts at an effect not triggered WithPrevious, and effect 1 always
            // starts one. With triggers OnClick, WithPrevious, AfterPrevious, the marks are 1, 3,
            // 4, giving groups 1..2 and 3..3.
            markPoints.Add(1);
            // With zero effects this branch still runs: marks become 1 and 1, the single group is
            // 1..0, and it adds nothing.
            if (eCount != 1)
            {
                for (int i = 2; i <= eCount; i++)
                {
                    var effect=seqc[i];
                    if(effect.Timing.TriggerType != MsoAnimTriggerType.msoAnimTriggerWithPrevious)
                    {
                        markPoints.Add(i);
                    }
                }
                markPoints.Add(eCount + 1);

                for (int i = 0; i < markPoints.Count - 1; i++)
                {
                    var start = markPoints[i];
                    var end = markPoints[i + 1] - 1;
                    float time = GetSlideDuration(seqc, start, end);
                    duration += (float)time;
                }
            }
            else
            {
                float time= GetSlideDuration(seqc, 1, 1);
                duration+=(float)time;
            }

            return duration;
        }

        /// <summary>
        /// 获取一个子序列的时长
        /// </summary>
        /// <param name="startIndex">子序列开始下标</param>
        /// <param name="endIndex">子序列结束下标</param>
        public static float GetSlideDuration(Sequence seqc,int startIndex,int endIndex)
        {
            // An empty range, as produced for a slide without animations, contributes zero.
            if(endIndex<startIndex)
                return 0;
            float minStart = float.MaxValue;
            float maxEnd = float.MinValue;
            for(int i = startIndex; i <= endIndex; i++)
            {
                var effect = seqc[i];
                // Effects in a group run side by side, so the group lasts from the earliest delay
                // to the latest end. Delays 0 and 1 with durations 2 and 0.5 give max(2, 1.5) - 0
                // = 2.
                var start = effect.Timing.TriggerDelayTime;
                var dura = effect.Timing.Duration;
                if(effect.Timing.AutoReverse == Microsoft.Office.Core.MsoTriState.msoTrue) //如果是自动反转的，要乘以2
                    dura *= 2;
                // A repeat count below 1 is treated as a single play.
                var repeat = Math.Max(1, effect.Timing.RepeatCount);
                dura *= repeat; //乘以动画总次数
                minStart = Math.Min(minStart, start);
                maxEnd = Math.Max(maxEnd, dura+start);
            }
            return maxEnd - minStart;
        }
    }
}
