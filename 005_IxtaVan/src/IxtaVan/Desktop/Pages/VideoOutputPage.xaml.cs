/*
 * Backs a dialog that edits shared video export settings and then renders the presentation to MP4
 * through PowerPoint. Each checkbox and radio button writes straight into
 * AnImDomain.Instance.TempData.VideoConfig, and the constructor reads that object back to restore
 * the previous choices. On confirm, the checkbox states are captured and GetSlideEntries scans the
 * animations of the slides to be exported, stopping at the first overlong one. A file dialog then
 * picks the target, and ExportEntry renders one video or one per slide, plus optional subtitles.
 * Slide selection works by setting every slide's Hidden flag so CreateVideo renders only the
 * wanted slides, then restoring the recorded flags.
 */
using IxtaVan.Core;
using IxtaVan.Core.Attributes;
using IxtaVan.Core.PPTNative;
using IxtaVan.Core.Utils;
using IxtaVan.Desktop.Helper;
using IxtaVan.Theme.Controls;
using IxtaVan.Theme.UI;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;


namespace IxtaVan.Desktop.Pages
{
    /// <summary>
    /// VideoOutputPage.xaml 的交互逻辑
    /// </summary>
    [WindowHelpInfo("https://help.example/wiki/video-output")]
    [DialogID("VideoOutputPage", IsTopmost = true)]
    [DialogTitle("导出视频")]
    public partial class VideoOutputPage : Page
    {
        public VideoOutputPage()
        {
            InitializeComponent();

            // The config object lives in shared domain state, so values chosen in one opening of
            // the dialog are shown again in the next.
            var videoConfig = AnImDomain.Instance.TempData.VideoConfig;
            PART_ExportEveryPartCheckBox.IsChecked = videoConfig.IsExportEveryPart;
            PART_ExportSelectedCheckBox.IsChecked = videoConfig.IsExportSelected;
            PART_ExportSampleCheckBox.IsChecked = videoConfig.IsExportSample;
            PART_SRTCheckBox.IsChecked = videoConfig.IsSRT;

            // Checks the radio whose Tag text equals the stored value, e.g. a Tag of "1080"
            // matches HDRes 1080; if no Tag matches, nothing in the group is checked.
            foreach (var item in PART_QualityStackPanel.Children.OfType<ExRadioButton>())
            {
                if (item.Tag.ToString() == videoConfig.HDRes.ToString())
                {
                    item.IsChecked = true;
                    break;
                }
            }
            foreach (var item in PART_FrameStackPanel.Children.OfType<ExRadioButton>())
            {
                if (item.Tag.ToString() == videoConfig.FrameCount.ToString())
                {
                    item.IsChecked = true;
                    break;
                }
            }
            // Handlers are attached only after the controls have been restored, so the restore
            // above raises no Checked events that would write back into the config.
            PART_ExportEveryPartCheckBox.Checked += CBExportEveryPart_Checked;
            PART_ExportEveryPartCheckBox.Unchecked += CBExportEveryPart_Unchecked;
            PART_ExportSelectedCheckBox.Checked += CBExportSelected_Checked;
            PART_ExportSelectedCheckBox.Unchecked += CBExportSelected_Unchecked;
            PART_ExportSampleCheckBox.Checked += CBExportSample_Checked;
            PART_ExportSampleCheckBox.Unchecked += CBExportSample_Unchecked;
            PART_SRTCheckBox.Checked += CBSRT_Checked;
            PART_SRTCheckBox.Unchecked += CBSRT_Unchecked;

            foreach (var item in PART_QualityStackPanel.Children.OfType<ExRadioButton>())
            {
                item.Checked += BtnQuality_Checked;
            }
            foreach (var item in PART_FrameStackPanel.Children.OfType<ExRadioButton>())
            {
                item.Checked += BtnFrameCount_Checked;
            }
        }

        /// <summary>
        /// Each Checked/Unchecked pair below mirrors one checkbox into the matching VideoConfig
        /// flag, so the config follows the UI as the user clicks.
        /// </summary>
        private void CBSRT_Unchecked(object sender, RoutedEventArgs e)
        {
            AnImDomain.Instance.TempData.VideoConfig.IsSRT = false;
        }

        private void CBExportSample_Unchecked(object sender, RoutedEventArgs e)
        {
            AnImDomain.Instance.TempData.VideoConfig.IsExportSample = false;
        }

        private void CBExportSelected_Unchecked(object sender, RoutedEventArgs e)
        {
            AnImDomain.Instance.TempData.VideoConfig.IsExportSelected = false;
        }

        private void CBExportEveryPart_Unchecked(object sender, RoutedEventArgs e)
        {
            AnImDomain.Instance.TempData.VideoConfig.IsExportEveryPart = false;
        }
        private void BtnFrameCount_Checked(object sender, RoutedEventArgs e)
        {
            var btn = sender as FrameworkElement;
            // int.Parse throws if the Tag is not a numeric string. Only Checked is handled because
            // checking one radio in the group unchecks the others, so the last checked button's
            // value is stored.
            AnImDomain.Instance.TempData.VideoConfig.FrameCount = int.Parse(btn.Tag as string);
        }

        private void BtnQuality_Checked(object sender, RoutedEventArgs e)
        {
            var btn = sender as FrameworkElement;
            AnImDomain.Instance.TempData.VideoConfig.HDRes = int.Parse(btn.Tag as string);
        }

        private void CBSRT_Checked(object sender, RoutedEventArgs e)
        {
            AnImDomain.Instance.TempData.VideoConfig.IsSRT = true;
        }

        private void CBExportSample_Checked(object sender, RoutedEventArgs e)
        {
            AnImDomain.Instance.TempData.VideoConfig.IsExportSample = true;
        }

        private void CBExportSelected_Checked(object sender, RoutedEventArgs e)
        {
            AnImDomain.Instance.TempData.VideoConfig.IsExportSelected = true;
        }

        private void CBExportEveryPart_Checked(object sender, RoutedEventArgs e)
        {
            AnImDomain.Instance.TempData.VideoConfig.IsExportEveryPart = true;
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes with a false result; settings already written to VideoConfig by the handlers
            // stay changed.
            Service.WindowService.CloseDialog(this, false);
        }

        private void BtnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // The states are read here, outside the macro callback, so the export uses the values
            // as they were when the button was pressed.
            var isExportEveryPart = PART_ExportEveryPartCheckBox.IsChecked == true;
            var isExportSelected = PART_ExportSelectedCheckBox.IsChecked == true;
            var isExportSample = PART_ExportSampleCheckBox.IsChecked == true;
            var isExportSRT = PART_SRTCheckBox.IsChecked == true;

            try
            {
                Visitor.RunMacroForPresentation(async args =>
                {
                    var presentation = args.ActivePresentation;
                    var slideRange = GetSlideEntries(presentation, args.SlideRange, isExportEveryPart, isExportSelected);
                    // If the user confirms the notice, the view jumps to the reported slide and
                    // selects the shape of the reported effect in the main sequence of that slide
                    // or of its layout, then returns without exporting. An index of -1 (nothing to export) shows a notice
                    // and returns. Any other answer falls through to the export.
                    if (slideRange.CanExport == false)
                    {
                        if (slideRange.ErrorSlideIndex < 0)
                        {
                            NoticeHelper.Show("没有任何可选幻灯片，无法进行视频导出。", "导出视频");
                            return;
                        }
                        bool? dialog_result = NoticeHelper.Show($"当前视频时长过长，请检查第{slideRange.ErrorSlideIndex}页中当前选中的对象动画是否正确。", "视频过长");
                        if (dialog_result == true)
                        {
                            if (slideRange.ErrorSlideIndex > 0)
                            {
                                args.Application.ActiveWindow.View.GotoSlide(slideRange.ErrorSlideIndex);
                                var errorSequence = slideRange.FromLayout ? presentation.Slides[slideRange.ErrorSlideIndex].CustomLayout.TimeLine.MainSequence : presentation.Slides[slideRange.ErrorSlideIndex].TimeLine.MainSequence;
                                errorSequence[slideRange.ErrorEffectIndex].Shape.Select(MsoTriState.msoTrue);
                            }
                            return;
                        }
                    }
                    var fileName = Path.GetFileNameWithoutExtension(presentation.Name);
                    var fileExtension = "mp4";
                    var fileOutputResult = FileOutputPage.Show(fileName, fileExtension);
                    try
                    {
                        if (fileOutputResult.IsOK)
                        {
                            // A sample always renders at 240 pixels high and 30 fps, with quality
                            // 1 set later; otherwise the checked radio values are used with
                            // quality 100.
                            int height = 240;
                            int fps = 30;
                            if (!isExportSample)
                            {
                                height = GetSelectedResolution();
                                // Both getters return -1 when no radio in their group is checked
                                // or its Tag is not numeric.
                                fps = GetSelectedFrameCount();
                            }
                            ExportEntry(presentation, args.SlideRange, isExportEveryPart, isExportSelected, fileOutputResult.FilePath, fps, height, isExportSample, isExportSRT);
                            // The dialog closes with a true result only after ExportEntry returns
                            // without throwing; a failure is logged and the dialog stays open.
                            Service.WindowService.CloseDialog(this, true);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("VideoOutputPage.Export: " + ex.Message);
                    }
                });
            }
            catch (Exception ex)
            {
                // Catches failures raised while starting the macro; failures in the export path
                // are logged by the inner catch.
                Logger.Error("VideoOutputPage.Confirm: " + ex.Message);
            }
        }
        /// <summary>
        /// 检查是否允许导出视频
        /// </summary>
        /// <param name="presentation">目标演示文稿</param>
        /// <param name="slides">当前需要导出的幻灯片片段</param>
        /// <param name="isExportEveryPart">是否每页单独导出</param>
        /// <param name="isExportSelected">是否导出选中的部分</param>
        CanExportEntryResult GetSlideEntries(Presentation presentation, IEnumerable<Slide> slides, bool isExportEveryPart, bool isExportSelected)
        {
            // With isExportSelected the caller's slide range is used, otherwise every slide; in
            // both cases slides whose Hidden flag is set are dropped. The query is lazy and reads
            // Hidden again each time it is enumerated.
            if (isExportSelected)
                slides = slides.Where(s => s.SlideShowTransition.Hidden == MsoTriState.msoFalse);
            else
                slides = presentation.Slides.Cast<Slide>().Where(s => s.SlideShowTransition.Hidden == MsoTriState.msoFalse);

            // An empty set is reported as not exportable, with both indexes -1.
            if (slides == null || slides.Count() == 0)
            {
                /// 不需要导出
                return new CanExportEntryResult { CanExport = false, ErrorSlideIndex = -1, ErrorEffectIndex = -1 }; ;
            }
            foreach (var slide in slides)
            {
                var sequence = slide.TimeLine.MainSequence;
                // Scans the slide's own main sequence first; the first offending effect ends the
                // whole scan and reports its effect index and slide index.
                foreach (Effect timeEffect in sequence)
                {
                    // An effect whose shape or timing cannot be read throws here and is skipped,
                    // so it never blocks the export.
                    try
                    {
                        var shape = timeEffect.Shape;
                        if (shape.Visible == MsoTriState.msoFalse)
                        {
                            ///对象动画目标形状不可见，正常情况下是无法选中。
                            ///碰到这种情况则不考虑这个形状的动画时长。
                            continue;
                        }
                        int RepeatCount = timeEffect.Timing.RepeatCount;
                        float Duration = timeEffect.Timing.Duration;

                        // Rejects more than 99 repeats, or repeats times duration above 900. For
                        // example, 10 repeats of a 100-second effect gives 1000 and stops the
                        // scan, while 50 repeats of 10 seconds gives 500 and passes.
                        if (RepeatCount > 99 || RepeatCount * Duration > 900f)
                            return new CanExportEntryResult { CanExport = false, ErrorEffectIndex = timeEffect.Index, ErrorSlideIndex = slide.SlideIndex };
                    }
                    catch (Exception)
                    {
                    }
                }
                // When the slide hides master shapes, its layout's animations are not checked;
                // otherwise the layout's main sequence is scanned the same way and a hit is marked
                // FromLayout.
                if (slide.DisplayMasterShapes == MsoTriState.msoFalse)
                {
                    continue;
                }
                var layout = slide.CustomLayout;
                sequence = layout.TimeLine.MainSequence;
                foreach (Effect timeEffect in sequence)
                {
                    try
                    {
                        var shape = timeEffect.Shape;
                        if (shape.Visible == MsoTriState.msoFalse)
                        {
                            ///对象动画目标形状不可见，正常情况下是无法选中。
                            ///碰到这种情况则不考虑这个形状的动画时长。
                            continue;
                        }
                        int RepeatCount = timeEffect.Timing.RepeatCount;
                        float Duration = timeEffect.Timing.Duration;

                        if (RepeatCount > 99 || RepeatCount * Duration > 900f)
                            return new CanExportEntryResult { CanExport = false, ErrorEffectIndex = timeEffect.Index, ErrorSlideIndex = slide.SlideIndex, FromLayout = true };
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return new CanExportEntryResult { CanExport = true };
        }

        void ExportEntry(Presentation presentation, IEnumerable<Slide> slides, bool isExportEveryPart, bool isExportSelected, string fileName, int fps, int height, bool isSample, bool isExportSRT)
        {
            // The same filter as in GetSlideEntries is rebuilt here because that method's result
            // does not carry the slide list.
            if (isExportSelected)
                slides = slides.Where(s => s.SlideShowTransition.Hidden == MsoTriState.msoFalse);
            else
                slides = presentation.Slides.Cast<Slide>().Where(s => s.SlideShowTransition.Hidden == MsoTriState.msoFalse);

            if (slides == null || slides.Count() == 0)
            {
                Logger.Warn("VideoOutputPage.ExportEntry: 没有任何可选幻灯片，无法进行视频导出。");
                return;
            }
            // 单页导出处理
            if (isExportEveryPart)
            {
                string dir = Path.GetDirectoryName(fileName);
                string baseName = Path.GetFileNameWithoutExtension(fileName);
                string firstVideoPath = null;

                // Each ExportPPTXToVideo call changes Hidden flags but restores them before
                // returning, so on its next step the lazy slides query still yields the slides
                // that were visible at the start.
                foreach (var slide in slides)
                {
                    int slideNumber = slide.SlideNumber;
                    // Names each file from the chosen base name plus the slide number padded to
                    // two digits: base "deck" with slide 3 gives "deck_03.mp4", and slide 12 gives
                    // "deck_12.mp4".
                    string outputFilePath = Path.Combine(dir, $"{baseName}_{slideNumber:00}.mp4");
                    if (firstVideoPath == null)
                        firstVideoPath = outputFilePath;

                    ExportPPTXToVideo(presentation, slide.SlideIndex, outputFilePath, fps, height, isSample);
                }

                // Only the first slide's video is opened in the file browser.
                if (firstVideoPath != null)
                    FileSystemHelper.StartProcessAndSelectFile(firstVideoPath);
            }
            // 整体导出处理
            else
            {
                ExportPPTXToVideo(presentation, slides, fileName, fps, height, isSample);
                FileSystemHelper.StartProcessAndSelectFile(fileName);
            }
            if (isExportSRT)
            {
                /// 导出字幕文件
                var dir = Path.GetDirectoryName(fileName);
                // The subtitle file takes the chosen file's base name with .srt in the same
                // folder, e.g. deck.mp4 gives deck.srt. This also holds in per-slide mode, where
                // no video carries exactly that name.
                string path = Path.Combine(dir, Path.GetFileNameWithoutExtension(fileName) + ".srt");
                SrtHelper.ExportSrtFile(slides, path);
            }
        }
        void ExportPPTXToVideo(Presentation presentation, int slideNumber, string outputFilePath, int fps, int height, bool isSample)
        {
            // Records each slide's Hidden value in order. List index i-1 belongs to slide i
            // because the Slides collection is indexed from 1.
            List<MsoTriState> hiddenSlideIndexes = new List<MsoTriState>();

            foreach (Slide slide in presentation.Slides)
            {
                hiddenSlideIndexes.Add(slide.SlideShowTransition.Hidden);
            }
            try
            {
                for (int i = 1; i <= hiddenSlideIndexes.Count; i++)
                {
                    // Hiding every slide and then unhiding only slideNumber makes CreateVideo render
                    // that single slide.
                    presentation.Slides[i].SlideShowTransition.Hidden = MsoTriState.msoTrue;
                }
                presentation.Slides[slideNumber].SlideShowTransition.Hidden = MsoTriState.msoFalse;


                int quality = isSample ? 1 : 100;
                // Recorded timings and narrations are used, and slides without timings get a
                // DefaultSlideDuration of 5. Quality is 1 for samples and 100 otherwise.
                presentation.CreateVideo(outputFilePath, UseTimingsAndNarrations: true, DefaultSlideDuration: 5, VertResolution: height, FramesPerSecond: fps, Quality: quality);
                WaitForVideo(presentation);
            }
            finally
            {
                // Puts back the recorded flags, so the slides that were hidden in the presentation are
                // hidden again and the rest are visible.
                for (int i = 1; i <= hiddenSlideIndexes.Count; i++)
                {
                    presentation.Slides[i].SlideShowTransition.Hidden = hiddenSlideIndexes[i - 1];
                }
            }
        }


        void ExportPPTXToVideo(Presentation presentation, IEnumerable<Slide> slides, string outputFilePath, int fps, int height, bool isSample)
        {
            List<MsoTriState> hiddenSlideIndexes = new List<MsoTriState>();
            // The slide indexes are taken into an array before any slide is hidden. The slides
            // query filters on Hidden, so enumerating it after the hiding loop below would yield
            // nothing.
            var includeSlides = slides.Select(s => s.SlideIndex).ToArray();

            foreach (Slide slide in presentation.Slides)
            {
                hiddenSlideIndexes.Add(slide.SlideShowTransition.Hidden);
            }
            try
            {
                for (int i = 1; i <= hiddenSlideIndexes.Count; i++)
                {
                    presentation.Slides[i].SlideShowTransition.Hidden = MsoTriState.msoTrue;
                }
                // Unhides only the requested slides, so the video contains exactly the set chosen by
                // the caller, in presentation order.
                foreach (var item in includeSlides)
                {
                    presentation.Slides[item].SlideShowTransition.Hidden = MsoTriState.msoFalse;
                }


                int quality = isSample ? 1 : 100;
                presentation.CreateVideo(outputFilePath, UseTimingsAndNarrations: true, DefaultSlideDuration: 5, VertResolution: height, FramesPerSecond: fps, Quality: quality);
                WaitForVideo(presentation);
            }
            finally
            {
                for (int i = 1; i <= hiddenSlideIndexes.Count; i++)
                {
                    presentation.Slides[i].SlideShowTransition.Hidden = hiddenSlideIndexes[i - 1];
                }
            }
        }
        private static void WaitForVideo(Presentation presentation)
        {
            while (presentation.CreateVideoStatus == PpMediaTaskStatus.ppMediaTaskStatusQueued || presentation.CreateVideoStatus == PpMediaTaskStatus.ppMediaTaskStatusInProgress)
            {
                System.Threading.Thread.Sleep(200);
            }
        }
        int GetSelectedFrameCount()
        {
            // Returns the Tag of the first checked radio that parses as an integer, or -1 when
            // none does.
            foreach (var item in PART_FrameStackPanel.Children.OfType<ExRadioButton>())
            {
                if (item.IsChecked == true)
                {
                    if (int.TryParse(item.Tag as string, out int frameCount))
                    {
                        return frameCount;
                    }
                }
            }
            return -1;
        }
        int GetSelectedResolution()
        {
            // Works the same way on the quality group and returns the vertical resolution passed
            // to CreateVideo.
            foreach (var item in PART_QualityStackPanel.Children.OfType<ExRadioButton>())
            {
                if (item.IsChecked == true)
                {
                    if (int.TryParse(item.Tag as string, out int height))
                    {
                        return height;
                    }
                }
            }
            return -1;
        }
    }
}
