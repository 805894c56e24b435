/*
 * Relays CEF context menu callbacks to three events, so subscribers can edit the menu before it
 * shows, handle a chosen command and react when the menu closes. Each callback does nothing when
 * its event has no subscribers.
 */
using System;
using Xilium.CefGlue;

namespace JalriBex.Browser.Handlers
{
    public sealed class ContextMenuHandler : CefContextMenuHandler
    {
        protected override void OnBeforeContextMenu(CefBrowser browser, CefFrame frame, CefContextMenuParams state, CefMenuModel model)
        {
            if (BeforeContextMenu != null)
                BeforeContextMenu(browser, frame, state, model);
        }


        protected override bool OnContextMenuCommand(CefBrowser browser, CefFrame frame, CefContextMenuParams state, int commandId, CefEventFlags eventFlags)
        {
            bool result = base.OnContextMenuCommand(browser, frame, state, commandId, eventFlags);
            if (ContextMenuCommand != null)
            {
                ContextMenuCommandHandler handler;
                foreach (Delegate hn in ContextMenuCommand.GetInvocationList())
                {
                    handler = (ContextMenuCommandHandler)hn;
                    // The handled flag starts from the base result and is ORed with each handler's
                    // result in subscription order. Because || short-circuits, the remaining
                    // handlers are not called once the flag is true.
                    result = result || handler(browser, frame, state, commandId, eventFlags);
                }
            }
            return result;
        }

        protected override void OnContextMenuDismissed(CefBrowser browser, CefFrame frame)
        {
            if (ContextMenuDismissed != null)
                ContextMenuDismissed(browser, frame);
        }

        public event BeforeContextMenuHandler BeforeContextMenu;
        public event ContextMenuCommandHandler ContextMenuCommand;
        public event VoidBrowserFrameHandler ContextMenuDismissed;
    }
}
