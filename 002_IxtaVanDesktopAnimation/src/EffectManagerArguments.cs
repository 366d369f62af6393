/*
 * Walks a presentation's sections and slides and turns them into an AnyiPack of groups and
 * effects. PPTPackAutoLoader reads each section's first slide and slide count and builds a
 * PackLoadPresSection for it. It then builds a PackLoadPresSlide for every slide whose layout is
 * not named "空白". Each PackLoadPresSlide maps its layout name to a grid layout and, through
 * FromGrid and CreateFromShapeSingleEffect, records the animations on numbered shapes as
 * AnImClassicEffect cells. A shape's theme fill colour picks the native effect type, and its
 * auto-shape form picks an icon name. Slides and sections that yield nothing are dropped, so only
 * non-empty groups reach the pack.
 */
using IxtaVan.Core.PPTNative;
using IxtaVan.Desktop.Animation.Anyi;
using IxtaVan.Desktop.Animation.Anyi.Effects;
using IxtaVan.Desktop.Animation.Anyi.Pack;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Serialization;
using app = IxtaVan.Core.Visitor;
using IxtaVan.Core.Animation;
using System.Windows.Media;


namespace IxtaVan.Desktop.Animation
{
    public class  EffectManagerLoadArguments
    {
        public IEnumerable<string> AnyiPacks { get; set; }
    }


    /// <summary>
    /// 自动 Pack 加载器
    /// </summary>
    class PackLoadPresSlide
    {
        /// <summary>
        /// Name of the slide's custom layout, matched against fixed literals in
        /// LayoutNameConvertToEnum to choose the grid layout.
        /// </summary>
        public string LayoutName { get; set; }

        /// <summary>
        /// One-based slide index into pres.Slides, set by PPTPackAutoLoader from the section's
        /// first slide plus an offset.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Reads the slide's main animation sequence and notes text, then maps LayoutName to a
        /// layout. Every supported layout goes to FromGrid, so even a Single layout becomes a
        /// GridContainerEffect.
        /// </summary>
        public Anyi.AnyiEffectBase ExportEffect(Microsoft.Office.Interop.PowerPoint.Presentation pres)
        {
            var Slide = pres.Slides[Id];
            var Seqc = Slide.TimeLine.MainSequence;
            // The second shape on the notes page supplies the text stored as Description on every
            // effect built from this slide; Interop collections are one-based.
            var Dest = Slide.NotesPage.Shapes[2].TextEffect.Text;
            //尝试 单 格
            GridContainerLayoutEnum type = LayoutNameConvertToEnum(LayoutName);
            // LayoutList is not among these cases, so a slide whose layout is named "列表" falls
            // through and yields null.
            switch (type)
            {
                case GridContainerLayoutEnum.Single:
                case GridContainerLayoutEnum.LayoutHori3:
                case GridContainerLayoutEnum.LayoutHori5:
                case GridContainerLayoutEnum.Layout4Direct:
                case GridContainerLayoutEnum.Layout33:
                case GridContainerLayoutEnum.Layout33Plus:
                case GridContainerLayoutEnum.Layout55:
                case GridContainerLayoutEnum.LayoutIgnoreEmpty:
                    return FromGrid(Slide, Seqc, Dest, type);
            }
            // A null result makes ExtractPack skip this slide.
            return null;
        }

        /// <summary>
        /// Wraps the slide's first shape as a single effect, or returns null when the slide has no
        /// shapes.
        /// </summary>
        Anyi.AnyiEffectBase FromSingle(Microsoft.Office.Interop.PowerPoint.Slide sld, Microsoft.Office.Interop.PowerPoint.Sequence seqc, string desc)
        {
            if (sld.Shapes.Count == 0)
            {
                return null;
            }
            return CreateFromShapeSingleEffect(seqc, sld.Shapes[1], desc);
        }

        /// <summary>
        /// 打包成格子
        /// </summary>
        /// <param name="sld"></param>
        /// <param name="seqc"></param>
        /// <param name="desc"></param>
        /// <returns></returns>
        Anyi.AnyiEffectBase FromGrid(Microsoft.Office.Interop.PowerPoint.Slide sld, Microsoft.Office.Interop.PowerPoint.Sequence seqc, string desc, GridContainerLayoutEnum layoutType)
        {
            // An empty slide gives null rather than an empty container.
            if (sld.Shapes.Count == 0)
            {
                return null;
            }
            var container = new GridContainerEffect();
            // A shape becomes a grid cell when its name, after an optional "MG-" prefix is
            // removed, parses as an integer. For example, "MG-13" and "13" both give PosID 13,
            // while "Title 1" is skipped.
            foreach (Microsoft.Office.Interop.PowerPoint.Shape shape in sld.Shapes)
            {
                string shapeName = shape.Name;
                if (shapeName.StartsWith("MG-"))
                {
                    shapeName = shapeName.Substring("MG-".Length);
                }
                // int.TryParse also accepts a leading sign and surrounding spaces, so a name such
                // as "-2" still yields a cell.
                if (int.TryParse(shapeName, out int posID))
                {

                    // Shapes without text or without animations get null from
                    // CreateFromShapeSingleEffect and leave no cell.
                    var effect = CreateFromShapeSingleEffect(seqc, shape, desc);
                    if (effect != null)
                    {
                        var i = new GridItem
                        {
                            PosID = posID,
                            AnyiEffect = effect,
                        };
                        container.Items.Add(i);
                    }
                }
            }
            // The layout type comes from the slide's layout name, not from how many cells were
            // found.
            container.LayoutType = layoutType;
            // PosID 13 is taken as the primary cell, or else the first cell, and the container's
            // PrimaryPosID and Name are copied from that cell's effect. No cells gives null.
            var mn = container.Items.FirstOrDefault(i => i.PosID == 13) ?? container.Items.FirstOrDefault();
            if (mn == null)
            {
                return null;
            }
            container.PrimaryPosID = mn.PosID;
            container.Name = mn.AnyiEffect.Name;
            return container;
        }

        /// <summary>
        /// Records the animations on one shape into an AnImClassicEffect. The shape's text becomes
        /// the name, its shadow chooses the recording path, its theme fill colour decides the
        /// native type and its auto-shape form decides the icon. Returns null when the shape has no
        /// text or no effects in the sequence.
        /// </summary>
        Anyi.AnyiEffectBase CreateFromShapeSingleEffect(Microsoft.Office.Interop.PowerPoint.Sequence seqc, Microsoft.Office.Interop.PowerPoint.Shape shape, string desc)
        {
            // A visible shadow marks the shape so that its first effect goes to
            // RecordArtificialEffect instead of a preliminary Record over all effects.
            bool oneSentSign = shape.Shadow.Visible == Microsoft.Office.Core.MsoTriState.msoTrue;
            string name = shape.TextEffect.Text;
            // Whitespace-only text counts as no name, so such shapes never become effects.
            if (string.IsNullOrWhiteSpace(name))
            {
                return null;
            }
            var effects = app.GetEffectsOnShape(seqc, shape);
            if (effects == null)
            {
                return null;
            }
            if (!effects.Any())
            {
                return null;
            }
            var eObject = new Anyi.AnImClassicEffect();
            if (!oneSentSign)
                Core.Animation.Recorder.Record(effects);
            else
            {
                Core.Animation.Recorder.RecordArtificialEffect(effects.FirstOrDefault());
            }

            // Whichever branch ran above, EffectInformation always comes from a fresh Record over
            // all of the shape's effects.
            eObject.EffectInformation = Core.Animation.Recorder.Record(effects);
            // These ExtraList entries mark the information as automatically recorded, under fixed
            // keys.
            eObject.EffectInformation.ExtraList["auto_record_from"] = "galdemex";
            eObject.EffectInformation.ExtraList["auto_record_description"] = "由 galdemex 自动录制而来";
            eObject.Description = desc;
            eObject.Name = name;
            eObject.NativeType = eObject.EffectInformation.NativeType;
            // An Empty recorded type becomes FadeIn before the colour rules run.
            if (NativeAnimEffects.Empty.Equals(eObject.NativeType))
                eObject.NativeType = NativeAnimEffects.FadeIn;

            // Theme colours set the kind: Dark1 forces Empty, Accent2 wants an exit, Accent4 an
            // emphasis, Accent6 an entrance, and any other colour a path. The test reads the
            // recorded type in EffectInformation, not the value changed to FadeIn above. A
            // matching kind keeps eObject.NativeType; otherwise a fixed effect of that kind
            // replaces it. For example, an Accent2 shape recorded as an entrance ends with
            // FadeOut.
            switch (shape.Fill.ForeColor.ObjectThemeColor)
            {
                case Microsoft.Office.Core.MsoThemeColorIndex.msoThemeColorDark1:
                    eObject.NativeType = NativeAnimEffects.Empty;
                    break;
                case Microsoft.Office.Core.MsoThemeColorIndex.msoThemeColorAccent2:
                    if (eObject.EffectInformation.NativeType.GetAbstactType() != NativeAnimAbstractType.Exit)
                        eObject.NativeType = NativeAnimEffects.FadeOut;
                    break;
                case Microsoft.Office.Core.MsoThemeColorIndex.msoThemeColorAccent4:
                    if (eObject.EffectInformation.NativeType.GetAbstactType() != NativeAnimAbstractType.Emphasis)
                        eObject.NativeType = NativeAnimEffects.Teeter;
                    break;
                case Microsoft.Office.Core.MsoThemeColorIndex.msoThemeColorAccent6:
                    if (eObject.EffectInformation.NativeType.GetAbstactType() != NativeAnimAbstractType.Entrance)
                        eObject.NativeType = NativeAnimEffects.FadeIn;
                    break;
                default:
                    if (eObject.EffectInformation.NativeType.GetAbstactType() != NativeAnimAbstractType.Path)
                        eObject.NativeType = NativeAnimEffects.PathStar;
                    break;
            }

            // Icons are named presets: the type is PresetID, and URL holds a preset name chosen
            // from the shape's auto-shape family.
            eObject.PackResource.Type = PackUrlEnum.PresetID;
            // Ovals give "Ring", most stars give "StarOutline", the four-point star gives
            // "StarPlus", and straight arrows and ribbons give their direction names. The curved
            // up and down arrows give "OClock" and "Clock".
            switch (shape.AutoShapeType)
            {
                case Microsoft.Office.Core.MsoAutoShapeType.msoShapeOval:
                case Microsoft.Office.Core.MsoAutoShapeType.msoShapeOvalCallout:
                    eObject.PackResource.URL = "Ring";
                    break;
                case Microsoft.Office.Core.MsoAutoShapeType.msoShape5pointStar:
                case Microsoft.Office.Core.MsoAutoShapeType.msoShape8pointStar:
                case Microsoft.Office.Core.MsoAutoShapeType.msoShape16pointStar:
                case Microsoft.Office.Core.MsoAutoShapeType.msoShape24pointStar:
                case Microsoft.Office.Core.MsoAutoShapeType.msoShape32pointStar:
                case Microsoft.Office.Core.MsoAutoShapeType.msoShape6pointStar:
                case Microsoft.Office.Core.MsoAutoShapeType.msoShape7pointStar:
                case Microsoft.Office.Core.MsoAutoShapeType.msoShape10pointStar:
                case Microsoft.Office.Core.MsoAutoShapeType.msoShape12pointStar:
                case Microsoft.Office.Core.MsoAutoShapeType.msoShapeChartStar:
                    eObject.PackResource.URL = "StarOutline";
                    break;
                case Microsoft.Office.Core.MsoAutoShapeType.msoShape4pointStar:
                    eObject.PackResource.URL = "StarPlus";
                    break;
                case Microsoft.Office.Core.MsoAutoShapeType.msoShapeLeftBrace:
                case Microsoft.Office.Core.MsoAutoShapeType.msoShapeLeftArrow:
                case Microsoft.Office.Core.MsoAutoShapeType.msoShapeCurvedLeftArrow:
                case Microsoft.Office.Core.MsoAutoShapeType.msoShapeLeftArrowCallout:
                case Microsoft.Office.Core.MsoAutoShapeType.msoShapeLeftCircularArrow:
                    eObject.PackResource.URL = "LeftArrow";
                    break;
                case Microsoft.Office.Core.MsoAutoShapeType.msoShapeRightTriangle:
                case Microsoft.Office.Core.MsoAutoShapeType.msoShapeRightBracket:
                case Microsoft.Office.Core.MsoAutoShapeType.msoShapeRightBrace:
                case Microsoft.Office.Core.MsoAutoShapeType.msoShapeRightArrow:
                case Microsoft.Office.Core.MsoAutoShapeType.msoShapeCurvedRightArrow:
                case Microsoft.Office.Core.MsoAutoShapeType.msoShapeStripedRightArrow:
                case Microsoft.Office.Core.MsoAutoShapeType.msoShapeNotchedRightArrow:
                case Microsoft.Office.Core.MsoAutoShapeType.msoShapeRightArrowCallout:
                    eObject.PackResource.URL = "RightArrow";
                    break;
                case Microsoft.Office.Core.MsoAutoShapeType.msoShapeUpArrow:
                case Microsoft.Office.Core.MsoAutoShapeType.msoShapeBentUpArrow:
                case Microsoft.Office.Core.MsoAutoShapeType.msoShapeUpArrowCallout:
                case Microsoft.Office.Core.MsoAutoShapeType.msoShapeUpRibbon:
                case Microsoft.Office.Core.MsoAutoShapeType.msoShapeCurvedUpRibbon:
                    eObject.PackResource.URL = "UpArrow";
                    break;
                case Microsoft.Office.Core.MsoAutoShapeType.msoShapeDownArrow:
                case Microsoft.Office.Core.MsoAutoShapeType.msoShapeDownArrowCallout:
                case Microsoft.Office.Core.MsoAutoShapeType.msoShapeDownRibbon:
                case Microsoft.Office.Core.MsoAutoShapeType.msoShapeCurvedDownRibbon:
                    eObject.PackResource.URL = "DownArrow";
                    break;
                case Microsoft.Office.Core.MsoAutoShapeType.msoShapeLeftRightArrow:
                case Microsoft.Office.Core.MsoAutoShapeType.msoShapeLeftRightArrowCallout:
                case Microsoft.Office.Core.MsoAutoShapeType.msoShapeLeftRightRibbon:
                case Microsoft.Office.Core.MsoAutoShapeType.msoShapeLeftRightCircularArrow:
                    eObject.PackResource.URL = "HoriArrow";
                    break;
                case Microsoft.Office.Core.MsoAutoShapeType.msoShapeUpDownArrow:
                case Microsoft.Office.Core.MsoAutoShapeType.msoShapeUpDownArrowCallout:
                    eObject.PackResource.URL = "VertArrow";
                    break;
                case Microsoft.Office.Core.MsoAutoShapeType.msoShapeCurvedUpArrow:
                    eObject.PackResource.URL = "OClock";
                    break;
                case Microsoft.Office.Core.MsoAutoShapeType.msoShapeCurvedDownArrow:
                    eObject.PackResource.URL = "Clock";
                    break;
                // Any form not listed above falls back to "Circle".
                default:
                    eObject.PackResource.URL = "Circle";
                    break;
            }

            return eObject;
        }

        /// <summary>
        /// Maps the layout's display name to a grid layout by exact, case-sensitive string match.
        /// </summary>
        GridContainerLayoutEnum LayoutNameConvertToEnum(string name)
        {
            switch (name)
            {
                case "动画":
                    return GridContainerLayoutEnum.Single;
                case "水平三格":
                    return GridContainerLayoutEnum.LayoutHori3;
                case "水平五格":
                    return GridContainerLayoutEnum.LayoutHori5;
                case "十字":
                    return GridContainerLayoutEnum.Layout4Direct;
                case "3X3":
                    return GridContainerLayoutEnum.Layout33;
                case "3X3+":
                    return GridContainerLayoutEnum.Layout33Plus;
                case "5X5":
                    return GridContainerLayoutEnum.Layout55;
                case "列表":
                    return GridContainerLayoutEnum.LayoutList;
                case "其它":
                    return GridContainerLayoutEnum.LayoutIgnoreEmpty;
            }
            // An unrecognised layout name is treated as a 5x5 grid, so the slide is still
            // exported.
            return GridContainerLayoutEnum.Layout55;
        }


    }

    /// <summary>
    /// 自动 Pack 加载器，章节
    /// </summary>
    class PackLoadPresSection
    {
        /// <summary>
        /// Section name from the presentation, copied to the resulting AnyiGroup.Name.
        /// </summary>
        public string SectionName { get; set; }

        /// <summary>
        /// One-based index of the section's first slide; the section covers SlideID through SlideID
        /// + SlideCount - 1.
        /// </summary>
        public int SlideID { get; set; }

        public int SlideCount { get; set; }

        /// <summary>
        /// Filled by ExtractPack with this section's slides whose layout is not "空白", in slide
        /// order.
        /// </summary>
        public List<PackLoadPresSlide> Slides { get; set; } = new List<PackLoadPresSlide>();

    }

    /// <summary>
    /// PowerPoint 动画包加载器；自动根据演示文档的信息，提取 PPT
    /// </summary>
    public class PPTPackAutoLoader
    {
        /// <summary>
        /// 提取 PPT 自带的 <see cref="AnyiPack"/>（不是 .anyi 格式，是测试 API）
        /// </summary>
        /// <returns></returns>
        public AnyiPack ExtractPack()
        {
            // The overload runs inside app.RunMacroForPresentation against
            // args.ActivePresentation, and the result is captured from the callback. If the
            // callback assigns nothing, the method returns null.
            AnyiPack pack = null;
            app.RunMacroForPresentation(args =>
            {
                pack = ExtractPack(args.ActivePresentation);
            });
            return pack;
        }

        /// <summary>
        /// 从特定 PPT 中获取 AnyiPack
        /// </summary>
        /// <param name="pres"></param>
        /// <returns></returns>
        public AnyiPack ExtractPack(Microsoft.Office.Interop.PowerPoint.Presentation pres)
        {
            // Works in three passes: collect section ranges, list each section's slides whose
            // layout is not "空白", then export each slide and keep only sections that produced at
            // least one effect.
            var pack = new AnyiPack();
            int sectionCount = pres.SectionProperties.Count;
            var sections = new List<PackLoadPresSection>();
            // SectionProperties indices are one-based, hence the loop from 1 to Count inclusive.
            for (int secID = 1; secID <= sectionCount; secID++)
            {
                string name = pres.SectionProperties.Name(secID);
                var si = new PackLoadPresSection();
                si.SectionName = name;
                int firstSlideID = pres.SectionProperties.FirstSlide(secID);
                int count = pres.SectionProperties.SlidesCount(secID);
                si.SlideID = firstSlideID;
                si.SlideCount = count;
                sections.Add(si);
            }
            foreach (var secInfo in sections)
            {
                for (int i = 0; i < secInfo.SlideCount; i++)
                {
                    // For example, a section whose first slide is 5 with a count of 3 covers
                    // slides 5, 6 and 7.
                    int secPageID = secInfo.SlideID + i;
                    var pptSlide = pres.Slides[secPageID];
                    var psld = new PackLoadPresSlide();
                    psld.LayoutName = pptSlide.CustomLayout.Name;
                    psld.Id = secPageID;
                    // Slides whose layout is named "空白" are left out and never exported.
                    if (psld.LayoutName != "空白")
                        secInfo.Slides.Add(psld);
                }
            }


            foreach (var secInfo in sections)
            {
                // Sections with no candidate slides produce no group.
                if (secInfo.Slides.Count == 0)
                    continue;
                var anyiGroup = new AnyiGroup();
                anyiGroup.Name = secInfo.SectionName;
                foreach (var pslide in secInfo.Slides)
                {
                    // ExportEffect returns null for unsupported layouts and empty slides, and
                    // those are dropped.
                    var anyiEffect = pslide.ExportEffect(pres);
                    if (anyiEffect != null)
                    {
                        anyiGroup.Effects.Add(anyiEffect);
                    }
                }
                // A group is added only when at least one effect survived, so this loader never
                // adds empty groups.
                if (anyiGroup.Effects.Count != 0)
                    pack.Data.Groups.Add(anyiGroup);
            }
            return pack;
        }
    }
}
