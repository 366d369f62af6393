/*
 * Backs a forgot-password form: bound fields hold the phone, code and two passwords, and two relay
 * commands run the flow. The SMS command checks the phone format and a 30-second throttle kept in
 * _lastSmsTime before calling the API. The reset command validates every field in order, calls the
 * API and raises Received with a Nav argument on success. All messages for the user are published
 * through SayToLoginView.
 */
using System;
using System.Windows.Input;
using IxtaVan.AccountCenter.Events;
using IxtaVan.AccountCenter.Helpers;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Dorlatra.CyteLor.API;
using Dorlatra.CyteLor.Vo.User;

namespace IxtaVan.AccountCenter.ViewModels;

public class ForgotPasswordViewModel2 : ObservableObject
{
    public event EventHandler<LoginUserEventArgs>? Received;
    // 手机号
    public string? PhoneNumber { get => field; set => SetProperty(ref field, value); }

    // 检查码
    public string? CheckCode { get => field; set => SetProperty(ref field, value); }

    // 登录密码
    public string? Password1 { get => field; set => SetProperty(ref field, value); }
    public string? Password2 { get => field; set => SetProperty(ref field, value); }
    public ICommand? SendResetPasswordSmsCommand { get; private set; }
    public ICommand? ResetPasswordCommand { get; private set; }

    /// <summary>
    /// Defaults to DateTime.MinValue, so the first request always passes the throttle; the value
    /// lives only as long as this instance.
    /// </summary>
    private DateTime _lastSmsTime; // 上次发送时间

    public ForgotPasswordViewModel2()
    {
        SendResetPasswordSmsCommand = new RelayCommand(SendResetPasswordSms);
        ResetPasswordCommand = new RelayCommand(ResetPassword);
    }

    /// <summary>
    /// Every message becomes an Info argument titled 消息 and is published with Raise under a fixed
    /// key rather than through Received.
    /// </summary>
    private void SayToLoginView(string message)
    {
        LoginUserEventArgs args = new()
        {
            Type = LoginUserEventArgs.ArgType.Info,
            Content = message,
            Title = "消息"
        };
        args.Raise(Utils.ViewDefines.LoginView);
    }


    private bool IsTimePassed(DateTime dateTime, double seconds = 30.0)
    {
        // Example with the default 30 seconds: last send at t, now t+10s, so t+30s is later and
        // the result is false; from t+30s onward it is true.
        if ((dateTime + TimeSpan.FromSeconds(seconds)) > DateTime.Now)
        {
            return false;
        }
        return true;
    }
    private bool IsTimeNotPassed(DateTime last, double seconds = 30.0) => !IsTimePassed(last, seconds);

    private async void SendResetPasswordSms()
    {
        // 阶段1：格式校验
        if (!PhoneNumberHelper.IsPhoneNumberValid(PhoneNumber))
        {
            SayToLoginView("请输入正确格式的手机号");
            return;
        }

        if (IsTimeNotPassed(_lastSmsTime))
        {
            SayToLoginView("请等一段时间再试发送验证码吧");
            return;
        }

        // Set before awaiting the API, so repeat clicks during the request are refused and even a
        // failed send blocks retries for 30 seconds.
        _lastSmsTime = DateTime.Now;

        var response = await API.SendSms(new SendSmsRequestVo(PhoneNumber, "modify_password"));
        if (response.Success == true)
        {
            SayToLoginView("已发送登录验证码");
        }
        else
        {
            SayToLoginView(response.Message);
        }
    }

    private async void ResetPassword()
    {
        // 阶段1：格式校验
        var phone = PhoneNumber;
        if (!PhoneNumberHelper.IsPhoneNumberValid(phone))
        {
            SayToLoginView("请输入正确格式的手机号");
            return;
        }

        var checkCode = CheckCode;
        if (!LoginInputHelper.IsCheckCodeValid(checkCode))
        {
            SayToLoginView("请输入验证码");
            return;
        }

        var password1 = Password1;
        if (!LoginInputHelper.IsPasswordValid(password1, out var error))
        {
            SayToLoginView(error);
            return;
        }

        var password2 = Password2;
        // Uses ordinal, case-sensitive equality, reached only after Password1 passed the rules, so
        // Password2 is never validated on its own.
        if (!string.Equals(password1, password2))
        {
            SayToLoginView("请确保密码一致");
            return;
        }

        var response = await API.ModifyPassword(new ModifyPasswordRequestVo(phone, checkCode, password1));

        if (!response.Success)
        {
            SayToLoginView(response.Message);
            return;
        }

        // Publishes the success text first, then raises Received with the Nav argument whose
        // Content is the confirmation view's pack URI.
        SayToLoginView("密码修改成功");
        var args = new LoginUserEventArgs
        {
            Type = LoginUserEventArgs.ArgType.Nav,
            Content = "pack://application:,,,/IxtaVan.AccountCenter;component/Views/Login/ForgotPassword/AfterResetPasswordView2.xaml",
            Title = "消息"
        };
        Received?.Invoke(this, args);
    }
}
