namespace Dorlatra.CyteLor.Dto.Draw
{
    /// <summary>
    /// 抽奖包
    /// </summary>
    public class BuyDrawPackageResponseDto : BaseResponseDto
    {
    }
}
