namespace Dravaza.WOTAssistant.Application.Messages
{
    /// <summary>
    /// Signals that the current notice was dismissed and the next can be shown. The notice box
    /// handler uses only the parameterless constructor, leaving ChangeIsBusy false.
    /// </summary>
    public class ContinueShowingNotifyMessages
    {
        /// <summary>
        /// Gets or sets a value indicating whether [application is busy].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [application is busy]; otherwise, <c>false</c>.
        /// </value>
        public bool ChangeIsBusy
        {
            get; set;
        }

        public ContinueShowingNotifyMessages()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ContinueShowingNotifyMessages"/> class.
        /// </summary>
        /// <param name="changeIsBusy">if set to <c>true</c> [change is busy].</param>
        public ContinueShowingNotifyMessages(bool changeIsBusy)
        {
            ChangeIsBusy = changeIsBusy;
        }
    }
}
