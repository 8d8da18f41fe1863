/*
 * Immutable notification carrying text, a caption and a severity kind, with null or empty strings
 * normalized to empty.
 */
using System;

namespace Dravaza.WOTAssistant.Core.Messaging
{
    public class NotificationMessage
    {
        #region Constructors and Destructors

        public NotificationMessage(string text, NotificationType type = NotificationType.Info)
            : this(text, string.Empty, type)
        {}

        public NotificationMessage(string text, string caption, NotificationType type = NotificationType.Info)
        {
            Type = type;
            // Null and empty both become string.Empty, so Text and Caption are never null.
            Text = string.IsNullOrEmpty(text) ? string.Empty : text;
            Caption = string.IsNullOrEmpty(caption) ? string.Empty : caption;
        }

        #endregion

        #region Public Properties

        public NotificationType Type { get; private set; }

        public string Text { get; private set; }

        public string Caption { get; private set; }

        #endregion
    }

    /// <summary>
    /// Values are Info 0, Request 1, Warn 2 and Error 4, so Request and Warn combine as 3 without
    /// reaching Error.
    /// </summary>
    [Flags]
    public enum NotificationType
    {
        Info,
        Request,
        Warn,
        Error = 4
    }
}
