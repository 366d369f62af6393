/*
 * The kinds of pack effects, written into each serialized effect, and the value kinds of a Lua
 * builder parameter.
 */
namespace IxtaVan.Desktop.Animation.Anyi
{
    public enum AnyiEffectType
    {
        AnImFormat,
        ComboWrap,
        LuaBuilder,
        RawXmlSource,
        GridContainer,
        Test,
    }

    public enum LuaBuilderParameterEnum
    {
        Enum,
        Number,
        String,
    }
}
