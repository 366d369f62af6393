/*
 * Copies one badge record from the user-info response into bindable properties, each raising
 * change notification through SetProperty, so a view can show the badge's description and image.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Dorlatra.CyteLor.Dto.User;

namespace IxtaVan.AccountCenter.ViewModels;

public class BadgeViewModel : ObservableObject
{
    public int Id { get => field; set => SetProperty(ref field, value); }
    public string UserId { get => field; set => SetProperty(ref field, value); }
    public string BadgeId { get => field; set => SetProperty(ref field, value); }
    public string BadgeDesc { get => field; set => SetProperty(ref field, value); }
    public string BadgeUrl { get => field; set => SetProperty(ref field, value); }

    /// <summary>
    /// Every value is taken from the DTO once, so later changes to that DTO do not reach this view
    /// model.
    /// </summary>
    public BadgeViewModel(GetUserInfoResponseDto.BadgeDto badge)
    {
        Id = badge.Id;
        UserId = badge.UserId;
        BadgeId = badge.BadgeId;
        BadgeDesc = badge.BadgeDesc;
        BadgeUrl = badge.BadgeUrl;
    }
}
