/*
 * Bundles the PowerPoint application, active presentation, selected slides and selected shapes
 * handed to a macro, and reports which of them are present. The three IsValid checks are nested
 * levels. The presentation check needs the application and a presentation; the slide check also
 * needs one slide, and the shape check also needs one shape. CurrentSlide and CurrentShape read
 * the first item, so a caller checks validity before reading them.
 */
using Microsoft.Office.Interop.PowerPoint;
using System.Collections.Generic;
using System.Linq;

namespace IxtaVan.Core.PPTNative
{
    public class BaseMacroArguments
    {
        public Application Application { get; private set; }
        public Presentation ActivePresentation { get; private set; }
        /// <summary>
        /// The caller's sequence is stored as given, so every Count() or First() call enumerates it
        /// again.
        /// </summary>
        public IEnumerable<Slide> SlideRange { get; private set; }
        /// <summary>
        /// First throws when the range is empty, so read this only after IsValidForSlide returns
        /// true.
        /// </summary>
        public Slide CurrentSlide => SlideRange.First();
        public IEnumerable<Shape> ShapeRange { get; private set; }
        /// <summary>
        /// First throws on an empty range, so read this only after IsValidForShape returns true.
        /// </summary>
        public Shape CurrentShape => ShapeRange.First();

        public BaseMacroArguments(Application application, Presentation activePresentation, IEnumerable<Slide> slideRange, IEnumerable<Shape> shapeRange)
        {
            Application = application;
            ActivePresentation = activePresentation;
            SlideRange = slideRange;
            ShapeRange = shapeRange;
        }

        /// <summary>
        /// Checks stop at the first missing piece, and an empty selection counts as missing.
        /// </summary>
        public bool IsValidForShape()
        {
            if (Application == null)
            {
                return false;
            }
            else if (ActivePresentation == null)
            {
                return false;
            }
            else if (SlideRange == null || SlideRange.Count() == 0)
            {
                return false;
            }
            else if (ShapeRange == null || ShapeRange.Count() == 0)
            {
                return false;
            }

            return true;
        }

        public bool IsValidForSlide()
        {
            if (Application == null)
            {
                return false;
            }
            else if (ActivePresentation == null)
            {
                return false;
            }
            else if (SlideRange == null || SlideRange.Count() == 0)
            {
                return false;
            }
            return true;
        }

        public bool IsValidForPresentation()
        {
            if (Application == null)
            {
                return false;
            }
            else if (ActivePresentation == null)
            {
                return false;
            }
            return true;
        }
    }
}
