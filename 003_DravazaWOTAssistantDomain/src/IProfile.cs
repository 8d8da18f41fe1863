namespace Dravaza.WOTAssistant.Domain
{
    /// <summary>
    /// Marker interface with no members.
    /// </summary>
    public interface IProfile
    {
    }
}
