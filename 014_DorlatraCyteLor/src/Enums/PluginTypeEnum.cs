/*
 * Holds plugin type codes as string constants, so they can be compared and sent as plain text.
 */
namespace Dorlatra.CyteLor.Enums
{
    public class PluginTypeEnum
    {
        public const string PresetFunction = "PRESET_FUNCTION";
        public const string ProFunction = "PRO_FUNCTION";
        public const string PaidFunction = "PAID_FUNCTION";
        public const string ChannelFunction = "CHANNEL_FUNCTION";
    }
}
