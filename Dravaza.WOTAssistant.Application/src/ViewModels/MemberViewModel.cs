/*
 * Holds the bindable state of one account: identity (id, creation date, nickname), clan details
 * and clan membership details, each raising a property-change notification when set. UpdateData
 * fills identity and then runs the two Update overloads, which fill or reset the clan group and
 * the membership group; Clear resets all three groups. The derived flags HasClanEmblem and
 * IsNotClanMember have no field of their own, so the setters they depend on also notify them.
 */
using System;
using System.Linq.Expressions;
using Caliburn.Micro;
using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.Application.ViewModels
{
    /// <summary>
    /// Представляет модель участника
    /// </summary>
    public class MemberViewModel : ScreenViewModelBase<Member>, IMemberViewModel
    {
        /// <summary>
        /// 0 is the reset value, written by both Clear and UpdateData(null).
        /// </summary>
        private long _accountId;
        private DateTime _createdOn;
        private string _nickName;
        private long _clanId;
        private string _clanColor;
        private string _clanName;
        private string _clanAbbreviation;
        private Uri _clanEmblemUri;
        private bool _isClanMember;
        private DateTime _clanMemberSince;
        private string _clanPosition;
        private bool _hasClanInfo;

        /// <summary>
        /// Leaves all fields at their defaults. Callers fill it later, as
        /// CompareUserSelectPageViewModel does through Update.
        /// </summary>
        public MemberViewModel()
        {

        }

        public MemberViewModel(Member model)
            : base(model)
        {
            Initialize(model);
        }

        public string ClanColor
        {
            get
            {
                return _clanColor;
            }
            set
            {
                _clanColor = value;
                NotifyOfPropertyChange(() => ClanColor);
            }
        }

        public long ClanId
        {
            get
            {
                return _clanId;
            }
            set
            {
                _clanId = value;
                NotifyOfPropertyChange(() => ClanId);
            }
        }

        public string ClanPosition
        {
            get
            {
                return _clanPosition;
            }
            set
            {
                _clanPosition = value;
                NotifyOfPropertyChange(() => ClanPosition);
            }
        }

        public DateTime ClanMemberSince
        {
            get
            {
                return _clanMemberSince;
            }
            set
            {
                _clanMemberSince = value;
                NotifyOfPropertyChange(() => ClanMemberSince);
            }
        }

        public long AccountId
        {
            get
            {
                return _accountId;
            }
            set
            {
                _accountId = value;
                NotifyOfPropertyChange(() => AccountId);
            }
        }

        public DateTime CreatedOn
        {
            get
            {
                return _createdOn;
            }
            set
            {
                _createdOn = value;
                NotifyOfPropertyChange(() => CreatedOn);
            }
        }

        public string NickName
        {
            get
            {
                return _nickName;
            }
            set
            {
                _nickName = value;
                NotifyOfPropertyChange(() => NickName);
            }
        }

        public string ClanName
        {
            get
            {
                return _clanName;
            }
            set
            {
                _clanName = value;
                NotifyOfPropertyChange(() => ClanName);
            }
        }

        public string ClanAbbreviation
        {
            get
            {
                return _clanAbbreviation;
            }
            set
            {
                _clanAbbreviation = value;
                NotifyOfPropertyChange(() => ClanAbbreviation);
            }
        }

        public Uri ClanEmblemUri
        {
            get
            {
                return _clanEmblemUri;
            }
            set
            {
                _clanEmblemUri = value;
                NotifyOfPropertyChange(() => ClanEmblemUri);
                // HasClanEmblem is computed from this value, so bindings to it are notified here.
                NotifyOfPropertyChange(() => HasClanEmblem);
            }
        }

        public bool HasClanEmblem
        {
            get { return ClanEmblemUri != null; }
        }

        public bool HasClanInfo
        {
            get { return _hasClanInfo; }
            set
            {
                _hasClanInfo = value;
                NotifyOfPropertyChange(() => HasClanInfo);
            }
        }

        public bool IsClanMember
        {
            get
            {
                return _isClanMember;
            }
            set
            {
                _isClanMember = value;
                // IsClanMember and IsNotClanMember share _isClanMember, so either setter notifies
                // both.
                NotifyOfPropertyChange(() => IsNotClanMember);
                NotifyOfPropertyChange(() => IsClanMember);
            }
        }

        public bool IsNotClanMember
        {
            get
            {
                return !_isClanMember;
            }
            set
            {
                _isClanMember = !value;
                NotifyOfPropertyChange(() => IsNotClanMember);
                NotifyOfPropertyChange(() => IsClanMember);
            }
        }

        /// <summary>
        /// A null clan resets the clan fields, yet HasClanInfo still ends true because the last
        /// line overwrites ClearClan's false. Only Clear leaves it false.
        /// </summary>
        public void Update(Clan model)
        {
            if (model == null)
            {
                ClearClan();
            }
            else
            {
                ClanId = model.Id;
                ClanName = model.Name;
                ClanAbbreviation = model.Abbreviation;
                ClanEmblemUri = model.EmblemUri;
                ClanColor = model.Color;
                // Any clan record counts as membership.
                IsClanMember = true;
            }
            HasClanInfo = true;
        }

        /// <summary>
        /// Only the membership date and position change here; the clan fields belong to
        /// Update(Clan).
        /// </summary>
        public void Update(ClanMember model)
        {
            if (model == null)
            {
                ClearClanMember();
                return;
            }
            ClanMemberSince = model.MemberSince;
            ClanPosition = model.Position;
        }

        /// <summary>
        /// With a null model, identity becomes 0, DateTime.MinValue and null, and both Update
        /// overloads receive null, so the clan fields reset and HasClanInfo ends true.
        /// </summary>
        protected override void UpdateData(Member model)
        {
            if (model == null)
            {
                AccountId = 0;
                CreatedOn = DateTime.MinValue;
                NickName = null;
            }
            else
            {
                AccountId = model.AccountId;
                CreatedOn = model.CreatedOn;
                NickName = model.NickName;
            }

            // Clan is applied before ClanMember. The two overloads touch separate fields, so the
            // order only affects the order of notifications.
            Update(model == null ? null : model.Clan);
            Update(model == null ? null : model.ClanMember);
        }

        /// <summary>
        /// Unlike UpdateData(null), this leaves HasClanInfo false.
        /// </summary>
        public override void Clear()
        {
            ClearClan();
            ClearClanMember();

            AccountId = 0;
            CreatedOn = DateTime.MinValue;
            NickName = null;
        }

        /// <summary>
        /// Resets HasClanInfo and IsClanMember first, then clears the clan identity. Each setter
        /// notifies, so bound views see every field reset.
        /// </summary>
        private void ClearClan()
        {
            HasClanInfo = false;
            IsClanMember = false;
            ClanId = 0;
            ClanName = null;
            ClanAbbreviation = null;
            ClanEmblemUri = null;
            ClanColor = null;
        }

        private void ClearClanMember()
        {
            // DateTime.MinValue is the reset date here, matching the reset value of CreatedOn.
            ClanMemberSince = DateTime.MinValue;
            ClanPosition = null;
        }
    }
}
