namespace Dravaza.WOTAssistant.Core.DataAccess.Service
{
    /// <summary>
    /// Keeps the application's files on the phone.
    /// </summary>
    public interface IFileStorageManager
    {
    }
}
