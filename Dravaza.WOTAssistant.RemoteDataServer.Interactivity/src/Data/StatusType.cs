/*
 * Names three status values; Ok comes first, so an unset StatusType is Ok.
 */
namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Data
{
    public enum StatusType
    {
        Ok,
        Cancelled,
        Error
    }
}
