/*
 * Cell types for blueprint records: an expression, plus a column Index in the raw variant.
 */
using Microsoft.Office.Interop.PowerPoint;
using System;

namespace IxtaVan.Core.Animation.Blueprint;

public class BlueprintRawRecordItem
{
    public int Index;
    public string? Expression;
}

public class BlueprintRecordItem
{
    public string? Expression { get; set; }
}
