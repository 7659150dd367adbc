using System;
using System.Windows.Forms;

namespace CyleRex
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Common.updateInfo = new UpdateInfo();
            Application.Run(new FormUpdateFW());
            if (Common.NextPage == PageIndex.FormCongratulation)
            {
                Application.Run(new FormCongratulation());
            }
        }
    }
}
