using WeldeLor.Localization;

namespace WeldeLor
{
    /// <summary>
    /// The guide page with the update-failed text: Next goes back to the updater page, Cancel
    /// ends the program.
    /// </summary>
    public class FormRetry : Form_Guide
    {
        public FormRetry()
        {
            labelGuide.Text = ResourceStr.updatefail;
        }
    }
}
