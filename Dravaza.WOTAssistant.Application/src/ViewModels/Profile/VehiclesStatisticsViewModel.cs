/*
 * Defines the vehicles section of a profile. VehiclesStatisticsViewModel holds one
 * average-statistics view model for each vehicle class (light, medium, heavy, AT SPG and SPG). It
 * sends every update and clear call to all five, passing each the matching member of Current or
 * Statistics. VehicleStatisticsViewModel represents one vehicle: it copies the model's name,
 * localized name, level, nation and image addresses into its own fields and then passes the model
 * to UpdateCurrent. The average view models create these per-vehicle objects from their Current
 * items and match them to statistics entries by Name.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.Application.ViewModels.Profile
{
	/// <summary>
	/// A UI representation of Dravaza.WOTAssistant.Domain.IVehiclesStatistics;
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506")]
	public class VehiclesStatisticsViewModel : StatisticsViewModelBase<IVehiclesStatistics, IVehiclesStatistics>
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="hasStatistics"></param>
		public VehiclesStatisticsViewModel(bool hasStatistics)
		{
			// The five children are readonly and created here, so the class properties are never
			// null and keep the same instances for the whole life of this view model.
			_lightTanks = new VehiclesAverageStatisticsViewModel(hasStatistics);
			_mediumTanks = new VehiclesAverageStatisticsViewModel(hasStatistics);
			_heavyTanks = new VehiclesAverageStatisticsViewModel(hasStatistics);
			_atSpgs = new VehiclesAverageStatisticsViewModel(hasStatistics);
			_spgs = new VehiclesAverageStatisticsViewModel(hasStatistics);
		}

		#region Properties.

		private readonly VehiclesAverageStatisticsViewModel _lightTanks;
		/// <summary>
		/// Light tanks.
		/// </summary>
		public VehiclesAverageStatisticsViewModel LightTanks
		{
			get { return _lightTanks; }
		}

		private readonly VehiclesAverageStatisticsViewModel _mediumTanks;
		/// <summary>
		/// Medium tanks.
		/// </summary>
		public VehiclesAverageStatisticsViewModel MediumTanks
		{
			get { return _mediumTanks; }
		}

		private readonly VehiclesAverageStatisticsViewModel _heavyTanks;
		/// <summary>
		/// Heavy tanks.
		/// </summary>
		public VehiclesAverageStatisticsViewModel HeavyTanks
		{
			get { return _heavyTanks; }
		}

		private readonly VehiclesAverageStatisticsViewModel _atSpgs;
		/// <summary>
		/// AT SPGs.
		/// </summary>
		public VehiclesAverageStatisticsViewModel AtSpgs
		{
			get { return _atSpgs; }
		}

		private readonly VehiclesAverageStatisticsViewModel _spgs;
		/// <summary>
		/// SPGs.
		/// </summary>
		public VehiclesAverageStatisticsViewModel Spgs
		{
			get { return _spgs; }
		}
		#endregion
		/// <summary>
		/// Reinitializes current model.
		/// </summary>
		protected override void ReinitializeCurrent()
		{
			// Current is read once, so all five vehicle classes come from the same object.
			var current = Current;

			LightTanks.UpdateCurrent(current.LightTanks);
			MediumTanks.UpdateCurrent(current.MediumTanks);
			HeavyTanks.UpdateCurrent(current.HeavyTanks);
			AtSpgs.UpdateCurrent(current.AtSpgs);
			Spgs.UpdateCurrent(current.Spgs);
		}
		/// <summary>
		/// Reinitializes statistics.
		/// </summary>
		protected override void ReinitializeStatistics()
		{
			// Uses the same property-to-member pairing as ReinitializeCurrent, so each class gets
			// statistics for the same vehicle class whose current values it shows.
			var statistics = Statistics;

			LightTanks.UpdateStatistics(statistics.LightTanks);
			MediumTanks.UpdateStatistics(statistics.MediumTanks);
			HeavyTanks.UpdateStatistics(statistics.HeavyTanks);
			AtSpgs.UpdateStatistics(statistics.AtSpgs);
			Spgs.UpdateStatistics(statistics.Spgs);
		}
		/// <summary>
		/// Clears statistics.
		/// </summary>
		public override void ClearStatistics()
		{
			LightTanks.ClearStatistics();
			MediumTanks.ClearStatistics();
			HeavyTanks.ClearStatistics();
			AtSpgs.ClearStatistics();
			Spgs.ClearStatistics();
		}
		/// <summary>
		/// Sends Clear to all five children, and their Clear also empties their per-vehicle lists.
		/// </summary>
		public override void Clear()
		{
			LightTanks.Clear();
			MediumTanks.Clear();
			HeavyTanks.Clear();
			AtSpgs.Clear();
			Spgs.Clear();
		}
	}

	/// <summary>
	/// A UI representation of <see cref="Dravaza.WOTAssistant.Domain.IVehicleStatistics"/>
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506")]
	public class VehicleStatisticsViewModel : VehicleStatisticsViewModelBase<IVehicleStatistics>, IVehicle
	{
		private int _level;
		private string _name;
		private string _localizedName;
		private string _nation;
		private Uri _nationFlagUri;
		private Uri _vehicleImageUri;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="model">A model to create view model on the basis of.</param>
		/// <param name="hasStatistics"></param>
		public VehicleStatisticsViewModel(IVehicleStatistics model, bool hasStatistics)
			: base(hasStatistics)
		{
			// A null model is rejected before any field is read, because every field below is
			// copied from it.
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}

			_name = model.Name;
			_localizedName = model.LocalizedName;
			_level = model.Level;
			_nation = model.Nation;
			_nationFlagUri = model.NationFlagUri;
			_vehicleImageUri = model.VehicleImageUri;

			// Passes the same model to the inherited UpdateCurrent, after the descriptive fields
			// have been copied.
			UpdateCurrent(model);
		}

		#region Properties.

		public int Level
		{
			get { return _level; }
			set
			{
				_level = value;
				NotifyOfPropertyChange(() => Level);
				// LevelAsRoman is derived from Level and has no backing field, so its change must
				// be announced here or bound views keep showing the old numeral.
				NotifyOfPropertyChange(() => LevelAsRoman);
			}
		}

		public string LevelAsRoman
		{
			// Worked out on every read from Level, with no cached value.
			get { return Level.ToRomanString(); }
		}

		public string Name
		{
			get { return _name; }
			// Name is also the key, compared case-insensitively, that the average view model uses
			// to match statistics entries to this item. Changing it changes which entry updates
			// this item.
			set
			{
				_name = value;
				NotifyOfPropertyChange(() => Name);
			}
		}

		public string LocalizedName
		{
			get { return _localizedName; }
			set
			{
				_localizedName = value;
				NotifyOfPropertyChange(() => LocalizedName);
			}
		}

		public string Nation
		{
			get { return _nation; }
			set
			{
				_nation = value;
				NotifyOfPropertyChange(() => Nation);
			}
		}

		public Uri NationFlagUri
		{
			get { return _nationFlagUri; }
			set
			{
				_nationFlagUri = value;
				NotifyOfPropertyChange(() => NationFlagUri);
			}
		}

		public Uri VehicleImageUri
		{
			get { return _vehicleImageUri; }
			set
			{
				_vehicleImageUri = value;
				NotifyOfPropertyChange(() => VehicleImageUri);
			}
		}
		#endregion
	}
}
