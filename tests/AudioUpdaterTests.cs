using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CyleRex;
using CyleRex.Properties;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The audio-chip/MCU updater on the stand-ins: its package, the STM32 check values and
    /// FormUpdateFW's flows, then FormCongratulation, as the program's start joins them.
    /// </summary>
    public class AudioUpdaterTests : IDisposable
    {
        private const string Headset = "1A2B_0527";
        private const string BootLoader = "1A2B_0A27";
        private const string OldHeadset = "1A2B_0537";
        private readonly Devices devices = new Devices();
        private readonly List<Form> forms = new List<Form>();

        public AudioUpdaterTests()
        {
            foreach (string file in new[] { "CXFW.sfs", "CXFW.ptc", "OldCXFW.ptc", "STM32.bin" })
            {
                File.Delete(AppDomain.CurrentDomain.BaseDirectory + file);
            }
            Common.deviceconnected = Common.romdevconnected = Common.STM32FWNeedUpdate = false;
            Common.CXFWNeedUpdate = true;
            Common.devhwid = 0;
            Common.NextPage = PageIndex.FormGuide;
        }

        public void Dispose()
        {
            forms.ForEach(form => form.Dispose());
        }

        private static Dictionary<string, object> Entries(string pid)
        {
            Dictionary<string, object> entries = new Dictionary<string, object>
            {
                ["Product Name"] = "Test Audio",
                ["CHS Product Name"] = "测试耳机",
                ["VID"] = "1A2B",
                ["PID"] = pid,
                ["ROM VID"] = "1A2B",
                ["ROM PID"] = "0A27",
                ["FW Version"] = "1203",
                ["FW Type"] = "SFS",
                ["Output Report Length"] = "37",
                ["Input Report Length"] = "37",
                ["Send And Get Delay"] = "1",
                ["Retry Delay"] = "1",
                ["Is Dummy Release"] = "False",
            };
            Package.AddImage(entries, "CX", Package.Image("1203", 300), "FileSize", "FWSector");
            return entries;
        }

        private static void UsePackage(Dictionary<string, object> entries)
        {
            Common.resfile = Package.Write(entries);
            Common.updateInfo = new UpdateInfo();
        }

        private static Dictionary<string, object> WithStm32(Dictionary<string, object> entries)
        {
            entries["STM32 FW Version"] = "1.02.15";
            entries["Update STM32"] = "True";
            Package.AddImage(entries, "STM32 FW", Package.Image("1.02.15", 200));
            return entries;
        }

        private void Device(string vidPid, bool plugged, string version, string mcuVersion)
        {
            devices.Plug(vidPid, plugged);
            devices.Set(vidPid, "version", version);
            devices.Set(vidPid, "mcu_version", mcuVersion);
        }

        private T Open<T>(T form) where T : Form
        {
            forms.Add(form);
            form.Show();
            return form;
        }

        private static Control Control(Form form, string name)
        {
            return Ui.Field<Control>(form, name);
        }

        [Fact]
        public void UpdateInfoReadsThePackage()
        {
            UsePackage(WithStm32(Entries("0527")));
            UpdateInfo info = Common.updateInfo;
            Assert.Equal((ushort)0x1203, info.TargetFWVer);
            Assert.Equal(FWFileType.SFS, info.FWType);
            Assert.Equal("0A27", info.ROMPID);
            Assert.True(info.UpdateSTM32);
            Assert.Equal(1f, info.RetryDelay);
            Assert.Equal(Package.Image("1.02.15", 200), File.ReadAllBytes(info.stm32_fw_file_path));

            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("zh-CN");
            try
            {
                Assert.Equal("测试耳机 FIRMWARE UPDATER", Control(Open(new FormUpdateFW()), "labelHeader").Text);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }

        [Fact]
        public void Stm32ReportChecksumAndImageCheckValue()
        {
            UsePackage(Entries("0527"));
            FormUpdateFW page = new FormUpdateFW();
            forms.Add(page);
            byte[] report = new byte[37];
            report[0] = 0x60;
            report[1] = 0x81;
            Assert.Equal(0x7F, page.checksum(37, report));
            report[2] = 0x7F;
            Assert.Equal(0, page.checksum(37, report));

            byte[] image = Enumerable.Repeat((byte)0xFF, 300).ToArray();
            Common.FWCRC = 0;
            for (int i = 0; i < image.Length; i += Common.PACKLEN)
            {
                Common.CalculateCheckSum(image.Skip(i).Take(Common.PACKLEN).ToArray());
            }
            Assert.Equal((ushort)(300 * 255 % 0x10000), Common.FWCRC);
        }

        [Fact]
        public void UpdatesAudioChipThenMcuAndShowsCongratulation()
        {
            UsePackage(WithStm32(Entries("0527")));
            Device(Headset, true, "1100", "1.01.00");
            Device(BootLoader, false, "", "");
            FormUpdateFW page = Open(new FormUpdateFW());
            Ui.WaitFor(() => Control(page, "labelCurFWver").Text.Contains("1.01.00.1.1.0.0"), 20, "the headset's versions");
            Assert.Equal(Resources.anupdaterequired, Control(page, "labelPromptMessage").Text);

            Ui.Click(page, "buttonUpdate");
            Ui.WaitFor(() => !page.Visible, 90, "the update to finish");
            Assert.Equal(PageIndex.FormCongratulation, Common.NextPage);
            Assert.Equal("1203", devices.Get(Headset, "version"));
            Assert.Equal("1.02.15", devices.Get(Headset, "mcu_version"));
            Assert.Equal(100, Ui.Field<CustomProgressBar.CustomProgressBar>(page, "progressBarupdate").Value);

            FormCongratulation done = Open(new FormCongratulation());
            Assert.EndsWith("1.02.15.1203", Control(done, "labelDevFWver").Text);
            Assert.False(File.Exists(Common.updateInfo.stm32_fw_file_path));

            UsePackage(WithStm32(Entries("0527")));
            FormUpdateFW again = Open(new FormUpdateFW());
            Ui.WaitFor(() => Control(again, "labelPromptMessage").Text == Resources.noupdaterequired, 20, "no update required");
        }

        [Fact]
        public void WaitsForTheHeadsetAndTakesTheBootLoader()
        {
            UsePackage(Entries("0527"));
            Device(Headset, false, "1100", "");
            Device(BootLoader, false, "", "");
            devices.Set(BootLoader, "app", Headset);
            FormUpdateFW page = Open(new FormUpdateFW());
            Assert.Equal(Common.greendarktheme, Control(page, "labelpluginDevice").ForeColor);

            devices.Plug(Headset, true);
            Ui.WaitFor(() => Control(page, "labelCurFWver").Text.EndsWith("1.1.0.0"), 20, "the headset's version");
            Assert.Equal(Common.lightgray, Control(page, "labelpluginDevice").ForeColor);

            devices.Plug(Headset, false);
            Ui.WaitFor(() => !Control(page, "labelCurFWver").Visible, 20, "the versions to hide");
            Assert.Equal(Common.greendarktheme, Control(page, "labelpluginDevice").ForeColor);

            Assert.False(Common.deviceconnected);
            devices.Plug(BootLoader, true);
            FormUpdateFW bootLoader = Open(new FormUpdateFW());
            Assert.Equal(Resources.anupdaterequired, Control(bootLoader, "labelPromptMessage").Text);
            Assert.True(Control(bootLoader, "buttonUpdate").Enabled);
        }

        [Fact]
        public void UnpluggingDuringTheUpdateOffersRetry()
        {
            UsePackage(Entries("0527"));
            Device(Headset, true, "1100", "");
            Device(BootLoader, false, "", "");
            FormUpdateFW page = Open(new FormUpdateFW());
            Ui.WaitFor(() => Control(page, "buttonUpdate").Enabled, 20, "the update button");

            CustomProgressBar.CustomProgressBar bar = Ui.Field<CustomProgressBar.CustomProgressBar>(page, "progressBarupdate");

            // Retry with the headset away waits for it to be plugged in again.
            MessageBoxAnswer answers = Ui.Answer(DialogResult.Retry, DialogResult.Cancel);
            Ui.Click(page, "buttonUpdate");
            Ui.WaitFor(() => bar.Value > 0, 20, "the transfer");
            devices.Plug(Headset, false);
            Ui.WaitFor(() => answers.Count == 1 && !bar.Visible, 20, "the page to wait for the headset");
            Assert.Equal(Resources.updatefail, answers.Shown);
            devices.Plug(Headset, true);
            Ui.WaitFor(() => Control(page, "buttonUpdate").Enabled, 20, "the update button again");

            Ui.Click(page, "buttonUpdate");
            Ui.WaitFor(() => bar.Value > 0, 20, "the transfer");
            devices.Plug(Headset, false);
            Ui.WaitFor(() => answers.Count == 2, 20, "the retry dialog");
            Ui.WaitFor(() => Control(page, "labelUpdateInfor").Text == Resources.updatefailnoretry, 20, "the update-failed text");
            Assert.True(Control(page, "buttonCancel").Visible && Control(page, "buttonCancel").Enabled);
            Assert.Equal("1100", devices.Get(Headset, "version"));
        }

        [Fact]
        public void OldChipsetTakesTheOldImageAfterTheWriteProtectPin()
        {
            Dictionary<string, object> entries = Entries("0537");
            entries["Old Chip FW Version"] = "1105";
            entries["Include Old Chip FW"] = "True";
            entries["CXOldFWLineNum"] = "3";
            entries["CXOldFWLine0"] = "1105";
            entries["CXOldFWLine1"] = "S00600004844521B";
            entries["CXOldFWLine2"] = "S9030000FC";
            UsePackage(entries);
            Device(OldHeadset, true, "1100", "");
            devices.Set(OldHeadset, "hwid", "0");
            FormUpdateFW page = Open(new FormUpdateFW());
            Ui.WaitFor(() => Control(page, "buttonUpdate").Enabled, 20, "the update button");
            Assert.True(Common.updateInfo.is_old_chipset_detect);

            Ui.Click(page, "buttonUpdate");
            Ui.WaitFor(() => !page.Visible, 30, "the update to finish");
            Assert.Equal(PageIndex.FormCongratulation, Common.NextPage);
            Assert.Equal("1105", devices.Get(OldHeadset, "version"));
            Assert.Equal("1", devices.Get(OldHeadset, "plugged"));
        }
    }
}
