// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices.Guide message box: not modal; it prints its
// title, text and numbered buttons and stays open until the phone host answers it (AnswerMessageBox with
// a button index, or null when dismissed); then the caller's callback runs and EndShowMessageBox gives
// the answer. A dormant app keeps its open box; a new run of the app (after a tombstone) has none.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        None
    }

    public static class Guide
    {
        private static readonly object Sync = new object();
        private static GuideMessageBox _open;

        /// <summary>The box waiting for an answer, or null.</summary>
        public static GuideMessageBox OpenMessageBox
        {
            get
            {
                lock (Sync)
                {
                    return _open;
                }
            }
        }

        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons, int focusButton,
            MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            var box = new GuideMessageBox(title, text, buttons.ToList(), callback, state);
            lock (Sync)
            {
                if (_open != null)
                {
                    throw new InvalidOperationException("A message box is already open.");
                }

                _open = box;
            }

            Console.WriteLine("[Guide] {0}: {1}", title, text);
            for (int i = 0; i < box.Buttons.Count; i++)
            {
                Console.WriteLine("[Guide]   {0}) {1}", i, box.Buttons[i]);
            }

            return box;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return ((GuideMessageBox)result).Answer;
        }

        /// <summary>The user picks a button (its index) or dismisses the box (null); the callback runs here.</summary>
        public static void AnswerMessageBox(int? button)
        {
            GuideMessageBox box;
            lock (Sync)
            {
                box = _open;
                _open = null;
            }

            if (box == null)
            {
                throw new InvalidOperationException("No message box is open.");
            }

            box.Complete(button);
        }

        internal static void Dismiss()
        {
            lock (Sync)
            {
                _open = null;
            }
        }
    }

    /// <summary>An open Guide message box, as the host sees it; also the IAsyncResult of BeginShowMessageBox.</summary>
    public sealed class GuideMessageBox : IAsyncResult
    {
        private readonly AsyncCallback _callback;
        private readonly ManualResetEvent _done = new ManualResetEvent(false);

        internal GuideMessageBox(string title, string text, IList<string> buttons, AsyncCallback callback, object state)
        {
            Title = title;
            Text = text;
            Buttons = buttons;
            _callback = callback;
            AsyncState = state;
        }

        public string Title { get; private set; }

        public string Text { get; private set; }

        public IList<string> Buttons { get; private set; }

        public int? Answer { get; private set; }

        public object AsyncState { get; private set; }

        public WaitHandle AsyncWaitHandle
        {
            get { return _done; }
        }

        public bool CompletedSynchronously
        {
            get { return false; }
        }

        public bool IsCompleted { get; private set; }

        internal void Complete(int? answer)
        {
            Answer = answer;
            IsCompleted = true;
            _done.Set();
            if (_callback != null)
            {
                _callback(this);
            }
        }
    }
}
