/*
 * Provides one shared provider, built on first access to Instance. Its list pairs each native
 * animation effect with the brush used to colour it, and each brush is made from a hex string by
 * SolidColorBrushHelper.
 */
using IxtaVan.Core.Animation;
using IxtaVan.Desktop.Helper;
using IxtaVan.Theme.UI;
using System.Collections.Generic;

namespace IxtaVan.Desktop.UI.Providers
{
    public class DefaultEffectTypeProvider
    {
        /// <summary>
        /// The list has a public setter and can be changed, so any edit made through Instance is
        /// seen by every caller.
        /// </summary>
        public List<ColoredEffectType> Types { get; set; } = new();

        /// <summary>
        /// Lazy uses its default thread-safe mode, so the list is built only once, even if several
        /// threads read Instance at the same time.
        /// </summary>
        static readonly System.Lazy<DefaultEffectTypeProvider> Lazy = new
            (
            () =>
                new DefaultEffectTypeProvider()

                {
                    Types = new List<ColoredEffectType>()
                    {
                        new ColoredEffectType()
                        {
                            // Every entry, including Empty, gets its own colour.
                            AnimType= NativeAnimEffects.FadeIn,

                            Brush = SolidColorBrushHelper.FromHex("#0D9E64"),
                        },
                        new ColoredEffectType()
                        {
                            AnimType= NativeAnimEffects.FadeOut,

                            Brush = SolidColorBrushHelper.FromHex("#E62929"),

                        },
                             new ColoredEffectType()
                        {
                            AnimType= NativeAnimEffects.Teeter,

                            Brush = SolidColorBrushHelper.FromHex("#FABC2A"),

                        },
                        new ColoredEffectType()
                        {
                            AnimType= NativeAnimEffects.PathStar,

                            Brush = SolidColorBrushHelper.FromHex("#309EF2"),

                        },
                        new ColoredEffectType()
                        {
                            AnimType= NativeAnimEffects.Empty,

                            Brush = SolidColorBrushHelper.FromHex("#AD2BF3"),

                        }
                    }

                }
            );




        /// <summary>
        /// Every access returns the same instance.
        /// </summary>
        public static DefaultEffectTypeProvider Instance => Lazy.Value;



    }







}
