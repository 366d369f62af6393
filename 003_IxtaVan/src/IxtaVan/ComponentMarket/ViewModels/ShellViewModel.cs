/*
 * Backs the main view. The constructor creates the gallery and my-components view models once,
 * then starts a background user-info request using the stored token. UserName, AvatarUri and
 * IsMember start empty or false and change only if that request succeeds; their change
 * notifications then update the bindings.
 */
using IxtaVan.ComponentMarket.Utils;
using IxtaVan.Core;
using IxtaVan.SharedEventBus;
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using Dorlatra.CyteLor.API;
using Dorlatra.CyteLor.Vo.User;
using IxtaVan.ComponentMarket.Helpers;
using System.Dynamic;
using ServiceLocator;

namespace IxtaVan.ComponentMarket.ViewModels
{
    public class ShellViewModel : ObservableObject
    {
        private ComponentGalleryViewModel componentGalleryViewModel;

        private MyComponentsViewModel myComponentsViewModel;

        /// <summary>
        /// These setters raise no change notification, so replacing a view model after binding does
        /// not update the view.
        /// </summary>
        public ComponentGalleryViewModel ComponentGalleryViewModel
        {
            get { return componentGalleryViewModel; }
            set { componentGalleryViewModel = value; }
        }

        public MyComponentsViewModel MyComponentsViewModel
        {
            get { return myComponentsViewModel; }
            set { myComponentsViewModel = value; }
        }

        private Uri avatarUri;
        public Uri AvatarUri
        {
            get { return avatarUri; }
            set
            {
                SetProperty(ref avatarUri, value);
            }
        }

        private bool isMember = false;
        public bool IsMember
        {
            get { return isMember; }
            set
            {
                SetProperty(ref isMember, value);
            }
        }

        private string userName;
        public string UserName
        {
            get { return userName; }
            set
            {
                SetProperty(ref userName, value);
            }
        }
        public ShellViewModel()
        {
            componentGalleryViewModel = new ComponentGalleryViewModel();
            myComponentsViewModel = new MyComponentsViewModel();

#pragma warning disable CS4014

            // The constructor does not wait for this request, so the view first shows the default
            // user fields.
            _ = InitMemberInfo();

#pragma warning restore CS4014
        }

        // 释放事件
        public void Dispose()
        {
            // Only MyComponentsViewModel is disposed here; the gallery view model is left as is.
            MyComponentsViewModel.Dispose();
        }


        private async Task InitMemberInfo()
        {
            // Reads the token from storage the same way UserInfoHelper.GetToken does.
            var qreq = new GetUserInfoRequestVo(IocHelper.GetStorageService().Get<Storage.Models.UserInfo>().Token);

            var result = await API.GetUserInfo(qreq);

            // On failure, the fields keep their defaults and no notice is shown.
            if (!result.Success)
                return;

            this.IsMember = result.IsMember;
            UserName = result.UserName;
            AvatarUri = result.Avatar;
        }
    }
}
