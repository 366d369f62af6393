/*
 * A string-to-WPF-Key map built once in the static constructor and published through Default.
 * Ctrl, Shift and Alt map to the left-hand keys, "~" to Oem3, and single digits and uppercase
 * letters to their keys.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace IxtaVan.Desktop.Win32API;

public class CharKeyMap: Dictionary<string, Key>
{
    public static CharKeyMap Default = null;

    static CharKeyMap()
    {
        var v = new CharKeyMap();
        v.Add("Ctrl", Key.LeftCtrl);
        v.Add("Shift", Key.LeftShift);
        v.Add("Alt", Key.LeftAlt);
        v.Add("~", Key.Oem3);
        
        for (var i = '0'; i <= '9'; i++)
        {
            // The D0–D9 and A–Z values are contiguous, so '7' gives D0 + 7 = D7; lookups are
            // case-sensitive, so "a" is absent.
            var key = Key.D0 + (i - '0');
            v.Add(i.ToString(), key);
        }
				
        for (var i = 'A'; i <= 'Z'; i++)
        {
            var key = Key.A + (i - 'A');
            v.Add(i.ToString(), key);
        }
		
        CharKeyMap.Default = v;
    }
}
