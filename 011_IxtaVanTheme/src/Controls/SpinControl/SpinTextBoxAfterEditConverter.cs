/*
 * Rewrites text after an edit; this version returns it unchanged, and subclasses override Convert
 * to change it.
 */
using System;

namespace IxtaVan.Theme.Controls.SpinControl
{
    public class SpinTextBoxAfterEditConverter
    {
        public virtual string Convert(string text)
        {
            return text;
        }
    }
}
