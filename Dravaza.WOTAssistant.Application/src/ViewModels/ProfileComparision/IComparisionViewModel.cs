/*
 * Describes a side-by-side comparison of two models of one reference type, set together or one
 * side at a time, then refreshed or cleared.
 */
namespace Dravaza.WOTAssistant.Application.ViewModels.ProfileComparision
{
    public interface IComparisionViewModel<T> where T : class
    {
        void UpdateModels(T leftModel, T rightModel);

        void UpdateRightModel(T model);
        void UpdateLeftModel(T model);

        T LeftModel { get; }
        T RightModel { get; }

        void Refresh();
        void Clear();
    }
}
