using System;

namespace JalvoTo.Common.Mediator.Events
{
    /// <summary>
    /// Sets the fuel system's hiding panel: false while a tool dialog is open, true to show it
    /// again when the dialog closes.
    /// </summary>
    public class FuelSystemPanelEventArgs : EventArgs
    {
        public static readonly FuelSystemPanelEventArgs HideHidingPanelEvent = new FuelSystemPanelEventArgs(false);

        public static readonly FuelSystemPanelEventArgs ShowHidingPanelEvent = new FuelSystemPanelEventArgs(true);

        private FuelSystemPanelEventArgs(bool? showHidingPanel)
        {
            ShowHidingPanel = showHidingPanel;
        }

        public bool? ShowHidingPanel { get; }
    }
}
