/*
 * Describes one named canvas guide layout: a canvas size plus lists of row and column guide
 * metrics. A chain of Parse overloads all ends in one of two loops, which hand each definition to
 * GuideMetric.Parse. The string overloads split comma-separated text, and the overloads without a
 * size fall back to a 960 by 540 canvas. A public parameterless constructor and public setters let
 * XmlSerializer round-trip the layout inside a layout collection.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace IxtaVan.Desktop.Model
{
    public class GuideLineLayout
    {
        [XmlArray]
        public List<GuideMetric> RowMetrics { get; set; }
        [XmlArray]
        public List<GuideMetric> ColumnMetrics { get; set; }
        public float CanvasWidth { get; set; }
        public float CanvasHeight { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// The lists start empty, not null, so Parse can call Add without checks, and a
        /// deserialized layout keeps this default name when its XML has no Name element.
        /// </summary>
        public GuideLineLayout() : base()
        {
            Name = "未命名布局";
            RowMetrics = new List<GuideMetric>();
            ColumnMetrics = new List<GuideMetric>();
        }
        public static GuideLineLayout Parse(float canvasWidth, float canvasHeight, IEnumerable<float> rowDefs, IEnumerable<float> columnDefs)
        {
            GuideLineLayout layout = new GuideLineLayout() { CanvasWidth = canvasWidth, CanvasHeight = canvasHeight };
            foreach (float def in rowDefs)
            {
                layout.RowMetrics.Add(GuideMetric.Parse(def));
            }
            foreach (float def in columnDefs)
            {
                layout.ColumnMetrics.Add(GuideMetric.Parse(def));
            }
            return layout;
        }
        public static GuideLineLayout Parse(float canvasWidth, float canvasHeight, IEnumerable<string> rowDefs, IEnumerable<string> columnDefs)
        {
            GuideLineLayout layout = new GuideLineLayout() { CanvasWidth = canvasWidth, CanvasHeight = canvasHeight };
            foreach (string def in rowDefs)
            {
                layout.RowMetrics.Add(GuideMetric.Parse(def));
            }
            foreach (string def in columnDefs)
            {
                layout.ColumnMetrics.Add(GuideMetric.Parse(def));
            }
            return layout;
        }
        public static GuideLineLayout Parse(IEnumerable<string> rowDefs, IEnumerable<string> columnDefs)
        {
            return Parse(960, 540, rowDefs, columnDefs);
        }
        /// <summary>
        /// Splits on commas only and doesn't trim, so "10, 20" passes " 20" to GuideMetric.Parse.
        /// An empty string gives one empty entry, not zero entries.
        /// </summary>
        public static GuideLineLayout Parse(string rowDefs, string columnDefs)
        {
            return Parse(rowDefs.Split(','), columnDefs.Split(','));
        }
        public static GuideLineLayout Parse(float canvasWidth, float canvasHeight, string rowDefs, string columnDefs)
        {
            return Parse(canvasWidth, canvasHeight, rowDefs.Split(','), columnDefs.Split(','));
        }
    }
}
