/*
 * Models a saved link and turns a path or web address into the matching item kind. ParseFromURL
 * sorts by prefix first, then by whether the path is an existing folder or file, then by file
 * extension. The returned item carries only URL, and Name is left unset. Show and Open hand
 * existing files to the file browser, and Open also passes web addresses to the shell.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Shell;

namespace IxtaVan.Desktop.Model
{
    /// <summary>
    /// The XmlInclude list lets XmlSerializer write and read every listed subclass through a
    /// BaseSavedURLItem reference; a subclass left off this list cannot be serialized that way.
    /// </summary>
    [XmlInclude(typeof(TextURLItem))]
    [XmlInclude(typeof(ImageURLItem))]
    [XmlInclude(typeof(SoundURLItem))]
    [XmlInclude(typeof(ExeFileURLItem))]
    [XmlInclude(typeof(VideoURLItem))]
    [XmlInclude(typeof(PresentationURLItem))]
    [XmlInclude(typeof(WebPageURLItem))]
    [XmlInclude(typeof(FolderURLItem))]
    [XmlInclude(typeof(UnknownURLItem))]
    [XmlInclude(typeof(InpresentationResourceURLItem))]
    public abstract class BaseSavedURLItem
    {
        public abstract bool CanOpen { get; }

        public abstract bool CanApply { get; }

        public abstract URLItemType Type { get; }

        public abstract bool IsValid { get; }

        public string URL { get; set; }

        public string Name { get; set; }

        public virtual void Apply()
        {
        }

        public virtual void Show()
        {
            // Only an existing file is revealed; File.Exists is false for a directory, so folders
            // and web addresses do nothing here.
            if (File.Exists(URL))
            {
                ShellLauncher.RevealInExplorer(URL);
            }
        }

        public virtual void Open()
        {
            // An existing file is revealed in the file browser rather than launched; a web address
            // goes to OpenTarget, and any other value does nothing.
            if (File.Exists(URL))
            {
                ShellLauncher.RevealInExplorer(URL);
            }
            else
            {
                if (URL.StartsWith("http://") || URL.StartsWith("https://"))
                {
                    ShellLauncher.OpenTarget(URL);
                }
            }
        }

        public static BaseSavedURLItem ParseFromURL(string url)
        {
            // The prefix test is case-sensitive and runs before any disk check. Extensions below
            // ignore case: an existing photo.JPG gives an ImageURLItem, while an existing clip.mkv
            // matches nothing and falls through to null.
            if (url.StartsWith("http://") || url.StartsWith("https://"))
            {
                return new WebPageURLItem() { URL = url };
            }
            else if (Directory.Exists(url))
            {
                return new FolderURLItem() { URL = url };
            }
            else if (File.Exists(url))
            {
                if (url.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
                    return new ExeFileURLItem() { URL = url };
                else if (url.EndsWith(".gif", StringComparison.OrdinalIgnoreCase))
                    return new ImageURLItem() { URL = url };
                else if (url.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
                    return new ImageURLItem() { URL = url };
                else if (url.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase))
                    return new ImageURLItem() { URL = url };
                else if (url.EndsWith(".txt", StringComparison.OrdinalIgnoreCase))
                    return new TextURLItem() { URL = url };
                else if (url.EndsWith(".mp3", StringComparison.OrdinalIgnoreCase))
                    return new SoundURLItem() { URL = url };
                else if (url.EndsWith(".wav", StringComparison.OrdinalIgnoreCase))
                    return new SoundURLItem() { URL = url };
                else if (url.EndsWith(".mp4", StringComparison.OrdinalIgnoreCase))
                    return new VideoURLItem() { URL = url };
                else if (url.EndsWith(".avi", StringComparison.OrdinalIgnoreCase))
                    return new VideoURLItem() { URL = url };
                else if (url.EndsWith(".ppt", StringComparison.OrdinalIgnoreCase))
                    return new PresentationURLItem() { URL = url };
                else if (url.EndsWith(".pptx", StringComparison.OrdinalIgnoreCase))
                    return new PresentationURLItem() { URL = url };
                else if (url.EndsWith(".pptm", StringComparison.OrdinalIgnoreCase))
                    return new PresentationURLItem() { URL = url };
            }
            // Null covers unlisted extensions and paths that exist neither as a file nor as a
            // folder; UnknownURLItem and InpresentationResourceURLItem are never returned here.
            return null;
        }
    }
}
