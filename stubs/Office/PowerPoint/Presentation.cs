// Stand-in for PowerPoint's interop assembly Microsoft.Office.Interop.PowerPoint (see stubs/Office/README.md).

namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>
    /// PowerPoint's Presentation has many more members, such as Tags and SlideShowSettings, that
    /// this stub does not declare.
    /// </summary>
    public interface Presentation
    {
        string Name { get; }
        string FullName { get; }
        Slides Slides { get; }
        Microsoft.Vbe.Interop.VBProject VBProject { get; }
        DocumentWindows Windows { get; }
        string Path { get; }
        PageSetup PageSetup { get; }
        SectionProperties SectionProperties { get; }
        Designs Designs { get; }
        Master SlideMaster { get; }
        Guides Guides { get; }
        void Save();
        void SaveAs(string FileName, PpSaveAsFileType FileFormat = PpSaveAsFileType.ppSaveAsDefault, Microsoft.Office.Core.MsoTriState EmbedTrueTypeFonts = Microsoft.Office.Core.MsoTriState.msoTriStateMixed);
        void Close();
        void SaveCopyAs(string FileName, PpSaveAsFileType FileFormat = PpSaveAsFileType.ppSaveAsDefault, Microsoft.Office.Core.MsoTriState EmbedTrueTypeFonts = Microsoft.Office.Core.MsoTriState.msoTriStateMixed);
        PpMediaTaskStatus CreateVideoStatus { get; }
        void CreateVideo(string FileName, bool UseTimingsAndNarrations = true, int DefaultSlideDuration = 5, int VertResolution = 720, int FramesPerSecond = 30, int Quality = 85);
    }
}
