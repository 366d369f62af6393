/*
 * Identifies a presentation, and optionally one slide in it, by name and slide ID. CreatePresURL
 * uses -1 for the slide ID. The factory methods fill it from the running PowerPoint through
 * Visitor callbacks or from macro arguments. ToString writes "presurl name id", and Equals
 * compares both fields.
 */
using IxtaVan.Core.PPTNative;
using Microsoft.Office.Interop.PowerPoint;
using System.IO;
using System.Linq;

namespace IxtaVan.Core.Model
{
    public class PresURL
    {
        public string PresName;
        public int SlideID;

        public PresURL() { }

        public PresURL(string presName, int slideID)
        {
            // Only this constructor strips the directory and extension; the factories store
            // ActivePresentation.Name unchanged. So "Deck.pptx" becomes "Deck" here but stays
            // "Deck.pptx" there, and the two are not equal.
            presName = Path.GetFileNameWithoutExtension(presName);
            this.PresName = presName;
            this.SlideID = slideID;
        }

        public override string ToString()
        {
            return string.Format("presurl {0} {1}", PresName, SlideID);
        }

        public override bool Equals(object obj)
        {
            var other = obj as PresURL;
            if (other == null)
            {
                return false;
            }
            return other.PresName == this.PresName && other.SlideID == this.SlideID;
        }

        public static PresURL CreatePresURL()
        {
            var url = new PresURL() { SlideID = -1 };
            Visitor.RunMacroForPresentation((args) =>
            {
                url.PresName = args.ActivePresentation.Name;
            });
            return url;
        }

        public static PresURL CreatePresURL(BaseMacroArguments args)
        {
            var url = new PresURL() { SlideID = -1, PresName = args.ActivePresentation.Name };
            return url;
        }

        public static PresURL CreateSlideURL()
        {
            var url = new PresURL() { SlideID = -1 };
            Visitor.RunMacroForSlide((args) =>
            {
                url.PresName = args.ActivePresentation.Name;
                url.SlideID = args.SlideRange.First().SlideID;
            });
            return url;
        }
    }
}
