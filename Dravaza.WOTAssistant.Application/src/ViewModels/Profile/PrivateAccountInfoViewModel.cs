/*
 * Holds a private account's balances, premium status and ban status as bindable display values for
 * a view. Update copies each field of a PrivateAccountInfo into the properties, turning numbers
 * and dates into strings, and a null input falls through to Clear. Every property setter raises a
 * change notification, so bound controls refresh as values are assigned.
 */
using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.Application.ViewModels.Profile
{
    public class PrivateAccountInfoViewModel : PartialViewModelBase<PrivateAccountInfo>
    {
        #region Fields

        /// <summary>
        /// IsPremiumAccount and IsBasicAccount both use this one flag and are each other's
        /// negation, so there is no separate basic-account field to keep in sync.
        /// </summary>
        private bool _isPremiumAccount;

        /// <summary>
        /// Balances and the premium expiry are stored as already-formatted strings, not as numbers
        /// or dates; Clear sets them to null when nothing is loaded.
        /// </summary>
        private string _gold;
        private string _credits;
        private string _freeXp;
        private string _premiumAccountExpiresOn;

        private bool _isBanned;
        private string _banExpiresOn;

        #endregion

        #region Properties

        public string Gold
        {
            get { return _gold; }
            set
            {
                _gold = value;
                NotifyOfPropertyChange(()=> Gold);
            }
        }

        public string Credits
        {
            get { return _credits; }
            set
            {
                _credits = value; 
                NotifyOfPropertyChange(()=> Credits);
            }
        }

        public string FreeXp
        {
            get { return _freeXp; }
            set
            {
                _freeXp = value; 
                NotifyOfPropertyChange(()=> FreeXp);
            }
        }

        public bool IsPremiumAccount
        {
            get { return _isPremiumAccount; }
            set
            {
                _isPremiumAccount = value; 
                // IsBasicAccount reads the same field, so its notification is raised here too;
                // without it a view bound to IsBasicAccount would keep showing the old state.
                NotifyOfPropertyChange(()=> IsBasicAccount);
                NotifyOfPropertyChange(()=> IsPremiumAccount);
            }
        }

        public bool IsBasicAccount
        {
            get { return !_isPremiumAccount; }
            set
            {
                // Writing true here makes IsPremiumAccount false, and writing false makes it true;
                // both names are notified for the same reason as in the IsPremiumAccount setter.
                _isPremiumAccount = !value;
                NotifyOfPropertyChange(() => IsBasicAccount);
                NotifyOfPropertyChange(() => IsPremiumAccount);
            }
        }

        public string PremiumAccountExpiresOn
        {
            get { return _premiumAccountExpiresOn; }
            set
            {
                _premiumAccountExpiresOn = value; 
                NotifyOfPropertyChange(()=> PremiumAccountExpiresOn);
            }
        }

        public bool IsBanned
        {
            get { return _isBanned; }
            set
            {
                _isBanned = value; 
                NotifyOfPropertyChange(()=> IsBanned);
            }
        }

        public string BanExpiresOn
        {
            get { return _banExpiresOn; }
            set
            {
                _banExpiresOn = value;
                NotifyOfPropertyChange(()=> BanExpiresOn);
            }
        }

        #endregion

        #region Overrides

        public override void Update(PrivateAccountInfo data)
        {
            // A null snapshot resets the view model instead of throwing on the member accesses
            // below.
            if (data == null)
            {
                Clear();
                return;
            }

            // Each assignment goes through its property setter, so every value raises its own
            // change notification.
            Credits = data.Credits.ToCultureAwareIntegerString();
            Gold = data.Gold.ToCultureAwareIntegerString();
            FreeXp = data.FreeXp.ToCultureAwareIntegerString();
            // Assigning through IsPremiumAccount also notifies IsBasicAccount.
            IsPremiumAccount = data.IsPremium;
            PremiumAccountExpiresOn = data.PremiumAccountExpiresOn.ToCultureAwareGeneralDateTime();
            
            IsBanned = data.IsBanned;
            BanExpiresOn = data.BanExpiresOn.ToCultureAwareGeneralDateTime();
        }

        public override void Clear()
        {
            Credits = null;
            Gold = null;
            FreeXp = null;
            // false leaves IsBasicAccount true after a clear, so a cleared view reads as a basic
            // account.
            IsPremiumAccount = false;
            PremiumAccountExpiresOn = null;
            
            IsBanned = false;
            BanExpiresOn = null;

            // The fields of this class are reset first, and then the base class clears its own
            // state.
            base.Clear();
        }

        #endregion
    }
}
