using System;
using System.Windows.Forms;

namespace MelriZa
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            log4net.Config.XmlConfigurator.Configure();
            Application.Run(new appContextDevice());
        }
    }
}
