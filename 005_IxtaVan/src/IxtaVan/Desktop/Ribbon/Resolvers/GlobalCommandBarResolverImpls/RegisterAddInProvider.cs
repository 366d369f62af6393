/*
 * Reads numeric subkey names under a current-user registry key and loads each one through
 * PluginInfo.GetPluginInfo. It then returns either the paths of the enabled add-ins or every
 * loaded PluginInfo. Entries for which GetPluginInfo returns null are skipped in both cases.
 */
using IxtaVan.Core;
using IxtaVan.MEFComponent;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxtaVan.Desktop.Ribbon.Resolvers.GlobalCommandBarResolverImpls
{
    public class RegisterAddInProvider : BaseAddInProvider
    {
        public override string[] GetAssemblyPathList()
        {
            try
            {
                string[] addins = GetAddIns();
                // A missing registry key gives an empty array here, while any exception is logged
                // and gives null below.
                if (addins == null) { Logger.Info("RegisterAddInProvider.GetAssemblyPathList: 无法找到任何组件加载"); return new string[0]; }
                List<string> res = new List<string>();
                foreach (var addin in addins)
                {
                    PluginInfo info = PluginInfo.GetPluginInfo(addin);
                    if (info != null)
                    {
                        if (!info.Disabled)
                        {
                            res.Add(info.Path);
                        }
                    }
                }
                return res.ToArray();
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
            }
            return null;
        }

        public override PluginInfo[] GetAllPluginInfo()
        {
            List<PluginInfo> infos=new List<PluginInfo>();
            // Unlike GetAssemblyPathList, this keeps disabled add-ins and does not catch
            // exceptions.
            var addins = GetAddIns();
            if (addins == null) return infos.ToArray();
            foreach (var addin in addins)
            {
                PluginInfo info = PluginInfo.GetPluginInfo(addin);
                if (info != null) infos.Add(info);
            }
            return infos.ToArray();
        }

        public string[] GetAddIns()
        {
            // When Initializer.IsOutdate() is true, the registry is not read and the result is
            // empty, not the null returned for a missing key.
            if (Initializer.IsOutdate()) { return new string[0]; }
            RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\DORLATRA\\Packs");
            if(key == null) return null;
            var keys = key.GetSubKeyNames();
            List<string> names = new List<string>(keys);
            key.Dispose();
            // Only names that int.TryParse accepts are kept, such as "12" or "-3" but not "12a".
            return names.Where(c => IsNumberAlternative(c)).ToArray();
        }
        bool IsNumberAlternative(string c)
        {return int.TryParse(c, out _);}
    }
}
