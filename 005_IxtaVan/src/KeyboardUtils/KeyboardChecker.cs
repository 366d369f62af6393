/*
 * Reports whether the key named by a CharKeyMap entry is down now; a null map or an unknown name
 * gives false.
 */
using System.Windows.Input;

namespace KeyboardUtils;

internal static class KeyboardChecker
{
    public static bool IsKeyHeld(string str)
    {
        if (IxtaVan.Desktop.Win32API.CharKeyMap.Default==null) return false;
        var r = IxtaVan.Desktop.Win32API.CharKeyMap.Default.TryGetValue(str, out var key);
        if (r == false) return false;
        
        return Keyboard.IsKeyDown(key);
    }
}
