/*
 * Plays PowerPoint's part for the add-in, and no more: loads it as the VSTO runtime does (makes
 * ThisAddIn, runs its start, asks it for its ribbon), asks the ribbon for its RibbonX markup, calls
 * the markup's onLoad callback with a loaded ribbon, then asks labels and tips for a few controls by
 * their tags (one blank, one unknown), calling the callbacks by the names the markup gives.
 */
using System;
using System.Text;
using AnImV;
using Microsoft.Office.Core;
using Microsoft.Office.Tools;

static class Program
{
    // PowerPoint runs add-ins on its STA main thread.
    [STAThread]
    static void Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        var addIn = new ThisAddIn(new Factory(), null);
        addIn.Load();
        var ribbon = (IRibbonExtensibility)addIn.RequestService(typeof(IRibbonExtensibility).GUID);

        Console.WriteLine(ribbon.GetCustomUI("Microsoft.PowerPoint.Presentation"));
        Call(ribbon, "Ribbon_Load", new LoadedRibbon());
        foreach (var tag in new[] { "tab:DORLATRA_Tab", "group:DORLATRA_Tab.PresGroup", "button:DORLATRA_Tab.PresGroup.ExportVideo", "", "button:DORLATRA_Tab.PresGroup.Nothing" })
        {
            var control = new Control(tag);
            Console.WriteLine($"[{tag}] label: {Call(ribbon, "GetLabel", control)?.ToString().TrimEnd()} | screentip: {Call(ribbon, "GetScreentip", control)?.ToString().TrimEnd()} | supertip: {Call(ribbon, "GetSupertip", control)}");
        }
        addIn.Unload();
    }

    // PowerPoint calls a callback by the name the markup gives.
    static object Call(object ribbon, string callback, object argument) => ribbon.GetType().GetMethod(callback).Invoke(ribbon, new[] { argument });
}

class Control : IRibbonControl
{
    public Control(string tag) => Tag = tag;

    public string Tag { get; }
}

class LoadedRibbon : IRibbonUI
{
    public void Invalidate() => Console.WriteLine("(ribbon: Invalidate)");

    public void InvalidateControl(string ControlID) => Console.WriteLine($"(ribbon: InvalidateControl {ControlID})");
}
