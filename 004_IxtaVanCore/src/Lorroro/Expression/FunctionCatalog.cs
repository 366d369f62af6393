/*
 * Functions a formula may call, by name (case-insensitive), each with its parameter count and
 * its body; the body always gets six values, the unused ones 0. DefaultFunctions holds the
 * built-in functions that MetaKeyWordType names.
 */
using System;
using System.Collections.Generic;

namespace Lorroro.Expression
{
    /// <summary>
    /// The delegate always takes six doubles; ParameterCount tells the caller how many of the
    /// leading ones carry real arguments.
    /// </summary>
    public class FunctionRecord
    {
        public FunctionRecord(int parameterCount, Func<double, double, double, double, double, double, double> func)
        {
            ParameterCount = parameterCount;
            Func = func;
        }

        public int ParameterCount { get; }

        public Func<double, double, double, double, double, double, double> Func { get; }
    }

    public class FunctionCatalog : Dictionary<string, FunctionRecord>
    {
        /// <summary>
        /// One generator shared by every rand call, so successive calls give different values
        /// instead of repeating one seed.
        /// </summary>
        private static readonly Random _random = new Random();

        /// <summary>
        /// Case-insensitive keys make "SIN" and "sin" the same function; adding two names that
        /// differ only in case throws as a duplicate key.
        /// </summary>
        public FunctionCatalog() : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        /// <summary>
        /// Keys come from nameof on MetaKeyWordType members, so they match those names. For example
        /// rand(10) gives a value in [0, 10), rad(180) gives π, and max(3, 7) gives 7 while c..f
        /// arrive as 0 and are ignored. This one static dictionary is shared, so entries added to
        /// it reach every caller.
        /// </summary>
        public static FunctionCatalog DefaultFunctions { get; } = new FunctionCatalog
        {
            [nameof(MetaKeyWordType.rand)] = new FunctionRecord(1, (a, b, c, d, e, f) => _random.NextDouble() * a),
            [nameof(MetaKeyWordType.abs)] = new FunctionRecord(1, (a, b, c, d, e, f) => Math.Abs(a)),
            [nameof(MetaKeyWordType.sin)] = new FunctionRecord(1, (a, b, c, d, e, f) => Math.Sin(a)),
            [nameof(MetaKeyWordType.cos)] = new FunctionRecord(1, (a, b, c, d, e, f) => Math.Cos(a)),
            [nameof(MetaKeyWordType.tan)] = new FunctionRecord(1, (a, b, c, d, e, f) => Math.Tan(a)),
            [nameof(MetaKeyWordType.ceil)] = new FunctionRecord(1, (a, b, c, d, e, f) => Math.Ceiling(a)),
            [nameof(MetaKeyWordType.floor)] = new FunctionRecord(1, (a, b, c, d, e, f) => Math.Floor(a)),
            [nameof(MetaKeyWordType.rad)] = new FunctionRecord(1, (a, b, c, d, e, f) => a * Math.PI / 180.0),
            [nameof(MetaKeyWordType.deg)] = new FunctionRecord(1, (a, b, c, d, e, f) => a * 180.0 / Math.PI),
            [nameof(MetaKeyWordType.max)] = new FunctionRecord(2, (a, b, c, d, e, f) => Math.Max(a, b)),
            [nameof(MetaKeyWordType.min)] = new FunctionRecord(2, (a, b, c, d, e, f) => Math.Min(a, b)),
        };
    }
}
