/*
 * Keeps the saved shortcut list and an extension-to-program table, writes both to XML and reads
 * them back, and defines one item class for each kind of target. Each item reports whether its
 * target still exists (IsValid) and whether it can be opened or inserted (CanOpen, CanApply). It
 * implements Open, Apply or Show either by launching the target through ShellLauncher or by
 * handing a delegate for PowerPoint to Visitor. Items that insert content check that the file
 * exists first, then work on the first slide of the slide range or the first shape of the shape
 * range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using System.Diagnostics;    
using IxtaVan.Core;
using IxtaVan.Core.PPTNative;
using IxtaVan.Desktop.Service;
using Shell;

namespace IxtaVan.Desktop.Model
{
    public class URLManager
    {
        /// <summary>
        /// The backing fields are hidden from the debugger views, so only the public properties
        /// show there; those properties are also what XmlSerializer reads and writes.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ExtensionMapper extensionMapper;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        List<BaseSavedURLItem> items;
        /// <summary>
        /// 文件拓展名映射器
        /// </summary>
        public ExtensionMapper ExtensionMapper
        {
            get => extensionMapper;
            set => extensionMapper = value;
        }
        /// <summary>
        /// 快捷访问项目
        /// </summary>
        public List<BaseSavedURLItem> Items { get => items; set => items = value; }
        /// <summary>
        /// 初始化快捷访问项目与拓展名映射器
        /// </summary>
        public URLManager()
        {
            //初始化
            this.Items = new List<BaseSavedURLItem>();
            // Both members start non-null, so a fresh manager, including the one Load returns as a
            // fallback, can be filled and exported straight away.
            this.ExtensionMapper = new ExtensionMapper();
        }
        /// <summary>
        /// 导出xml配置
        /// </summary>
        /// <param name="filepath"></param>
        public void Export(string filepath)
        {
            // FileMode.Create overwrites any existing file, so each export replaces the whole
            // saved list. XmlSerializer writes the public read/write properties, which here are
            // Items and ExtensionMapper with its pairs.
            using (FileStream xsfs = new FileStream(filepath, FileMode.Create))
            {
                XmlSerializer xs = new XmlSerializer(typeof(URLManager));
                xs.Serialize(xsfs, this);
                xsfs.Close();
            }
        }

        public static URLManager Load(string filepath)
        {
            try
            {
                // A missing file gives a new empty manager, and so does any exception while
                // opening or deserializing, so an unreadable file produces an empty list instead
                // of an error for the caller.
                if (File.Exists(filepath))
                {
                    // The using block closes the stream even when Deserialize throws, so the file
                    // is released before the catch returns the fallback.
                    using (FileStream xsfs = new FileStream(filepath, FileMode.Open))
                    {
                        XmlSerializer xs = new XmlSerializer(typeof(URLManager));

                        var item = xs.Deserialize(xsfs) as URLManager;

                        return item;
                    }
                }
                else return new URLManager(); 
            }
            catch(Exception)
            {
                return new URLManager(); 
            }
           
        }
    }

    /// <summary>
    /// Read/write properties and the implicit parameterless constructor let XmlSerializer rebuild
    /// each row from the saved XML.
    /// </summary>
    public class ExtensionProgramPair
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string extension;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string programPath;
        /// <summary>
        /// 后缀名
        /// </summary>
        public string Extension{get => extension; set => extension = value; }
        /// <summary>
        /// 程序路径
        /// </summary>
        public string ProgramPath { get => programPath; set => programPath = value; }
    }

    public class ExtensionMapper
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        List<ExtensionProgramPair> extensionProgramPairMapper;
        /// <summary>
        /// 文件拓展名映射表
        /// </summary>
        public List<ExtensionProgramPair> ExtensionProgramPairMapper { get => extensionProgramPairMapper; set => extensionProgramPairMapper = value; }

        public ExtensionMapper()
        {
            //初始化
            this.ExtensionProgramPairMapper = new List<ExtensionProgramPair>();
        }
        
        /// <summary>
        /// 通过后缀名，在映射表中查找可应用程序的路径
        /// </summary>
        /// <param name="ext"></param>
        /// <returns></returns>
        public string GetProgramPath(string ext)
        {
            // A linear scan returns the first pair whose Extension is equal to ext under ordinal,
            // case-sensitive string equality. So ".PNG" does not match a ".png" row, and a later
            // row with the same extension is never reached. When nothing matches, the result is
            // String.Empty rather than null.
            foreach (var pair in ExtensionProgramPairMapper)
            {
                if(ext == pair.Extension)
                    return pair.ProgramPath;
            }
            return String.Empty;
        }
    }

    /// <summary>
    /// Valid while the path names an existing file. This class does not override Open, so opening
    /// uses the base class behaviour.
    /// </summary>
    public class UnknownURLItem : BaseSavedURLItem
    {
        public override bool IsValid => System.IO.File.Exists(URL);

        public override URLItemType Type => URLItemType.Unknown;

        public override bool CanOpen => true;

        public override bool CanApply => false;

        public UnknownURLItem()
        {
            
        }
    }

    public class WebPageURLItem : BaseSavedURLItem
    {
        public override bool IsValid => false;

        public override URLItemType Type => URLItemType.WebPage;

        public override bool CanOpen => true;

        public override bool CanApply => false;

        /// <summary>
        /// The address is passed to ShellLauncher.OpenTarget unchanged, with no existence check.
        /// </summary>
        public override void Open()
        {
            ShellLauncher.OpenTarget(URL);
        }

        public WebPageURLItem()
        {
            
        }
    }

    /// <summary>
    /// Exe文件，当作WebPageURLItem打开
    /// </summary>
    public class ExeFileURLItem : BaseSavedURLItem
    {
        public const string EXT_EXE = ".exe";

        public override bool IsValid => System.IO.File.Exists(URL);

        public override URLItemType Type => URLItemType.ExeFile;

        public override bool CanOpen => true;

        public override bool CanApply => false;

        /// <summary>
        /// Apply and Open both check File.Exists again at call time, because the file may have been
        /// removed since the item was saved, and then launch it the same way.
        /// </summary>
        public override void Apply()
        {
            //运行文件
            if (System.IO.File.Exists(URL)) ShellLauncher.OpenTarget(URL);
        }

        public override void Open()
        {
           if (System.IO.File.Exists(URL)) ShellLauncher.OpenTarget(URL);
        }

        public ExeFileURLItem()
        {
            
        }
    }

    //图片，直接添加到演示文稿
    public class ImageURLItem : BaseSavedURLItem
    {
        public const string EXT_PNG = ".png";
        public const string EXT_JPG = ".jpg";
        public const string EXT_GIF = ".gif";

        public override bool IsValid => File.Exists(URL);

        public override URLItemType Type => URLItemType.Image;

        public override bool CanOpen => false;

        public override bool CanApply => true;

        public override void Apply()
        {
            // Returns without inserting anything when the file is gone. The first delegate
            // receives a slide range and the second a shape range; in each case only the first
            // slide or the first shape is used.
            if (!IsValid) return;
            Visitor.RunMacroForSlideOrShape(
                (BaseMacroArguments args) =>
            {
                var slide = args.SlideRange.First();
                // LinkToFile false and SaveWithDocument true embed a copy of the image in the
                // presentation. Left and top of 0 place it at the top-left corner, and a width and
                // height of -1 keep the picture's own size.
                slide.Shapes.AddPicture2(URL,
                       Microsoft.Office.Core.MsoTriState.msoFalse,
                       Microsoft.Office.Core.MsoTriState.msoTrue,
                       0,
                       0,
                       -1,
                       -1,
                       Microsoft.Office.Core.MsoPictureCompress.msoPictureCompressDocDefault);
            }, (BaseMacroArguments args) =>
               {
                   var shape = args.ShapeRange.First();
                   // No new shape is added here: the picture becomes the fill of the selected
                   // shape, so the shape keeps its position and size.
                   shape.Fill.UserPicture(URL);
               }
                );
        }

        public ImageURLItem()
        {
            
        }
    }

    //文本，直接添加到演示文稿
    public class TextURLItem : BaseSavedURLItem
    {
        public const string EXT_TXT = ".txt";

        public override bool IsValid => File.Exists(URL);

        public override URLItemType Type => URLItemType.Text;

        public override bool CanOpen => false;

        public override bool CanApply => true;

        public override void Apply()
        {
            if (!IsValid) return;

            Visitor.RunMacroForSlideOrShape(
                (BaseMacroArguments args) =>
                {
                    // The file is read each time Apply runs, so later edits to it show up on the
                    // next insert. The new text box goes at the top-left corner and is 100 by 100
                    // points.
                    var txt = System.IO.File.ReadAllText(URL);
                    var slide = args.SlideRange.First();
                    var shape = slide.Shapes.AddTextbox(
                        Microsoft.Office.Core.MsoTextOrientation.msoTextOrientationHorizontal,
                        0,
                        0,
                        100,
                        100
                        );
                    shape.TextEffect.Text = txt;
                }

            ,(BaseMacroArguments args) =>
              {
                  var txt = System.IO.File.ReadAllText(URL);
                  var shape = args.ShapeRange.First();
                  // In the shape branch, the entire text of the first selected shape is replaced
                  // by the file's text.
                  shape.TextEffect.Text = txt;
              });

           
        }

        public TextURLItem()
        {
            
        }
    }

    /// <summary>
    /// 视频，直接添加到演示文稿中
    /// </summary>
    public class VideoURLItem : BaseSavedURLItem
    {
        public const string EXT_MP4 = ".mp4";
        public const string EXT_AVI = ".avi";

        public override bool IsValid => File.Exists(URL);

        public override URLItemType Type => URLItemType.Video;

        public override bool CanOpen => false;

        public override bool CanApply => true;

        public override void Apply()
        {
            if (!IsValid) return;
            // Unlike images and text, video has only a slide branch, so it is always added as a
            // new media shape.
            Visitor.RunMacroForSlide(
                    (BaseMacroArguments args) =>
                    {
                        var slide = args.SlideRange.First();
                        // The media is embedded rather than linked and placed at the top-left,
                        // with -1 width and height for its own size.
                        slide.Shapes.AddMediaObject2(URL,
                               Microsoft.Office.Core.MsoTriState.msoFalse,
                               Microsoft.Office.Core.MsoTriState.msoTrue,
                               0,
                               0,
                               -1,
                               -1);
                    }
               );
        }

        public VideoURLItem()
        {
            
        }
    }

    //声音，直接添加到演示文稿中
    public class SoundURLItem : BaseSavedURLItem
    {
        public const string EXT_MP3 = ".mp3";
        public const string EXT_WAV = ".wav";

        public override bool IsValid => File.Exists(URL);

        public override URLItemType Type => URLItemType.Sound;

        public override bool CanOpen => false;

        public override bool CanApply => true;

        public override void Apply()
        {
            if (!IsValid) return;
            // Sound uses the same slide-only path as video, embedding the file at the top-left at
            // its own size.
            Visitor.RunMacroForSlide(
                    (BaseMacroArguments args) =>
                    {
                        var slide = args.SlideRange.First();
                        slide.Shapes.AddMediaObject2(URL,
                               Microsoft.Office.Core.MsoTriState.msoFalse,
                               Microsoft.Office.Core.MsoTriState.msoTrue,
                               0,
                               0,
                               -1,
                               -1);
                    }
               );
        }

        public SoundURLItem()
        {
            
        }
    }

    //演示文稿，直接打开
    public class PresentationURLItem : BaseSavedURLItem
    {
        public const string EXT_PPT = ".ppt";
        public const string EXT_PPTX = ".pptx";
        public const string EXT_PPTM = ".pptm";

        public override bool CanOpen => true;

        public override bool CanApply => false;

        public override bool IsValid => System.IO.File.Exists(URL);

        public override URLItemType Type => URLItemType.Presentation;

        public override void Open()
        {
            if (!File.Exists(URL)) return;
            // Opens the file as an editable presentation in its own window (ReadOnly false,
            // Untitled false, WithWindow true); the returned presentation object is not used
            // further.
            Visitor.RunMacroForPresentation(
                    (BaseMacroArguments args) =>
                    {
                        var app = args.Application;
                        var pptPresentation = app.Presentations.Open(URL,
                               Microsoft.Office.Core.MsoTriState.msoFalse,
                               Microsoft.Office.Core.MsoTriState.msoFalse,
                               Microsoft.Office.Core.MsoTriState.msoTrue);
                    }
               );
        }
        
        public override void Apply()
        {
            if (!IsValid) return;
            // Apply performs the same open as Open, using IsValid as its guard.
            Visitor.RunMacroForPresentation(
                    (BaseMacroArguments args) =>
                    {
                        args.Application.Presentations.Open(URL,
                               Microsoft.Office.Core.MsoTriState.msoFalse,
                               Microsoft.Office.Core.MsoTriState.msoFalse,
                               Microsoft.Office.Core.MsoTriState.msoTrue);
                    }
               );
        }

        public PresentationURLItem()
        {
            
        }
    }

    //指向演示文稿的一部分，可复制粘贴为资源库item
    public class InpresentationResourceURLItem : BaseSavedURLItem
    {
        /// <summary>
        /// slideId holds PowerPoint's SlideID and shapeIds holds Shape.Id values. Unlike indexes,
        /// these ids stay with a slide or shape when others are moved or deleted. URL holds the
        /// source presentation's full path, which is compared against Presentation.FullName.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int slideId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        List<int> shapeIds;

        public override bool IsValid => System.IO.File.Exists(URL);

        public override bool CanOpen => true;

        public override bool CanApply => true;

        public override URLItemType Type => URLItemType.InpresentationResource;

        public int SlideId { get => slideId; set => slideId = value; }

        /// <summary>
        /// XmlArray writes the ids as a list of int elements, so a loaded item gets its shape list
        /// back; SlideId is written as a plain element.
        /// </summary>
        [XmlArray]
        public List<int> ShapeIds { get => shapeIds; set => shapeIds = value; }

        public override void Apply()
        {
            // Nothing is pasted when there are no shape ids, and a null list, as on an item built
            // without ids, is caught here too.
            if (ShapeIds == null ||ShapeIds.Count()==0) return;

            Visitor.RunMacroForSlide(
                    (BaseMacroArguments args) =>
                    {
                        var app = args.Application;
                        var slide = args.SlideRange.First();
                        // An open presentation is matched by exact, case-sensitive comparison of
                        // FullName with URL, so a path saved with different casing or separators
                        // does not count as already open.
                        var presentations = app.Presentations.Cast<Microsoft.Office.Interop.PowerPoint.Presentation>().Where(p => p.FullName == this.URL);

                        Microsoft.Office.Interop.PowerPoint.Presentation pres = null;
                        // open records whether the source was already open, so that only a
                        // presentation opened here is closed again at the end.
                        bool open = true;

                        //查找已打开的
                        if (presentations.Count() != 0)
                        {
                            pres = presentations.First();
                        }
                        //直接打开
                        else
                        {
                            if (!File.Exists(this.URL)) return;
                            open = false;
                            // The source is opened read-only and without a window (ReadOnly true,
                            // WithWindow false), so the copy happens without changing what the
                            // user sees.
                            pres=app.Presentations.Open(URL,
                               Microsoft.Office.Core.MsoTriState.msoTrue,
                               Microsoft.Office.Core.MsoTriState.msoFalse,
                               Microsoft.Office.Core.MsoTriState.msoFalse);
                        }

                        try
                        {
                        List<Microsoft.Office.Interop.PowerPoint.Shape> list = new List<Microsoft.Office.Interop.PowerPoint.Shape>();
                        // Only the slide with the saved SlideID is searched, and the loop ends
                        // after it. Shapes are pasted in the source slide's order, not in the
                        // order of ShapeIds, and each shape is pasted once because the inner loop
                        // stops at its first matching id.
                        foreach (Microsoft.Office.Interop.PowerPoint.Slide cloneSlide in pres.Slides)
                        {
                            if (cloneSlide.SlideID == this.slideId)
                            {
                                //遍历其中的形状
                                foreach (Microsoft.Office.Interop.PowerPoint.Shape cloneShape in cloneSlide.Shapes)
                                {
                                    foreach (var id in shapeIds)
                                    {
                                        if (cloneShape.Id == id)
                                        {
                                            // Copy and Paste go through the system clipboard, so
                                            // its previous content is replaced. Paste returns a
                                            // ShapeRange indexed from 1, so [1] is the shape just
                                            // pasted.
                                            cloneShape.Copy();
                                            var shapeRange = slide.Shapes.Paste();
                                            list.Add(shapeRange[1]);
                                            break;
                                        }
                                    }
                                }

                                break;
                            }
                        }

                        // The pasted shapes are then selected as a group: the current selection is
                        // cleared first, and msoFalse makes each Select add to the selection
                        // instead of replacing it. If nothing matched, the selection stays empty.
                        app.ActiveWindow.Selection.Unselect();
                        foreach (var item in list)
                        {
                            item.Select(Microsoft.Office.Core.MsoTriState.msoFalse);
                        }

                        }
                        finally
                        {
                            if (!open) pres.Close();
                        }
                    }
               );
        }

        //打开存储的源演示文稿
        public override void Open()
        {
            // Open also requires shape ids, although it only selects. A source that is found open,
            // or opened here with a window, stays open afterwards.
            if (ShapeIds == null || ShapeIds.Count() == 0) return;

            Visitor.RunMacroForPresentation(
                    (BaseMacroArguments args) =>
                    {
                        var app = args.Application;
                        var presentations = app.Presentations.Cast<Microsoft.Office.Interop.PowerPoint.Presentation>().Where(p => p.FullName == this.URL);

                        Microsoft.Office.Interop.PowerPoint.Presentation pres = null;

                        //如果已经开的有
                        if (presentations.Count() != 0)
                        {
                            pres = presentations.First();
                        }
                        //没开，打开
                        else
                        {
                            if (!File.Exists(this.URL)) return;
                            pres = app.Presentations.Open(URL,
                               Microsoft.Office.Core.MsoTriState.msoFalse,
                               Microsoft.Office.Core.MsoTriState.msoFalse,
                               Microsoft.Office.Core.MsoTriState.msoTrue);
                        }

                        // Clearing the selection first means that only the shapes selected below
                        // end up selected.
                        app.ActiveWindow.Selection.Unselect();
                        foreach (Microsoft.Office.Interop.PowerPoint.Slide slide in pres.Slides)
                        {
                            //如果有相同的幻灯片
                            if (slide.SlideID == this.slideId)
                            {
                                //选中该幻灯片
                                slide.Select();
                                // Blocks the calling thread for one second after the slide is
                                // selected and before any shape is selected.
                                System.Threading.Thread.Sleep(1000);
                                try
                                {
                                    foreach (Microsoft.Office.Interop.PowerPoint.Shape shape in slide.Shapes)
                                    {
                                        //选中Id匹配的形状
                                        foreach (int id in shapeIds)
                                        {
                                            if (shape.Id == id)
                                            {
                                                shape.Select(Microsoft.Office.Core.MsoTriState.msoFalse);
                                                break;
                                            }
                                        }
                                    }
                                    // Leaves the slide loop after a complete selection. When a
                                    // Select throws, the catch reports the exception message
                                    // through WindowService.SendNotice and the loop continues over
                                    // the remaining slides.
                                    break;
                                }//即使找到幻灯片，但是直接Select有概率不稳定，为此修正
                                catch(Exception e)
                                {
                                    WindowService.SendNotice("打开失败",$"打开演示文稿内资源失败。{e.Message}");
                                }
                            }
                        }
                    }
               );
        }

        /// <summary>
        /// Adds nothing to the base Show.
        /// </summary>
        public override void Show()
        {
            base.Show();
        }

        public InpresentationResourceURLItem( )
        {
            
        }
    }

    //指向文件夹
    public class FolderURLItem : BaseSavedURLItem
    {
        public override URLItemType Type => URLItemType.Folder;

        public override bool CanOpen => true;

        public override bool CanApply => false;

        public override bool IsValid => Directory.Exists(URL);

        /// <summary>
        /// Apply, Show and Open all behave the same way: if the directory still exists it is
        /// revealed through ShellLauncher.RevealInExplorer, and otherwise nothing happens.
        /// </summary>
        public override void Apply()
        {
            //打开文件夹
            if (Directory.Exists(URL)) ShellLauncher.RevealInExplorer(URL);
        }

        public override void Show()
        {
            //打开文件所在
            if (Directory.Exists(URL)) ShellLauncher.RevealInExplorer(URL);
        }

        public override void Open()
        {
            //打开文件夹
            if (Directory.Exists(URL)) ShellLauncher.RevealInExplorer(URL);
        }

        public FolderURLItem()
        {
            
        }
    }
}
