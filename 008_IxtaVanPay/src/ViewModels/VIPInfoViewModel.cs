/*
 * Turns one membership plan from the plan list response into a bindable model for a plan card. The
 * constructor copies the plan's fields, builds the benefit list, and then splits the plan's
 * comma-separated colour string into three hex colours. Each colour setter stores the string,
 * raises its change notice and rebuilds the matching SolidColorBrush through
 * SolidColorBrushHelper.FromHex, so a colour string and its brush always change together. All
 * other properties go through SetProperty, so bound views update on every real change.
 */
using IxtaVan.Desktop.Helper;
using CommunityToolkit.Mvvm.ComponentModel;
using Dorlatra.CyteLor.Dto.VIP;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace IxtaVan.Pay.ViewModels
{
    /// <summary>
    /// VIP卡信息模型
    /// </summary>
    public class VIPInfoViewModel : ObservableObject
    {
        /// <summary>
        /// 会员卡编码
        /// </summary>
        public long VIPCode
        {
            get { return _vipCode; }
            set { SetProperty(ref _vipCode, value); }
        }
        private long _vipCode;

        /// <summary>
        /// 会员卡名称
        /// </summary>
        public string VIPName
        {
            get { return _vipName; }
            set { SetProperty(ref _vipName, value); }
        }
        /// <summary>
        /// The constructor always assigns VIPName from the plan, so this default is replaced before
        /// any view can read it.
        /// </summary>
        private string _vipName = "月度会员";

        /// <summary>
        /// 价格
        /// </summary>
        public decimal VIPPrice
        {
            get { return _vipPrice; }
            set { SetProperty(ref _vipPrice, value); }
        }
        private decimal _vipPrice;

        /// <summary>
        /// 折扣
        /// </summary>
        public decimal Discount
        {
            get { return _discount; }
            set { SetProperty(ref _discount, value); }
        }
        private decimal _discount;

        /// <summary>
        /// 折后价格
        /// </summary>
        public decimal DiscountPrice
        {
            get { return _discountPrice; }
            set { SetProperty(ref _discountPrice, value); }
        }
        private decimal _discountPrice;


        /// <summary>
        /// 主题色1
        /// </summary>
        public string ThemeColor1
        {
            get { return _themeColor1; }
            // Unlike the other setters, this skips SetProperty's equality check, so assigning the
            // same string still raises a change notice and builds a new brush.
            set { SetThemeColor1(value); }
        }
        /// <summary>
        /// The initializer writes the field directly and does not run the setter, so ThemeBrush1 is
        /// not built from this value.
        /// </summary>
        private string _themeColor1 = "#E8FFF7";

        /// <summary>
        /// 主题色2
        /// </summary>
        public string ThemeColor2
        {
            get { return _themeColor2; }
            set { SetThemeColor2(value); }
        }
        private string _themeColor2 = "#E8FFF7";

        /// <summary>
        /// 主题色3
        /// </summary>
        public string ThemeColor3
        {
            get { return _themeColor3; }
            set { SetThemeColor3(value); }
        }
        private string _themeColor3 = "#E8FFF7";


        /// <summary>
        /// 折扣说明文字 就是【特】标签
        /// </summary>
        public string DiscountDescription
        {
            get { return _discountDescription; }
            set { SetProperty(ref _discountDescription, value); }
        }
        private string _discountDescription;

        /// <summary>
        /// 备注 就是那个标签
        /// </summary>
        public string Memo
        {
            get { return _memo; }
            set { SetProperty(ref _memo, value); }
        }
        private string _memo;

        /// <summary>
        /// VIP包含天数
        /// </summary>
        public double Days
        {
            get { return _days; }
            set { SetProperty(ref _days, value); }
        }
        /// <summary>
        /// Days is a double, so a plan can carry a fractional number of days.
        /// </summary>
        private double _days = 1;


        /// <summary>
        /// VIP包换服务清单
        /// </summary>
        public IEnumerable<string> DescList
        {
            get { return _descList; }
            set { SetProperty(ref _descList, value); }
        }
        /// <summary>
        /// Same text as the null fallback in GetDescList.
        /// </summary>
        private IEnumerable<string> _descList = new[] { "Dorlatra PRO功能开放" };


        /// <summary>
        /// VIP卡颜色/主题色1
        /// </summary>
        public SolidColorBrush ThemeBrush1
        {
            get { return _themeBrush1; }
            set { SetProperty(ref _themeBrush1, value); }
        }
        /// <summary>
        /// Stays null until a ThemeColor1 assignment runs; the constructor always makes one through
        /// SetThemeColor.
        /// </summary>
        private SolidColorBrush _themeBrush1;


        /// <summary>
        /// VIP卡颜色/主题色2
        /// </summary>
        public SolidColorBrush ThemeBrush2
        {
            get { return _themeBrush2; }
            set { SetProperty(ref _themeBrush2, value); }
        }
        private SolidColorBrush _themeBrush2;

        /// <summary>
        /// VIP卡颜色/主题色3
        /// </summary>
        public SolidColorBrush ThemeBrush3
        {
            get { return _themeBrush3; }
            set { SetProperty(ref _themeBrush3, value); }
        }
        private SolidColorBrush _themeBrush3;



        /// <summary>
        /// Colours are set last, after the scalar fields and the benefit list.
        /// </summary>
        public VIPInfoViewModel(GetVIPListResponseDto.VIPInfo vipInfo)
        {
            this.VIPCode = vipInfo.VIPCode;
            this.VIPName = vipInfo.VIPName;
            this.VIPPrice = vipInfo.VIPPrice;
            this.Discount = vipInfo.Discount;
            this.DiscountPrice = vipInfo.DiscountPrice;
            this.Days = vipInfo.Days;
            this.DescList = GetDescList(vipInfo);
            this.DiscountDescription = vipInfo.DiscountDesc;
            this.Memo = vipInfo.Memo;
            SetThemeColor(vipInfo);

        }

        /// <summary>
        /// Needs exactly three parts; any other count falls back to a fixed three-colour palette.
        /// </summary>
        private void SetThemeColor(GetVIPListResponseDto.VIPInfo i)
        {
            // ThemeColor must not be null, since Split is called on it directly. The parts are not
            // trimmed, so "#A, #B" yields " #B" with its leading space.
            var themeColors = i.ThemeColor.Split(new char[] { ',' });
            // For example "#FFF,#4FC4AF,#1B887C" gives three parts and is used as is, while
            // "#FFF,#4FC4AF" gives two and uses the defaults below.
            if (themeColors.Length == 3)
            {
                this.ThemeColor1 = themeColors[0];
                this.ThemeColor2 = themeColors[1];
                this.ThemeColor3 = themeColors[2];
            }
            else
            {
                // This fallback palette differs from the field initializers, which use #E8FFF7 for
                // all three colours.
                this.ThemeColor1 = "#E8FFF7";
                this.ThemeColor2 = "#4FC4AF";
                this.ThemeColor3 = "#1B887C";
            }
        }

        /// <summary>
        /// 获取会员权益描述清单
        /// </summary>
        static string[] GetDescList(GetVIPListResponseDto.VIPInfo i)
        {
            // Only a null list gets the single default benefit; an empty list gives an empty
            // array.
            if (i.DescList == null)
            {
                return new[] { "Dorlatra PRO功能开放" };
            }
            else
            {
                // Entries whose text is null, empty or only whitespace are dropped and order is
                // kept. For example ["A", " ", "B"] gives ["A", "B"].
                return i.DescList.Where(d => !string.IsNullOrWhiteSpace(d.DescriptionText)).Select(d => d.DescriptionText).ToArray();
            }
        }



        /// <summary>
        /// 设置主题色1
        /// </summary>
        private void SetThemeColor1(string i)
        {
            // The field is written before the notice so that listeners reading ThemeColor1 see the
            // new value. The brush assignment then raises its own notice for ThemeBrush1.
            this._themeColor1 = i;
            this.OnPropertyChanged(nameof(ThemeColor1));
            this.ThemeBrush1 = SolidColorBrushHelper.FromHex(i);
        }

        /// <summary>
        /// 设置主题色2
        /// </summary>
        private void SetThemeColor2(string i)
        {
            this._themeColor2 = i;
            this.OnPropertyChanged(nameof(ThemeColor2));
            this.ThemeBrush2 = SolidColorBrushHelper.FromHex(i);
        }

        /// <summary>
        /// 设置主题色3
        /// </summary>
        private void SetThemeColor3(string i)
        {
            this._themeColor3 = i;
            this.OnPropertyChanged(nameof(ThemeColor3));
            this.ThemeBrush3 = SolidColorBrushHelper.FromHex(i);
        }
    }
}
