/*
 * Turns a page list such as "1-3,5" into one visibility flag per slide. ExportSplitRangeHelper
 * splits the list into tokens, and ExportSplitRange.TryPrase turns each token into an inclusive
 * 1-based range. The ranges then set the flags, and ToString writes a range back in the same
 * syntax.
 */
using System;
using System.Collections.Generic;

namespace IxtaVan.Core.Utils
{
    public class ExportSplitRange
    {
        /// <summary>
        /// These are inclusive page bounds; after a successful parse, StartIndex &lt;= EndIndex.
        /// </summary>
        public int StartIndex;
        public int EndIndex;

        /// <summary>
        /// Accepts "n", "a-b" or "a~b", and int.TryParse allows spaces around each number. Reversed
        /// bounds are swapped, so "5~2" gives 2..5 and "4" gives 4..4. More than two parts, an
        /// empty part or a non-integer fails and leaves range as a 0..0 instance. A leading minus
        /// counts as a separator, so "-3" fails.
        /// </summary>
        public static bool TryPrase(string token, out ExportSplitRange range)
        {
            range = new ExportSplitRange();
            var splits = SplitToken(token);
            if (splits == null)
            {
                return false;
            }
            else if (splits.Length >= 3)
            {
                return false;
            }
            if (splits.Length == 0)
            {
                return false;
            }
            int splitStartIndex;
            if (int.TryParse(splits[0], out splitStartIndex))
            {
                int splitEndIndex = 0;
                if (splits.Length == 2)
                {
                    bool resultEndIndex = int.TryParse(splits[1], out splitEndIndex);
                    if (!resultEndIndex)
                    {
                        return false;
                    }
                }
                else
                {
                    splitEndIndex = splitStartIndex;
                }

                range = new ExportSplitRange()
                {
                    StartIndex = Math.Min(splitStartIndex, splitEndIndex),
                    EndIndex = Math.Max(splitStartIndex, splitEndIndex)
                };
                return true;
            }
            else
            {
                return false;
            }
        }

        private static string[] SplitToken(string token)
        {
            return token.Split(new char[] { '-', '~' });
        }

        public override string ToString()
        {
            // Prints "4" for a single page and "2~5" for a span; TryPrase can read both back.
            if (StartIndex == EndIndex)
            {
                return StartIndex.ToString();
            }
            else
            {
                return string.Format("{0}~{1}", StartIndex, EndIndex);
            }
        }
    }

    public static class ExportSplitRangeHelper
    {
        /// <summary>
        /// Index i of the result is slide i + 1. Example: "1-3;9" with 5 slides gives true, true,
        /// true, false, false.
        /// </summary>
        public static bool[] ConvertPageCodeToVisList(string pageCode, int slideCount)
        {
            if (slideCount <= 0)
            {
                return new bool[0];
            }

            var visList = new bool[slideCount];
            var tokens = SplitPageCode(pageCode);
            // A null or blank list selects no slide; tokens that fail to parse are skipped below.
            if (tokens == null)
            {
                return visList;
            }
            else
            {
                // Step 1 : Prase Range
                var ranges = new List<ExportSplitRange>();
                foreach (var item in tokens)
                {
                    if (ExportSplitRange.TryPrase(item, out var range))
                    {
                        ranges.Add(range);
                    }
                }

                // Step 2 : Convert Range to Bool List
                foreach (var item in ranges)
                {
                    for (int i = item.StartIndex; i <= item.EndIndex; i++)
                    {
                        // Pages outside 1..slideCount are dropped, so "0~2" still marks slides 1
                        // and 2; overlapping ranges just set a flag twice.
                        if (i < 1 || i > slideCount)
                        {
                            continue;
                        }
                        visList[i - 1] = true;
                    }
                }

                return visList;
            }
        }

        private static string[] SplitPageCode(string pageCode)
        {
            if (string.IsNullOrWhiteSpace(pageCode))
            {
                return null;
            }
            // Comma, semicolon and full stop in both ASCII and full-width forms, plus both
            // slashes, separate tokens; '-' and '~' are kept for range bounds.
            return pageCode.Split(new char[] { ',', '，', ';', '；', '.', '。', '\\', '/' });
        }
    }
}
