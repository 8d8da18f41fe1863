/*
 * Keeps the pair of models being compared and calls Reinitialize after any change to either one,
 * leaving subclasses to rebuild their display from LeftModel and RightModel.
 */
using Caliburn.Micro;

namespace Dravaza.WOTAssistant.Application.ViewModels.ProfileComparision
{
    public abstract class ComparisionViewModelBase<T> : PropertyChangedBase, IComparisionViewModel<T> where T : class
    {
        #region Fields

        private T _leftModel;
        private T _rightModel;

        #endregion

        #region Methods

        public void UpdateModels(T leftModel, T rightModel)
        {
            // Both fields are set before a single Reinitialize call, so a subclass never sees a
            // half-updated pair.
            _leftModel = leftModel;
            _rightModel = rightModel;

            Reinitialize();
        }

        public void UpdateRightModel(T model)
        {
            // The left side is kept as it was, and passing null empties only the right side.
            _rightModel = model;
            Reinitialize();
        }

        public void UpdateLeftModel(T model)
        {
            _leftModel = model;
            Reinitialize();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Левая модель which is being compared.
        /// </summary>
        public T LeftModel
        {
            // LeftModel and RightModel are read-only and raise no change notifications; changes
            // reach views only through what Reinitialize updates.
            get { return _leftModel; }
        }

        /// <summary>
        /// Правая модель which is being compared.
        /// </summary>
        public T RightModel
        {
            get { return _rightModel; }
        }

        #endregion

        #region Overrides

        public virtual void Clear()
        {
        }

        /// <summary>
        /// Empty by default. Subclasses override it and read both models, either of which may be
        /// null.
        /// </summary>
        protected virtual void Reinitialize()
        {
        }
        #endregion
    }
}
