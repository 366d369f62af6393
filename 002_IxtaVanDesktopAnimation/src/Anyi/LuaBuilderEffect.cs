/*
 * An effect described by Lua source in LuaCode, with its Type set to LuaBuilder.
 * LuaBuilderParameter describes one named, typed parameter with a description, allowed enum
 * values, and default enum, number and string values.
 */
using System;
using System.Collections.Generic;
using st = System.IO;

namespace IxtaVan.Desktop.Animation.Anyi
{
    /// <summary>
    /// 使用 Lua 语言构建动画效果。
    /// </summary>
    public class LuaBuilderEffect : AnyiEffectBase
    {
        public string LuaCode { get; set; }


        public LuaBuilderEffect() : base()
        {
            this.Type = AnyiEffectType.LuaBuilder;
        }

    }

    public class LuaBuilderParameter
    {
        public string Name { get; set; }

        public LuaBuilderParameterEnum Type { get; set; }

        public string Description { get; set; }

        public List<String> EnumList { get; set; } = new List<string>();

        public string DefaultEnumValue { get; set; }

        public double DefaultNumberValue { get; set; }

        public string DefaultStringValue { get; set; }

    }
}
