/*
 * Hosts a frame whose pages all share one ForgotPasswordViewModel. Received events of the Nav type
 * carry a URI string that moves the frame to a new page, and each page the frame navigates to is
 * given the same view model as its DataContext. OnClose detaches both handlers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using IxtaVan.AccountCenter.Events;
using IxtaVan.AccountCenter.ViewModels;
using IxtaVan.Core.Interfaces;

namespace IxtaVan.AccountCenter.Views.Login;

public partial class ForgetPasswordView : UserControl, IOnClosed
{
    private readonly ForgotPasswordViewModel _viewModel;

    public ForgetPasswordView()
    {
        InitializeComponent();
        DataContext = _viewModel = new ForgotPasswordViewModel();
        _viewModel.Received += OnReceived;
        PART_Frame.Navigated += PART_Frame_OnNavigated;
    }

    private void OnReceived(object? sender, LoginUserEventArgs e)
    {
        if (e.Type == LoginUserEventArgs.ArgType.Nav)
        {
            var content = e.Content;
            // Blank or whitespace content is ignored. Any other string must be an absolute URI, or
            // the Uri constructor throws.
            if (string.IsNullOrWhiteSpace(content))
            {
                return;
            }

            var uri = new Uri(content);
            PART_Frame.Navigate(uri);
        }
    }

    private void PART_Frame_OnNavigated(object sender, System.Windows.Navigation.NavigationEventArgs e)
    {
        // Pages that are not FrameworkElements keep their own DataContext.
        if (e.Content is FrameworkElement element)
        {
            element.DataContext = _viewModel;
        }
    }

    public void OnClose()
    {
        _viewModel.Received -= OnReceived;
        PART_Frame.Navigated -= PART_Frame_OnNavigated;
    }
}
