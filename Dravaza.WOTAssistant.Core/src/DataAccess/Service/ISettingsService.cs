namespace Dravaza.WOTAssistant.Core.DataAccess.Service
{
    /// <summary>
    /// Keeps the application's settings on the phone.
    /// </summary>
    public interface ISettingsService
    {
    }
}
