/*
 * Pairs a display string with an abstract animation type taken from a PowerPoint Effect. The type
 * is worked out once, in the constructor, and then stored.
 */
using IxtaVan.Core.Animation;
using CommunityToolkit.Mvvm.DependencyInjection;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Windows;
using Path = System.IO.Path;

namespace IxtaVan.Desktop.Windows
{
    public class TimeEffectInfo
    {
        /// <summary>
        /// 显示信息
        /// </summary>
        public string DisplayInfo { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public NativeAnimAbstractType Type { get; set; }
        public TimeEffectInfo(string info, Effect effect)
        {
            DisplayInfo = info;
            // Type is read from the effect only here, so it is not refreshed if the effect changes
            // later.
            Type = NativeAnimType.GetAbstactType(effect);
        }
    }
}
