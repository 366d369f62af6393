/*
 * Moves the PowerPoint view to slides and shapes by ID. Each lookup runs inside a
 * Visitor.RunMacroForPresentation callback that scans slides for a matching SlideID and stores the
 * match in a local. The lookup then returns that local, with null meaning not found, and the Try
 * methods turn this into a bool. The presentation can be the active one, one matched by file name,
 * or one passed in.
 */
using IxtaVan.Core.PPTNative;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.IO;
using System.Linq;

namespace IxtaVan.Core.Utils
{
    public class SlideHelper
    {
        /// <summary>
        /// Shared static state: the slide ID that MarkID last stored for ReturnID, or 0 until
        /// MarkID runs.
        /// </summary>
        private static int LastSlideID { get; set; }

        private static void MarkID()
        {
            // Records the first slide of the range passed to the slide callback.
            Visitor.RunMacroForSlide((args) =>
            {
                LastSlideID = args.SlideRange.First().SlideID;
            });
        }

        public static void GotoID(int targetId)
        {
            Visitor.RunMacroForPresentation((args) =>
            {
                // An unknown ID leaves the view as it is.
                if (TryGetSlideByID(targetId, out var slide))
                {
                    slide.Select();
                }
            });
        }

        public static void GotoID(string presName, int targetId)
        {
            Visitor.RunMacroForPresentation((args) =>
            {
                if (TryGetSlideByID(presName, targetId, out var slide))
                {
                    slide.Select();
                }
            });
        }

        public static void GotoID(string presName, int targetId, int[] shapeIdList)
        {
            // A null or empty shape list returns before any lookup, so the slide isn't shown
            // either.
            if (shapeIdList == null)
            {
                return;
            }
            if (shapeIdList.Length == 0)
            {
                return;
            }
            Visitor.RunMacroForPresentation((args) =>
            {
                if (TryGetSlideByID(presName, targetId, out var slide))
                {
                    // Activates the presentation's first window (interop collections start at 1)
                    // and clears its selection, so only the matching shapes end up selected.
                    var docWnd = (slide.Parent as Presentation).Windows._Index(1) as DocumentWindow;
                    docWnd.Activate();
                    docWnd.Selection.Unselect();
                    // GotoSlide takes a position, not an ID, hence SlideIndex.
                    docWnd.View.GotoSlide(slide.SlideIndex);

                    // 遍历所有Shape检查是否ID吻合
                    foreach (Shape shape in slide.Shapes)
                    {
                        if (shapeIdList.Contains(shape.Id))
                        {
                            // msoFalse turns Replace off, so each match is added to the selection
                            // instead of replacing earlier ones.
                            shape.Select(Microsoft.Office.Core.MsoTriState.msoFalse);
                        }
                    }
                }
            });
        }

        private static void ReturnID()
        {
            GotoID(LastSlideID);
        }

        private static Slide GetSlideByID(int targetId)
        {
            Slide resultSlide = null;
            Visitor.RunMacroForPresentation((args) =>
            {
                foreach (Slide slide in args.ActivePresentation.Slides)
                {
                    if (slide.SlideID == targetId)
                    {
                        resultSlide = slide;
                        // This return leaves only the callback; the first slide with the ID wins.
                        return;
                    }
                }
            });

            return resultSlide;
        }

        private static Slide GetSlideByID(string presName, int targetId)
        {
            Slide resultSlide = null;
            Visitor.RunMacroForPresentation((args) =>
            {
                // Picks the first open presentation whose name matches and activates its first
                // window before scanning; with no match the result stays null.
                var pres = args.Application.Presentations.OfType<Presentation>().FirstOrDefault(p => PresentationHasName(p, presName));
                if (pres == null)
                {
                    return;
                }
                (pres.Windows._Index(1) as DocumentWindow).Activate();
                foreach (Slide slide in pres.Slides)
                {
                    if (slide.SlideID == targetId)
                    {
                        resultSlide = slide;
                        return;
                    }
                }
            });

            return resultSlide;
        }

        private static bool PresentationHasName(Presentation p, string presName)
        {
            // Strips the directory and extension from both names and compares them
            // case-sensitively, so "Deck.pptx" matches "Deck" but not "deck".
            var fileName = Path.GetFileNameWithoutExtension(p.Name);
            var presNameOnly = Path.GetFileNameWithoutExtension(presName);
            return string.Equals(fileName, presNameOnly);
        }

        private static Slide GetSlideByID(Presentation pres, int targetId)
        {
            Slide resultSlide = null;
            Visitor.RunMacroForPresentation((args) =>
            {
                // A null presentation gives null.
                if (pres == null)
                {
                    return;
                }
                (pres.Windows._Index(1) as DocumentWindow).Activate();
                foreach (Slide slide in pres.Slides)
                {
                    if (slide.SlideID == targetId)
                    {
                        resultSlide = slide;
                        return;
                    }
                }
            });

            return resultSlide;
        }

        public static bool TryGetSlideByID(int targetId, out Slide resultSlide)
        {
            resultSlide = GetSlideByID(targetId);
            return resultSlide != null;
        }

        private static bool TryGetSlideByID(string presName, int targetId, out Slide resultSlide)
        {
            resultSlide = GetSlideByID(presName, targetId);
            return resultSlide != null;
        }

        public static bool TryGetSlideByID(Presentation pres, int targetId, out Slide resultSlide)
        {
            resultSlide = GetSlideByID(pres, targetId);
            return resultSlide != null;
        }
    }
}
