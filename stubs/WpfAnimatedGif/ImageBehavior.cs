/*
 * Stand-in for the WpfAnimatedGif library, which the package registry here does not serve; only
 * ImageBehavior.SetAnimatedSource, the member the project calls, is written. It shows the image on
 * the Image control and, where WPF's own decoder gives several frames (an animated GIF), plays them
 * in a loop, each for its stored delay, drawn over the frames before it at its stored offset.
 * A null source stops the animation and leaves the Image's own Source as the caller sets it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace WpfAnimatedGif
{
    public static class ImageBehavior
    {
        public static readonly DependencyProperty AnimatedSourceProperty = DependencyProperty.RegisterAttached(
            "AnimatedSource", typeof(ImageSource), typeof(ImageBehavior), new PropertyMetadata(null, OnAnimatedSourceChanged));

        public static ImageSource GetAnimatedSource(Image image) => (ImageSource)image.GetValue(AnimatedSourceProperty);

        public static void SetAnimatedSource(Image image, ImageSource value) => image.SetValue(AnimatedSourceProperty, value);

        private static void OnAnimatedSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is Image image))
                return;
            image.BeginAnimation(Image.SourceProperty, null);
            if (!(e.NewValue is ImageSource source))
                return;
            image.Source = source;
            BitmapDecoder decoder = GetDecoder(source);
            if (decoder == null || decoder.Frames.Count < 2)
                return;

            var animation = new ObjectAnimationUsingKeyFrames { RepeatBehavior = RepeatBehavior.Forever };
            int width = decoder.Frames[0].PixelWidth, height = decoder.Frames[0].PixelHeight;
            if (decoder.Metadata is BitmapMetadata gif && Read(gif, "/logscrdesc/Width", 0) > 0)
            {
                width = Read(gif, "/logscrdesc/Width", width);
                height = Read(gif, "/logscrdesc/Height", height);
            }
            var drawn = new List<(BitmapSource frame, Rect rect)>();
            TimeSpan time = TimeSpan.Zero;
            foreach (BitmapFrame frame in decoder.Frames)
            {
                var meta = frame.Metadata as BitmapMetadata;
                drawn.Add((frame, new Rect(Read(meta, "/imgdesc/Left", 0), Read(meta, "/imgdesc/Top", 0), frame.PixelWidth, frame.PixelHeight)));
                var visual = new DrawingVisual();
                using (DrawingContext dc = visual.RenderOpen())
                {
                    foreach (var (f, r) in drawn)
                        dc.DrawImage(f, r);
                }
                var composed = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
                composed.Render(visual);
                composed.Freeze();
                animation.KeyFrames.Add(new DiscreteObjectKeyFrame(composed, KeyTime.FromTimeSpan(time)));
                int delay = Read(meta, "/grctlext/Delay", 10);
                time += TimeSpan.FromMilliseconds((delay > 0 ? delay : 10) * 10);
            }
            animation.Duration = time;
            image.BeginAnimation(Image.SourceProperty, animation);
        }

        private static BitmapDecoder GetDecoder(ImageSource source)
        {
            try
            {
                if (source is BitmapFrame frame)
                    return frame.Decoder;
                if (source is BitmapImage bitmap)
                {
                    if (bitmap.UriSource != null)
                    {
                        Uri uri = bitmap.UriSource.IsAbsoluteUri || bitmap.BaseUri == null ? bitmap.UriSource : new Uri(bitmap.BaseUri, bitmap.UriSource);
                        return BitmapDecoder.Create(uri, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                    }
                    if (bitmap.StreamSource != null && bitmap.StreamSource.CanSeek)
                    {
                        bitmap.StreamSource.Position = 0;
                        return BitmapDecoder.Create(bitmap.StreamSource, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                    }
                }
            }
            catch (Exception)
            {
                // Not decodable as frames: the still image set above stays.
            }
            return null;
        }

        private static int Read(BitmapMetadata metadata, string query, int fallback)
        {
            try
            {
                object value = metadata?.GetQuery(query);
                return value == null ? fallback : Convert.ToInt32(value);
            }
            catch (Exception)
            {
                return fallback;
            }
        }
    }
}
