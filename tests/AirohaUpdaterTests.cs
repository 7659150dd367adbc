using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using MelriZa;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The Airoha updater on the stand-ins: its package, its guide page and the updater page's
    /// flows as appContextDevice joins the pages.
    /// </summary>
    public class AirohaUpdaterTests : IDisposable
    {
        private const string Dongle = "1A2B_0568";
        private const string ControlHubHeadset = "1A2B_0567";
        private const string PlainDongle = "1A2B_0565";
        private const string PlainHeadset = "1A2B_056E";
        private readonly Devices devices = new Devices();
        private object program;

        public AirohaUpdaterTests()
        {
            Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "FW");
        }

        private static Dictionary<string, object> Entries(string dongle, string headset)
        {
            Dictionary<string, object> entries = new Dictionary<string, object>
            {
                ["Product Name"] = "Test Headset",
                ["Headset FW Version"] = "1.4.2",
                ["Dongle FW Version"] = "1.2.3",
                ["Headset VID"] = "1A2B",
                ["Headset PID"] = headset,
                ["Dongle VID"] = "1A2B",
                ["Dongle PID"] = dongle,
                ["Is Dummy Release"] = "False",
                ["Haptic FW Version"] = "1.1.0",
                ["Basestation MCU FW Version"] = "1.0.5",
            };
            Package.AddImage(entries, "DG FW", Package.Image("1.2.3", 100));
            Package.AddImage(entries, "HS FW", Package.Image("1.4.2", 100));
            Package.AddImage(entries, "HS Slave FW", Package.Image("1.4.2", 90));
            Package.AddImage(entries, "Haptic FW", Package.Image("1.1.0", 200));
            Package.AddImage(entries, "Basestation MCU FW", Package.Image("1.0.5", 150));
            return entries;
        }

        private static void UsePackage(string dongle, string headset)
        {
            Common.resfile = Package.Write(Entries(dongle, headset));
        }

        private void Device(string vidPid, bool plugged, string version, string mcuVersion)
        {
            devices.Plug(vidPid, plugged);
            devices.Set(vidPid, "version", version);
            devices.Set(vidPid, "mcu_version", mcuVersion);
        }

        /// <summary>
        /// Starts the program's page flow and moves from the guide page to the updater page.
        /// </summary>
        private Form OpenUpdater()
        {
            program = Activator.CreateInstance(typeof(UpdateInfo).Assembly.GetType("MelriZa.appContextDevice"), true);
            Ui.Click(Current, "buttonNext");
            Assert.IsType<WeldeLor.Form_Update>(Current);
            return Current;
        }

        private Form Current
        {
            get { return Ui.Field<Form>(program, "currForm"); }
        }

        /// <summary>
        /// Lets the current page close without appContextDevice ending the test process.
        /// </summary>
        private void Detach()
        {
            Current.Closed -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), program, "OnFormClosed");
        }

        public void Dispose()
        {
            if (program != null)
            {
                Detach();
                Current.Close();
                foreach (Form form in Ui.Field<List<Form>>(program, "deviceForms"))
                {
                    form.Dispose();
                }
            }
        }

        [Fact]
        public void UpdateInfoRebuildsImagesFromTheirChunks()
        {
            UsePackage("0568", "0567");
            UpdateInfo info = new UpdateInfo();
            Assert.Equal(Package.Image("1.2.3", 100), File.ReadAllBytes(info.dongle_fw_file_path.Replace('\\', '/')));
            Assert.Equal(Package.Image("1.4.2", 90), File.ReadAllBytes(info.hs_slv_fw_file_path.Replace('\\', '/')));
            Assert.Equal(Package.Image("1.0.5", 150), File.ReadAllBytes(info.bs_mcu_fw_file_path.Replace('\\', '/')));
            Assert.Equal("1.1.0", info.haptic_target_version);

            Dictionary<string, object> entries = Entries("0568", "0567");
            entries.Remove("DG FW Sector2");
            Common.resfile = Package.Write(entries);
            Assert.False(info.ParseFWFile(Path.GetTempFileName(), "DG FW Size", "DG FW Sector"));
        }

        [Fact]
        public void ChineseProductNameFollowsThePids()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("zh-CN");
            try
            {
                UsePackage("0577", "0576");
                Assert.Equal("曜石旋风黑鲨 V3 专业版", new UpdateInfo().product_name);
                UsePackage("0568", "0567");
                Common.updateInfo = new UpdateInfo();
                using (WeldeLor.Form_Guide guide = new WeldeLor.Form_Guide())
                {
                    guide.Show();
                    Assert.StartsWith("曜石北海巨妖 V4 专业版", Ui.Text(guide, "labelHeader"));
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }

        [Fact]
        public void GuideNextOpensTheUpdaterAndCancelEnds()
        {
            UsePackage("0568", "0567");
            Device(Dongle, false, "1.2.0", "1.0.2");
            OpenUpdater();

            using (WeldeLor.Form_Guide guide = new WeldeLor.Form_Guide())
            {
                guide.Show();
                Ui.Click(guide, "buttonCancel");
                Assert.Equal(PageIndex.Close, Common.NextPage);
                Assert.False(guide.Visible);
            }
        }

        [Fact]
        public void UpdatesControlHubThenHeadsetAndShowsSuccess()
        {
            UsePackage("0568", "0567");
            Device(Dongle, true, "1.2.0", "1.0.2");
            Device(ControlHubHeadset, false, "1.4.0", "1.0.9");
            Form page = OpenUpdater();
            Ui.WaitFor(() => Ui.Text(page, "label_cur_ver").Contains("1.2.0-1.0.2"), 20, "the control hub's versions");
            Assert.Contains("1.2.3-1.0.5", Ui.Text(page, "label_target_ver"));
            Assert.Equal(WeldeLor.Localization.ResourceStr.anupdaterequired, Ui.Text(page, "labelPromptMessage"));

            Ui.Click(page, "buttonNext");
            Ui.WaitFor(() => Common.updateInfo.updating_stage == 1, 90, "the control hub update");
            Assert.Equal(100, Ui.Field<CustomProgressBar.CustomProgressBar>(page, "progressBarupdate").Value);
            Assert.Equal("1.2.3", devices.Get(Dongle, "version"));
            Assert.Equal("1.0.5", devices.Get(Dongle, "mcu_version"));

            devices.Plug(ControlHubHeadset, true);
            Ui.Click(page, "buttonNext");
            Ui.WaitFor(() => Ui.Text(page, "label_cur_ver").Contains("1.4.0-1.0.9"), 30, "the headset's versions");
            Ui.Click(page, "buttonNext");
            Ui.WaitFor(() => Common.updateInfo.updating_stage == 3, 90, "the headset update");
            Assert.Equal("1.4.2", devices.Get(ControlHubHeadset, "version"));
            Assert.Equal("1.1.0", devices.Get(ControlHubHeadset, "mcu_version"));

            Ui.Click(page, "buttonNext");
            Assert.IsType<WeldeLor.Form_Success>(Current);
            Assert.Contains("1.4.2-1.1.0", Ui.Text(Current, "label_hs_ver"));
        }

        [Fact]
        public void DongleAtTargetGoesOnToTheHeadset()
        {
            UsePackage("0565", "056E");
            Device(PlainDongle, true, "1.2.3", "0.0.0");
            Device(PlainHeadset, true, "1.4.0", "0.0.0");
            Form page = OpenUpdater();
            Ui.WaitFor(() => Ui.Text(page, "labelPromptMessage") == WeldeLor.Localization.ResourceStr.donglealreadyupdate, 20, "already updated");
            Assert.Equal(WeldeLor.Localization.ResourceStr.next, Ui.Text(page, "buttonNext"));

            Ui.Click(page, "buttonNext");
            Ui.WaitFor(() => Ui.Text(page, "label_cur_ver").Contains("1.4.0"), 30, "the headset's version");
            Assert.Equal(WeldeLor.Localization.ResourceStr.headsetupdaterequire, Ui.Text(page, "labelPromptMessage"));
        }

        [Fact]
        public void UnpluggingTheDongleDuringTheTransferOffersRetry()
        {
            UsePackage("0568", "0567");
            Device(Dongle, true, "1.2.0", "1.0.2");
            Form page = OpenUpdater();
            Ui.WaitFor(() => Ui.Text(page, "label_cur_ver").Contains("1.2.0-1.0.2"), 20, "the control hub's versions");
            CustomProgressBar.CustomProgressBar bar = Ui.Field<CustomProgressBar.CustomProgressBar>(page, "progressBarupdate");

            // The MCU flash fills the bar to 50%; the Airoha transfer takes it on from there.
            MessageBoxAnswer retry = Ui.Answer(DialogResult.Retry);
            Ui.Click(page, "buttonNext");
            Ui.WaitFor(() => bar.Value > 50 && bar.Value < 100, 40, "the transfer");
            devices.Plug(Dongle, false);
            Ui.WaitFor(() => retry.Shown != null, 20, "the retry dialog");
            Assert.Equal(WeldeLor.Localization.ResourceStr.updatefail, retry.Shown);
            Ui.WaitFor(() => Ui.Text(page, "label_cur_ver") == "", 20, "the control hub step to start over");

            devices.Plug(Dongle, true);
            Ui.WaitFor(() => Ui.Text(page, "label_cur_ver").Contains("1.2.0-1.0.5"), 20, "the control hub's versions again");
            Assert.True(Ui.Field<Button>(page, "buttonNext").Enabled);

            Detach();
            MessageBoxAnswer cancel = Ui.Answer(DialogResult.Cancel);
            Ui.Click(page, "buttonNext");
            Ui.WaitFor(() => bar.Value > 50 && bar.Value < 100, 40, "the transfer");
            devices.Plug(Dongle, false);
            Ui.WaitFor(() => cancel.Shown != null && !page.Visible, 20, "the page to close");
            Assert.Equal(PageIndex.Close, Common.NextPage);
            Assert.Equal("1.2.0", devices.Get(Dongle, "version"));
        }

        [Fact]
        public void DongleSlowToComeBackAfterTheUpdateShowsTheReconnectPrompt()
        {
            UsePackage("0565", "056E");
            Device(PlainDongle, true, "1.2.0", "0.0.0");
            devices.Set(PlainDongle, "restart_ms", "45000");
            Form page = OpenUpdater();
            Ui.WaitFor(() => Ui.Text(page, "label_cur_ver").Contains("1.2.0"), 20, "the dongle's version");

            MessageBoxAnswer ok = Ui.Answer(DialogResult.OK);
            Ui.Click(page, "buttonNext");
            Ui.WaitFor(() => ok.Shown != null, 60, "the reconnect-timeout prompt");
            Assert.Equal(WeldeLor.Localization.ResourceStr.donglereconntimeout, ok.Shown);
            Assert.Equal("0", devices.Get(PlainDongle, "plugged"));

            Ui.WaitFor(() => Common.updateInfo.updating_stage == 1, 30, "the dongle to come back");
            Assert.Equal(WeldeLor.Localization.ResourceStr.donglealreadyupdate, Ui.Text(page, "labelPromptMessage"));
            Assert.Equal("1.2.3", devices.Get(PlainDongle, "version"));
        }

        [Fact]
        public void RetryAfterThreeReconnectTimeoutsStartsAfresh()
        {
            UsePackage("0565", "056E");
            Device(PlainDongle, true, "1.2.0", "0.0.0");
            Device(PlainHeadset, true, "1.4.0", "0.0.0");
            devices.Set(PlainDongle, "restart_ms", "150000");
            devices.Set(PlainHeadset, "restart_ms", "3000");
            Form page = OpenUpdater();
            Ui.WaitFor(() => Ui.Text(page, "label_cur_ver").Contains("1.2.0"), 20, "the dongle's version");

            using (MessageBoxAnswer answers = Ui.Answer(DialogResult.OK, DialogResult.OK, DialogResult.OK, DialogResult.Retry))
            {
                Ui.Click(page, "buttonNext");
                Ui.WaitFor(() => answers.Count == 4, 160, "three reconnect timeouts and the retry dialog");
                Assert.Equal(WeldeLor.Localization.ResourceStr.updatefail, answers.Shown);
            }
            devices.Plug(PlainDongle, true);
            Ui.WaitFor(() => Ui.Text(page, "labelPromptMessage") == WeldeLor.Localization.ResourceStr.donglealreadyupdate, 20, "the dongle's new version");

            // The next apply waits for its device again instead of failing at once.
            Detach();
            using (MessageBoxAnswer none = Ui.Answer(DialogResult.Cancel))
            {
                Ui.Click(page, "buttonNext");
                Ui.WaitFor(() => Ui.Text(page, "label_cur_ver").Contains("1.4.0"), 30, "the headset's version");
                Ui.Click(page, "buttonNext");
                Ui.WaitFor(() => Common.updateInfo.updating_stage == 3 || none.Count > 0, 30, "the headset update");
                Assert.Equal(0, none.Count);
            }
        }

        [Fact]
        public void MissingHapticImageOffersRetry()
        {
            UsePackage("0568", "0567");
            Device(Dongle, true, "1.2.3", "1.0.5");
            Device(ControlHubHeadset, true, "1.4.0", "1.0.9");
            Form page = OpenUpdater();
            Ui.WaitFor(() => Ui.Text(page, "labelPromptMessage") == WeldeLor.Localization.ResourceStr.controlhubhaslatestfw, 20, "already updated");
            Ui.Click(page, "buttonNext");
            Ui.WaitFor(() => Ui.Text(page, "label_cur_ver").Contains("1.4.0-1.0.9"), 30, "the headset's versions");

            File.Delete(Common.updateInfo.haptic_fw_file_path.Replace('\\', '/'));
            Detach();
            using (MessageBoxAnswer cancel = Ui.Answer(DialogResult.Cancel))
            {
                Ui.Click(page, "buttonNext");
                Ui.WaitFor(() => cancel.Count == 1 && !page.Visible, 20, "the retry dialog");
                Assert.Equal(WeldeLor.Localization.ResourceStr.updatefail, cancel.Shown);
            }
        }

        [Fact]
        public void DonglePluggedInLaterIsConnected()
        {
            UsePackage("0565", "056E");
            Device(PlainDongle, false, "1.2.0", "0.0.0");
            Form page = OpenUpdater();
            Ui.Pump(1500);
            Assert.Equal("", Ui.Text(page, "label_cur_ver"));
            Assert.Equal(WeldeLor.Localization.ResourceStr.connectdongle, Ui.Text(page, "labelStep1"));

            devices.Plug(PlainDongle, true);
            Ui.WaitFor(() => Ui.Text(page, "label_cur_ver").Contains("1.2.0"), 20, "the dongle's version");
            Assert.Equal(WeldeLor.Localization.ResourceStr.dongleupdaterequire, Ui.Text(page, "labelPromptMessage"));

            devices.Plug(PlainDongle, false);
            Ui.WaitFor(() => Ui.Text(page, "label_cur_ver") == "", 20, "the page to go back");
            Assert.Equal(WeldeLor.Localization.ResourceStr.connectdongle, Ui.Text(page, "labelStep1"));
        }
    }
}
