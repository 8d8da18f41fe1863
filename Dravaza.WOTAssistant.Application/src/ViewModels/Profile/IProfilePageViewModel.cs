/*
 * Describes a profile page identified by a settable account id and exposing the user's nickname.
 */
using System;

namespace Dravaza.WOTAssistant.Application.ViewModels.Profile
{
    public interface IProfilePageViewModel
    {
        Int64 UserAccountId { get; set; }
        String UserNickName { get; }
    }
}
