/*
 * Maps between the tool's animation categories and PowerPoint native effect types, and picks the
 * brush and SVG icon shown for each category. ResolveNativeAnimType starts from the category
 * default given by ToNativeAnimType, then keeps or converts an existing classic effect's type;
 * GetAnimTypeEnum maps a native type back to a category. The three file methods share one
 * convention: a first byte of 0x50 with no read-only attribute is the writable state, and 0x51
 * plus the read-only attribute is the locked state.
 */
using IxtaVan.Core.Animation;
using IxtaVan.Desktop.Animation.Anyi;
using IxtaVan.Desktop.Helper;
using IxtaVan.Desktop.ViewModels.Anyi;
using Microsoft.Office.Interop.PowerPoint;
using System;
using static IxtaVan.Core.Animation.NativeAnimEffects;

namespace AnimHelperHost
{
    using System.IO;
    using System.Windows.Media;
    using System.Windows.Markup;
    using static IxtaVan.Core.Animation.NativeAnimAbstractType;
    using Brush = System.Windows.Media.Brush;

    static class AnimationHelper
    {
        internal static NativeAnimType ToNativeAnimType(AdvancedNativeAnimTypeEnum animType)
        {
            switch (animType)
            {
                case AdvancedNativeAnimTypeEnum.Enter: return NativeAnimEffects.FadeIn;
                case AdvancedNativeAnimTypeEnum.Emphasis: return NativeAnimEffects.Teeter;
                case AdvancedNativeAnimTypeEnum.Exit: return NativeAnimEffects.FadeOut;
                case AdvancedNativeAnimTypeEnum.Path: return NativeAnimEffects.PathStar;
                // Custom and any unlisted category have no default effect and get Empty.
                default: return NativeAnimEffects.Empty;
            }
        }

        internal static NativeAnimType ResolveNativeAnimType(AnyiEffectBase effect, AdvancedNativeAnimTypeEnum animType)
        {
            NativeAnimType resultEffect = ToNativeAnimType(animType);

            if (effect is AnImClassicEffect classicEffect)
            {
                if (classicEffect.EffectInformation == null) return resultEffect;
                var eInfoType = classicEffect.EffectInformation.NativeType;
                var eInfoAbs = eInfoType.GetAbstactType();
                var targetAbs = resultEffect.GetAbstactType();
                // An effect with Appear's type id swaps to its counterpart instead of the default:
                // switched to Exit it returns Disappear, and switched to Enter it returns Appear.
                if (AppearIsDisAppearConvert(eInfoType, targetAbs))
                {
                    return AppearConvert(targetAbs);
                }
                // When the existing effect already belongs to the target category, its own type is
                // kept; otherwise the category default from ToNativeAnimType is returned.
                if (targetAbs == eInfoAbs)
                {
                    if (Empty.Equals(resultEffect) && animType == AdvancedNativeAnimTypeEnum.Enter)
                    {
                        resultEffect = NativeAnimEffects.FadeIn;
                    }
                    else
                    {
                        resultEffect = classicEffect.EffectInformation.NativeType;
                    };
                    return resultEffect;
                }
            }
            return resultEffect;
        }

        /// <summary>
        /// Matches on EffectTypeId alone, so any type sharing Appear's id counts whatever its
        /// category; only Enter or Exit targets qualify.
        /// </summary>
        static bool AppearIsDisAppearConvert(NativeAnimType gotType, NativeAnimAbstractType gotAbs)
        {
            var appearTypeId = Appear.EffectTypeId;
            var gotId = gotType.EffectTypeId;
            if (appearTypeId != gotId) return false;
            return gotAbs is Exit or Enter;
        }

        static NativeAnimType AppearConvert(NativeAnimAbstractType gotType)
        {
            if (gotType == Exit) return Disappear;
            if (gotType == Enter) return Appear;
            // ResolveNativeAnimType calls this only after AppearIsDisAppearConvert confirmed Exit
            // or Enter, so this throw is not reached from there.
            throw new Exception($"AnyiHelper.AppearConvert: 遇到无法预期的转换类型 {gotType}");
        }


        internal static Uri GetEffectIconUri(string name)
        {
            var assemlyName = "IxtaVan.Desktop";
            string fileUri = $"pack://application:,,,/{assemlyName};component/Resources/Assets/EffectLibraryAssets/EffectIcons/";
            // The name gets a .svg extension under the EffectIcons resource folder of the
            // IxtaVan.Desktop assembly, so it must match a compiled resource file name.
            Uri uri = new Uri($"{fileUri}{name}.svg");
            return uri;
        }

        internal static Brush GetAnimTypeBrush(AdvancedNativeAnimTypeEnum type)
        {
            switch (type)
            {
                case AdvancedNativeAnimTypeEnum.Enter: return SolidColorBrushHelper.FromHex("#0D9E64");
                case AdvancedNativeAnimTypeEnum.Emphasis: return SolidColorBrushHelper.FromHex("#FABC2A");
                case AdvancedNativeAnimTypeEnum.Exit: return SolidColorBrushHelper.FromHex("#E62929");
                case AdvancedNativeAnimTypeEnum.Path: return SolidColorBrushHelper.FromHex("#309EF2");
                case AdvancedNativeAnimTypeEnum.Custom: return SolidColorBrushHelper.FromHex("#AD2BF3");
            }
            // Custom and any value not listed share the same color.
            return SolidColorBrushHelper.FromHex("#AD2BF3");
        }

        internal static AdvancedNativeAnimTypeEnum GetAnimTypeEnum(AnImClassicEffect eInfo)
        {
            // Empty maps to Custom before its abstract type is looked at.
            if (NativeAnimEffects.Empty.Equals(eInfo.NativeType))
            {
                return AdvancedNativeAnimTypeEnum.Custom;
            }
            var eInfotype = eInfo.NativeType.GetAbstactType();
            switch (eInfotype)
            {
                case Enter: return AdvancedNativeAnimTypeEnum.Enter;
                case Exit: return AdvancedNativeAnimTypeEnum.Exit;
                case Emphasis: return AdvancedNativeAnimTypeEnum.Emphasis;
                case NativeAnimAbstractType.Path: return AdvancedNativeAnimTypeEnum.Path;
            }
            // Native types whose abstract type is none of the four categories also become Custom.
            return AdvancedNativeAnimTypeEnum.Custom;
        }

        internal static void MarkFileReadOnly(string filePath)
        {
            using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.ReadWrite))
            {
                int firstByte = fileStream.ReadByte();
                // ReadByte returns -1 for an empty file; that case and a zero first byte leave
                // both the file and its attributes untouched.
                if (firstByte <= 0) return;

                if (firstByte != 0x50 /* 是否存在 P */) return;

                fileStream.Seek(0, SeekOrigin.Begin);
                fileStream.WriteByte(0x51);
            }
            // The attribute is set only after the stream is closed, since a read-only file can't
            // be opened for ReadWrite.
            File.SetAttributes(filePath, FileAttributes.ReadOnly);
        }

        internal static void MarkFileWritable(string filePath)
        {
            using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.ReadWrite))
            {
                int firstByte = fileStream.ReadByte();
                if (firstByte <= 0) return;
                if (firstByte == 0x50) return;  // 存在 P 证明已解锁。

                fileStream.Seek(0, SeekOrigin.Begin);
                fileStream.WriteByte(0x50);
            }
            // FileAttributes.Normal replaces every attribute, so flags such as hidden or archive
            // are cleared too, not just ReadOnly.
            File.SetAttributes(filePath, FileAttributes.Normal);
        }

        internal static bool NeedsFlagUpdate(string filePath)
        {
            var hasReadOnly = File.GetAttributes(filePath).HasFlag(FileAttributes.ReadOnly);
            // Reports true unless the file has no read-only attribute and starts with 0x50; an
            // empty file or a zero first byte also reports true.
            if (hasReadOnly) return true;
            using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                int firstByte = fileStream.ReadByte();

                if (firstByte <= 0) return true;
                return firstByte != 0x50 /* 是否存在 P */;
            }
        }
    }
}
