/*
 * View models that turn two profiles' statistics into side-by-side comparison rows, one per
 * statistic, each holding a formatted left value, a formatted right value and a flag per side
 * marking it as better. GeneralStatisticsViewModel holds no rows of its own: it hands each side's
 * general, battles and experience sub-summaries to three child view models through UpdateModels.
 * ExperienceSummaryViewModel and GeneralSummaryViewModel rebuild their rows in Reinitialize from
 * LeftModel and RightModel, which come from the shared base class. A missing side is carried
 * through as null, and both sides missing clears every row.
 */
using Dravaza.WOTAssistant.Domain;
namespace Dravaza.WOTAssistant.Application.ViewModels.ProfileComparision
{
	/// <summary>
	/// Compares experience with three rows: total experience, maximum experience and average
	/// experience per battle, each a ComparisionItemViewModel.
	/// </summary>
	public class ExperienceSummaryViewModel : ComparisionViewModelBase<ExperienceSummary>
	{
		public ComparisionItemViewModel XpValue
		{
			get
			{
				return this._xpValue;
			}
			set
			{
				// A null assignment is replaced with a new empty item, so Clear and Reinitialize
				// can use the backing field without a null check. The same pattern holds for every
				// row and child setter in this file.
				this._xpValue = (value ?? new ComparisionItemViewModel());
				this.NotifyOfPropertyChange(() => this.XpValue);
			}
		}
		public ComparisionItemViewModel BattleAverageXpValue
		{
			get
			{
				return this._battleAverageXpValue;
			}
			set
			{
				this._battleAverageXpValue = (value ?? new ComparisionItemViewModel());
				this.NotifyOfPropertyChange(() => this.BattleAverageXpValue);
			}
		}
		public ComparisionItemViewModel MaxXpValue
		{
			get
			{
				return this._maxXpValue;
			}
			set
			{
				this._maxXpValue = (value ?? new ComparisionItemViewModel());
				this.NotifyOfPropertyChange(() => this.MaxXpValue);
			}
		}
		/// <summary>
		/// Each row is cleared and then refreshed before the base class clears its own state. Rows
		/// are emptied in place rather than replaced, so the objects the properties return stay the
		/// same.
		/// </summary>
		public override void Clear()
		{
			this._xpValue.Clear();
			this._maxXpValue.Clear();
			this._battleAverageXpValue.Clear();
			this._xpValue.Refresh();
			this._maxXpValue.Refresh();
			this._battleAverageXpValue.Refresh();
			base.Clear();
		}
		/// <summary>
		/// The base step runs first, so LeftModel and RightModel are current before any row reads
		/// them. With both sides null the rows are cleared instead of filled with nulls. With only
		/// one side null, that side's field is read as null, and both its text and its comparison
		/// come from how the helpers treat null.
		/// </summary>
		protected override void Reinitialize()
		{
			base.Reinitialize();
			if (this.LeftModel == null && this.RightModel == null)
			{
				this.Clear();
				return;
			}
			this._xpValue.LeftValue = ExperienceSummaryViewModel.ToXpValue(this.LeftModel);
			this._xpValue.RightValue = ExperienceSummaryViewModel.ToXpValue(this.RightModel);
			// Each flag calls the same comparison with the arguments swapped, so a side is flagged
			// only when its own value wins that comparison; equal values need not mark either
			// side.
			this._xpValue.IsLeftValueBetter = ExperienceSummaryViewModel.IsXpValueGreater(this.LeftModel, this.RightModel);
			this._xpValue.IsRightValueBetter = ExperienceSummaryViewModel.IsXpValueGreater(this.RightModel, this.LeftModel);
			this._maxXpValue.LeftValue = ExperienceSummaryViewModel.ToMaxXpValue(this.LeftModel);
			this._maxXpValue.RightValue = ExperienceSummaryViewModel.ToMaxXpValue(this.RightModel);
			this._maxXpValue.IsLeftValueBetter = ExperienceSummaryViewModel.IsMaxXpValueGreater(this.LeftModel, this.RightModel);
			this._maxXpValue.IsRightValueBetter = ExperienceSummaryViewModel.IsMaxXpValueGreater(this.RightModel, this.LeftModel);
			this._battleAverageXpValue.LeftValue = ExperienceSummaryViewModel.ToBattleAverageXpValue(this.LeftModel);
			this._battleAverageXpValue.RightValue = ExperienceSummaryViewModel.ToBattleAverageXpValue(this.RightModel);
			this._battleAverageXpValue.IsLeftValueBetter = ExperienceSummaryViewModel.IsBattleAverageXpValueGreater(this.LeftModel, this.RightModel);
			this._battleAverageXpValue.IsRightValueBetter = ExperienceSummaryViewModel.IsBattleAverageXpValueGreater(this.RightModel, this.LeftModel);
		}
		/// <summary>
		/// The comparison helpers turn a missing summary into a null field value before delegating,
		/// so DataUtility is never handed a null summary, only a possibly null value.
		/// </summary>
		private static bool IsXpValueGreater(ExperienceSummary first, ExperienceSummary second)
		{
			return DataUtility.IsFirstAsNumberGreater((first == null) ? null : first.Xp, (second == null) ? null : second.Xp);
		}
		private static bool IsMaxXpValueGreater(ExperienceSummary first, ExperienceSummary second)
		{
			return DataUtility.IsFirstAsNumberGreater((first == null) ? null : first.MaxXp, (second == null) ? null : second.MaxXp);
		}
		private static bool IsBattleAverageXpValueGreater(ExperienceSummary first, ExperienceSummary second)
		{
			return DataUtility.IsFirstAsNumberGreater((first == null) ? null : first.BattleAverageXp, (second == null) ? null : second.BattleAverageXp);
		}
		/// <summary>
		/// The formatting helpers call an extension method on a value that may be null; extension
		/// calls do not throw on a null receiver, so the null case is left to
		/// ToCultureAwareNumberString. The null argument is passed as its optional parameter.
		/// </summary>
		private static string ToXpValue(ExperienceSummary model)
		{
			return ((model == null) ? null : model.Xp).ToCultureAwareNumberString(null);
		}
		private static string ToMaxXpValue(ExperienceSummary model)
		{
			return ((model == null) ? null : model.MaxXp).ToCultureAwareNumberString(null);
		}
		private static string ToBattleAverageXpValue(ExperienceSummary model)
		{
			return ((model == null) ? null : model.BattleAverageXp).ToCultureAwareNumberString(null);
		}
		/// <summary>
		/// The fields are created when the object is built and the setters never store null, so
		/// every method here can use them directly.
		/// </summary>
		private ComparisionItemViewModel _xpValue = new ComparisionItemViewModel();
		private ComparisionItemViewModel _battleAverageXpValue = new ComparisionItemViewModel();
		private ComparisionItemViewModel _maxXpValue = new ComparisionItemViewModel();
	}
	/// <summary>
	/// Combines three child comparisons for one statistics record and only passes data to them and
	/// clears them.
	/// </summary>
	public class GeneralStatisticsViewModel : ComparisionViewModelBase<IGeneralStatistics>
	{
		public GeneralSummaryViewModel GeneralSummary
		{
			get
			{
				return this._generalSummary;
			}
			set
			{
				this._generalSummary = (value ?? new GeneralSummaryViewModel());
				this.NotifyOfPropertyChange(() => this.GeneralSummary);
			}
		}
		public BattlesSummaryViewModel BattlesSummary
		{
			get
			{
				return this._battlesSummary;
			}
			set
			{
				this._battlesSummary = (value ?? new BattlesSummaryViewModel());
				this.NotifyOfPropertyChange(() => this.BattlesSummary);
			}
		}
		public ExperienceSummaryViewModel ExperienceSummary
		{
			get
			{
				return this._experienceSummary;
			}
			set
			{
				this._experienceSummary = (value ?? new ExperienceSummaryViewModel());
				this.NotifyOfPropertyChange(() => this.ExperienceSummary);
			}
		}
		protected override void Reinitialize()
		{
			base.Reinitialize();
			// Each child gets the matching sub-summary from each side, or null when that side's
			// whole record is missing. For the two child types defined in this file, two nulls
			// make the child clear itself.
			this._generalSummary.UpdateModels((this.LeftModel != null) ? this.LeftModel.GeneralSummary : null, (this.RightModel != null) ? this.RightModel.GeneralSummary : null);
			this._battlesSummary.UpdateModels((this.LeftModel != null) ? this.LeftModel.BattlesSummary : null, (this.RightModel != null) ? this.RightModel.BattlesSummary : null);
			this._experienceSummary.UpdateModels((this.LeftModel != null) ? this.LeftModel.ExperienceSummary : null, (this.RightModel != null) ? this.RightModel.ExperienceSummary : null);
		}
		/// <summary>
		/// Children are cleared before the base class, so their rows are already empty when the
		/// base clears its models.
		/// </summary>
		public override void Clear()
		{
			this._generalSummary.Clear();
			this._battlesSummary.Clear();
			this._experienceSummary.Clear();
			base.Clear();
		}
		private GeneralSummaryViewModel _generalSummary = new GeneralSummaryViewModel();
		private BattlesSummaryViewModel _battlesSummary = new BattlesSummaryViewModel();
		private ExperienceSummaryViewModel _experienceSummary = new ExperienceSummaryViewModel();
	}
	/// <summary>
	/// Compares seven rows of general results: battle count, wins, losses and survivals, the last
	/// three shown both as a count and as a percentage.
	/// </summary>
	public class GeneralSummaryViewModel : ComparisionViewModelBase<GeneralSummary>
	{
		public ComparisionItemViewModel BattlesCount
		{
			get
			{
				return this._battlesCount;
			}
			set
			{
				this._battlesCount = (value ?? new ComparisionItemViewModel());
				this.NotifyOfPropertyChange(() => this.BattlesCount);
			}
		}
		public ComparisionItemViewModel WinsCount
		{
			get
			{
				return this._winsCount;
			}
			set
			{
				this._winsCount = (value ?? new ComparisionItemViewModel());
				this.NotifyOfPropertyChange(() => this.WinsCount);
			}
		}
		public ComparisionItemViewModel WinsPercentage
		{
			get
			{
				return this._winsPercentage;
			}
			set
			{
				this._winsPercentage = (value ?? new ComparisionItemViewModel());
				this.NotifyOfPropertyChange(() => this.WinsPercentage);
			}
		}
		public ComparisionItemViewModel LoosesCount
		{
			get
			{
				return this._loosesCount;
			}
			set
			{
				this._loosesCount = (value ?? new ComparisionItemViewModel());
				this.NotifyOfPropertyChange(() => this.LoosesCount);
			}
		}
		public ComparisionItemViewModel LoosesPercentage
		{
			get
			{
				return this._loosesPercentage;
			}
			set
			{
				this._loosesPercentage = (value ?? new ComparisionItemViewModel());
				this.NotifyOfPropertyChange(() => this.LoosesPercentage);
			}
		}
		public ComparisionItemViewModel SurvivalCount
		{
			get
			{
				return this._survivalCount;
			}
			set
			{
				this._survivalCount = (value ?? new ComparisionItemViewModel());
				this.NotifyOfPropertyChange(() => this.SurvivalCount);
			}
		}
		public ComparisionItemViewModel SurvivalPercentage
		{
			get
			{
				return this._survivalPercentage;
			}
			set
			{
				this._survivalPercentage = (value ?? new ComparisionItemViewModel());
				this.NotifyOfPropertyChange(() => this.SurvivalPercentage);
			}
		}
		public override void Clear()
		{
			this._battlesCount.Clear();
			this._battlesCount.Refresh();
			this._winsCount.Clear();
			this._winsCount.Refresh();
			this._winsPercentage.Clear();
			this._winsPercentage.Refresh();
			this._loosesCount.Clear();
			this._loosesCount.Refresh();
			this._loosesPercentage.Clear();
			this._loosesPercentage.Refresh();
			this._survivalCount.Clear();
			this._survivalCount.Refresh();
			this._survivalPercentage.Clear();
			this._survivalPercentage.Refresh();
			base.Clear();
		}
		/// <summary>
		/// As in the experience comparison, both sides null clears all rows. Each row is then
		/// filled in the order left value, left flag, right value, right flag.
		/// </summary>
		protected override void Reinitialize()
		{
			base.Reinitialize();
			if (this.LeftModel == null && this.RightModel == null)
			{
				this.Clear();
				return;
			}
			this._battlesCount.LeftValue = GeneralSummaryViewModel.ToBattlesValue(this.LeftModel);
			this._battlesCount.IsLeftValueBetter = GeneralSummaryViewModel.IsBattlesValueGreater(this.LeftModel, this.RightModel);
			this._battlesCount.RightValue = GeneralSummaryViewModel.ToBattlesValue(this.RightModel);
			this._battlesCount.IsRightValueBetter = GeneralSummaryViewModel.IsBattlesValueGreater(this.RightModel, this.LeftModel);
			this._winsCount.LeftValue = GeneralSummaryViewModel.ToWinsValue(this.LeftModel);
			this._winsCount.IsLeftValueBetter = GeneralSummaryViewModel.IsWinsValueGreater(this.LeftModel, this.RightModel);
			this._winsCount.RightValue = GeneralSummaryViewModel.ToWinsValue(this.RightModel);
			this._winsCount.IsRightValueBetter = GeneralSummaryViewModel.IsWinsValueGreater(this.RightModel, this.LeftModel);
			this._winsPercentage.LeftValue = GeneralSummaryViewModel.ToWinsPercentage(this.LeftModel);
			this._winsPercentage.IsLeftValueBetter = GeneralSummaryViewModel.IsWinsPercentageGreater(this.LeftModel, this.RightModel);
			this._winsPercentage.RightValue = GeneralSummaryViewModel.ToWinsPercentage(this.RightModel);
			this._winsPercentage.IsRightValueBetter = GeneralSummaryViewModel.IsWinsPercentageGreater(this.RightModel, this.LeftModel);
			this._loosesCount.LeftValue = GeneralSummaryViewModel.ToLoosesValue(this.LeftModel);
			// For losses the arguments are reversed, so having fewer losses counts as better. For
			// example, with 10 losses on the left and 15 on the right, IsLoosesValueGreater(Right,
			// Left) compares 15 with 10, so the left side is flagged and the right is not.
			this._loosesCount.IsLeftValueBetter = GeneralSummaryViewModel.IsLoosesValueGreater(this.RightModel, this.LeftModel);
			this._loosesCount.RightValue = GeneralSummaryViewModel.ToLoosesValue(this.RightModel);
			// The mirror of the left flag: the right side is flagged only when the left side's
			// losses compare greater.
			this._loosesCount.IsRightValueBetter = GeneralSummaryViewModel.IsLoosesValueGreater(this.LeftModel, this.RightModel);
			this._loosesPercentage.LeftValue = GeneralSummaryViewModel.ToLoosesPercentage(this.LeftModel);
			// Loss percentages are inverted in the same way as loss counts, so a lower share of
			// losses marks a side as better.
			this._loosesPercentage.IsLeftValueBetter = GeneralSummaryViewModel.IsLoosesPercentageGreater(this.RightModel, this.LeftModel);
			this._loosesPercentage.RightValue = GeneralSummaryViewModel.ToLoosesPercentage(this.RightModel);
			this._loosesPercentage.IsRightValueBetter = GeneralSummaryViewModel.IsLoosesPercentageGreater(this.LeftModel, this.RightModel);
			this._survivalCount.LeftValue = GeneralSummaryViewModel.ToSurvivalsValue(this.LeftModel);
			this._survivalCount.IsLeftValueBetter = GeneralSummaryViewModel.IsSurvivalsValueGreater(this.LeftModel, this.RightModel);
			this._survivalCount.RightValue = GeneralSummaryViewModel.ToSurvivalsValue(this.RightModel);
			this._survivalCount.IsRightValueBetter = GeneralSummaryViewModel.IsSurvivalsValueGreater(this.RightModel, this.LeftModel);
			this._survivalPercentage.LeftValue = GeneralSummaryViewModel.ToSurvivalsPercentage(this.LeftModel);
			// Survivals, like battles and wins, use the arguments in their normal order, so the
			// higher value is better.
			this._survivalPercentage.IsLeftValueBetter = GeneralSummaryViewModel.IsSurvivalsPercentageGreater(this.LeftModel, this.RightModel);
			this._survivalPercentage.RightValue = GeneralSummaryViewModel.ToSurvivalsPercentage(this.RightModel);
			this._survivalPercentage.IsRightValueBetter = GeneralSummaryViewModel.IsSurvivalsPercentageGreater(this.RightModel, this.LeftModel);
		}
		private static string ToBattlesValue(GeneralSummary model)
		{
			return ((model == null) ? null : model.Battles).ToCultureAwareNumberString(null);
		}
		private static string ToWinsValue(GeneralSummary model)
		{
			return ((model == null) ? null : model.Wins).ToCultureAwareNumberString(null);
		}
		/// <summary>
		/// The percentage text is built from the same Wins field as the win count; only the
		/// formatter differs, ToCultureAwareIntegerPercentage here and ToCultureAwareNumberString
		/// for the count.
		/// </summary>
		private static string ToWinsPercentage(GeneralSummary model)
		{
			return ((model == null) ? null : model.Wins).ToCultureAwareIntegerPercentage();
		}
		private static string ToLoosesValue(GeneralSummary model)
		{
			return ((model == null) ? null : model.Losses).ToCultureAwareNumberString(null);
		}
		private static string ToLoosesPercentage(GeneralSummary model)
		{
			// Losses and survivals follow the same pattern: one field feeds both the count text
			// and the percentage text.
			return ((model == null) ? null : model.Losses).ToCultureAwareIntegerPercentage();
		}
		private static string ToSurvivalsValue(GeneralSummary model)
		{
			return ((model == null) ? null : model.SurvivedInBattles).ToCultureAwareNumberString(null);
		}
		private static string ToSurvivalsPercentage(GeneralSummary model)
		{
			return ((model == null) ? null : model.SurvivedInBattles).ToCultureAwareIntegerPercentage();
		}
		/// <summary>
		/// Count rows use IsFirstAsNumberGreater and percentage rows use
		/// IsFirstAsPercentageGreater, so two rows built from the same field are judged by
		/// different comparers.
		/// </summary>
		private static bool IsBattlesValueGreater(GeneralSummary first, GeneralSummary second)
		{
			return DataUtility.IsFirstAsNumberGreater((first == null) ? null : first.Battles, (second == null) ? null : second.Battles);
		}
		private static bool IsWinsValueGreater(GeneralSummary first, GeneralSummary second)
		{
			return DataUtility.IsFirstAsNumberGreater((first == null) ? null : first.Wins, (second == null) ? null : second.Wins);
		}
		/// <summary>
		/// The percentage comparison receives the same raw Wins values as the count comparison, not
		/// the formatted strings shown to the user.
		/// </summary>
		private static bool IsWinsPercentageGreater(GeneralSummary first, GeneralSummary second)
		{
			return DataUtility.IsFirstAsPercentageGreater((first == null) ? null : first.Wins, (second == null) ? null : second.Wins);
		}
		private static bool IsLoosesValueGreater(GeneralSummary first, GeneralSummary second)
		{
			return DataUtility.IsFirstAsNumberGreater((first == null) ? null : first.Losses, (second == null) ? null : second.Losses);
		}
		private static bool IsLoosesPercentageGreater(GeneralSummary first, GeneralSummary second)
		{
			return DataUtility.IsFirstAsPercentageGreater((first == null) ? null : first.Losses, (second == null) ? null : second.Losses);
		}
		private static bool IsSurvivalsValueGreater(GeneralSummary first, GeneralSummary second)
		{
			return DataUtility.IsFirstAsNumberGreater((first == null) ? null : first.SurvivedInBattles, (second == null) ? null : second.SurvivedInBattles);
		}
		private static bool IsSurvivalsPercentageGreater(GeneralSummary first, GeneralSummary second)
		{
			return DataUtility.IsFirstAsPercentageGreater((first == null) ? null : first.SurvivedInBattles, (second == null) ? null : second.SurvivedInBattles);
		}
		/// <summary>
		/// One field per displayed row, created up front and never null, because the setters
		/// replace null with a new item.
		/// </summary>
		private ComparisionItemViewModel _battlesCount = new ComparisionItemViewModel();
		private ComparisionItemViewModel _winsCount = new ComparisionItemViewModel();
		private ComparisionItemViewModel _winsPercentage = new ComparisionItemViewModel();
		private ComparisionItemViewModel _loosesCount = new ComparisionItemViewModel();
		private ComparisionItemViewModel _loosesPercentage = new ComparisionItemViewModel();
		private ComparisionItemViewModel _survivalCount = new ComparisionItemViewModel();
		private ComparisionItemViewModel _survivalPercentage = new ComparisionItemViewModel();
	}
}
