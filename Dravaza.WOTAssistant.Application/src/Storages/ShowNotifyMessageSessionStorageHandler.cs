/*
 * Saves and restores the notify message session directly through phone state under two fixed keys,
 * one for the message list and one for the unfinished flag. Save writes both keys every time, and
 * Restore reads them only when the message key is present.
 */
using System.Collections.Generic;
using Caliburn.Micro;
using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.Application.Storages
{
    /// <summary>
    /// Handles storage of the <see cref="ShowNotifyMessageSession"/>.
    /// </summary>
    public class ShowNotifyMessageSessionStorageHandler : StorageHandler<ShowNotifyMessageSession>
    {
        private const string SessionKey = "message_session";

        private const string SessionContinueKey = "message_session_continue";

        private readonly IPhoneService _phoneService;

        #region Constructors

        public ShowNotifyMessageSessionStorageHandler(IPhoneService phoneService)
        {
            _phoneService = phoneService;
        }

        #endregion

        #region Overrides of StorageHandler<ShowNotifyMessageSession>

        /// <summary>
        /// Should initialize the property instructions.
        /// </summary>
        public override void Configure()
        {
            Id(x => x.GetType().FullName);
            this.Property(x => x.NotifyMessages).InPhoneState();
            this.Property(x => x.IsNotFinished).InPhoneState();
        }

        public override void Restore(ShowNotifyMessageSession instance, StorageMode mode)
        {
            if (_phoneService.State.ContainsKey(SessionKey))
            {
                var notifyMessages = _phoneService.State[SessionKey];
                // The as cast yields null when the stored value is not a List<NotifyMessage>,
                // leaving the session without messages.
                instance.NotifyMessages = notifyMessages as List<NotifyMessage>;

                // The continue key is read without its own check, because Save always writes it
                // together with the message key.
                var isContinued = _phoneService.State[SessionContinueKey];
                instance.IsNotFinished = (bool)isContinued;
            }
        }

        public override void Save(ShowNotifyMessageSession instance, StorageMode mode)
        {
            // Both keys are written on every save, even when the message list is null.
            _phoneService.State[SessionKey] = instance.NotifyMessages;
            _phoneService.State[SessionContinueKey] = instance.IsNotFinished;
        }

        #endregion
    }
}
