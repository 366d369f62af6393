/*
 * Supplies the login area's help-topic list as one lazily built shared instance. Each item pairs a
 * display header, a pack URI to an SVG icon, and a tag constant from LoginUserControl; the list
 * holds three items in a fixed order.
 */
using System;
using System.ComponentModel;
using IxtaVan.Desktop.UserControls.User;

namespace IxtaVan.Desktop.ViewModels.User
{
    public class ProblemViewModel:BaseViewModel
    {
        /// <summary>
        /// 问题列表
        /// </summary>
        public BindingList<ProblemItemViewModel> ProblemItems
        {
            // The empty default list is replaced by the three-item list in the singleton factory.
            get;set;
        } = new BindingList<ProblemItemViewModel>();

        /// <summary>
        /// 问题Items视图模型
        /// </summary>
        public class ProblemItemViewModel:BaseViewModel
        {
            public string Header { get;set; }
            public Uri SVGSource { get;set; }
            public string Tag { get;set; }
        }

        #region 单例模式
        /// <summary>
        /// A Lazy built from a factory alone uses the thread-safe ExecutionAndPublication mode, so
        /// the factory runs at most once even when threads race.
        /// </summary>
        private static Lazy<ProblemViewModel> createSingleton =
            new Lazy<ProblemViewModel>(() =>
            {
                var vm = new ProblemViewModel()
                {
                    ProblemItems = new BindingList<ProblemItemViewModel>()
                    {
                        new ProblemItemViewModel()
                        {
                            Header ="忘记密码",
                            SVGSource=new Uri("pack://application:,,,/IxtaVan.Desktop;component/Resources/Assets/User/forgotpassword.svg"),
                            Tag=LoginUserControl.ForgotPasswordTag
                        },
                        new ProblemItemViewModel()
                        {
                            Header="源手机号不可用",
                            SVGSource=new Uri("pack://application:,,,/IxtaVan.Desktop;component/Resources/Assets/User/phone.svg"),
                            Tag=LoginUserControl.PhoneInvalidTag
                        },
                        new ProblemItemViewModel()
                        {
                            Header="其他问题...",
                            SVGSource=new Uri("pack://application:,,,/IxtaVan.Desktop;component/Resources/Assets/User/otherproblem.svg"),
                            Tag=LoginUserControl.OtherTag
                        }
                    }
                };

                return vm;
            });

        /// <summary>
        /// The first read builds the instance and later reads return the same object; instances
        /// made through the public constructor get only an empty list.
        /// </summary>
        public static ProblemViewModel Instance => createSingleton.Value;
        #endregion
    }
}
