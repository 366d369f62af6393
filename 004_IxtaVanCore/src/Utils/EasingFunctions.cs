/*
 * Enumerations that name easing function shapes and their in, out or in-out mode.
 */
using System;

namespace IxtaVan.Core.Utils
{
    public enum EasingFunctionType
    {
        Linear,
        Quartic,
        Random,
        Bounced,
    }

    public enum EasingFunctionModeType
    {
        Mode_In,
        Mode_Out,
        Mode_InOut,
    }
}
