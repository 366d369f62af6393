/*
 * Builds a fixed catalogue of the presentation program's built-in animation effects once per run
 * and answers lookups against it. The static constructor first fills the effect tables, keyed both
 * by MsoAnimEffect and by Chinese name, and then a separate table from name to behaviour code.
 * Nothing in the class changes these tables afterwards. Effects registered with separate entry and
 * exit names are also marked exit-capable, and that mark drives CanExit and TryGetReverseExit.
 * GetNativeAnimType reads an Effect's type and its Exit flag, picks the entry or the exit name,
 * and returns a NativeAnimType built from the record under that name. The same Chinese names are
 * the keys for GetNativeAnimEffect and GetBehaviorCode.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Collections.Generic;
using IxtaVan.Core.Utils;

namespace IxtaVan.Core.Animation
{
    /// <summary>
    /// Holds only static state. The lookup tables are created by field initializers, which run
    /// before the static constructor body, so they already exist when the Init methods fill them.
    /// </summary>
    internal static class AnimEffectData
    {
        /// <summary>
        /// Holds the effects registered through the three-argument AddAnimEffectRecord. Membership
        /// alone decides CanExit, so single-name records such as 放大缩小 and every record from 填充颜色
        /// onward are absent.
        /// </summary>
        private static HashSet<MsoAnimEffect> _canExitAnimTypeHashSet = new HashSet<MsoAnimEffect>();
        private static Dictionary<string, MsoAnimType> _typedic2 = new Dictionary<string, MsoAnimType>();
        /// <summary>
        /// Maps each property to its display name. GetPropertyNameFromMsoAnimProperty reads it, and
        /// GetAvaliableAnimPropertyTypeList indexes it directly.
        /// </summary>
        private static Dictionary<MsoAnimProperty, string> _propdic1 = new Dictionary<MsoAnimProperty, string>();
        /// <summary>
        /// The reverse of _propdic1, from name to property. GetPropertyTypeFromName reads it.
        /// </summary>
        private static Dictionary<string, MsoAnimProperty> _propdic2 = new Dictionary<string, MsoAnimProperty>();
        /// <summary>
        /// Maps each effect to its entry name and exit name. Single-name records store the same
        /// string in both slots, so the exit switch in GetNativeAnimType cannot change their key.
        /// </summary>
        private static Dictionary<MsoAnimEffect, Tuple<string, string>> _animtypedic1 = new Dictionary<MsoAnimEffect, Tuple<string, string>>();
        /// <summary>
        /// Maps each Chinese name to its stored NativeAnimType. The first constructor argument is
        /// the MsoAnimEffect as an integer. Entry and single-name records get 0 as the second
        /// argument and exit records get -1. Names must be unique across all records, because
        /// Dictionary.Add throws on a repeat.
        /// </summary>
        private static Dictionary<string, NativeAnimType> _animtypedic2 = new Dictionary<string, NativeAnimType>();
        /// <summary>
        /// Maps each Chinese effect name to its behaviour code string. InitAllNativeBehaviorCode
        /// fills it and only GetBehaviorCode reads it.
        /// </summary>
        private static Dictionary<string, string> _animbhvcodedic = new Dictionary<string, string>();
        /// <summary>
        /// 构造函数
        /// </summary>
        static AnimEffectData()
        {
            // The Init methods fill separate tables, so none depends on another running
            // first. A duplicate key makes Dictionary.Add throw here, and the runtime turns that
            // into a TypeInitializationException on the first use of the class and on every later
            // use.
            InitAllNativeEffectType();
            InitAllNativeBehaviorCode();
            InitAllPropertyNames();
        }

        /// <summary>
        /// 初始化动画属性名称
        /// </summary>
        private static void InitAllPropertyNames()
        {
            foreach (MsoAnimProperty prop in new[] { MsoAnimProperty.msoAnimVisibility, MsoAnimProperty.msoAnimX, MsoAnimProperty.msoAnimY, MsoAnimProperty.msoAnimWidth, MsoAnimProperty.msoAnimHeight, MsoAnimProperty.msoAnimRotation, MsoAnimProperty.msoAnimOpacity })
            {
                _propdic1.Add(prop, prop.ToString());
                _propdic2.Add(prop.ToString(), prop);
            }
        }
        /// <summary>
        /// 初始化效果类型
        /// </summary>
        private static void InitAllNativeEffectType()
        {
            // 自定义 uses the single-name form, so Custom is never exit-capable, and a Custom effect
            // with Exit set still maps to 自定义.
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectCustom, "自定义");
            // Two-name form: 出现 becomes the entry record (second argument 0), 消失 becomes the exit
            // record (-1), and Appear joins the exit-capable set.
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectAppear, "出现", "消失");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectFade, "淡入", "淡出");
            // 放大缩小 and 陀螺旋 sit among the entry/exit pairs but use the single-name form. CanExit is
            // false for them, and GetNativeAnimType returns the same record whatever the Exit flag
            // says.
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectGrowShrink, "放大缩小");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectSpin, "陀螺旋");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectBlinds, "百叶窗进入", "百叶窗退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectWipe, "擦除进入", "擦除退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectFly, "飞入", "飞出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectBox, "盒状进入", "盒状退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectStrips, "阶梯状进入", "阶梯状退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectDiamond, "菱形进入", "菱形退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectWheel, "轮子进入", "轮子退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectSplit, "劈裂进入", "劈裂退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectCheckerboard, "棋盘进入", "棋盘退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPeek, "切入进入", "切入退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPlus, "十字形扩展进入", "十字形扩展退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectRandomBars, "随机线条进入", "随机线条退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectDissolve, "向内溶解进入", "向内溶解退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectWedge, "楔入进入", "楔入退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectCircle, "圆形扩展进入", "圆形扩展退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectFadedZoom, "缩放进入", "缩放退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectFadedSwivel, "旋转进入", "旋转退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectExpand, "展开进入", "展开退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectGrowAndTurn, "翻转式由远及近进入", "翻转式由远及近退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectSpinner, "回旋进入", "回旋退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectZoom, "基本缩放进入", "基本缩放退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectAscend, "上浮进入", "上浮退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectStretch, "伸展进入", "伸展退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectRiseUp, "升起进入", "升起退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectDescend, "下浮进入", "下浮退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectStretchy, "压缩进入", "压缩退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectCenterRevolve, "中心旋转进入", "中心旋转退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectBounce, "弹跳进入", "弹跳退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectSwish, "掉落进入", "掉落退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectBoomerang, "飞旋进入", "飞旋退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectFloat, "浮动进入", "浮动退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectWhip, "挥鞭式进入", "挥鞭式退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectSwivel, "基本旋转进入", "基本旋转退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectFlip, "空翻进入", "空翻退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectSpiral, "螺旋飞入", "螺旋飞出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectArcUp, "曲线向上进入", "曲线向上退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPinwheel, "玩具风车进入", "玩具风车退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectCredits, "字幕式进入", "字幕式退出");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectFold, "折叠进入", "折叠退出");
            // From here to the end every record uses the single-name form. None of these effects
            // is exit-capable, and all their records carry 0 as the second NativeAnimType
            // argument.
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectChangeFillColor, "填充颜色");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectTransparency, "透明");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectChangeLineColor, "线条颜色");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectChangeFontColor, "字体颜色");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectLighten, "变淡");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectComplementaryColor, "补色");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectComplementaryColor2, "补色2");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectDesaturate, "不饱和");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectContrastingColor, "对比色");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectColorBlend, "对象颜色");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectBrushOnColor, "画笔颜色");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectBoldFlash, "加粗闪烁");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectDarken, "加深");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectFlashBulb, "脉冲");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectBrushOnUnderline, "下划线");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectFlicker, "彩色脉冲");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectGrowWithColor, "彩色延伸");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectTeeter, "跷跷板");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectShimmer, "闪现");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectWave, "波浪形翻动");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectBoldReveal, "加粗展示");
            // The Path-named effects follow, and InitAllNativeBehaviorCode gives each of them the
            // code m.
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathOctagon, "八边形");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPath8PointStar, "八角星");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathEqualTriangle, "等边三角形");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathFootball, "橄榄球形");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathTeardrop, "泪滴形");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathDiamond, "菱形");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathHexagon, "六边形");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPath6PointStar, "六角星");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathParallelogram, "平行四边形");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPath4PointStar, "四角星");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathTrapezoid, "梯形");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathPentagon, "五边形");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPath5PointStar, "五角星");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathHeart, "心形");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathCrescentMoon, "新月形");
            // 圆形扩展 without a suffix is a different key from the Circle pair's 圆形扩展进入 and 圆形扩展退出,
            // so all three fit in _animtypedic2 without a clash. The same holds for 十字形扩展 and 菱形.
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathCircle, "圆形扩展");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathSquare, "正方形");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathRightTriangle, "直角三角形");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathSCurve1, "S 形曲线 1");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathSCurve2, "S 形曲线 2");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathWave, "波浪形曲线");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathSpring, "弹簧");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathDiagonalUpRight, "对角线向右上");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathDiagonalDownRight, "对角线向右下");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathFunnel, "漏斗");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathSpiralRight, "螺旋向右");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathSpiralLeft, "螺旋向左");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathDecayingWave, "衰减波");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathZigzag, "弯弯曲曲");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathUp, "向上");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathArcUp, "向上弧线");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathTurnUp, "向上转");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathDown, "向下");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathArcDown, "向下弧线");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathStairsDown, "向下阶梯");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathTurnDown, "向下转");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathRight, "向右");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathBounceRight, "向右弹跳");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathArcRight, "向右弧线");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathTurnUpRight, "向右上转");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathCurvyRight, "向右弯曲");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathTurnRight, "向右下转");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathLeft, "向左");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathBounceLeft, "向左弹跳");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathArcLeft, "向左弧线");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathCurvyLeft, "向左弯曲");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathHeartbeat, "心跳");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathSineWave, "正弦波");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathVerticalFigure8, "垂直数字 8");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathBean, "豆荚");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathPeanut, "花生");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathPointyStar, "尖角星");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathLoopdeLoop, "涟漪");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathSwoosh, "飘扬形");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathInvertedTriangle, "三角结");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathPlus, "十字形扩展");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathFigure8Four, "双八串接");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathHorizontalFigure8, "水平数字 8");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathCurvedX, "弯曲的 X");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathCurvyStar, "弯曲的星形");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathCurvedSquare, "圆角正方形");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathInvertedSquare, "正方形结");
            AddAnimEffectRecord(MsoAnimEffect.msoAnimEffectPathNeutron, "中子");


        }

        /// <summary>
        /// 初始化所有原生效果类型的行为代码
        /// </summary>
        private static void InitAllNativeBehaviorCode()
        {
            // Keys must match the names registered in InitAllNativeEffectType character for
            // character, spaces included as in S 形曲线 1. Otherwise GetBehaviorCode returns an empty
            // string for that effect.
            AddNativeBehaviorCode("自定义", "s");
            AddNativeBehaviorCode("出现", "s");
            AddNativeBehaviorCode("消失", "s");
            // For most pairs the exit code is the entry code with its leading s moved to the end:
            // sf for 淡入 and fs for 淡出, or spp for 飞入 and pps for 飞出.
            AddNativeBehaviorCode("淡入", "sf");
            AddNativeBehaviorCode("淡出", "fs");
            AddNativeBehaviorCode("放大缩小", "c");
            AddNativeBehaviorCode("陀螺旋", "r");
            AddNativeBehaviorCode("百叶窗进入", "sf");
            AddNativeBehaviorCode("百叶窗退出", "fs");
            AddNativeBehaviorCode("擦除进入", "sf");
            AddNativeBehaviorCode("擦除退出", "fs");
            AddNativeBehaviorCode("飞入", "spp");
            AddNativeBehaviorCode("飞出", "pps");
            AddNativeBehaviorCode("盒状进入", "sf");
            AddNativeBehaviorCode("盒状退出", "fs");
            AddNativeBehaviorCode("阶梯状进入", "sf");
            AddNativeBehaviorCode("阶梯状退出", "fs");
            AddNativeBehaviorCode("菱形进入", "sf");
            AddNativeBehaviorCode("菱形退出", "fs");
            AddNativeBehaviorCode("轮子进入", "sf");
            AddNativeBehaviorCode("轮子退出", "fs");
            AddNativeBehaviorCode("劈裂进入", "sf");
            AddNativeBehaviorCode("劈裂退出", "fs");
            AddNativeBehaviorCode("棋盘进入", "sf");
            AddNativeBehaviorCode("棋盘退出", "fs");
            AddNativeBehaviorCode("切入进入", "spf");
            AddNativeBehaviorCode("切入退出", "pfs");
            AddNativeBehaviorCode("十字形扩展进入", "sf");
            AddNativeBehaviorCode("十字形扩展退出", "fs");
            AddNativeBehaviorCode("随机线条进入", "sf");
            AddNativeBehaviorCode("随机线条退出", "fs");
            AddNativeBehaviorCode("向内溶解进入", "sf");
            AddNativeBehaviorCode("向内溶解退出", "fs");
            AddNativeBehaviorCode("楔入进入", "sf");
            AddNativeBehaviorCode("楔入退出", "fs");
            AddNativeBehaviorCode("圆形扩展进入", "sf");
            AddNativeBehaviorCode("圆形扩展退出", "fs");
            AddNativeBehaviorCode("缩放进入", "sppf");
            AddNativeBehaviorCode("缩放退出", "ppfs");
            AddNativeBehaviorCode("旋转进入", "sfpp");
            AddNativeBehaviorCode("旋转退出", "fpps");
            AddNativeBehaviorCode("展开进入", "sppf");
            AddNativeBehaviorCode("展开退出", "ppfs");
            AddNativeBehaviorCode("翻转式由远及近进入", "spppf");
            AddNativeBehaviorCode("翻转式由远及近退出", "pppfs");
            AddNativeBehaviorCode("回旋进入", "spppf");	//（3D）回旋效果行为代码，该效果包括“回旋进入”、“回旋退出”
            AddNativeBehaviorCode("回旋退出", "pppfs");       //（3D）回旋效果行为代码，该效果包括“回旋进入”、“回旋退出”
            AddNativeBehaviorCode("基本缩放进入", "spp");             // 基本缩放效果行为代码，该效果包括“放大缩小”、“基本缩放进入”、“基本缩放退出	
            AddNativeBehaviorCode("基本缩放退出", "pps");             // 基本缩放效果行为代码，该效果包括“放大缩小”、“基本缩放进入”、“基本缩放退出
            AddNativeBehaviorCode("上浮进入", "sfpp");               // 上浮效果行为代码，该效果包括“上浮进入”和“上浮退出”
            AddNativeBehaviorCode("上浮退出", "fpps");               // 上浮效果行为代码，该效果包括“上浮进入”和“上浮退出”
            AddNativeBehaviorCode("伸展进入", "spp");
            AddNativeBehaviorCode("伸展退出", "pps");
            AddNativeBehaviorCode("升起进入", "sfppp");
            AddNativeBehaviorCode("升起退出", "fppps");
            AddNativeBehaviorCode("下浮进入", "sfpp");               // 下浮效果行为代码，该效果包括“下浮进入”和“下浮退出”	
            AddNativeBehaviorCode("下浮退出", "fpps");               // 下浮效果行为代码，该效果包括“下浮进入”和“下浮退出”
            AddNativeBehaviorCode("压缩进入", "sppf");
            AddNativeBehaviorCode("压缩退出", "ppfs");
            AddNativeBehaviorCode("中心旋转进入", "sfpppp");	  // 中心旋转进入效果行为代码，该效果包括“中心旋转进入”和“中心旋转退出”
            AddNativeBehaviorCode("中心旋转退出", "ppppfs");      // 中心旋转退出效果行为代码，该效果包括“中心旋转进入”和“中心旋转退出”
            // The 弹跳 pair breaks that mirroring. The exit code has seven p where the entry code
            // has five, so it is not a rotation of the entry code.
            AddNativeBehaviorCode("弹跳进入", "sfpppppcccccccc");    // 基本弹跳效果行为代码，该效果包括“弹跳进入”和“弹跳退出”		
            AddNativeBehaviorCode("弹跳退出", "fpppppppccccccccs");  // 基本弹跳效果行为代码，该效果包括“弹跳进入”和“弹跳退出”
            // 掉落 differs as well: the entry code sspppp starts with two s, while the exit code pps
            // is shorter.
            AddNativeBehaviorCode("掉落进入", "sspppp");        // 	掉落效果行为代码，该效果包括“掉落进入”和“掉落退出”
            AddNativeBehaviorCode("掉落退出", "pps");             //	掉落效果行为代码，该效果包括“掉落进入”和“掉落退出”
            AddNativeBehaviorCode("飞旋进入", "spppppppf");		// 飞旋效果行为代码，该效果包括“飞旋进入”和“飞旋退出”
            AddNativeBehaviorCode("飞旋退出", "fppppppps");	    // 飞旋效果行为代码，该效果包括“飞旋进入”和“飞旋退出”
            AddNativeBehaviorCode("浮动进入", "sfppppp");	    // 浮动效果行为代码，该效果包括“浮动进入”和“浮动退出”
            AddNativeBehaviorCode("浮动退出", "fppppps");           // 浮动效果行为代码，该效果包括“浮动进入”和“浮动退出”
            AddNativeBehaviorCode("挥鞭式进入", "sppppf");          // 挥鞭式效果行为代码，该效果包括“挥鞭式进入”和“挥鞭式退出”
            AddNativeBehaviorCode("挥鞭式退出", "ppppfs");          // 挥鞭式效果行为代码，该效果包括“挥鞭式进入”和“挥鞭式退出”
            AddNativeBehaviorCode("基本旋转进入", "spp");             // 旋转效果行为代码，该效果包括“陀螺旋”、“基本旋转进入”、“基本旋转退出“
            AddNativeBehaviorCode("基本旋转退出", "pps");             // 旋转效果行为代码，该效果包括“陀螺旋”、“基本旋转进入”、“基本旋转退出“
            AddNativeBehaviorCode("空翻进入", "spppr");             // （3D）翻转效果行为代码，该效果包含“空翻进入”、“空翻退出”
            AddNativeBehaviorCode("空翻退出", "ppprs");             // （3D）翻转效果行为代码，该效果包含“空翻进入”、“空翻退出”
            AddNativeBehaviorCode("螺旋飞入", "spppp");               // 螺旋飞入效果行为代码，该效果包括“螺旋飞入”和“螺旋飞出”
            AddNativeBehaviorCode("螺旋飞出", "pppps");               // 螺旋飞入效果行为代码，该效果包括“螺旋飞入”和“螺旋飞出”
            AddNativeBehaviorCode("曲线向上进入", "scmf");                     // “曲线向上”效果行为代码，该效果包括“曲线向上进入”和“曲线向上退出”
            AddNativeBehaviorCode("曲线向上退出", "cmfs");                     // “曲线向上”效果行为代码，该效果包括“曲线向上进入”和“曲线向上退出”
            AddNativeBehaviorCode("玩具风车进入", "sfppp");                    // （3D）旋转效果行为代码，该效果包含“玩具风车进入”、“玩具风车退出”
            AddNativeBehaviorCode("玩具风车退出", "fppps");                    // （3D）旋转效果行为代码，该效果包含“玩具风车进入”、“玩具风车退出”
            AddNativeBehaviorCode("字幕式进入", "spp");                           // （3D）飞行效果行为代码，该效果包含“字幕式进入”、“字幕式退出”
            AddNativeBehaviorCode("字幕式退出", "pps");                           // （3D）飞行效果行为代码，该效果包含“字幕式进入”、“字幕式退出”
            AddNativeBehaviorCode("折叠进入", "sppppf");
            AddNativeBehaviorCode("折叠退出", "ppppfs");
            // From 填充颜色 on, every name belongs to a single-name record, so each has exactly one
            // code and no exit partner.
            AddNativeBehaviorCode("填充颜色", "xss");                    // “填充颜色”效果行为代码
            AddNativeBehaviorCode("透明", "sf");                         // “透明”效果行为代码
            AddNativeBehaviorCode("线条颜色", "xs");                    // “线条颜色”效果行为代码
            AddNativeBehaviorCode("字体颜色", "x");                    // “字体颜色”效果行为代码
            AddNativeBehaviorCode("变淡", "xxxs");                    // “变淡”效果行为代码
            AddNativeBehaviorCode("补色", "xxxs");                    // “补色”效果行为代码
            AddNativeBehaviorCode("补色2", "xxxs");                    // “补色2”效果行为代码
            AddNativeBehaviorCode("不饱和", "xxxs");                    // “不饱和”效果行为代码
            AddNativeBehaviorCode("对比色", "xxxs");                    // “对比色”效果行为代码
            AddNativeBehaviorCode("对象颜色", "xxss");                    // “对象颜色”效果行为代码
            AddNativeBehaviorCode("画笔颜色", "sss");             // “画笔颜色”效果行为代码
            AddNativeBehaviorCode("加粗闪烁", "p");             // “加粗闪烁”效果行为代码
            AddNativeBehaviorCode("加深", "xxxs");                    // “加深”效果行为代码
            AddNativeBehaviorCode("脉冲", "fc");                    // “脉冲”效果行为代码
            AddNativeBehaviorCode("下划线", "s");             // “下划线”效果行为代码
            AddNativeBehaviorCode("彩色脉冲", "xxss");                    // “彩色脉冲”效果行为代码
            AddNativeBehaviorCode("彩色延伸", "xxsp");                    // “彩色延伸”效果行为代码
            AddNativeBehaviorCode("跷跷板", "rrrrr");                  // “跷跷板”效果行为代码
            AddNativeBehaviorCode("闪现", "cppr");                    // “闪现”效果行为代码
            AddNativeBehaviorCode("波浪形翻动", "mrrrr");                    // “波浪形翻动”效果行为代码
            AddNativeBehaviorCode("加粗展示", "s");             // “加粗展示”效果行为代码
            // Every Path-named effect shares the one-letter code m.
            AddNativeBehaviorCode("八边形", "m");               // “八边形”效果行为代码
            AddNativeBehaviorCode("八角星", "m");               // “八角星”效果行为代码
            AddNativeBehaviorCode("等边三角形", "m");               // “等边三角形”效果行为代码
            AddNativeBehaviorCode("橄榄球形", "m");               // “橄榄球形”效果行为代码
            AddNativeBehaviorCode("泪滴形", "m");               // “泪滴形”效果行为代码
            AddNativeBehaviorCode("菱形", "m");               // “菱形”效果行为代码
            AddNativeBehaviorCode("六边形", "m");               // “六边形”效果行为代码
            AddNativeBehaviorCode("六角星", "m");               // “六角星”效果行为代码
            AddNativeBehaviorCode("平行四边形", "m");               // “平行四边形”效果行为代码
            AddNativeBehaviorCode("四角星", "m");               // “四角星”效果行为代码
            AddNativeBehaviorCode("梯形", "m");               // “梯形”效果行为代码
            AddNativeBehaviorCode("五边形", "m");               // “五边形”效果行为代码
            AddNativeBehaviorCode("五角星", "m");               // “五角星”效果行为代码
            AddNativeBehaviorCode("心形", "m");               // “心形”效果行为代码
            AddNativeBehaviorCode("新月形", "m");               // “新月形”效果行为代码
            AddNativeBehaviorCode("圆形扩展", "m");               // “圆形扩展”效果行为代码
            AddNativeBehaviorCode("正方形", "m");               // “正方形”效果行为代码
            AddNativeBehaviorCode("直角三角形", "m");               // “直角三角形”效果行为代码
            AddNativeBehaviorCode("S 形曲线 1", "m");               // “S 形曲线 1”效果行为代码
            AddNativeBehaviorCode("S 形曲线 2", "m");               // “S 形曲线 2”效果行为代码
            AddNativeBehaviorCode("波浪形曲线", "m");               // “波浪形曲线”效果行为代码。
            AddNativeBehaviorCode("弹簧", "m");               // “弹簧”效果行为代码
            AddNativeBehaviorCode("对角线向右上", "m");               // “对角线向右上”效果行为代码
            AddNativeBehaviorCode("对角线向右下", "m");               // “对角线向右下”效果行为代码
            AddNativeBehaviorCode("漏斗", "m");               // “漏斗”效果行为代码   
            AddNativeBehaviorCode("螺旋向右", "m");               // “螺旋向右”效果行为代码
            AddNativeBehaviorCode("螺旋向左", "m");               // “螺旋向左”效果行为代码
            AddNativeBehaviorCode("衰减波", "m");               // “衰减波”效果行为代码
            AddNativeBehaviorCode("弯弯曲曲", "m");               // “弯弯曲曲”效果行为代码
            AddNativeBehaviorCode("向上", "m");               // “向上”效果行为代码
            AddNativeBehaviorCode("向上弧线", "m");               // “向上弧线”效果行为代码
            AddNativeBehaviorCode("向上转", "m");               // “向上转”效果行为代码
            AddNativeBehaviorCode("向下", "m");               // “向下”效果行为代码
            AddNativeBehaviorCode("向下弧线", "m");               // “向下弧线”效果行为代码
            AddNativeBehaviorCode("向下阶梯", "m");               // “向下阶梯”效果行为代码
            AddNativeBehaviorCode("向下转", "m");               // “向下转”效果行为代码
            AddNativeBehaviorCode("向右", "m");               // “向右”效果行为代码
            AddNativeBehaviorCode("向右弹跳", "m");               // “向右弹跳”效果行为代码
            AddNativeBehaviorCode("向右弧线", "m");               // “向右弧线”效果行为代码
            AddNativeBehaviorCode("向右上转", "m");               // “向右上转”效果行为代码
            AddNativeBehaviorCode("向右弯曲", "m");               // “向右弯曲”效果行为代码
            AddNativeBehaviorCode("向右下转", "m");               // “向右下转”效果行为代码
            AddNativeBehaviorCode("向左", "m");               // “向左”效果行为代码
            AddNativeBehaviorCode("向左弹跳", "m");               // “向左弹跳”效果行为代码
            AddNativeBehaviorCode("向左弧线", "m");               // “向左弧线”效果行为代码
            AddNativeBehaviorCode("向左弯曲", "m");               // “向左弯曲”效果行为代码
            AddNativeBehaviorCode("心跳", "m");               // “心跳”效果行为代码
            AddNativeBehaviorCode("正弦波", "m");               // “正弦波”效果行为代码
            AddNativeBehaviorCode("垂直数字 8", "m");               // “垂直数字 8”效果行为代码
            AddNativeBehaviorCode("豆荚", "m");               // “豆荚”效果行为代码
            AddNativeBehaviorCode("花生", "m");               // “花生”效果行为代码
            AddNativeBehaviorCode("尖角星", "m");               // “尖角星”效果行为代码
            AddNativeBehaviorCode("涟漪", "m");               // “涟漪”效果行为代码
            AddNativeBehaviorCode("飘扬形", "m");               // “飘扬形”效果行为代码
            AddNativeBehaviorCode("三角结", "m");               // “三角结”效果行为代码
            AddNativeBehaviorCode("十字形扩展", "m");               // “十字形扩展”效果行为代码
            AddNativeBehaviorCode("双八串接", "m");               // “双八串接”效果行为代码
            AddNativeBehaviorCode("水平数字 8", "m");               // “水平数字 8”效果行为代码
            AddNativeBehaviorCode("弯曲的 X", "m");               // “弯曲的 X”效果行为代码
            AddNativeBehaviorCode("弯曲的星形", "m");               // “弯曲的星形”效果行为代码
            AddNativeBehaviorCode("圆角正方形", "m");               // “圆角正方形”效果行为代码
            AddNativeBehaviorCode("正方形结", "m");               // “正方形结”效果行为代码
            AddNativeBehaviorCode("中子", "m");               // “中子”效果行为代码
        }

        private static void AddNativeBehaviorCode(string nativeAnimTypeName, string bhvcode)
        {
            // Add throws ArgumentException on a repeated name, and that aborts the static
            // constructor, so each name may appear only once in the list above.
            _animbhvcodedic.Add(nativeAnimTypeName, bhvcode);
        }



        /// <summary>
        /// 添加记录
        /// </summary>
        /// <param name="animType">效果类型代号</param>
        /// <param name="name">效果名称</param>
        private static void AddAnimEffectRecord(MsoAnimEffect animType, string name)
        {
            // Both tuple slots hold the same name, so asking for the exit name of this effect
            // lands on the one record.
            _animtypedic1.Add(animType, new Tuple<string, string>(name, name));

            // Gets the second argument 0, which all entry and single-name records share. Name and
            // ReplacedName start out equal.
            _animtypedic2.Add(name, new NativeAnimType((int)animType, 0) { Name = name, ReplacedName = name });

        }

        /// <summary>
        /// 添加记录
        /// </summary>
        /// <param name="animType">效果类型代号</param>
        /// <param name="name1">效果名称</param>
        /// <param name="name2">退出效果名称</param>
        private static void AddAnimEffectRecord(MsoAnimEffect animType, string name1, string name2)
        {
            // A repeated animType makes this Add throw before either name table is touched.
            _animtypedic1.Add(animType, new Tuple<string, string>(name1, name2));

            // Entry record, with 0 as the second argument, as in the single-name overload.
            _animtypedic2.Add(name1, new NativeAnimType((int)animType, 0) { Name = name1, ReplacedName = name1 });

            // Exit record. Apart from its names, it differs from the entry record only by the
            // second argument -1, while the effect number stays the same.
            _animtypedic2.Add(name2, new NativeAnimType((int)animType, -1) { Name = name2, ReplacedName = name2 });

            // This is the only place an effect joins the exit-capable set, so CanExit depends
            // solely on which overload registered the effect.
            if (!_canExitAnimTypeHashSet.Contains(animType))
            {
                _canExitAnimTypeHashSet.Add(animType);
            }

        }


        /// <summary>
        /// 是否能退出
        /// </summary>
        /// <param name="animType">动画类型</param>
        /// <returns></returns>
        public static bool CanExit(MsoAnimEffect animType)
        {
            // A pure set lookup: an effect missing from the catalogue also returns false.
            return _canExitAnimTypeHashSet.Contains(animType);
        }


        /// <summary>
        /// 是否能退出
        /// </summary>
        /// <param name="animType">动画类型</param>
        /// <returns></returns>
        public static bool CanExit(int animType)
        {
            // The cast accepts any integer, even one with no matching enum member. Such a value is
            // not in the set and returns false.
            return CanExit((MsoAnimEffect)animType);
        }


        /// <summary>
        /// 尝试获取对应退出类型的退出类型
        /// </summary>
        /// <param name="animType">动画类型</param>
        /// <param name="triState">退出状态</param>
        /// <returns></returns>
        public static bool TryGetReverseExit(MsoAnimEffect animType, out MsoTriState triState)
        {
            // Sets the value for the failure path: whenever the method returns false, the out
            // value is msoFalse.
            triState = MsoTriState.msoFalse;
            if (CanExit(animType))
            {
                // triState was just set to msoFalse, so this line always yields msoTrue. For
                // example, Fly returns true with msoTrue, and GrowShrink returns false with
                // msoFalse.
                triState = triState == MsoTriState.msoTrue ? MsoTriState.msoFalse : MsoTriState.msoTrue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 尝试获取对应退出类型的退出类型
        /// </summary>
        /// <param name="animType">动画类型</param>
        /// <param name="value">退出状态</param>
        /// <returns></returns>        
        public static bool TryGetReverseExit(MsoAnimEffect animType, out int value)
        {
            MsoTriState triState;
            // value keeps -1 when the effect is not exit-capable.
            value = -1;
            if (TryGetReverseExit(animType, out triState))
            {
                // On success this is (int)MsoTriState.msoTrue, the only state the enum overload
                // returns together with true.
                value = (int)triState;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取原生动画类型
        /// </summary>
        /// <param name="eff">特效对象</param>
        /// <returns></returns>
        public static NativeAnimType GetNativeAnimType(Effect eff)
        {
            // The helper's effect value is used only for the custom-path test. The catalogue
            // lookup below reads the type again through GetAnimEffect.
            MsoAnimEffect meffect = AnimationHelper.GetAnimEffect(eff);
            // A custom path returns NativeAnimEffects.PathStar before the Exit flag or the
            // catalogue is consulted.
            if (AnimationHelper.IsCustomPath(eff, meffect))
            {
                //自定义路径
                return NativeAnimEffects.PathStar;
            }

            // If reading EffectType throws, GetAnimEffect falls back to GrowShrink, so the result
            // is the 放大缩小 record rather than Empty.
            MsoAnimEffect type = GetAnimEffect(eff);

            // Effect types never registered in InitAllNativeEffectType return
            // NativeAnimEffects.Empty.
            if (!_animtypedic1.ContainsKey(type))
            {
                return NativeAnimEffects.Empty;
            }

            var vld = _animtypedic1[type];
            string key = vld.Item1;//进入效果
            // The exit name is chosen only when the type is an entry/exit kind and the Exit flag
            // is msoTrue. For example, Fly with Exit msoTrue gives the key 飞出 (second argument
            // -1), and Fly with msoFalse gives 飞入 (0). For single-name types the key is the same
            // either way.
            if (IsEntryExitAnimEffect(type) && eff.Exit == MsoTriState.msoTrue)//出场效果
            {
                key = vld.Item2;
            }

            // Returns Empty if a name taken from the tuple has no record in the name table.
            if (!_animtypedic2.ContainsKey(key))
            {
                return NativeAnimEffects.Empty;
            }

            // Builds a new NativeAnimType from the stored record, so the stored instance itself is
            // never returned.
            return new NativeAnimType(_animtypedic2[key]);
        }

        /// <summary>
        /// 根据原生动画类型名称获取原生动画效果
        /// </summary>
        /// <param name="nativeAnimTypeName"></param>
        /// <returns></returns>
        public static NativeAnimType GetNativeAnimEffect(string nativeAnimTypeName)
        {
            // Needs an exact ordinal match on the Chinese name, entry or exit. A null name makes
            // ContainsKey throw ArgumentNullException.
            if (!_animtypedic2.ContainsKey(nativeAnimTypeName))
            {
                return NativeAnimEffects.Empty;
            }
            // Returns a new instance, as GetNativeAnimType does. For example, 淡出 gives a record
            // with the Fade effect number and -1.
            return new NativeAnimType(_animtypedic2[nativeAnimTypeName]);
        }
        private static bool IsEntryExitAnimEffect(MsoAnimEffect type)
        {
            // Compares by the enum's numeric value, so every member at or above ChangeFillColor,
            // plus Shimmer and Custom, counts as having no separate exit form, and the Exit flag
            // is ignored for them.
            if (type == MsoAnimEffect.msoAnimEffectShimmer || type >= MsoAnimEffect.msoAnimEffectChangeFillColor || type == MsoAnimEffect.msoAnimEffectCustom)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 获取动画类型
        /// </summary>
        /// <param name="eff">特效对象</param>
        /// <returns></returns>
        private static MsoAnimEffect GetAnimEffect(Effect eff)
        {
            try
            {
                // Reading EffectType on the Effect can throw, and any exception of any type is
                // swallowed here.
                return eff.EffectType;
            }
            catch
            {
                // The fallback type is registered as 放大缩小, so a failed read still resolves to a
                // catalogue record.
                return MsoAnimEffect.msoAnimEffectGrowShrink;
            }
        }

        /// <summary>
        /// 获取动画代码
        /// </summary>
        /// <param name="nativeAnimTypeName"></param>
        /// <returns></returns>
        public static string GetBehaviorCode(string nativeAnimTypeName)
        {
            // Null, empty and whitespace-only names return an empty string without touching the
            // table, which also keeps a null key out of TryGetValue.
            if (string.IsNullOrWhiteSpace(nativeAnimTypeName))
            {
                return string.Empty;
            }
            string rvalue;
            // Needs an exact match on a name registered in InitAllNativeBehaviorCode. For example,
            // 飞出 gives pps, while an unregistered name gives an empty string, the same as a blank
            // name.
            if (_animbhvcodedic.TryGetValue(nativeAnimTypeName, out rvalue))
            {
                return rvalue;
            }
            return string.Empty;
        }


        /// <summary>
        /// 获取动画类型
        /// </summary>
        /// <param name="name">类型名称</param>
        /// <returns></returns>
        public static MsoAnimProperty GetPropertyTypeFromName(string name)
        {
            // A null name makes ContainsKey throw ArgumentNullException, and an unknown name
            // returns msoAnimNone.
            if (_propdic2.ContainsKey(name))
            {
                return _propdic2[name];
            }
            return MsoAnimProperty.msoAnimNone;
        }


        /// <summary>
        /// 获取动画属性名称
        /// </summary>
        /// <param name="animtype">动画类型对象</param>
        /// <returns></returns>
        public static string GetPropertyNameFromMsoAnimProperty(MsoAnimProperty animtype)
        {
            // Unknown properties get the fixed display text 未知 instead of an exception.
            if (_propdic1.ContainsKey(animtype))
            {
                return _propdic1[animtype];
            }
            return "未知";
        }

        /// <summary>
        /// 获取可用的动画类型名称列表
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<string> GetAvaliableAnimPropertyTypeList()
        {

            // Returns the names in a fixed order: visibility, X, Y, width, height, rotation,
            // opacity. Each entry uses the dictionary indexer, so if any of these seven properties
            // has no entry in _propdic1, the call throws KeyNotFoundException.
            return new List<string>()
            {
                _propdic1[MsoAnimProperty.msoAnimVisibility],
                _propdic1[MsoAnimProperty.msoAnimX] ,
                _propdic1[MsoAnimProperty.msoAnimY],
                _propdic1[MsoAnimProperty.msoAnimWidth],
                _propdic1[MsoAnimProperty.msoAnimHeight],
                _propdic1[MsoAnimProperty.msoAnimRotation],
                _propdic1[MsoAnimProperty.msoAnimOpacity],
            };
        }
    }
}
