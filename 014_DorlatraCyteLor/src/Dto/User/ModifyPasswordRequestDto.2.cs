/*
 * No own members; only the base code, message and success are set.
 */
using Dorlatra.CyteLor.Attributes;
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.User
{
    [ModelHasChecked]
    public class ModifyPasswordRequestDto :BaseResponseDto
    {
    }
}
