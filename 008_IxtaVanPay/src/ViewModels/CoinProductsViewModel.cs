/*
 * One coin package from the package list response, as the coin pay console shows and orders it.
 */
using Dorlatra.CyteLor.Dto.VIP;

namespace IxtaVan.Pay.ViewModels
{
    /// <summary>
    /// 星辰币套餐
    /// </summary>
    public class CoinProductsViewModel
    {
        public CoinProductsViewModel(GetCoinPackageListResponseDto.CoinPackageInfo info)
        {
            Id = info.Id;
            ProductName = info.PackageName;
            DiscountPrice = info.PackagePrice;
            CoinQuantity = info.CoinQuantity;
            Memo = info.Memo;
            Tip = info.Tip;
        }

        /// <summary>
        /// 套餐ID（下单时使用）
        /// </summary>
        public string Id { get; }

        public string ProductName { get; }

        /// <summary>
        /// 售价
        /// </summary>
        public decimal DiscountPrice { get; }

        public decimal CoinQuantity { get; }

        public string Memo { get; }

        public string Tip { get; }
    }
}
