/*
 * Extends the member view model with a favourite flag for entries shown in the user search
 * history. IsFavourite and IsNotFavourite share one field, and either setter notifies both, so
 * bindings to either property stay in step.
 */
using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.Application.ViewModels
{
    using System.Linq.Expressions;

    public class UserSearchHistoryEntityViewModel : MemberViewModel
    {
        private bool _isFavourite;
        /// <summary>
        /// Создаёт экземпляр модели аккаунта участника
        /// </summary>
        public UserSearchHistoryEntityViewModel() : this(new Member())
        {
        }

        /// <summary>
        /// Создаёт экземпляр модели аккаунта участника
        /// </summary>
        public UserSearchHistoryEntityViewModel(Member model) : base(model)
        {
        }

        /// <summary>
        /// Создаёт экземпляр модели аккаунта участника
        /// </summary>
        public UserSearchHistoryEntityViewModel(Member model, bool isFavourite) : this(model)
        {
            // Set on the field, so no change notification is raised for the initial value.
            _isFavourite = isFavourite;
        }

        public bool IsFavourite
        {
            get { return _isFavourite; }
            set
            {
                _isFavourite = value;
                NotifyOfPropertyChange(() => IsFavourite);
                NotifyOfPropertyChange(() => IsNotFavourite);
            }
        }

        public bool IsNotFavourite
        {
            // Always the inverse of IsFavourite; for example, a _isFavourite of true gives false.
            get { return !_isFavourite; }
            set
            {
                _isFavourite = !value;
                NotifyOfPropertyChange(() => IsFavourite);
                NotifyOfPropertyChange(() => IsNotFavourite);
            }
        }
    }
}
