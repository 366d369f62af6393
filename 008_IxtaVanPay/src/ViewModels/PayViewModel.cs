/*
 * Drives a two-step checkout page for either membership plans or coin packages, chosen once in the
 * constructor, and keeps page state in bindable properties. Loading fills a list and picks a
 * default item, whose setter derives the unit and total prices from the item and Amount.
 * Submitting sends a create-order request and switches the page to the waiting view through the
 * event bus. It then starts two independent loops that share OrderAvailableTime and _startTime:
 * one polls the order state, and one refreshes the countdown. When polling succeeds, the
 * completion view is requested and a purchase event is sent; _isCommiting blocks overlapping
 * submits while requests are in flight.
 */
using IxtaVan.Core;

using IxtaVan.Pay.Enums;
using IxtaVan.Pay.Events;
using IxtaVan.Pay.Utils;

using IxtaVan.Pro.Events;


using IxtaVan.Storage.Models;
using IxtaVan.Theme.Helper;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using Dorlatra.CyteLor.Dto.Pay;

using ServiceLocation;

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace IxtaVan.Pay.ViewModels
{
    /// <summary>
    /// 支付页面的 ViewModel
    /// </summary>
    /// <remarks>
    /// 页面步骤：
    ///     点击购买 → 订单轮询监听界面 → 购买成功 → 更新数据
    /// </remarks>
    public class PayViewModel : ObservableObject
    {
        /// <summary>
        /// Set to 30 minutes in the constructor. It is both the self-cancel delay of the two token
        /// sources and the span the countdown subtracts from, so changing it moves the polling
        /// limit and the displayed deadline together.
        /// </summary>
        TimeSpan OrderAvailableTime;// 订单有效时间

        /// <summary>
        /// 保存所有获取到的会员数据
        /// </summary>
        public ObservableCollection<VIPInfoViewModel> VIPInfoList { get; } = new ObservableCollection<VIPInfoViewModel>();
        
        /// <summary>
        /// Writing this public field directly skips SelectedVIPInfoSetter, so OriginPrice,
        /// FinalPrice, TotalPrice, ThemeBrush and VIPName would keep describing the previous item.
        /// </summary>
        public VIPInfoViewModel _selectedVIPInfo;
        /// <summary>
        /// 选中的会员信息
        /// </summary>
        public VIPInfoViewModel SelectedVIPInfo
        {
            get => _selectedVIPInfo;
            // Routed through SelectedVIPInfoSetter so that every selection change also recomputes
            // the displayed prices and theme.
            set => SelectedVIPInfoSetter(value);
        }


        /// <summary>
        /// 星辰币套餐列表
        /// </summary>
        public ObservableCollection<CoinProductsViewModel> CoinProductList { get; } = new ObservableCollection<CoinProductsViewModel>();

        CoinProductsViewModel _selectedCoinProduct;
        /// <summary>
        /// 当前选中的星辰币套餐
        /// </summary>
        public CoinProductsViewModel SelectedCoinProduct
        {
            get => _selectedCoinProduct;
            // Routed through SelectedCoinProductSetter so that choosing a package refreshes the
            // prices and the package name.
            set => SelectedCoinProductSetter(value);
        }

        bool _isInited = false;
        /// <summary>
        /// 服务器数据初始化是否完成
        /// </summary>
        public bool IsInited
        {
            get => _isInited;
            // Set false before each list request and true after it on both the success and failure
            // paths, so the page leaves its loading state even when loading fails.
            set => SetProperty(ref _isInited, value);
        }

        int _amount = 1;
        /// <summary>
        /// 购买数量
        /// </summary>
        public int Amount
        {
            get => _amount;
            // The setter always stores and notifies, but it recomputes TotalPrice only for values
            // of 1 or more.
            set => AmountSetter(value);
        }


        /// <summary>
        /// Starts at 1 and is overwritten by the selection setters, which set it to 0 when nothing
        /// is selected.
        /// </summary>
        decimal _originPrice = 1;
        /// <summary>
        /// 选中商品的原价（从配置中获取）
        /// </summary>
        public decimal OriginPrice
        {
            get => _originPrice;
            set => SetProperty(ref _originPrice, value);
        }

        decimal _finalPrice;
        /// <summary>
        /// 选定商品的折后价（一个商品的最终售价）
        /// </summary>
        public decimal FinalPrice
        {
            get => _finalPrice;
            set => SetProperty(ref _finalPrice, value);
        }


        decimal _totalPrice;
        /// <summary>
        /// 购买的商品总价（根据购买数量 * 一个商品的最终售价计算得到）
        /// </summary>
        public decimal TotalPrice
        {
            get => _totalPrice;
            set => SetProperty(ref _totalPrice, value);
        }

        string _vipName;
        /// <summary>
        /// VIP 名称
        /// </summary>
        public string VIPName
        {
            get => _vipName;
            set => SetProperty(ref _vipName, value);
        }


        string _coinProductName;
        /// <summary>
        /// 星辰币产品名称
        /// </summary>
        public string CoinProductName
        {
            get => _coinProductName;
            set => SetProperty(ref _coinProductName, value);
        }


        Brush _themeBrush;
        /// <summary>
        /// 主题画刷色
        /// </summary>
        public Brush ThemeBrush
        {
            get => _themeBrush;
            set => SetProperty(ref _themeBrush, value);
        }



        /// <summary>
        /// For memberships, this comes from the server's ActualPayment for the created order. For
        /// coins, it is the selected package's DiscountPrice, read before the order request.
        /// </summary>
        decimal _totalPriceFromBackEnd;
        /// <summary>
        /// 从服务器获取的总价格
        /// </summary>
        public decimal TotalPriceFromBackEnd
        {
            get => _totalPriceFromBackEnd;
            set => SetProperty(ref _totalPriceFromBackEnd, value);
        }


        Uri _qrCodeURL;
        /// <summary>
        /// 二维码
        /// </summary>
        public Uri QRCodeURL
        {
            get => _qrCodeURL;
            set => SetProperty(ref _qrCodeURL, value);
        }


        TimeSpan _leaveTime;
        /// <summary>
        /// 距离结算完成的剩余时间
        /// </summary>
        public TimeSpan LeaveTime
        {
            get => _leaveTime;
            // Routed through SetLeaveTimeSetter so that LeaveTimeText is rebuilt on every tick.
            set => SetLeaveTimeSetter(value);
        }


        string _leaveTimeText;
        /// <summary>
        /// 距离结算完成的剩余时间(文本形式)
        /// </summary>
        public string LeaveTimeText
        {
            get => _leaveTimeText;
            set => SetProperty(ref _leaveTimeText, value);
        }


        string _orderId;
        /// <summary>
        /// 订单ID
        /// </summary>
        public string OrderId
        {
            get => _orderId;
            set => SetProperty(ref _orderId, value);
        }


        bool _isBackButtonVisible = false;
        /// <summary>
        /// 返回按钮按钮是否可见
        /// </summary>
        public bool IsBackButtonVisible
        {
            get => _isBackButtonVisible;
            set => SetProperty(ref _isBackButtonVisible, value);
        }


        /// <summary>
        /// Starts with the same text that BackToTargetView restores. Submitting changes it to the
        /// completion title.
        /// </summary>
        string _title = "确认结算";
        /// <summary>
        /// 界面标题
        /// </summary>
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }


        /// <summary>
        /// 用于订单轮询监听的 CancellationTokenSource
        /// </summary>
        CancellationTokenSource _cancellationPrederSource;

        /// <summary>
        /// 用于请求最长时间的 CancellationTokenSource
        /// </summary>
        CancellationTokenSource _cancellationRequestSource;

        /// <summary>
        /// Matched against VIPCode when the membership list loads; the coin list does not use it.
        /// </summary>
        long _defaultSelecteId;//默认选中的项目的 id
        PayViewEnum _payViewType = PayViewEnum.ProPay;

        /// <summary>
        /// 提交订单
        /// </summary>
        public ICommand SubmitOrderCommand { get; private set; }
        /// <summary>
        /// 回退
        /// </summary>
        public ICommand BackCommand { get; private set; }
        /// <summary>
        /// 关闭
        /// </summary>
        public ICommand CloseCommand { get; private set; }
        /// <summary>
        /// 复制UID
        /// </summary>
        public ICommand CopyUIDCommand { get; private set; }


        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="payViewType">支付界面的类型，会员或是星辰币</param>
        /// <param name="defaultSelectedId">初始化时选中的项目的ID</param>
        /// <remarks>
        /// 将根据选定的支付页面类型，加载对应的信息
        /// </remarks>
        public PayViewModel(PayViewEnum payViewType, long defaultSelectedId)
        {
            // Both sources exist from the start, so Dispose, StartListen and StartLeaveCountDown
            // can cancel and dispose them without a null check.
            _cancellationPrederSource = new CancellationTokenSource();
            _cancellationRequestSource = new CancellationTokenSource();
            _payViewType = payViewType;
            _defaultSelecteId = defaultSelectedId;
            OrderAvailableTime = TimeSpan.FromMinutes(30);

            // Any type other than ProPay loads coin packages here, while SubmitOrder and the
            // navigation switches send unknown types down the membership path.
            if (payViewType == PayViewEnum.ProPay)
            {
                // Not awaited, so the constructor returns after the request is started and before
                // the list is filled. IsInited reports when loading has finished.
                InitVIPInfoList();
            }
            else
            {
                InitCoinProductInfoList();
            }


            // Commands are created after the list load has been started. They exist before the
            // constructor returns because the load continues asynchronously.
            InitCommands();
        }


        #region 析构相关

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            // Cancels both loops before disposing their sources. The polling and countdown loops
            // check these sources on every pass, so cancelling ends them at their next check.
            _isDisposed = true;
            _cancellationPrederSource.Cancel();
            _cancellationRequestSource.Cancel();
            _cancellationPrederSource.Dispose();
            _cancellationRequestSource.Dispose();            
        }


        #endregion

        void InitCommands()
        {
            SubmitOrderCommand = new RelayCommand(SubmitOrder);

            BackCommand = new RelayCommand(BackToTargetView);

            CloseCommand = new RelayCommand(CloseWindow);

            CopyUIDCommand = new RelayCommand(CopyUID);

        }


        /// <summary>
        /// Replaces VIPInfoList with the server's plans and selects one. On failure, it logs only,
        /// without sending an error message, and leaves the existing list and selection untouched.
        /// </summary>
        public async Task InitVIPInfoList()
        {
            IsInited = false;
            // The user token is read from stored UserInfo on each call, so it reflects the
            // currently stored user.
            var list = await Dorlatra.CyteLor.API.API.GetVIPList(new Dorlatra.CyteLor.Vo.VIP.GetVIPListRequestVo(IocHelper.GetStorageService().Get<UserInfo>().Token));
            if (!list.Success)
            {
                Logger.Error("PayViewModel.InitVIPInfoList: " + list.Message);
                IsInited = true;
                return;
            }

            VIPInfoList.Clear();
            foreach (var vipItem in list.VIPInfos)
            {
                VIPInfoList.Add(new VIPInfoViewModel(vipItem));
            }

            // Prefers the plan whose VIPCode equals the constructor's id. If none matches, the
            // first plan is used; an empty list leaves null, and the setter then shows the
            // placeholder name and zero prices.
            SelectedVIPInfo = VIPInfoList.FirstOrDefault(x=>x.VIPCode == _defaultSelecteId);
            if (SelectedVIPInfo == null)
            {
                SelectedVIPInfo = VIPInfoList.FirstOrDefault();
            }

            IsInited = true;
        }


        /// <summary>
        /// Replaces CoinProductList with the server's packages and always selects the first one. On
        /// failure, it sends an error message and logs it, and also clears _isCommiting.
        /// </summary>
        public async Task InitCoinProductInfoList()
        {
            IsInited = false;
            var list = await Dorlatra.CyteLor.API.API.GetCoinPackageList(new Dorlatra.CyteLor.Vo.VIP.GetCoinPackageListRequestVo(IocHelper.GetStorageService().Get<UserInfo>().Token));
            if (!list.Success)
            {
                MessageError(list.Message);
                Logger.Error("PayViewModel.SubmitOrderPro: InitCoinProductInfoList " + list.Message);

                IsInited = true;
                _isCommiting = false;
                return;
            }

            CoinProductList.Clear();
            foreach (var vipItem in list.CoinPackages)
            {
                CoinProductList.Add(new CoinProductsViewModel(vipItem));
            }
            SelectedCoinProduct = CoinProductList.FirstOrDefault();
            IsInited = true;
        }


        #region Event

        /// <summary>
        /// 发送错误消息
        /// </summary>
        /// <param name="message">错误信息</param>
        void MessageError(string message)
        {
            // Page changes travel as PayEventArgs on the shared event bus under
            // ViewDefines.PayViewKey. This class never references the view; it only sends errors,
            // info, navigation and close requests.
            var args = new PayEventArgs() { Type = PayEventArgs.ArgType.Error, Content = message };
            IocHelper.GetEventBus().Send(args, ViewDefines.PayViewKey);
        }

        /// <summary>
        /// 发送通知消息
        /// </summary>
        /// <param name="message">通知信息</param>
        void MessageInfo(string message)
        {
            var args = new PayEventArgs() { Type = PayEventArgs.ArgType.Info, Content = message };
            IocHelper.GetEventBus().Send(args, ViewDefines.PayViewKey);
        }

        /// <summary>
        /// 通知界面跳转
        /// </summary>
        /// <param name="uri">目标页面的Uri</param>
        void MessageNav(string uri)
        {
            // Uri carries a pack URI of a view in this assembly. Only the Nav type sets it.
            var args = new PayEventArgs() { Type = PayEventArgs.ArgType.Nav, Uri = uri };
            IocHelper.GetEventBus().Send(args, ViewDefines.PayViewKey);
        }

        #endregion


        /// <summary>
        /// 点击提交订单后的执行的具体方法
        /// </summary>
        /// <remarks>
        /// 根据支付页面类型的不同（会员or星辰币），向服务器请求不同的订单组合。
        /// </remarks>
        async void SubmitOrder()
        {
            // Runs as async void from the command, so exceptions in the awaited submit methods are
            // not returned to any caller.
            switch (_payViewType)
            {
                case PayViewEnum.ProPay:
                    {
                        await SubmitOrderPro();
                    }
                    break;
                case PayViewEnum.CoinPay:
                    {
                        await SubmitOrderCoinProduct();
                    }
                    break;
                default:
                    {
                        await SubmitOrderPro();
                        break;
                    }
            }
        }


        /// <summary>
        /// Validates the input, then creates a membership order, moves to the waiting view, fetches
        /// the amount actually charged, and starts polling and the countdown. Each failure after
        /// _isCommiting is set clears the flag before returning.
        /// </summary>
        async Task SubmitOrderPro()
        {
            if (Amount <= 0)
            {
                MessageError("产品数量不合法");
                return;
            }

            if (SelectedVIPInfo == null)
            {
                MessageError("未选中会员产品");
                return;
            }

            // Comes after the validation checks, so a rejected amount or missing selection never
            // touches the flag.
            if (_isCommiting)
            {
                MessageError("网络请求中，无法在同一时间内重复请求");
                return;
            }
            _isCommiting = true;

            UserInfo userInfo = IocHelper.GetStorageService().Get<UserInfo>();
            var token = userInfo.Token;
            // The token, code and amount are copied before the await, so changes made in the UI
            // during the request do not alter the order being sent.
            var vipCode = SelectedVIPInfo.VIPCode;
            var amount = Amount;

            var request = await Dorlatra.CyteLor.API.API.CreateMemberPayOrder(new Dorlatra.CyteLor.Vo.Pay.CreateMemberPayOrderRequestVo(token, vipCode, amount));

            // Navigation happens before the result is checked, so a failed create still lands on
            // the waiting view, where the error message is then shown.
            MessageNav("pack://application:,,,/IxtaVan.Pay;component/Views/WaitForPayView.xaml");

            IsBackButtonVisible = true;
            Title = "完成订单";

            if (!request.Success)
            {
                MessageError(request.Message);
                Logger.Error("PayViewModel.SubmitOrderPro: CreateMemberPayOrder " + request.Message);

                _isCommiting = false;
                return;
            }

            // _startTime is taken when the QR code becomes available; the countdown measures its
            // 30 minutes from this point.
            QRCodeURL = UriHelper.GetUri(request.PayUrl);
            _startTime = DateTime.Now;
            OrderId = request.PayOrderId;
            _mchOrderId = request.MchOrderId;


            //根据订单id请求最终实际支付金额
            var orderState = await Dorlatra.CyteLor.API.API.GetUserOrderState(new Dorlatra.CyteLor.Vo.Pay.GetUserOrderStateRequestVo(token, _mchOrderId));

            if (!orderState.Success)
            {
                MessageError(orderState.Message);
                Logger.Error("PayViewModel.SubmitOrderPro: GetUserOrderState " + orderState.Message);

                _isCommiting = false;
                return;
            }
            TotalPriceFromBackEnd = orderState.ActualPayment;



            // StartListen is async void and returns at its first await, so _isCommiting is cleared
            // while polling continues and another submit is then accepted.
            StartListen();
            StartLeaveCountDown();
            _isCommiting = false;
        }


        /// <summary>
        /// Same flow as the membership path, but the price is taken from the selected package
        /// instead of from a server lookup. The create request carries only the token and product
        /// id, so Amount affects validation and the displayed TotalPrice but not the order.
        /// </summary>
        async Task SubmitOrderCoinProduct()
        {
            if (Amount <= 0)
            {
                MessageError("产品数量不合法");
                return;
            }

            if (SelectedCoinProduct == null)
            {
                MessageError("未选中星辰币套餐");
                return;
            }

            if (_isCommiting)
            {
                MessageError("网络请求中，无法在同一时间内重复请求");
                return;
            }
            _isCommiting = true;


            var token = IocHelper.GetStorageService().Get<UserInfo>().Token;
            var productId = SelectedCoinProduct.Id;
            var totalPrice = SelectedCoinProduct.DiscountPrice;



            var request = await Dorlatra.CyteLor.API.API.CreateCoinPayOrder(new Dorlatra.CyteLor.Vo.Pay.CreateCoinPayOrderRequestVo(token, productId));


            //跳转到等待支付界面
            MessageNav("pack://application:,,,/IxtaVan.Pay;component/Views/CoinWaitForPayView.xaml");

            IsBackButtonVisible = true;
            Title = "完成订单";


            if (!request.Success)
            {
                MessageError(request.Message);
                Logger.Error("PayViewModel.SubmitOrderCoinProduct: CreateCoinPayOrder " + request.Message);

                _isCommiting = false;
                return;
            }

            // A successful response with a blank PayUrl is treated as a failure here, because
            // there would be no QR code to scan.
            if (string.IsNullOrWhiteSpace(request.PayUrl))
            {
                MessageError("支付二维码为空");
                Logger.Error("PayViewModel.SubmitOrderCoinProduct: CreateCoinPayOrder 支付二维码为空");
                _isCommiting = false;
                return;
            }

            //从请求数据中解析
            QRCodeURL = UriHelper.GetUri(request.PayUrl);
            // Same ordering as the membership path: the start time, order id and merchant id are
            // set before the loops that read them are started.
            _startTime = DateTime.Now;
            OrderId = request.PayOrderId;
            _mchOrderId = request.MchOrderId;
            TotalPriceFromBackEnd = totalPrice;


            StartListen();
            StartLeaveCountDown();
            _isCommiting = false;
        }


        /// <summary>
        /// 监听订单状态
        /// </summary>
        async void StartListen()
        {
            // The replacement source cancels itself after OrderAvailableTime, which bounds polling
            // to 30 minutes. The loop checks its own source on every pass, so replacing the field
            // ends an earlier loop.
            if (_isDisposed)
            {
                return;
            }
            _cancellationPrederSource.Cancel();
            _cancellationPrederSource.Dispose();
            var listenSource = new CancellationTokenSource(OrderAvailableTime);
            _cancellationPrederSource = listenSource;

            var user = IocHelper.GetStorageService().Get<UserInfo>();
            var token = user.Token;

            GetPayOrderStateResponseDto response = null;
            // Polls off the UI thread. After the await, execution resumes on the captured WPF
            // context, so OnScanAndPaySuccess runs on the UI thread. With a 300 ms pause between
            // failed polls, 30 minutes allows at most about 6000 requests (1800 s / 0.3 s), plus
            // request time.
            await Task.Run(async () =>
            {
                while (listenSource.IsCancellationRequested == false)
                {
                    response = await Dorlatra.CyteLor.API.API.GetPayOrderState(
                        new Dorlatra.CyteLor.Vo.Pay.GetPayOrderStateRequestVo(token, OrderId));

                    // A successful response is taken as a paid order and ends the loop
                    // immediately; any other result is retried after the delay.
                    if (response.Success)
                    {
                        break;
                    }
                    await Task.Delay(300);
                }
            });

            if (listenSource != _cancellationPrederSource)
            {
                return;
            }

            // response stays null only when the source was already cancelled before the first
            // pass, so no request was ever made.
            if (response == null)
            {
                MessageError("请求 GetPayOrderState 返回结果为 null");
                Logger.Error("PayViewModel.StartListen: 请求 GetPayOrderState 返回结果为 null");

                return;
            }
            // Reached when the timeout or a cancellation ends the loop; response then holds the
            // last failed poll, and its Message is what the user sees.
            if (!response.Success)
            {
                MessageError(response.Message);
                Logger.Error("PayViewModel.StartListen: " + response.Message);

                return;
            }

            OnScanAndPaySuccess();
        }

        /// <summary>
        /// 开始倒计时
        /// </summary>
        void StartLeaveCountDown()
        {
            // Same replace-and-self-cancel pattern as StartListen, so the countdown also stops
            // after OrderAvailableTime even if the elapsed-time check never fires.
            if (_isDisposed)
            {
                return;
            }
            _cancellationRequestSource.Cancel();
            _cancellationRequestSource.Dispose();
            _cancellationRequestSource = new CancellationTokenSource(OrderAvailableTime);

            // The task is not awaited, so the countdown runs independently of the caller and of
            // polling.
            Task task = Task.Run(LeaveCountDownMethod);
        }


        /// <summary>
        /// 访问最大时间计时方法
        /// </summary>
        async Task LeaveCountDownMethod()
        {
            while (!_cancellationRequestSource.IsCancellationRequested)
            {
                await Task.Delay(300);
                // Elapsed time is measured from _startTime on every tick, rather than by counting
                // ticks, so delays between ticks do not make the countdown drift. For example, 12
                // min 30 s after start gives LeaveTime = 30:00 − 12:30 = 17:30.
                var time = DateTime.Now - _startTime;
                // At or past the limit, the loop exits without a final update, so the last shown
                // value is the one from the previous tick and never reaches zero.
                if (time >= OrderAvailableTime)
                {
                    break;
                }
                LeaveTime = OrderAvailableTime - time;
            }
        }


        /// <summary>
        /// 订单轮询成功后执行的方法
        /// </summary>
        void OnScanAndPaySuccess()
        {
            // Reached only from StartListen after a successful poll, so it runs once per completed
            // poll loop.
            Logger.Info("PayViewModel.OnScanAndPaySuccess: 轮询成功");

            switch (_payViewType)
            {
                case PayViewEnum.ProPay:
                    {
                        MessageNav("pack://application:,,,/IxtaVan.Pay;component/Views/PayCompletedView.xaml");
                    }
                    break;
                case PayViewEnum.CoinPay:
                    {
                        MessageNav("pack://application:,,,/IxtaVan.Pay;component/Views/CoinPayCompletedView.xaml");
                    }
                    break;
                default:
                    {
                        MessageNav("pack://application:,,,/IxtaVan.Pay;component/Views/PayCompletedView.xaml");
                    }
                    break;
            }

            // The back button is hidden after payment so that the user cannot return to checkout;
            // the title keeps the completion text set at submit time.
            IsBackButtonVisible = false;
            Title = "完成订单";

            //发送消息，数据更新
            var args = new ProductPayedEventArgs();
            // Sent under this literal key rather than PayViewKey, so only subscribers using the
            // same key receive the purchase notification.
            IocHelper.GetEventBus().Send(args, "ProMemberPayed46843534941sss");
        }
        #region 点击事件

        /// <summary>
        /// 回退到目标界面
        /// </summary>
        void BackToTargetView()
        {
            // Navigates back to the console view for the current type and restores the checkout
            // title. It does not cancel the polling or countdown sources.
            switch (_payViewType)
            {
                case PayViewEnum.ProPay:
                    {
                        MessageNav("pack://application:,,,/IxtaVan.Pay;component/Views/ProPayConsoleView.xaml");
                    }
                    break;
                case PayViewEnum.CoinPay:
                    {
                        MessageNav("pack://application:,,,/IxtaVan.Pay;component/Views/CoinPayConsoleView.xaml");
                    }
                    break;
                default:
                    {
                        MessageNav("pack://application:,,,/IxtaVan.Pay;component/Views/ProPayConsoleView.xaml");
                    }
                    break;
            }

            IsBackButtonVisible = false;
            Title = "确认结算";
        }


        /// <summary>
        /// 关闭当前窗口（考虑弹出确认关闭）
        /// </summary>
        void CloseWindow()
        {
            // Only requests the close through the bus; what actually happens to the window is
            // decided by the receiver.
            var args = new PayEventArgs() { Type = PayEventArgs.ArgType.CloseWindow };
            IocHelper.GetEventBus().Send(args, ViewDefines.PayViewKey);
        }

        /// <summary>
        /// 复制订单UID
        /// </summary>
        /// <remarks>
        /// 将当前的订单ID复制到用户剪切板
        /// </remarks>
        void CopyUID()
        {
            // Copies OrderId, the pay order id set at submit time, not the merchant order id kept
            // in _mchOrderId.
            Clipboard.SetText(OrderId);
        }
        #endregion



        #region 属性改变事件

        /// <summary>
        /// Amount更改执行的方法
        /// </summary>
        /// <param name="value"></param>
        void AmountSetter(int value)
        {
            _amount = value;
            OnPropertyChanged(nameof(Amount));

            // Zero or negative amounts are stored but leave TotalPrice at its previous value; both
            // submit methods reject them. Example: FinalPrice 19.9 with value 3 gives TotalPrice
            // 59.7.
            if (value >= 1)
            {
                TotalPrice = FinalPrice * value;
            }
        }

        /// <summary>
        /// 剩余支付倒计时属性的的更改
        /// </summary>
        /// <param name="value"></param>
        void SetLeaveTimeSetter(TimeSpan value)
        {
            // Only the Hours, Minutes and Seconds components are formatted, and days are dropped;
            // within the 30-minute window, hours is always 00. For example, 17 min 30 s gives
            // "00时:17分:30秒".
            var leaveTimeText = string.Format("请在 {0:00}时:{1:00}分:{2:00}秒 内完成订单",
                                              value.Hours, value.Minutes, value.Seconds);
            // The text is updated before _leaveTime and before the LeaveTime notification, so a
            // listener on LeaveTime already sees the matching text.
            LeaveTimeText = leaveTimeText;
            _leaveTime = value;

            OnPropertyChanged(nameof(LeaveTime));
        }

        /// <summary>
        /// VIP选中项更改的实现
        /// </summary>
        /// <param name="inputValue"></param>
        void SelectedVIPInfoSetter(VIPInfoViewModel inputValue)
        {
            _selectedVIPInfo = inputValue;
            OnPropertyChanged(nameof(SelectedVIPInfo));

            // A null selection (empty list or no match) resets every price to 0 and shows a
            // placeholder name and an orange theme, instead of leaving the previous item's values.
            if (inputValue == null)
            {
                OriginPrice = 0;
                FinalPrice = 0;
                TotalPrice = 0;
                ThemeBrush = Brushes.Orange;
                VIPName = "会员未加载";
                return;
            }
            {
                OriginPrice = inputValue.VIPPrice;
                FinalPrice = inputValue.DiscountPrice;
                // FinalPrice is assigned first so that this product uses the new discounted price
                // with the current Amount.
                TotalPrice = FinalPrice * Amount;
                ThemeBrush = inputValue.ThemeBrush2;
                VIPName = inputValue.VIPName;
            }
        }

        /// <summary>
        /// 选中的星辰币套餐发生改变的实现
        /// </summary>
        /// <param name="inputValue"></param>
        void SelectedCoinProductSetter(CoinProductsViewModel inputValue)
        {
            _selectedCoinProduct = inputValue;
            OnPropertyChanged(nameof(SelectedCoinProduct));

            if (inputValue == null)
            {
                OriginPrice = 0;
                FinalPrice = 0;
                TotalPrice = 0;
                CoinProductName = "会员未加载";
                return;
            }
            else
            {
                // OriginPrice is set to the discount price as well, so coin packages show no
                // separate original price.
                OriginPrice = inputValue.DiscountPrice;
                FinalPrice = inputValue.DiscountPrice;
                TotalPrice = FinalPrice * Amount;

                CoinProductName = inputValue.ProductName;
            }
        }
        #endregion

        /// <summary>
        /// Set after validation by each submit method and cleared on every exit path, so a failed
        /// request never leaves submission blocked.
        /// </summary>
        private bool _isCommiting = false;//防止用户做出重复提交操作
        /// <summary>
        /// Written when the QR code is set and read by the countdown on each tick; until the first
        /// submit it holds the default DateTime.
        /// </summary>
        private DateTime _startTime;
        /// <summary>
        /// The merchant order id from the create response. It is used only to query the actually
        /// charged amount for memberships.
        /// </summary>
        private string _mchOrderId;
        private bool _isDisposed;
    }
}
