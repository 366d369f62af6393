/*
 * Drives the forgot-password form, whose view binds the phone, code and password fields and two
 * relay commands. Sending a code checks the phone format and a 30-second throttle held in
 * _lastSmsTime, then calls the SMS API. Resetting validates each field in turn, calls the API and,
 * on success, raises Received with a navigation request. Status text always goes out through
 * SayToLoginView, never through Received.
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

public class ForgotPasswordViewModel : ObservableObject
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
    /// Starts at DateTime.MinValue, so the first send is never throttled; it is kept per instance.
    /// </summary>
    private DateTime _lastSmsTime; // 上次发送时间

    public ForgotPasswordViewModel()
    {
        SendResetPasswordSmsCommand = new RelayCommand(SendResetPasswordSms);
        ResetPasswordCommand = new RelayCommand(ResetPassword);
    }

    /// <summary>
    /// Wraps the text as an Info argument titled 消息 and publishes it through Raise under a fixed
    /// key, separate from Received.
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
        // With seconds 30 and a last send at t: at t+20s the sum t+30s is later than now, so
        // false; at exactly t+30s it is not greater, so true.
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

        // Stamped before the await, so a second click while the request is in flight is rejected,
        // and a failed send still starts a 30-second wait.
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
        // This is an ordinal, case-sensitive comparison, and it runs only after Password1 passed
        // the rules, so Password2 needs no checks of its own.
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

        // The info message is published before Received fires, so the text goes out ahead of the
        // Nav request carrying the confirmation view's pack URI.
        SayToLoginView("密码修改成功");
        var args = new LoginUserEventArgs
        {
            Type = LoginUserEventArgs.ArgType.Nav,
            Content = "pack://application:,,,/IxtaVan.AccountCenter;component/Views/Login/ForgotPassword/AfterResetPasswordView.xaml",
            Title = "消息"
        };
        Received?.Invoke(this, args);
    }
}
