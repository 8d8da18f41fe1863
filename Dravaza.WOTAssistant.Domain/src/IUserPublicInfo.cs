namespace Dravaza.WOTAssistant.Domain
{
    /// <summary>
    /// A player's identity together with the statistics of the public profile.
    /// </summary>
    public interface IUserPublicInfo : IMember, IProfile
    {
    }
}
