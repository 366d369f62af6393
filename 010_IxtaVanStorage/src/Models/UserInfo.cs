/*
 * Holds the signed-in user's profile as a storable record that the storage helper treats as
 * needing an immediate save because of its class marker. Clone and the copy constructor build an
 * independent profile, so a caller can change the copy without touching the stored instance.
 */
using IxtaVan.Storage.Attributes;
using System;

namespace IxtaVan.Storage.Models
{
    [JustTimeSave]
    public class UserInfo : ISaveChangable, ICloneable
    {
        public string Id
        {
            get;set;
        }
        public string UID
        {
            get;set;
        }
        public string Token
        {
            get;set;
        }
        public string PhoneNumber
        {
            get;set;
        }
        public string Name
        {
            get;set;
        }
        
        public Uri ImageUrl
        {
            get; set;
        }

        public string LastLoginChannel
        {
            get;set;
        }

        public UserInfo()
        {
        }
        /// <summary>
        /// Copies every property one by one, so a new property must be added here too or clones
        /// will silently drop it; a null argument throws NullReferenceException.
        /// </summary>
        public UserInfo(UserInfo userInfo)
        {
            this.UID = userInfo.UID;
            this.Id = userInfo.Id;
            this.Token = userInfo.Token;
            this.PhoneNumber = userInfo.PhoneNumber;
            this.Name = userInfo.Name;
            this.LastLoginChannel = userInfo.LastLoginChannel;
            // The ImageUrl reference is shared, which is harmless since Uri is immutable.
            this.ImageUrl = userInfo.ImageUrl;
        }

        /// <summary>
        /// Satisfies both ICloneable and ISaveChangable by delegating to the copy constructor.
        /// </summary>
        public object Clone()
        {
            return new UserInfo(this);
        }

        public override string ToString()
        {
            return $"userinfo token {Token} phonenumber {PhoneNumber}";
        }
    }
}
