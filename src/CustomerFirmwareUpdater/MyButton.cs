using System.Windows.Forms;

namespace CustomerFirmwareUpdater
{
    /// <summary>
    /// The flat image button of the updater pages. ShowFocusRect decides whether the focus
    /// rectangle is drawn; EnabledSet only keeps the value the designer gives it.
    /// </summary>
    public class MyButton : Button
    {
        public bool EnabledSet { get; set; }

        public bool ShowFocusRect { get; set; } = true;

        protected override bool ShowFocusCues
        {
            get { return ShowFocusRect && base.ShowFocusCues; }
        }
    }
}
