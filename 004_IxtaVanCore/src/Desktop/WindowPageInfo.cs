/*
 * The saved size and position of one kind of dialog window, stored in hardware.db under its
 * dialog id ("<screen count>-<type name>").
 */
using LiteDB;

namespace IxtaVan.Desktop.Models;

public class WindowPageInfo
{
    [BsonId]
    public string Id { get; set; }

    public int Width { get; set; }

    public int Height { get; set; }

    public int Left { get; set; }

    public int Top { get; set; }
}
