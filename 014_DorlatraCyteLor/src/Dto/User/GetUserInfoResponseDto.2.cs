/*
 * User profile response. The converter deserialises the data object into it, so every key named
 * here lives inside data, and non-object data leaves all of them at defaults. DtoDataConverter
 * does not read ModelHasChecked.
 */
using Dorlatra.CyteLor.Attributes;
using Dorlatra.CyteLor.Enums;
using Newtonsoft.Json;
using System;

namespace Dorlatra.CyteLor.Dto.User
{
    [ModelHasChecked]
    public class GetUserInfoResponseDto : BaseResponseDto
    {
        [JsonProperty("birthday")]
        public string Birthday { get; set; }
        [JsonProperty("introduce")]
        public string Introduce { get; set; }
        /// <summary>
        /// Json.NET turns sex into GenderEnum from either a number or a member name.
        /// </summary>
        [JsonProperty("sex")]
        public GenderEnum Gender { get; set; }
        /// <summary>
        /// Json.NET builds the Uri from the avatar string; a JSON null leaves it null.
        /// </summary>
        [JsonProperty("avatar")]
        public Uri Avatar { get; set; }
        [JsonProperty("passwordIsNull")]
        public bool PasswordIsNull { get; set; }
        [JsonProperty("isMember")]
        public bool IsMember { get; set; }
        [JsonProperty("userName")]
        public string UserName { get; set; }
        [JsonProperty("userId")]
        public string UserId { get; set; }
        [JsonProperty("uId")]
        public string UID { get; set; }
        [JsonProperty("phoneNumber")]
        public string PhoneNumber { get; set; }
        /// <summary>
        /// A missing createTime leaves DateTime.MinValue; an unparseable value throws during
        /// deserialisation.
        /// </summary>
        [JsonProperty("createTime")]
        public DateTime CreateTime { get; set; }
        [JsonProperty("userRole")]
        public string UserRole { get; set; }
        [JsonProperty("wechatName")]
        public string WechatName { get; set; }
        [JsonProperty("badges")]
        public BadgeDto[] Badges { get; set; }

        /// <summary>
        /// Badges come from the badges array inside data, one BadgeDto per element.
        /// </summary>
        public class BadgeDto
        {
            [JsonProperty("id")]
            public int Id { get; set; }
            [JsonProperty("userId")]
            public string UserId { get; set; }
            [JsonProperty("badgeId")]
            public string BadgeId { get; set; }
            [JsonProperty("badgeDesc")]
            public string BadgeDesc { get; set; }
            [JsonProperty("badgeUrl")]
            public string BadgeUrl { get; set; }
        }
    }
}
