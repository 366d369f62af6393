using Dorlatra.CyteLor.Attributes;
using Dorlatra.CyteLor.Enums;
using Newtonsoft.Json;
using System;

namespace Dorlatra.CyteLor.Dto.User
{
    /// <summary>
    /// 获取用户信息返回
    /// </summary>
    [ModelHasChecked]
    public class GetUserInfoResponseDto : BaseResponseDto
    {

        /// <summary>
        /// 生日
        /// </summary>
        [JsonProperty(PropertyName = "birthday")]
        public string Birthday { get; set; }

        /// <summary>
        /// 个性签名
        /// </summary>
        [JsonProperty(PropertyName = "introduce")]
        public string Introduce { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        [JsonProperty(PropertyName = "sex")]
        public GenderEnum Gender { get; set; }

        /// <summary>
        /// 头像
        /// </summary>
        [JsonProperty(PropertyName = "avatar")]
        public Uri Avatar { get; set; }

        /// <summary>
        /// 密码是否为空
        /// </summary>
        [JsonProperty(PropertyName = "passwordIsNull")]
        public bool PasswordIsNull { get; set; }

        /// <summary>
        /// 是否是会员
        /// </summary>
        [JsonProperty(PropertyName = "isMember")]
        public bool IsMember { get; set; }

        /// <summary>
        /// 用户名
        /// </summary>
        [JsonProperty(PropertyName = "userName")]
        public string UserName { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        [JsonProperty(PropertyName = "userId")]
        public string UserId { get; set; }

        /// <summary>
        /// 用户uid
        /// </summary>
        [JsonProperty(PropertyName = "uId")]
        public string UID { get; set; }

        /// <summary>
        /// 手机号码
        /// </summary>
        [JsonProperty(PropertyName = "phoneNumber")]
        public string PhoneNumber { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [JsonProperty(PropertyName = "createTime")]
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 角色
        /// </summary>
        [JsonProperty(PropertyName = "userRole")]
        public string UserRole { get; set; }

        /// <summary>
        /// 微信昵称
        /// </summary>
        [JsonProperty(PropertyName = "wechatName")]
        public string WechatName { get; set; }

        /// <summary>
        /// 勋章数组
        /// </summary>
        [JsonProperty(PropertyName = "badges")]
        public BadgeDto[] Badges { get; set; }

        /// <summary>
        /// 用户勋章
        /// </summary>
        public class BadgeDto
        {
            /// <summary>
            /// 主键
            /// </summary>
            [JsonProperty(PropertyName = "id")]
            public int Id { get; set; }

            /// <summary>
            /// 用户ID
            /// </summary>
            [JsonProperty(PropertyName = "userId")]
            public string UserId { get; set; }

            /// <summary>
            /// 勋章ID
            /// </summary>
            [JsonProperty(PropertyName = "badgeId")]
            public string BadgeId { get; set; }

            /// <summary>
            /// 勋章描述
            /// </summary>
            [JsonProperty(PropertyName = "badgeDesc")]
            public string BadgeDesc { get; set; }

            /// <summary>
            /// 勋章图标
            /// </summary>
            [JsonProperty(PropertyName = "badgeUrl")]
            public string BadgeUrl { get; set; }
        }
    }
}
