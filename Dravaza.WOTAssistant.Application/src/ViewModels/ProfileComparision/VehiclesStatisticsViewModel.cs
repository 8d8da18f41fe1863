/*
 * Presents a left-versus-right comparison of vehicle statistics split into five vehicle classes,
 * each handled by its own VehiclesAverageStatisticsViewModel child. When the base class triggers
 * Reinitialize, each child is updated in place with the matching sub-statistics of LeftModel and
 * RightModel, so bindings to the children survive a model change. A side with no model is passed
 * to the child as null. Clear empties every child before the base clears itself.
 */
using System.Diagnostics.CodeAnalysis;
using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.Application.ViewModels.ProfileComparision
{
	/// <summary>
	/// A UI representation of Dravaza.WOTAssistant.Domain.IVehiclesStatistics;
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506")]
	public class VehiclesStatisticsViewModel : ComparisionViewModelBase<IVehiclesStatistics>
	{
		/// <summary>
		/// Each class field starts as an empty child and is never null, since the setters replace
		/// null with a new empty instance; Reinitialize and Clear act on whatever instance a field
		/// holds at that moment.
		/// </summary>
		private VehiclesAverageStatisticsViewModel _lightTanks = new VehiclesAverageStatisticsViewModel();
		private VehiclesAverageStatisticsViewModel _mediumTanks = new VehiclesAverageStatisticsViewModel();
		private VehiclesAverageStatisticsViewModel _heavyTanks = new VehiclesAverageStatisticsViewModel();
		private VehiclesAverageStatisticsViewModel _atSpgs = new VehiclesAverageStatisticsViewModel();
		private VehiclesAverageStatisticsViewModel _spgs = new VehiclesAverageStatisticsViewModel();

		public VehiclesAverageStatisticsViewModel LightTanks
		{
			get { return _lightTanks; }
			set
			{
				_lightTanks = value ?? new VehiclesAverageStatisticsViewModel();
				NotifyOfPropertyChange(() => LightTanks);
			}
		}

		public VehiclesAverageStatisticsViewModel MediumTanks
		{
			get { return _mediumTanks; }
			set
			{
				_mediumTanks = value ?? new VehiclesAverageStatisticsViewModel();
				NotifyOfPropertyChange(() => MediumTanks);
			}
		}

		public VehiclesAverageStatisticsViewModel HeavyTanks
		{
			get { return _heavyTanks; }
			set
			{
				_heavyTanks = value ?? new VehiclesAverageStatisticsViewModel();
				NotifyOfPropertyChange(() => HeavyTanks);
			}
		}

		public VehiclesAverageStatisticsViewModel AtSpgs
		{
			get { return _atSpgs; }
			set
			{
				_atSpgs = value ?? new VehiclesAverageStatisticsViewModel();
				NotifyOfPropertyChange(() => AtSpgs);
			}
		}

		public VehiclesAverageStatisticsViewModel Spgs
		{
			get { return _spgs; }
			set
			{
				_spgs = value ?? new VehiclesAverageStatisticsViewModel();
				NotifyOfPropertyChange(() => Spgs);
			}
		}

		#region CoperisionViewModelBase<IVehiclesStatistics> Members

		/// <summary>
		/// Updates view model retaining it's current identity.
		/// </summary>
		protected override void Reinitialize()
		{
			base.Reinitialize();

			// Both sides are read per class; when LeftModel or RightModel is null, that side's
			// argument becomes null instead of the property lookup throwing.
			_lightTanks.UpdateModels(LeftModel != null ? LeftModel.LightTanks : null, RightModel != null ? RightModel.LightTanks : null);
			_mediumTanks.UpdateModels(LeftModel != null ? LeftModel.MediumTanks : null, RightModel != null ? RightModel.MediumTanks : null);
			_heavyTanks.UpdateModels(LeftModel != null ? LeftModel.HeavyTanks : null, RightModel != null ? RightModel.HeavyTanks : null);
			_atSpgs.UpdateModels(LeftModel != null ? LeftModel.AtSpgs : null, RightModel != null ? RightModel.AtSpgs : null);
			_spgs.UpdateModels(LeftModel != null ? LeftModel.Spgs : null, RightModel != null ? RightModel.Spgs : null);
		}
		/// <summary>
		/// Clears view model.
		/// </summary>
		public override void Clear()
		{
			// Children are cleared first and the base last, the reverse of Reinitialize, where the
			// base runs before the children are refilled.
			_lightTanks.Clear();
			_mediumTanks.Clear();
			_heavyTanks.Clear();
			_atSpgs.Clear();
			_spgs.Clear();

			base.Clear();
		}
		#endregion
	}
}
