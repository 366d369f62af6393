/*
 * Evaluates delay expressions that may contain random shorthands. A plain number is accepted
 * directly. Otherwise each shorthand such as r2 is rewritten to rand(2), rnd becomes rand, and the
 * text is handed to CalculateHelper.
 */
using IxtaVan.Core.Helper;
using System;
using System.Text.RegularExpressions;

namespace IxtaVan.Desktop.Timeline
{
    public static class TimelineExp
    {
        /// <summary>
        /// Matches r followed by digits, periods or full-width periods. A bare r also matches, as
        /// in rand or rnd, and is skipped below.
        /// </summary>
        private static Lazy<Regex> _rxxRegex = new Lazy<Regex>(() =>
        {
            // rx, rx., rx。, and any RANGE base on it.
            return new Regex("r[0-9\\.。]*", RegexOptions.IgnoreCase);
        });

        public static bool TryCalculate(string exp, out double rst)
        {
            if(double.TryParse(exp, out rst))
            {
                return true;
            }

            rst = 0;
            if (exp == null)
            {
                return false;
            }
            var rxMat = _rxxRegex.Value.Matches(exp);
            if (rxMat != null)
            {
                for (var i = rxMat.Count - 1; i >= 0; i--)
                {
                    var tmpRx = rxMat[i].Value;
                    if (tmpRx.Length == 1)
                    {
                        continue;
                    }
                    if (TryConvertRandomConst(tmpRx, out var randExp))
                    {
                        // 精细控制替换，不去修改原来的delay
                        // 因为这里的计算会在任务窗格修改的时候也执行
                        // 但是不应该修改动画的DelayTime值
                        exp = exp.Substring(0, rxMat[i].Index) + randExp + exp.Substring(rxMat[i].Index + rxMat[i].Length);
                    }
                    else
                    {
                        // A shorthand whose number does not parse, such as r., makes the whole
                        // expression fail.
                        return false;
                    }
                }
            }
            // This comes after the shorthand pass, since the r in rand or rnd is a bare match that
            // the loop skips.
            exp = exp.Replace("rnd", "rand");
            return CalculateHelper.TryCalculate(exp, out rst);
        }

        /// <summary>
        /// Drops the leading r and maps the full-width period to a period, so r1。5 becomes
        /// rand(1.5). The return value says whether that number parses.
        /// </summary>
        private static bool TryConvertRandomConst(string rvalue, out string randExp)
        {
            randExp = string.Empty;
            var rnd = rvalue.Substring(1);
            rnd = rnd.Replace('。', '.');
            randExp = "rand(" + rnd + ")";

            return double.TryParse(rnd, out _);
        }
    }
}
