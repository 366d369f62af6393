/*
 * Serves the Office RibbonX callbacks for the XML-defined ribbon. GetCustomUI emits the markup
 * from the command catalogue. Office then calls GetImage, GetLabel, GetSupertip and OnAction with
 * each control's Tag, which is looked up in the command bar through GetCommandBarByTagProtocol.
 * Ribbon_Load must run first, because it stores the IRibbonUI and creates the three-second
 * DelayMessageInvoker that GetLabel starts. When that timer fires, or an event-bus message
 * arrives, Update rewrites the user and ComponentCube names and asks Office to re-query those
 * controls, while OnAction gates every command behind an expiry check and a licence check.
 */
using IxtaVan.Core;
using IxtaVan.Core.Interfaces;
using IxtaVan.Core.Plugin;
using IxtaVan.Core.Plugin.Commands;
using IxtaVan.Core.Utils;
using IxtaVan.Desktop;
using IxtaVan.Desktop.Events;
using IxtaVan.Desktop.Helper;
using IxtaVan.Desktop.Resources;
using IxtaVan.Desktop.Ribbon;
using IxtaVan.Desktop.Service;
using IxtaVan.Storage;
using IxtaVan.Storage.Models;
using IxtaVan.Theme.Utils;
using AnImV.Controls;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Office.Core;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using IxtaVan.AccountCenter.Helpers;
using IxtaVan.Theme.Controls;
using AnImV.Helpers;

namespace AnImV
{
    [ComVisible(true)]
    public class DorlatraXmlRibbon : IRibbonExtensibility, IRecipient<string>
    {
        /// <summary>
        /// Set in Ribbon_Load; Receive and Update call Invalidate on it, so they depend on
        /// Ribbon_Load having run.
        /// </summary>
        private IRibbonUI ribbon;
        private DelayMessageInvoker _delayMessageInvoker;

        public DorlatraXmlRibbon()
        {
            // Listens on two channels; both deliver to the same Receive method, which only looks
            // at the message text.
            EventBus.Instance.Register<string>(this, "xmlribbon");
            EventBus.Instance.Register<string>(this, "xmlribbon_invalid");
        }

        private bool IsOutdate()
        {
            return Initializer.IsOutdate();
        }

        public string GetCustomUI(string ribbonID)
        {
            StringBuilder builder = new StringBuilder();
            XmlRibbonResolver.Resolve(builder, AnImDomain.Instance.CommandBar.Tabs);
            return builder.ToString();
        }

        public System.Drawing.Image GetImage(IRibbonControl control)
        {
            string tag = control.Tag;
            System.Drawing.Image bitmap = null;
            if (!string.IsNullOrWhiteSpace(tag))
            {
                IMember member = AnImDomain.Instance.CommandBar.GetCommandBarByTagProtocol(tag);
                if (member != null)
                {
                    bitmap = GetMemberImage(member);
                }
            }

            // Falls back to a stock icon when the tag is blank, no member matches or the member
            // yields no image.
            if (bitmap == null)
            {
                bitmap = ImageHelper.CreateImage(ImageBytesHelper.GetWordGraphicBytesCache("其它动画"));
            }

            //如果插件过期只显示灰色
            if (IsOutdate())
            {
                // Greying runs after the fallback, so an expired plugin greys the stock icon as
                // well.
                bitmap = IconsPackHelper.ConvertGrayImage(bitmap);
            }

            return bitmap;
        }

        private static System.Drawing.Image GetMemberImage(IMember member)
        {
            byte[] result = MemberHelper.GetIconBytes(member);
            return ImageHelper.CreateImage(result);
        }

        public string GetLabel(IRibbonControl control)
        {
            // Every label request starts the delay timer so Update runs about three seconds later;
            // _delayMessageInvoker is null until Ribbon_Load runs.
            _delayMessageInvoker.Start();
            string tag = control.Tag;
            // A blank tag and an unknown tag return different fixed placeholder texts, so the two
            // failures can be told apart on the ribbon.
            if (string.IsNullOrWhiteSpace(tag)) return "内容未解析";
            IMember member = AnImDomain.Instance.CommandBar.GetCommandBarByTagProtocol(tag);
            if (member == null) return "找不到对应功能项";
            if (member is ICommandItem button)
            {
                return ConvertValidLabel(button.Name, button.IsLargeIcon);
            }
            return member.Name;
        }

        private string ConvertValidLabel(string originName, bool isLarge)
        {
            if (!isLarge)
                return originName;
            return originName + Environment.NewLine;
        }

        public void OnAction(IRibbonControl control)
        {
            // The expiry check comes before any lookup, so an expired plugin only shows a notice
            // and opens the community page, whatever control was clicked.
            if (IsOutdate())
            {
                WindowService.SendInfo("功能已过期");
                Process.Start(new ProcessStartInfo("https://www.community.example/circle/community") { UseShellExecute = true });
                return;
            }

            //没有登录或没有购买
            string tag = control.Tag;

            if (string.IsNullOrWhiteSpace(tag)) return;
            IMember member = AnImDomain.Instance.CommandBar.GetCommandBarByTagProtocol(tag);
            // Tags that don't resolve to an ICommandItem fall through and do nothing.
            if (member is ICommandItem button)
            {
                //权限中心id
                string pluginId = AnImDomain.Instance.CommandBar.GetItemPluginId(button.ID);
                Logger.Trace($"DorlatraXmlRibbon.OnAction: itemId {button.ID} pluginId {pluginId}");
                // The licence check is awaited synchronously, blocking the ribbon callback until
                // it completes.
                AuthorizeEnum isEnable = CommandHelper.IsEnable(pluginId).GetAwaiter().GetResult();

                if (IsEnable(isEnable))
                {
                    button.Invoke();
                }
                else
                {
                    //权限中心名
                    string name = button.Name;
                    // When the plugin ID is not authorised, the item's name is tried as a second
                    // licence key before the user is refused.
                    isEnable = CommandHelper.IsEnable(name).GetAwaiter().GetResult();
                  
                    if (IsEnable(isEnable))
                    {
                        button.Invoke();
                    }
                    else
                    {
                       
                        var window = NoticeWindow.CreateNoticeWindow(null, null);
                        window.Title = "权限受限";
                        window.Content = "没有使用该功能的权限";
                        window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        window.MessageBoxButtonType = MessageBoxButton.OKCancel;
                        window.OKButtonContent = "前往开通";

                        // Only the OK button, labelled to go and activate, opens the account
                        // centre's Pro page; Cancel just closes the notice.
                        if (window.ShowDialog() == true)
                        {
                            WindowHelper.OpenAccountInfoWindowWithToken("pack://application:,,,/IxtaVan.AccountCenter;component/Views/Account/ProView.xaml");
                        }
                    }
                }
            }
        }

        private static bool IsEnable(AuthorizeEnum isEnable)
        {
            // Trial access and full authorisation both allow the command; every other
            // AuthorizeEnum value refuses it.
            return isEnable == AuthorizeEnum.AllowTry || isEnable == AuthorizeEnum.Authorized;
        }

        public string GetDescription(IRibbonControl control)
        {
            return string.Empty;
        }

        //tips
        public string GetScreentip(IRibbonControl control)
        {
            // Reuses GetLabel, so tooltip titles match labels, including the trailing line break
            // on large items, and each request also starts the delay timer.
            return GetLabel(control);
        }

        //Description
        public string GetSupertip(IRibbonControl control)
        {
            // Same lookup as GetLabel, but items return their Description and the timer is not
            // started.
            string tag = control.Tag;
            if (string.IsNullOrWhiteSpace(tag)) return "内容未解析";
            IMember member = AnImDomain.Instance.CommandBar.GetCommandBarByTagProtocol(tag);
            if (member == null) return "找不到对应功能项。";
            if (member is ICommandItem button)
            {
                return button.Description;
            }
            return member.Name;
        }

        public void Ribbon_Load(IRibbonUI ribbonUI)
        {
            ribbon = ribbonUI;
            Initializer.ErrorReporter = new VSTOErrorReporter();
            AnImDomain.CreateDomain().ConfigPageCreator(new VSTOPageCreator());
            // OnTime calls Update, so the user and ComponentCube labels are refreshed three
            // seconds after a label request starts the timer.
            _delayMessageInvoker = new DelayMessageInvoker(TimeSpan.FromSeconds(3));
            _delayMessageInvoker.OnTime += _delayMessageInvoker_OnTime;
        }

        private void _delayMessageInvoker_OnTime(object sender, EventArgs e)
        {
            Update();
        }

        private static string GetResourceText(string resourceName)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            string[] resourceNames = asm.GetManifestResourceNames();
            // Matches manifest resource names case-insensitively and returns the full text of the
            // first match, or null when none matches.
            for (int i = 0; i < resourceNames.Length; ++i)
            {
                if (string.Compare(resourceName, resourceNames[i], StringComparison.OrdinalIgnoreCase) == 0)
                {
                    using (StreamReader resourceReader = new StreamReader(asm.GetManifestResourceStream(resourceNames[i])))
                    {
                        if (resourceReader != null)
                        {
                            return resourceReader.ReadToEnd();
                        }
                    }
                }
            }
            return null;
        }

        public void Receive(string message)
        {
            // Refresh rebuilds the domain and invalidates the whole ribbon so Office re-queries
            // every callback. Login, Logout and Rename only refresh the user and ComponentCube
            // controls, and any other message is ignored.
            if (string.Equals(message, "Refresh", StringComparison.OrdinalIgnoreCase))
            {
                AnImDomain.Instance.Refresh();
                ribbon.Invalidate();
            }

            else if (string.Equals(message, "Login", StringComparison.OrdinalIgnoreCase))
            {
                Update();
            }
            else if (string.Equals(message, "Logout", StringComparison.OrdinalIgnoreCase))
            {
                Update();
            }
            else if (string.Equals(message, "Rename", StringComparison.OrdinalIgnoreCase))
            {
                Update();
            }
        }

        private void Update()
        {
            // Requires an IStorageService registered in Ioc.Default that returns a UserInfo
            // instance.
            var storageService = Ioc.Default.GetService(typeof(IStorageService)) as IStorageService;
            UserInfo userInfo = storageService.Get<UserInfo>();

            // A non-blank name shows the user's name and avatar; otherwise the item reverts to a
            // sign-up/sign-in prompt.
            if (!string.IsNullOrWhiteSpace(userInfo.Name))
            {
                var user = AnImDomain.Instance.CommandBar.GetItemById("UserInfo");
                user.Name = userInfo.Name;

                UpdateIcon(userInfo, user);
            }
            else
            {
                AnImDomain.Instance.CommandBar.GetItemById("UserInfo").Name = "注册/登录 Dorlatra";
            }

            // Without a token the ComponentCube label gets a second line prompting the user to
            // enable plugin features.
            if (userInfo.Token == null)
            {
                AnImDomain.Instance.CommandBar.GetItemById("ComponentCube").Name = "功能魔方\r\n开启插件功能";
            }
            else
            {
                AnImDomain.Instance.CommandBar.GetItemById("ComponentCube").Name = "功能魔方";
            }

            // The ids passed to InvalidateControl must match control ids in the generated XML for
            // Office to call GetLabel and GetImage again for them.
            ribbon.InvalidateControl("UserInfo");
            ribbon.InvalidateControl("ComponentCube");
        }

        private static void UpdateIcon(UserInfo userInfo, ICommandItem userInfoItem)
        {
            //头像
            if (userInfoItem is IImageBytesProvider user1)
            {
                // Only items implementing IImageBytesProvider get an avatar. A missing image or a
                // download failure is logged and swallowed, leaving the previous icon bytes, so
                // Update still goes on to invalidate the controls.
                try
                {
                    var avatar2buffer = GetAvatarToMem(userInfo.ImageUrl);
                    if (avatar2buffer == null)
                    {
                        Logger.Info("DorlatraXmlRibbon.UpdateIcon: 图像为空");
                        return;
                    }
                    // The downloaded bytes pass through CreateRoundImageBytes before replacing the
                    // item's icon bytes.
                    var avatar3buffer = ImageBytesHelper.CreateRoundImageBytes(avatar2buffer);
                    user1.ImageSourceBytes = avatar3buffer;
                }
                catch (Exception ex)
                {
                    Logger.Info($"DorlatraXmlRibbon.UpdateIcon: {ex}");
                }
            }
        }

        private static byte[] GetAvatarToMem(Uri uri)
        {
            // Ensures the temporary user cache folder exists, then downloads the avatar into
            // memory and returns its bytes.
            var dir = FileIndex.TempUserCacheDirPath;
            FileSystemHelper.CreateFolder(dir);
            return DownloadHelper.DownloadData(uri);
        }
    }
}
