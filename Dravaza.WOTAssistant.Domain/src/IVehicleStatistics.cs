namespace Dravaza.WOTAssistant.Domain
{
    /// <summary>
    /// One vehicle with its battle and win counts.
    /// </summary>
    public interface IVehicleStatistics : IVehicle, IBattleWinsStatistics
    {
    }
}
