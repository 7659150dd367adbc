using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MelriZa
{
    class appContextDevice : ApplicationContext
    {
        protected List<Form> deviceForms;
        protected Form currForm;
        public appContextDevice()
        {
            InitializeDevice();
        }
        public virtual void InitializeDevice()
        {
            Common.updateInfo = new UpdateInfo();
            // Add order must match the PageIndex values, because pages are looked up by casting
            // NextPage to a list index.
            deviceForms = new List<Form>();
            deviceForms.Add(new WeldeLor.Form_Guide());
            deviceForms.Add(new WeldeLor.FormRetry());
            deviceForms.Add(new WeldeLor.Form_Update());
            deviceForms.Add(new WeldeLor.Form_Success());
            Common.NextPage = PageIndex.FormGuide;
            currForm = deviceForms.ElementAt((int)Common.NextPage);
            currForm.Closed += OnFormClosed;
            currForm.Show();

        }
        protected virtual Theme SetTheme()
        {
            Theme t = default(Theme);
            return t;
        }

        protected void OnFormClosed(object sender, EventArgs e)
        {
            // Read the location before Dispose so the next page opens where the user left this
            // one.
            Point mp = currForm.Location;
            currForm.Dispose();
            // Only the pages before Close are in the list. Close, or any value after it, skips
            // straight to ending the process.
            if (Common.NextPage < PageIndex.Close)
            {
                currForm = deviceForms.ElementAt((int)Common.NextPage);
                // Pages that were already shown and closed are disposed, so they are rebuilt here.
                // The new instance is not stored back in the list.
                if (currForm.IsDisposed)
                {
                    switch (Common.NextPage)
                    {
                        case PageIndex.FormGuide:
                            currForm = new WeldeLor.Form_Guide();
                            break;

                        case PageIndex.FormRetry:
                            currForm = new WeldeLor.FormRetry();
                            break;

                        case PageIndex.FormUpdater:
                            currForm = new WeldeLor.Form_Update();
                            break;

                        case PageIndex.FormCongratulation:
                            currForm = new WeldeLor.Form_Success();
                            break;

                        case PageIndex.Close:
                            currForm.Close();
                            break;
                    }
                }
                if (currForm != null)
                {
                    currForm.StartPosition = FormStartPosition.Manual;
                    currForm.Closed += OnFormClosed;
                    currForm.Location = mp;
                    currForm.Show();
                    return;
                }

            }
            // Reached when the flow ends or no page can be shown. Kill stops the process at once.
            Process.GetCurrentProcess().Kill();
        }
    }
}
