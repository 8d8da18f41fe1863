namespace Dravaza.WOTAssistant.Domain
{
    /// <summary>
    /// The general, rating and vehicle statistics of one profile.
    /// </summary>
    public interface IProfile : IGeneralStatistics, IRatingStatistics, IVehiclesStatistics
    {
    }
}
