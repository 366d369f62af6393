/*
 * Turns one membership plan record from the backend list into bindable properties for a price
 * card, plus a command that opens payment for that plan. The constructor seeds defaults, copies
 * the record's fields and filters its description lines. It then splits the comma-separated theme
 * colour string into three hex colours. Each ThemeColor setter stores the string, raises change
 * notification and builds the matching brush, so colour strings and brushes stay paired only when
 * colours are assigned through those setters.
 */
using IxtaVan.Pay.Helpers;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Dorlatra.CyteLor.Dto.VIP;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using IxtaVan.Desktop.Helper;

namespace IxtaVan.AccountCenter.ViewModels
{
    /// <summary>
    /// VIP价格展示ViewModel
    /// </summary>
    public class VIPInfoViewModel : ObservableObject
    {
        public VIPInfoViewModel(GetVIPListResponseDto.VIPInfo vipInfo)
        {
            // Seed values that the assignments below replace before the constructor returns;
            // because the colour fields are written directly here, no brush exists until
            // UpdateThemeColor runs.
            _vipName = "月度会员";
            _themeColor1 = "#E8FFF7";
            _themeColor2 = "#E8FFF7";
            _themeColor3 = "#E8FFF7";
            _days = 1.0d;
            _descList = new string[] { "Dorlatra PRO功能开放" };

            this.VIPCode = vipInfo.VIPCode;
            this.VIPName = vipInfo.VIPName;
            this.VIPPrice = vipInfo.VIPPrice;
            this.Discount = vipInfo.Discount;
            this.DiscountPrice = vipInfo.DiscountPrice;
            this.Days = vipInfo.Days;
            // DescList is never null after this line, because a missing list becomes the single
            // default line.
            this.DescList = TransformDescList(vipInfo);
            this.DiscountDescription = vipInfo.DiscountDesc;
            this.Memo = vipInfo.Memo;
            // This must go through the ThemeColor setters so that all three brushes get built;
            // after this line every brush is set.
            UpdateThemeColor(vipInfo);

            OpenPayProConsoleCommand = new RelayCommand(OpenProPayWindowMethod);
        }

        private void UpdateThemeColor(GetVIPListResponseDto.VIPInfo e)
        {
            // A value such as "#E8FFF7,#4FC4AF,#1B887C" gives three parts, which are used as they
            // are; parts are not trimmed, so a space after a comma stays in the string passed to
            // the brush helper.
            string[] colors = e.ThemeColor.Split(',');
            if (colors.Length == 3)
            {
                ThemeColor1 = colors[0];
                ThemeColor2 = colors[1];
                ThemeColor3 = colors[2];
            }
            else
            {
                // Any other part count, such as one colour or four, falls back to this fixed set
                // instead of using a partial list.
                ThemeColor1 = "#E8FFF7";
                ThemeColor2 = "#4FC4AF";
                ThemeColor3 = "#1B887C";
            }
        }

        private string[] TransformDescList(GetVIPListResponseDto.VIPInfo e)
        {
            // Only a null list gets the default line; an empty list stays empty.
            if (e.DescList == null)
            {
                return new string[] { "Dorlatra PRO功能开放" };
            }
            else
            {
                // Blank and whitespace-only texts are dropped and order is kept, so texts "A", "
                // ", "B" yield "A", "B".
                return e.DescList.Where(i => !string.IsNullOrWhiteSpace(i.DescriptionText)).Select(i => i.DescriptionText).ToArray();
            }
        }
        

        private void OpenProPayWindowMethod()
        {
            // VIPCode is read when the command runs, so a later change to VIPCode changes which
            // plan is opened.
            WindowHelper.OpenProPayWindow(this.VIPCode);
        }

        private long _vipCode;

        public long VIPCode
        {
            get
            {
                return _vipCode;
            }
            set
            {
                SetProperty(ref _vipCode, value);
            }
        }

        private string _vipName;

        public string VIPName
        {
            get
            {
                return _vipName;
            }
            set
            {
                SetProperty(ref _vipName, value);
            }
        }

        private decimal _vipPrice;

        public decimal VIPPrice
        {
            get
            {
                return _vipPrice;
            }
            set
            {
                SetProperty(ref _vipPrice, value);
            }
        }

        private decimal _discount;

        public decimal Discount
        {
            get
            {
                return _discount;
            }
            set
            {
                SetProperty(ref _discount, value);
            }

        }

        private decimal _discountPrice;

        public decimal DiscountPrice
        {
            get
            {
                return _discountPrice;
            }
            set
            {
                SetProperty(ref _discountPrice, value);
            }

        }


        private string _themeColor1;

        /// <summary>
        /// The setter goes through UpdateThemeColor1 instead of SetProperty, so notification is
        /// raised even when the value is unchanged and the brush is rebuilt every time.
        /// </summary>
        public string ThemeColor1
        {
            get
            {
                return _themeColor1;
            }
            set
            {
                UpdateThemeColor1(value);
            }
        }

        private string _themeColor2;

        public string ThemeColor2
        {
            get
            {
                return _themeColor2;
            }
            set
            {
                UpdateThemeColor2(value);
            }
        }

        private string _themeColor3;

        public string ThemeColor3
        {
            get
            {
                return _themeColor3;
            }
            set
            {
                UpdateThemeColor3(value);
            }
        }

        private string _discountDescription;

        public string DiscountDescription
        {
            get
            {
                return _discountDescription;
            }
            set
            {
                SetProperty(ref _discountDescription, value);
            }
        }

        private string _memo;

        public string Memo
        {
            get
            {
                return _memo;
            }
            set
            {
                SetProperty(ref _memo, value);
            }
        }

        private double _days;

        public double Days
        {
            get
            {
                return _days;
            }
            set
            {
                SetProperty(ref _days, value);
            }
        }

        private IEnumerable<string> _descList;

        public IEnumerable<string> DescList
        {
            get
            {
                return _descList;
            }
            set
            {
                SetProperty(ref _descList, value);
            }
        }

        /// <summary>
        /// Within this class the brushes are written only by the UpdateThemeColor methods, each
        /// derived from the matching ThemeColor string.
        /// </summary>
        private SolidColorBrush _themeBrush1;

        public SolidColorBrush ThemeBrush1
        {
            get
            {
                return _themeBrush1;
            }
            set
            {
                SetProperty(ref _themeBrush1, value);
            }
        }

        private SolidColorBrush _themeBrush2;

        public SolidColorBrush ThemeBrush2
        {
            get
            {
                return _themeBrush2;
            }
            set
            {
                SetProperty(ref _themeBrush2, value);
            }
        }

        private SolidColorBrush _themeBrush3;

        public SolidColorBrush ThemeBrush3
        {
            get
            {
                return _themeBrush3;
            }
            set
            {
                SetProperty(ref _themeBrush3, value);
            }
        }


        /// <summary>
        /// Assigned once in the constructor; the private setter raises no change notification, so
        /// the command has to exist before the view binds to it.
        /// </summary>
        private ICommand _openPayProConsoleCommand;

        public ICommand OpenPayProConsoleCommand
        {
            get
            {
                return _openPayProConsoleCommand;
            }
            private set
            {
                _openPayProConsoleCommand = value;
            }
        }


        /// <summary>
        /// The string is stored and announced first, then the brush is built, and the brush raises
        /// its own notification through SetProperty.
        /// </summary>
        private void UpdateThemeColor1(string themeColor1)
        {
            this._themeColor1 = themeColor1;
            OnPropertyChanged(nameof(ThemeColor1));
            ThemeBrush1 = SolidColorBrushHelper.FromHex(themeColor1);
        }

        private void UpdateThemeColor2(string themeColor2)
        {
            this._themeColor2 = themeColor2;
            OnPropertyChanged(nameof(ThemeColor2));
            ThemeBrush2 = SolidColorBrushHelper.FromHex(themeColor2);
        }
        private void UpdateThemeColor3(string themeColor3)
        {
            this._themeColor3 = themeColor3;
            OnPropertyChanged(nameof(ThemeColor3));
            ThemeBrush3 = SolidColorBrushHelper.FromHex(themeColor3);
        }
    }
}
