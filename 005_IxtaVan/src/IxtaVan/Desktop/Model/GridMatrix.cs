/*
 * Divides a canvas into a grid of rectangular cells and maps points and rectangles onto those
 * cells. The constructor computes every cell's bounds once and stores them as GridNode values.
 * HitTest and TryGetGridNode then scan those cells to find the ones that cover a rectangle's
 * corners. GetHeight, GetWidth and GetNode read the stored sizes, with indices clamped into range.
 * Nothing changes the grid after construction, so a new canvas size or a new set of dividers needs
 * a new GridMatrix.
 */
using IxtaVan.Core.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxtaVan.Desktop.Model
{
    public class GridMatrix
    {
        GridNode[,] nodes;
        
        public int RowCount { get; private set; }

        public int ColunmCount { get; private set; }

        public GridMatrix(IEnumerable<float> horiDefs, IEnumerable<float> vertDefs, float canvasWidth, float canvasHeight)
        {

            this.canvasHeight = canvasHeight;
            this.canvasWidth = canvasWidth;

            // Dividers on or outside the canvas edges are dropped. horiDefs give row boundaries
            // down the height and vertDefs give column boundaries across the width. A repeated
            // value yields a row or column of zero size.
            List<float> horiDefs1 = new List<float>(horiDefs.Where(def => def > 0 && def < canvasHeight));
            List<float> vertDefs1 = new List<float>(vertDefs.Where(def => def > 0 && def < canvasWidth));

            // The canvas edges become the first and last boundaries, so n kept dividers make n + 1
            // cells. Example: height 50 with horiDefs {20, 60} keeps only 20, giving boundaries 0,
            // 20 and 50, so two rows of height 20 and 30.
            horiDefs1.Insert(0, 0);
            horiDefs1.Add(this.canvasHeight);
            vertDefs1.Insert(0, 0);
            vertDefs1.Add(this.canvasWidth);

            RowCount = horiDefs1.Count - 1;
            ColunmCount = vertDefs1.Count - 1;
            nodes = new GridNode[RowCount, ColunmCount];

            for (int row = 0; row < RowCount; row++)
            {
                for (int col = 0; col < ColunmCount; col++)
                {
                    float h = horiDefs1[row + 1] - horiDefs1[row];
                    float w = vertDefs1[col + 1] - vertDefs1[col];

                    // Cells are filled row by row. The first column takes its Top from the cell
                    // above, and every other column takes Left, Top and Bottom from its left
                    // neighbour, so each cell depends on cells already built.
                    if (col == 0)
                    {
                        if (row == 0)
                            nodes[row, col] = new GridNode() { Width = w, Height = h, Right = w, Bottom = h };
                        else
                        {
                            var previousNode = nodes[row - 1, 0];

                            nodes[row, col] = new GridNode() { Width = w, Height = h, Left = 0, Top = previousNode.Bottom, Right = w, Bottom = previousNode.Bottom + h };
                            
                        }
                    }
                    else
                    {
                        var previousNode = nodes[row, col - 1];

                        nodes[row, col] = new GridNode() { Width = w, Height = h, Left = previousNode.Right, Top = previousNode.Top, Right = previousNode.Right + w, Bottom = previousNode.Bottom };
                    }
                }
            }
            // Indices are set in a second pass. Each copy is stored back because GridNode is a
            // value type.
            for (int row = 0; row < RowCount; ++row)
                for (int col = 0; col < ColunmCount; ++col)
                {
                    GridNode node = nodes[row, col];
                    node.ColumnIndex = col;
                    node.RowIndex = row;
                    nodes[row, col] = node;
                }
        }

        float canvasHeight;
        float canvasWidth;

        public GridRange HitTest(RectInfo rect)
        {
            return HitTest(rect.Left, rect.Top, rect.Width, rect.Height);
        }
        /// <summary>
        /// Finds the cells holding the top-left and bottom-right corners and returns the block
        /// between them. Example: with rows 0-20-50 and columns 0-40-100, a rect at left 30, top 10
        /// with width 20 and height 30 has corners (30,10) in cell [0,0] and (50,40) in cell [1,1].
        /// That gives a 2 by 2 span, RowStart 0, RowEnd 50, ColumnStart 0 and ColumnEnd 100.
        /// </summary>
        public GridRange HitTest(float left, float top, float width, float height)
        {
            TryGetGridNode(left, top, out GridNode leftTop);

            TryGetGridNode(left + width, top + height, out GridNode rightBottom);

            return new GridRange()
            {
                RowIndex = leftTop.RowIndex,
                ColunmIndex = leftTop.ColumnIndex,
                RowSpan = rightBottom.RowIndex - leftTop.RowIndex + 1,
                ColunmSpan = rightBottom.ColumnIndex - leftTop.ColumnIndex + 1,
                RowStart = leftTop.Top,
                RowEnd = rightBottom.Bottom,
                ColumnStart = leftTop.Left,
                ColumnEnd = rightBottom.Right,
            };
        }

        public bool TryGetGridNode(float px, float py, out GridNode resultNode)
        {
            // Points are clamped just inside the right and bottom edges, so a point outside the
            // canvas resolves to the nearest edge cell.
            px = Math.Min(Math.Max(0, px), canvasWidth - .1f);
            py = Math.Min(Math.Max(0,py), canvasHeight - .1f);
            resultNode = nodes[0, 0];
            // Scans rows then columns with inclusive bounds, so a point on a shared edge, such as
            // x = 40 between two columns, matches the upper or left cell first. If no cell
            // matches, the result stays cell [0,0].
            for (int row = 0; row < RowCount; ++row)
                for (int col = 0; col < ColunmCount; ++col)
                {
                    GridNode node = nodes[row, col];
                    if (node.HitTest(px, py))
                    {
                        resultNode = node;
                        return true;
                    }
                }
            return false;
        }
        /// <summary>
        /// Sums the heights of first-column cells from row from through row to, after clamping both
        /// into the row range. If from ends up greater than to, the result is 0. Example: with row
        /// heights 20 and 30, GetHeight(0, 5) clamps to to = 1 and returns 50.
        /// </summary>
        public float GetHeight(int from, int to)
        {
            from = Border(0, RowCount - 1, from);
            to = Border(0, RowCount - 1, to);
            float height = 0;
            for (int i = from; i <= to; i++)
            {
                height += nodes[i, 0].Height;
            }
            return height;
        }
        /// <summary>
        /// Works like GetHeight, but over column widths taken from the first row.
        /// </summary>
        public float GetWidth(int from, int to)
        {
            from = Border(0, ColunmCount - 1, from);
            to = Border(0, ColunmCount - 1, to);
            float height = 0;
            for (int i = from; i <= to; i++)
            {
                height += nodes[0, i].Width;
            }
            return height;
        }

        private int Border(int mini, int maxi, int x)
        {
            return Math.Max(mini, Math.Min(maxi, x));
        }

        /// <summary>
        /// Indices out of range are clamped to the nearest edge cell instead of throwing.
        /// </summary>
        public GridNode GetNode(int rowId, int columnId)
        {
            rowId = Border(0, RowCount - 1, rowId);
            columnId = Border(0, ColunmCount - 1, columnId);
            return nodes[rowId, columnId];
        }

        public struct GridNode
        {
            public int RowIndex;
            public int ColumnIndex;
            public float Width;
            public float Height;
            public float Left;
            public float Top;
            public float Right;
            public float Bottom;
            /// <summary>
            /// Bounds are inclusive on all four sides, so neighbouring cells both contain their
            /// shared border.
            /// </summary>
            public bool HitTest(float px, float py)
            {
                float group = 0;
                return (px >= this.Left-group && px <= this.Right+group && py >= this.Top-group && py <= this.Bottom+group);
            }
            public RectInfo ToRect()
            {
                RectInfo rect = new RectInfo()
                {
                    Left = Left,
                    Top = Top,
                    Width = Width,
                    Height = Height,
                    Rotation = 0,
                };
                return rect;
            }
        }
        /// <summary>
        /// Holds the top-left cell's indices, the number of rows and columns covered, and the
        /// block's outer bounds in canvas units.
        /// </summary>
        public struct GridRange
        {
            public int RowIndex;
            public int ColunmIndex;
            public int RowSpan;
            public int ColunmSpan;
            public float RowStart;
            public float RowEnd;
            public float ColumnStart;
            public float ColumnEnd;
        }
    }
}
