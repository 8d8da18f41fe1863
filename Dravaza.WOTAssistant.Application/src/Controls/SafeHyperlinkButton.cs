/*
 * A hyperlink button that sets its target window name to "_blank" and discards any exception
 * thrown while its click is handled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Tasks;

namespace Dravaza.WOTAssistant.Application.Controls
{
    public class SafeHyperlinkButton : HyperlinkButton
    {
        public SafeHyperlinkButton()
        {
            base.TargetName = "_blank";
        }

        protected override void OnClick()
        {
            try
            {
                // Any exception from the base click handling is swallowed here.
                base.OnClick();
            }
            catch (Exception)
            {
            }
        }
    }
}
