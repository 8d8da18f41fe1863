/*
 * Sharing types start at 1, so the enum's default value 0 matches no named member.
 */
namespace Dravaza.WOTAssistant.Application.ViewModels
{
    public enum SharingType
    {
        Undefined = 1,
        News = 2,
        Profile = 3
    }
}
