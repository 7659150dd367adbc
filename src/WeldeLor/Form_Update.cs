/*
 * Runs a two-stage firmware update wizard, first for a dongle-side device and then for a headset,
 * driven by the shared Common.updateInfo.updating_stage value: 0 updates the dongle side, 1 means
 * that side is done, 2 updates the headset, 3 means the headset is done and 4 hands over to the
 * congratulation page. Arrival and removal events from DeviceListener, fed through WndProc, open
 * the DFU SDK. The SDK's result callbacks queue messages that a worker thread replays on the UI
 * thread through BeginInvoke. Those messages drive the version check, progress, the
 * apply-and-reboot step and completion. BackgroundWorkers run the blocking transfers, the extra
 * MCU updates for PID 0567 and a reconnect watchdog, and wherever a session ends the order is the
 * same: stop the message thread, close the SDK, free the callback GCHandle.
 */
using WeldeLor.Localization;
using MelriZa;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Threading;
using WeldeLor.Properties;
using static MelriZa.AirohaDFUInterface;
using System.Text;
using System.IO;

using CustomerFirmwareUpdater;

namespace WeldeLor
{

    public partial class Form_Update : Form
    {
        #region Private Member variables
        /// <summary>
        /// Pointer position from the last MouseDown, in the pressed control's own coordinates.
        /// MouseMove moves the window by the pointer's offset from it, which lets the borderless
        /// form be dragged from any control, since every control shares the same two handlers.
        /// </summary>
        private Point lastPoint;
        /// <summary>
        /// log4net logger named UPDATING. Every SDK result, each step of the update and each
        /// teardown are written here, so its output is the main trace of one update run.
        /// </summary>
        private log4net.ILog gLog = log4net.LogManager.GetLogger("UPDATING");
        /// <summary>
        /// Watches for the dongle and headset VID/PID pairs registered in the constructor. It is
        /// fed window messages from WndProc and raises RaiseDeviceEvent on arrival or removal.
        /// </summary>
        private DeviceListener deviceListener = new DeviceListener();
        private Common.VidPid dgVidPid;
        private Common.VidPid hsVidPid;
        /// <summary>
        /// Delegate handed to the SDK as result_cb. It points at updateDongleResult or
        /// updateHeadsetResult, depending on which Initialize method ran last. Keeping it in this
        /// field, together with resultCallbackHandle, stops it from being collected while native
        /// code may still call it.
        /// </summary>
        private SDK_ApiResultCallback resultCallback;
        /// <summary>
        /// GCHandle that keeps the current callback delegate alive. Every teardown checks
        /// IsAllocated before Free, because GCHandle.Free throws on a handle that is not allocated,
        /// and several teardowns can run one after another.
        /// </summary>
        private GCHandle resultCallbackHandle;
        private INIT_PARAM init_dongle_param;
        private INIT_PARAM init_headset_param;
        /// <summary>
        /// Connection handle from GetDeviceHandleEx after a successful dongle initialization, -1
        /// before that. Every dongle-side SDK call after initialization passes it.
        /// </summary>
        private int dongle_conn_handle = -1;
        private int headset_conn_handle = -1;
        /// <summary>
        /// Set when a dongle session opens and cleared by the first matching FOTA info result, so
        /// it means the dongle version is still to be read. The headset flag below works the same
        /// way.
        /// </summary>
        private bool isDongleRead = false;
        private bool isHeadsetRead = false;
        /// <summary>
        /// Guards msgQueue between the SDK callbacks that enqueue and the message thread that
        /// dequeues. startMsgThread and stopMsgThread also take it to clear the queue.
        /// </summary>
        private object mLock = new object();
        private Queue<AirohaMessage> msgQueue = new Queue<AirohaMessage>();
        /// <summary>
        /// Thread running FWUpdateResult. startMsgThread replaces it, and stopMsgThread ends it by
        /// clearing isRunning.
        /// </summary>
        private Thread mMsgProcessThread;
        private bool isRunning = false;
        private bool devisreconnect = false;
        /// <summary>
        /// True from an ApplyNewFirmwareEx call until CONNECT or DFU_SUCCESS reports the device
        /// back, a retry resets it, or the form closes. The reconnect watchdog loops only while it
        /// is set, and device events reopen the SDK only while both it and checkdevconn are set.
        /// </summary>
        private bool isApplyNewFw = false;
        /// <summary>
        /// Set at the end of backgroundWorker_update's DoWork, once the data transfer has been
        /// started. While it is true, device events only record connection state, and FOTA info
        /// results are not used for a version comparison.
        /// </summary>
        private bool isUpdatingStep = false;
        /// <summary>
        /// True while PROGRESS notifications below 100 arrive. REBOOT applies the firmware, and
        /// FAIL or DISCONNECT open the retry dialog, only while it is set.
        /// </summary>
        private bool isBeingTransfer = false;
        /// <summary>
        /// Number of reconnect-timeout dialogs confirmed during the current attempt. At 3 the
        /// watchdog stops waiting and opens the retry dialog. Only OnRetry resets it.
        /// </summary>
        private int reconnretry = 0;
        /// <summary>
        /// Set when a timeout dialog is confirmed while the current stage's device has not been
        /// seen connected. It lets the next arrival event during the apply step reopen the SDK.
        /// </summary>
        private bool checkdevconn = false;
        /// <summary>
        /// Version of the PID 0567 headset's extra MCU as major.minor.patch text. It is read by
        /// OnGetHapticAndBsMcuVersion and compared with haptic_target_version.
        /// </summary>
        private string haptic_version = string.Empty;
        /// <summary>
        /// Version of the PID 0567 dongle-side MCU, in the same form. It is compared with
        /// basestation_target_version.
        /// </summary>
        private string bs_mcu_version = string.Empty;
        /// <summary>
        /// ProtocolInterface device handles for the two extra MCUs. They stay open after the
        /// version read: backgroundWorker_bs_mcu_update reuses mMcuHandle, and the haptic worker
        /// reopens mHapHandle. Each one is closed before it is reopened and again when the form
        /// closes.
        /// </summary>
        private IntPtr mHapHandle = IntPtr.Zero;
        private IntPtr mMcuHandle = IntPtr.Zero;
        /// <summary>
        /// Set by the first PROGRESS notification and cleared when backgroundWorker_update starts.
        /// Once it is set, a FotaPingTask message no longer triggers the apply step, because the
        /// PROGRESS 100 path triggers it instead.
        /// </summary>
        private bool FWupdated = false;

        /// <summary>
        /// Connection state last reported by device events during the update step.
        /// OnReConnectTimeout reopens the SDK at once only when the current stage's device is
        /// marked connected.
        /// </summary>
        private bool isDgConn = false;
        private bool isHsConn = false;

        /// <summary>
        /// Created only in debug mode, in Form_Update_Load, and passed to the SDK as log_cb. In
        /// other modes log_cb is null.
        /// </summary>
        private SDK_LogCallback logCallback;
        /// <summary>
        /// Set after an MCU update finishes, when the SDK has to be reopened for the main transfer.
        /// While it is set, device events are ignored, the MCU version read is skipped and FOTA
        /// info results are not compared. The next ApplyNewFirmwareEx path clears it, and OnRetry
        /// resets it.
        /// </summary>
        private bool is_reopen_sdk = false;

        /// <summary>
        /// Stops a second OnRetry call from opening another dialog while one is already shown. Both
        /// outcomes of the dialog clear it.
        /// </summary>
        private bool is_in_retry_status = false;

        /// <summary>
        /// Progress delegate passed to McuUpgradeProcessStatus. It is held in a field so it stays
        /// reachable while native code reports progress through it.
        /// </summary>
        private ProtocolInterface.CALLBACK_UPGRADE_PROGRESS callback_func;

        #endregion

        /// <summary>
        /// Registers both devices with the listener and starts it with the window handle. Reading
        /// Handle here creates the window early, so device notifications can reach WndProc before
        /// Load runs.
        /// </summary>
        public Form_Update()
        {
            InitializeComponent();

            // VID and PID come from Common.updateInfo as hex strings. The VidPid pairs built from
            // them are what device events are compared against.
            dgVidPid = new Common.VidPid(Common.updateInfo.dongle_VID, Common.updateInfo.dongle_PID);
            deviceListener.AddDevice(dgVidPid);

            hsVidPid = new Common.VidPid(Common.updateInfo.headset_VID, Common.updateInfo.headset_PID);
            deviceListener.AddDevice(hsVidPid);
            deviceListener.RaiseDeviceEvent += new EventHandler<DeviceListenerEvent>(DeviceListener_RaiseDeviceEvent);
            deviceListener.Start(Handle);
        }

        #region private methods
        /// <summary>
        /// Sets up double-buffered painting and the title, builds the page for the current stage,
        /// then makes a first dongle connection attempt. That attempt picks up a device that was
        /// plugged in before the form opened, without waiting for an arrival event.
        /// </summary>
        private void Form_Update_Load(object sender, EventArgs e)
        {
            buttonCancel.Text = Localization.ResourceStr.cancel;
            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            // The title is the localized format filled with the upper-cased product name. The
            // window text and the header label both use it, and Shown later shrinks the header
            // font until it fits.
            this.labelHeader.Text = this.Text = string.Format(Localization.ResourceStr.Title, Common.updateInfo.product_name.ToUpper());
            this.labelHeader.ForeColor = Common.greendarktheme;
            if (Common.fordummy)
            {
                this.labelHeader.Text = this.labelHeader.Text + " (DUMMY)";
            }
            // The log callback has to exist before any Initialize call, because InitializeDongle
            // and InitializeHeadset copy this field into INIT_PARAM when debug mode is on.
            if (Common.fordebug)
            {
                this.labelHeader.Text = this.labelHeader.Text + " (DEBUG)";
                logCallback = new SDK_LogCallback(Log_Output);
            }
            // OnInitialization runs first because it can turn stage 1 into 2, and it resets the
            // controls that the connection results update later.
            OnInitialization();
            IsDongleConnected();
        }

        /// <summary>
        /// To initialize all UI settings and button status.
        /// </summary>
        private void OnInitialization()
        {
            // Stage 1 becomes 2 before any branch runs, so a form opened after the dongle side
            // finished shows the headset connect page.
            if (Common.updateInfo.updating_stage == 1)
            {
                Common.updateInfo.updating_stage = 2;
            }

            // Stage 0 asks for the dongle side, with a picture and text chosen by PID. PIDs 0A4E
            // and 0A51 show two highlighted steps, a mode switch followed by connecting the
            // dongle.
            if (Common.updateInfo.updating_stage == 0)
            {
                labelStep1.Visible = true;
                labelStep2.Text = string.Empty;
                labelStep1.ForeColor = Common.greendarktheme;
                labelStep2.ForeColor = Common.lightgray;
                labelStep2.Visible = false;

                if (Common.updateInfo.headset_PID == "056E")
                {
                    //Ixtelin_Black_Shark_V2__Odessa_T2W. Connect Dongle
                    this.BackgroundImage = Resources.BlackShark_V2_HyperSpeed__Odessa_T2W_____Dongle__Step_1;
                    labelStep1.Text = ResourceStr.connectdongle;
                }
                else if (Common.updateInfo.headset_PID == "056B" || Common.updateInfo.headset_PID == "0573" || Common.updateInfo.headset_PID == "0587")
                {
                    //Ixtelin_Kraken_V4_+_Ixtelin_Kraken_V4_Pro. Connect Dongle
                    this.BackgroundImage = Resources.Kraken_V4__Billie_T2__Dongle____Step_1;
                    labelStep1.Text = ResourceStr.connectdongle;
                }
                else if (Common.updateInfo.headset_PID == "0567")
                {
                    //Ixtelin_Kraken_V4_+_Ixtelin_Kraken_V4_Pro. Connect Control HUB
                    this.BackgroundImage = Resources.Kraken_V4_Pro___Billie_T1___Control_Hub____Step_1;
                    labelStep1.Text = ResourceStr.connectcontrolhub;
                }
                else if (Common.updateInfo.headset_PID == "0A4E" || Common.updateInfo.headset_PID == "0A51")
                {
                    //Ixtelin_Valkyrie_T1_XBOX. Switch USB mode success. Connect Dongle
                    this.BackgroundImage = Resources.ValkyrieT1XBOX_ConnectDongle;
                    labelStep1.Text = ResourceStr.switchtousbmode;
                    labelStep2.Visible = true;
                    labelStep2.Text = ResourceStr.connectdongle;
                    labelStep2.ForeColor = Common.greendarktheme;
                }
                else
                {
                    //Ixtelin_Black_Shark_V2__Odessa_T2W. Connect Dongle
                    this.BackgroundImage = Resources.BlackShark_V2_HyperSpeed__Odessa_T2W_____Dongle__Step_1;
                    labelStep1.Text = ResourceStr.connectdongle;
                }

                // Next stays disabled until OnCompareDeviceVersion decides. Its caption is the
                // localized update text, which buttonNext_Click reads as "start the transfer".
                buttonNext.Enabled = false;
                buttonNext.Text = Localization.ResourceStr.update;
                buttonNext.BackgroundImage = Resources.button_update_disabled;
                buttonNext.ForeColor = MelriZa.Common.btnfontcolor;
            }
            else if (Common.updateInfo.updating_stage == 2)
            {
                // Stage 2 uses the same layout but asks for the headset. Next is disabled again
                // until the headset version has been read.
                labelStep1.Visible = true;
                labelStep2.Text = string.Empty;
                labelStep1.ForeColor = Common.greendarktheme;
                labelStep2.ForeColor = Common.lightgray;
                labelStep2.Visible = false;

                if (Common.updateInfo.headset_PID == "056E")
                {
                    //Ixtelin_Black_Shark_V2__Odessa_T2W. Connect Headset
                    this.BackgroundImage = Resources.BlackShark_V2_HyperSpeed__Odessa_T2W_____Headset_Step_1;
                    labelStep1.Text = ResourceStr.connectheadset;
                }
                else if (Common.updateInfo.headset_PID == "056B" || Common.updateInfo.headset_PID == "0573" || Common.updateInfo.headset_PID == "0587")
                {
                    //Ixtelin_Kraken_V4_+_Ixtelin_Kraken_V4_Pro. Connect Headset
                    this.BackgroundImage = Resources.Kraken_V4_Pro___Billie_T1___Headset______Step_1;
                    labelStep1.Text = ResourceStr.connectheadset;
                }
                else if (Common.updateInfo.headset_PID == "0567")
                {
                    //Ixtelin_Kraken_V4_+_Ixtelin_Kraken_V4_Pro. Connect Headset
                    this.BackgroundImage = Resources.Kraken_V4_Pro___Billie_T1___Headset______Step_1;
                    labelStep1.Text = ResourceStr.connectheadset;
                }
                else
                {
                    //Ixtelin_Black_Shark_V2__Odessa_T2W. Connect Headset
                    this.BackgroundImage = Resources.BlackShark_V2_HyperSpeed__Odessa_T2W_____Headset_Step_1;
                    labelStep1.Text = ResourceStr.connectheadset;
                }

                buttonNext.Enabled = false;
                buttonNext.Text = Localization.ResourceStr.update;
                buttonNext.BackgroundImage = Resources.button_update_disabled;
                buttonNext.ForeColor = MelriZa.Common.btnfontcolor;
            }
            else
            {
                // Any other stage, for example 3 after a headset update, shows the two-step replug
                // instructions, both highlighted. Next is enabled and captioned next, so a click
                // moves on instead of starting a transfer.
                if (Common.updateInfo.headset_PID == "056E")
                {
                    //Ixtelin_Black_Shark_V2__Odessa_T2W. Connect Dongle , Power on headset
                    this.BackgroundImage = Resources.BlackShark_V2_HyperSpeed__Odessa_T2W_____Headset_Step_2;
                    labelStep1.Text = ResourceStr.connectdongle;
                    labelStep2.Text = ResourceStr.poweronheadset;
                }
                else if (Common.updateInfo.headset_PID == "056B" || Common.updateInfo.headset_PID == "0573" || Common.updateInfo.headset_PID == "0587")
                {
                    //Ixtelin_Kraken_V4_+_Ixtelin_Kraken_V4_Pro. Unplug Headset, Connect Dongle
                    this.BackgroundImage = Resources.KrakenV4_BillieT2_Repower;
                    labelStep1.Text = ResourceStr.unplugheadset;
                    labelStep2.Text = ResourceStr.connectdongle;
                }
                else if (Common.updateInfo.headset_PID == "0567")
                {
                    //Ixtelin_Kraken_V4_+_Ixtelin_Kraken_V4_Pro. Unplug Headset, Connect Control HUB
                    this.BackgroundImage = Resources.KrakenV4Pro_Billie_T1_Replug_Step1;
                    labelStep1.Text = ResourceStr.unplugheadset;
                    labelStep2.Text = ResourceStr.connectcontrolhub;
                }
                else
                {
                    //Ixtelin_Black_Shark_V2__Odessa_T2W. Connect Dongle , Power on headset
                    this.BackgroundImage = Resources.BlackShark_V2_HyperSpeed__Odessa_T2W_____Headset_Step_2;
                    labelStep1.Text = ResourceStr.connectdongle;
                    labelStep2.Text = ResourceStr.poweronheadset;
                }

                labelStep1.ForeColor = Common.greendarktheme;
                labelStep2.ForeColor = Common.greendarktheme;
                labelStep2.Visible = true;
                // The enabled next caption is what routes a click in stage 3 to the congratulation
                // page.
                buttonNext.Enabled = true;
                buttonNext.Text = Localization.ResourceStr.next;
                buttonNext.BackgroundImage = Resources.button_update_normal;
                buttonNext.ForeColor = MelriZa.Common.btnfontcolor;
            }

            // All stages end here: version labels, progress widgets and prompts are emptied and
            // hidden, so nothing from an earlier attempt stays on screen.
            label_cur_ver.Text = string.Empty;
            label_target_ver.Text = string.Empty;
            label_cur_ver.ForeColor = Common.lightgray;
            label_target_ver.ForeColor = Common.lightgray;
            labelUpdatefw.Visible = false;
            labelUpdateprogress.Visible = false;
            progressBarupdate.Visible = false;
            labelPromptMessage.Visible = true;
            labelPromptMessage.Text = string.Empty;
            labelPromptMessage.ForeColor = Common.greendarktheme;
            labelPrompt1.Visible = false;
            labelPrompt2.Visible = false;
        }

        /// <summary>
        /// Handles arrival and removal of the registered devices. During the update step it records
        /// connection state and, once the watchdog has set checkdevconn, reopens the SDK when the
        /// current stage's device returns. Outside that step it opens the SDK on arrival, and on
        /// removal it tears the session down and resets the page. Outside the update step, events
        /// for the device that does not belong to the current stage are ignored.
        /// </summary>
        private void DeviceListener_RaiseDeviceEvent(object sender, DeviceListenerEvent e)
        {
            // Every event waits 300 ms first. The arrival branches below add 500 ms for the dongle
            // and 2000 ms for the headset before the SDK is opened.
            Thread.Sleep(300);
            // After an MCU update, backgroundWorker_update owns the reopen, so device events are
            // dropped and cannot open or close the SDK underneath it.
            if (is_reopen_sdk)
            {
                return;
            }
            if (isUpdatingStep)
            {
                //記錄dongle/control event
                if (e.GetVidPid() == dgVidPid)
                {
                    // Any event whose VidPid does not equal the dongle's is recorded as the
                    // headset's here, while the branches below match each pair explicitly.
                    isDgConn = e.IsConnected();
                    gLog.Info("Dongle is connected: " + isDgConn.ToString());
                }
                else
                {
                    isHsConn = e.IsConnected();
                    gLog.Info("Headset is connected: " + isHsConn.ToString());
                }

                // The reopen happens only after a timeout dialog has set checkdevconn, when the
                // current stage's device is marked connected and the SDK is not reconnecting by
                // itself. It stops the thread, closes the SDK, frees the callback, waits one
                // second, then reconnects through IsDongleConnected or IsHeadsetConnected.
                if (isApplyNewFw && checkdevconn)
                {
                    if (Common.updateInfo.updating_stage == 0 && isDgConn)
                    {
                        if (!devisreconnect)
                        {
                            stopMsgThread();
                            CloseAirohaSDKEx();
                            gLog.Info("stopMsgThread()-->CloseAirohaSDKEx()");
                            if (resultCallbackHandle.IsAllocated)
                            {
                                resultCallbackHandle.Free();
                            }
                            Thread.Sleep(1000);
                            //connect dongle
                            IsDongleConnected();
                        }
                    }
                    else if (Common.updateInfo.updating_stage == 2 && isHsConn)
                    {
                        if (!devisreconnect)
                        {
                            stopMsgThread();
                            CloseAirohaSDKEx();
                            if (resultCallbackHandle.IsAllocated)
                            {
                                resultCallbackHandle.Free();
                            }
                            gLog.Info("stopMsgThread()-->CloseAirohaSDKEx()");
                            Thread.Sleep(1000);
                            IsHeadsetConnected();
                        }
                    }
                }
            }
            else
            {
                // Outside the update step, stage 0 only reacts to the dongle's VidPid.
                if (Common.updateInfo.updating_stage == 0)
                {
                    if (e.GetVidPid() == dgVidPid)
                    {
                        if (e.IsConnected())
                        {
                            // On arrival the code waits, then opens the SDK and starts the message
                            // thread. A failed attempt is only logged, and the page keeps waiting
                            // for the next event.
                            Thread.Sleep(500);
                            gLog.Info("detect the dongle is connected.");
                            if (IsDongleConnected())
                            {

                            }
                            else
                            {
                                gLog.Info("It's failed to connect dongle.");
                            }
                        }
                        else
                        {
                            // On removal the session is torn down and the stage page is rebuilt,
                            // which disables Next again.
                            stopMsgThread();
                            CloseAirohaSDKEx();
                            if (resultCallbackHandle.IsAllocated)
                            {
                                resultCallbackHandle.Free();
                            }
                            gLog.Info("dongle disconnect: -->CloseAirohaSDKEx().");
                            OnInitialization();
                        }
                    }
                }
                else if (Common.updateInfo.updating_stage == 2)
                {
                    // Stage 2 only reacts to the headset's VidPid.
                    if (e.GetVidPid() == hsVidPid)
                    {
                        if (e.IsConnected())
                        {
                            // The headset gets a longer 2 s wait before the SDK is opened.
                            Thread.Sleep(2000);
                            gLog.Info("detect the headset is connected.");
                            if (IsHeadsetConnected())
                            {

                            }
                            else
                            {
                                gLog.Info("It's failed to connect headset.");
                            }
                        }
                        else
                        {
                            stopMsgThread();
                            CloseAirohaSDKEx();
                            if (resultCallbackHandle.IsAllocated)
                            {
                                resultCallbackHandle.Free();
                            }
                            gLog.Info("headset disconnect: -->CloseAirohaSDKEx().");
                            OnInitialization();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Passes every window message to the listener before normal processing. This is how device
        /// notifications reach DeviceListener_RaiseDeviceEvent.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            deviceListener.Process(ref m);

            base.WndProc(ref m);
        }

        /// <summary>
        /// To initialize the Airoha Dongle.
        /// </summary>
        /// <returns></returns>
        private bool InitializeDongle()
        {
            // Builds INIT_PARAM for the dongle and opens the SDK with updateDongleResult as the
            // result callback. If the SDK's initialize call returns anything but -1, it stores the
            // connection handle and returns true. On -1 it closes the SDK, frees the callback
            // handle and returns false. Any exception, such as a VID or PID that is not valid hex,
            // also returns false.
            try
            {
                // Hex text becomes a number: "056E" gives 0x056E, which is 1390. Convert.ToUInt16
                // with base 16 throws on text that is not hex or does not fit in 16 bits, and the
                // catch turns that into false.
                UInt16 vid = Convert.ToUInt16(Common.updateInfo.dongle_VID, 16);
                UInt16 pid = Convert.ToUInt16(Common.updateInfo.dongle_PID, 16);
                init_dongle_param = new INIT_PARAM();
                init_dongle_param.vid = vid;
                init_dongle_param.pid = pid;
                // The dongle is opened as a DONGLE device, with commands addressed LOCAL.
                init_dongle_param.conn_dev_type = (int)AirohaDeviceType.DONGLE;
                init_dongle_param.target_dev_type = (int)AirohaCmdRecipient.LOCAL;
                if (Common.fordebug)
                {
                    init_dongle_param.log_cb = logCallback;
                }
                else
                {
                    init_dongle_param.log_cb = null;
                }

                // The delegate is stored in a field and given a GCHandle before native code
                // receives it, so it cannot be collected while the SDK can still call it.
                resultCallback = new SDK_ApiResultCallback(this.updateDongleResult);
                resultCallbackHandle = GCHandle.Alloc(resultCallback);
                init_dongle_param.result_cb = resultCallback;
                int InitializeSate = InitializeAirohaSDKEx(init_dongle_param);
                gLog.Info("SDK_ApiResultCallback(updateDongleResult)-->InitializeAirohaSDKEx(init_dongle_param).");
                if (InitializeSate != -1)
                {
                    // A new session marks the version as unread. CHIP_SETTING and the FOTA info
                    // result then complete the read in FWUpdateResult.
                    isDongleRead = true;
                    gLog.Info("InitializeAirohaSDKEx: success --> GetDeviceHandleEx(init_dongle_param).");
                    dongle_conn_handle = GetDeviceHandleEx(init_dongle_param);
                    return true;
                }
                else
                {
                    // On failure the half-opened SDK is closed and the callback released, so the
                    // caller's next attempt starts from a closed state.
                    CloseAirohaSDKEx();
                    if (resultCallbackHandle.IsAllocated)
                    {
                        resultCallbackHandle.Free();
                    }
                    resultCallback = null;
                    gLog.Info("InitializeAirohaSDKEx: fail -->CloseAirohaSDKEx().");
                    return false;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                gLog.Error(e.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// To initialize the Airoha headset.
        /// </summary>
        /// <returns></returns>
        private bool InitializeHeadset()
        {
            // Same steps as InitializeDongle but for the headset, with updateHeadsetResult as the
            // callback. PIDs 0567, 0576, 0A4E, 101C, 0579, 0A51 and 101F get the DUAL target. The
            // same list appears in IsHeadsetConnected, OnCompareDeviceVersion and
            // backgroundWorker_update_DoWork, and changing one copy without the others makes those
            // steps disagree about which headsets are dual.
            try
            {
                UInt16 vid = Convert.ToUInt16(Common.updateInfo.headset_VID, 16);
                UInt16 pid = Convert.ToUInt16(Common.updateInfo.headset_PID, 16);
                init_headset_param = new INIT_PARAM();
                init_headset_param.vid = vid;
                init_headset_param.pid = pid;
                init_headset_param.conn_dev_type = (int)AirohaDeviceType.HEADSET;
                if (Common.updateInfo.headset_PID == "0567" ||Common.updateInfo.headset_PID == "0576" || Common.updateInfo.headset_PID == "0A4E" ||
                    Common.updateInfo.headset_PID == "101C" || Common.updateInfo.headset_PID == "0579" || Common.updateInfo.headset_PID == "0A51" ||
                    Common.updateInfo.headset_PID == "101F")
                {
                    // dual system firmware updater
                    init_headset_param.target_dev_type = (int)AirohaCmdRecipient.DUAL;
                }
                else
                {
                    init_headset_param.target_dev_type = (int)AirohaCmdRecipient.LOCAL;
                }
                if (Common.fordebug)
                {
                    init_headset_param.log_cb = logCallback;
                }
                else
                {
                    init_headset_param.log_cb = null;
                }

                resultCallback = new SDK_ApiResultCallback(this.updateHeadsetResult);
                resultCallbackHandle = GCHandle.Alloc(resultCallback);
                init_headset_param.result_cb = resultCallback;
                int InitializeSate = InitializeAirohaSDKEx(init_headset_param);
                gLog.Info("SDK_ApiResultCallback(updateHeadsetResult)-->InitializeAirohaSDKEx(init_headset_param).");
                if (InitializeSate != -1)
                {
                    // As with the dongle, the headset version is now pending.
                    isHeadsetRead = true;
                    headset_conn_handle = GetDeviceHandleEx(init_headset_param);
                    gLog.Info("InitializeAirohaSDKEx: success --> GetDeviceHandleEx(init_headset_param).");
                    return true;
                }
                else
                {
                    CloseAirohaSDKEx();
                    if (resultCallbackHandle.IsAllocated)
                    {
                        resultCallbackHandle.Free();
                    }
                    // On failure resultCallback keeps the delegate, but its handle is freed, and
                    // the next InitializeHeadset replaces both.
                    gLog.Info("InitializeAirohaSDKEx: fail -->CloseAirohaSDKEx().");
                    return false;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                gLog.Error(e.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// To initialize the dongle device.
        /// </summary>
        /// <returns></returns>
        private bool IsDongleConnected()
        {
            // For PID 0567 the extra MCU version must be read first. If that read fails, the SDK
            // is not opened at all.
            if (!OnGetHapticAndBsMcuVersion()) { return false; }
            Thread.Sleep(30);
            // retry runs from 0 to 3, so InitializeDongle is tried at most four times, 200 ms
            // apart. The fifth pass returns false.
            int retry = 0;
            while (true)
            {
                if (retry > 3)
                {
                    return false;
                }

                // The message thread starts only after the SDK is open. startMsgThread clears the
                // queue, so results from before this session are dropped.
                if (InitializeDongle())
                {
                    startMsgThread();
                    return true;
                }
                else
                {
                    gLog.Debug("dongle retry connecting: -->InitializeDongle().");
                }
                retry++;
                Thread.Sleep(200);
            }

        }

        /// <summary>
        /// To initialize the headset device.
        /// </summary>
        /// <returns></returns>
        private bool IsHeadsetConnected()
        {
            if (!OnGetHapticAndBsMcuVersion()) { return false; }
            Thread.Sleep(100);
            // Up to four InitializeHeadset attempts, 500 ms apart, with the same counting as
            // IsDongleConnected.
            int retry = 0;
            while (true)
            {
                if (retry > 3)
                {
                    return false;
                }
                if (InitializeHeadset())
                {
                    // The thread is started before SetTargetDeviceEx, so results from that call
                    // are already picked up.
                    startMsgThread();
                    if (Common.updateInfo.headset_PID == "0567" || Common.updateInfo.headset_PID == "0576" || Common.updateInfo.headset_PID == "0A4E" ||
                        Common.updateInfo.headset_PID == "101C" || Common.updateInfo.headset_PID == "0579" || Common.updateInfo.headset_PID == "0A51" ||
                        Common.updateInfo.headset_PID == "101F")
                    {
                        // DUAL sends commands to both sides of a dual-system headset. Other
                        // headsets only address the local side.
                        SetTargetDeviceEx(headset_conn_handle, (byte)AirohaCmdRecipient.DUAL);
                    }
                    else
                    {
                        SetTargetDeviceEx(headset_conn_handle, (byte)AirohaCmdRecipient.LOCAL);
                    }
                    return true;
                }
                else
                {
                    gLog.Debug("headset retry connecting: -->InitializeHeadset().");
                }
                retry++;
                Thread.Sleep(500);
            }

        }

        /// <summary>
        /// To handle the result from dongle/headset device
        /// </summary>
        /// <param name="result"></param>
        private void updateDongleResult(Result result)
        {
            // Called by the SDK with each result. The Result is copied into a message object and
            // queued under mLock, so the message thread never takes a half-filled item. All
            // handling happens later, on the UI thread, through FWUpdateResult.
            lock (this.mLock)
            {
                try
                {
                    AirohaMessage msg = new AirohaMessage();
                    msg.statusCode = result.statusCode;
                    msg.msgID = result.msgID;
                    msg.extra1 = result.extra1;
                    msg.extra2 = result.extra2;
                    msg.extra3 = result.extra3;
                    msg.data3_raw = result.extra3;
                    this.msgQueue.Enqueue(msg);
                    // extra3 is logged as text, decoded with the system default code page and with
                    // NUL characters trimmed from both ends. Every handler in FWUpdateResult reads
                    // extra3 the same way.
                    string log_text = String.Format("Dongle: Status Code:{0:D}, Message ID:{1:D}, extra1:{2:f}, extra2:{3:f}, extra3:{4}",
                        msg.statusCode, msg.msgID, msg.extra1, msg.extra2, Encoding.Default.GetString(msg.extra3).Trim('\0'));
                    Console.WriteLine(log_text);
                    gLog.Info(log_text);
                }
                catch (Exception e)
                {
                    // Exceptions here are only written to the console. A message that was enqueued
                    // before the exception is still handled.
                    Console.WriteLine(e.Message);
                }
            }
        }

        /// <summary>
        /// Same as updateDongleResult, with the log line tagged Headset.
        /// </summary>
        private void updateHeadsetResult(Result result)
        {
            lock (this.mLock)
            {
                try
                {
                    AirohaMessage msg = new AirohaMessage();
                    msg.statusCode = result.statusCode;
                    msg.msgID = result.msgID;
                    msg.extra1 = result.extra1;
                    msg.extra2 = result.extra2;
                    msg.extra3 = result.extra3;
                    msg.data3_raw = result.extra3;
                    this.msgQueue.Enqueue(msg);
                    string log_text = String.Format("Headset: Status Code:{0:D}, Message ID:{1:D}, extra1:{2:f}, extra2:{3:f}, extra3:{4}",
                        msg.statusCode, msg.msgID, msg.extra1, msg.extra2, Encoding.Default.GetString(msg.extra3).Trim('\0'));
                    Console.WriteLine(log_text);
                    gLog.Info(log_text);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }
        }

        /// <summary>
        /// Ends any previous consumer first, so only one thread drains the queue. It also drops
        /// stale messages before the new session's results arrive.
        /// </summary>
        private void startMsgThread()
        {
            stopMsgThread();
            lock (this.mLock)
            {
                msgQueue.Clear();
            }
            // isRunning has to be true before Start, or the new loop would exit at once.
            isRunning = true;
            mMsgProcessThread = new Thread(new
            ThreadStart(this.FWUpdateResult));
            mMsgProcessThread.Start();
        }

        /// <summary>
        /// Clears the queue, signals the loop through isRunning and waits up to one second for it
        /// to end. The field is set to null afterwards, so the next start creates a new thread.
        /// </summary>
        private void stopMsgThread()
        {
            try
            {
                if (mMsgProcessThread != null)
                {
                    lock (this.mLock)
                    {
                        // Queued messages are discarded first, so the loop does not dispatch them
                        // after the session closes.
                        msgQueue.Clear();
                    }

                    lock (mMsgProcessThread)
                    {
                        isRunning = false;

                        if (mMsgProcessThread != null)
                        {
                            // The wait is bounded to 1000 ms. The message thread only posts work
                            // with BeginInvoke, so it can finish even while the caller is the UI
                            // thread.
                            mMsgProcessThread.Join(1000);
                        }
                    }

                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            mMsgProcessThread = null;
        }

        private void FWUpdateResult()
        {
            // Polls the queue while isRunning is set and takes one message at a time under mLock.
            // Each message's handling is posted to the UI thread with BeginInvoke, so the control
            // updates and SDK calls in the handler run on the UI thread in queue order.
            while (isRunning == true)
            {
                if (msgQueue.Count != 0)
                {
                    AirohaMessage info;
                    lock (this.mLock)
                    {
                        info = this.msgQueue.Dequeue();
                    }

                    try
                    {
                        // The lambda captures this message. A return inside it ends handling of
                        // this message only, and the status switch below is skipped for it.
                        this.BeginInvoke(new MethodInvoker(() =>
                        {
                            // RECONNECT carries SDK log text. devisreconnect records whether
                            // the SDK is reconnecting by itself, and while it is set the reconnect
                            // paths do not reopen the SDK.
                            if (info.msgID == (int)AirohaMessageID.RECONNECT)
                            {
                                string log_text = Encoding.Default.GetString(info.extra3).Trim('\0');
                                if (log_text.Contains("Start to reconnect"))
                                {
                                    devisreconnect = true;
                                }
                                else if (log_text.Contains("REBOOT_FAIL"))
                                {
                                    devisreconnect = false;
                                }
                            }
                            else if (info.msgID == (int)AirohaMessageID.NORMAL)
                            {
                                // The start of FotaPingTask is one of three triggers for the apply
                                // step, together with REBOOT during the transfer and PROGRESS
                                // reaching 100. It is skipped once PROGRESS has been seen in this
                                // run.
                                if (Encoding.Default.GetString(info.extra3).Trim('\0').Contains("start task FotaPingTask"))
                                {
                                    if (FWupdated)
                                    {
                                        return;
                                    }
                                    try
                                    {
                                        if (Common.updateInfo.updating_stage == 0)
                                        {
                                            // Each trigger takes the same steps: switch the page
                                            // to the reset prompts, ask the current stage's device
                                            // to apply the new image, clear is_reopen_sdk, set
                                            // isApplyNewFw and start the reconnect watchdog unless
                                            // it is already running. An exception is swallowed,
                                            // and handling goes on with the status switch.
                                            ResetDevUI(true, true);
                                            ApplyNewFirmwareEx(dongle_conn_handle, 20);
                                            is_reopen_sdk = false;
                                        }
                                        if (Common.updateInfo.updating_stage == 2)
                                        {
                                            ResetDevUI(false, true);
                                            ApplyNewFirmwareEx(headset_conn_handle, 20);
                                            is_reopen_sdk = false;
                                        }
                                        isApplyNewFw = true;
                                        //Reconnect time period.
                                        if (!backgroundWorker_reconnect_timeout.IsBusy)
                                        {
                                            backgroundWorker_reconnect_timeout.RunWorkerAsync();
                                        }
                                    }
                                    catch (Exception)
                                    {

                                    }
                                }
                            }
                            // Every message also goes through this switch on its status code,
                            // unless handling returned earlier.
                            switch ((AirohaStatusCode)info.statusCode)
                            {
                                case AirohaStatusCode.STATUS_SUCCESS:
                                    {
                                        // The FOTA info queries carry the version string. It is
                                        // used only while a read is pending and no update is
                                        // running, and clearing the read flag makes sure it is
                                        // compared only once.
                                        if (info.msgID == (int)AirohaMessageID.QUERY_SINGLE_FOTA_INFO ||
                                            info.msgID == (int)AirohaMessageID.QUERY_DUAL_FOTA_INFO)
                                        {
                                            // A low-battery report shows a message box and ends
                                            // handling of the message, so no version is compared
                                            // for it.
                                            if (Encoding.Default.GetString(info.extra3).Trim('\0').Contains("BATTERY_LEVEL_LOW"))
                                            {
                                                MessageBox.Show("BATTERY LEVEL LOW");
                                                return;
                                            }
                                            if (is_reopen_sdk) { return; }
                                            if (isUpdatingStep) { return; }
                                            // The stage picks the device to compare: stage 0
                                            // compares the dongle and stage 2 the headset. A
                                            // result for any other combination is ignored.
                                            if (isDongleRead && Common.updateInfo.updating_stage == 0)
                                            {
                                                string version = Encoding.Default.GetString(info.extra3).Trim('\0');
                                                OnCompareDeviceVersion(false, version);
                                                Console.WriteLine("Dongle Version: " + version);
                                                isDongleRead = false;
                                            }
                                            else if (isHeadsetRead && Common.updateInfo.updating_stage == 2)
                                            {
                                                try
                                                {
                                                    string version = Encoding.Default.GetString(info.extra3).Trim('\0');
                                                    OnCompareDeviceVersion(true, version);
                                                    Console.WriteLine("Headset Version: " + version);
                                                    isHeadsetRead = false;
                                                }
                                                catch (Exception ex)
                                                {
                                                    // If anything here throws, the headset version is
                                                    // marked unread and requested again.
                                                    Console.WriteLine(ex.Message);
                                                    isHeadsetRead = true;
                                                    RequestDFUInfoEx(headset_conn_handle);
                                                }

                                            }
                                        }
                                        else if (info.msgID == (int)AirohaMessageID.CHIP_SETTING)
                                        {
                                            // A CHIP_SETTING success is where a new session asks
                                            // for its version with RequestDFUInfoEx. The reply
                                            // arrives as the FOTA info result handled above.
                                            Console.WriteLine(string.Format("Dongle Handle:{0:D}", dongle_conn_handle));
                                            Console.WriteLine(string.Format("Headset Handle:{0:D}", headset_conn_handle));
                                            if (isDongleRead && Common.updateInfo.updating_stage == 0)
                                            {
                                                RequestDFUInfoEx(dongle_conn_handle);
                                                gLog.Info("startMsgThread()-->RequestDFUInfoEx(dongle_conn_handle).");
                                            }
                                            else if (isHeadsetRead && Common.updateInfo.updating_stage == 2)
                                            {
                                                RequestDFUInfoEx(headset_conn_handle);
                                                gLog.Info("startMsgThread()-->RequestDFUInfoEx(headset_conn_handle).");
                                            }
                                        }
                                        break;
                                    }
                                case AirohaStatusCode.STATUS_TIMEOUT:
                                    {
                                        // A failed agent version read is recovered by reopening
                                        // the SDK and reconnecting. Any other timeout goes to the
                                        // retry dialog.
                                        if (Encoding.Default.GetString(info.extra3).Trim('\0').Contains("READ_AGENT_FW_VERSION"))
                                        {
                                            // The session is torn down as usual, then after 100 ms
                                            // the current stage's device is connected again, which
                                            // repeats the version read.
                                            stopMsgThread();
                                            CloseAirohaSDKEx();
                                            if (resultCallbackHandle.IsAllocated)
                                            {
                                                resultCallbackHandle.Free();
                                            }
                                            if (Common.updateInfo.updating_stage == 0)
                                            {
                                                Thread.Sleep(100);
                                                IsDongleConnected();
                                            }
                                            else if (Common.updateInfo.updating_stage == 2)
                                            {
                                                Thread.Sleep(100);
                                                IsHeadsetConnected();
                                            }
                                        }
                                        else
                                        {
                                            // Any other timeout, at any point, opens the retry
                                            // dialog.
                                            OnRetry();
                                        }
                                        break;
                                    }
                                case AirohaStatusCode.STATUS_REBOOT:
                                    {
                                        // REBOOT counts only while the transfer is running. At
                                        // other times the status is ignored.
                                        if (isBeingTransfer)
                                        {
                                            try
                                            {
                                                if (Common.updateInfo.updating_stage == 0)
                                                {
                                                    ResetDevUI(true, true);
                                                    ApplyNewFirmwareEx(dongle_conn_handle, 20);
                                                    is_reopen_sdk = false;
                                                }
                                                if (Common.updateInfo.updating_stage == 2)
                                                {
                                                    ResetDevUI(false, true);
                                                    ApplyNewFirmwareEx(headset_conn_handle, 20);
                                                    is_reopen_sdk = false;
                                                }
                                                isApplyNewFw = true;
                                                //Reconnect time period.
                                                if (!backgroundWorker_reconnect_timeout.IsBusy)
                                                {
                                                    backgroundWorker_reconnect_timeout.RunWorkerAsync();
                                                }
                                            }
                                            catch (Exception)
                                            {

                                            }
                                        }
                                        break;
                                    }
                                case AirohaStatusCode.STATUS_FAIL:
                                    {
                                        // FAIL and DISCONNECT lead to the retry dialog only during
                                        // the transfer.
                                        if (isBeingTransfer)
                                        {
                                            OnRetry();
                                        }
                                        break;
                                    }
                                case AirohaStatusCode.STATUS_DISCONNECT:
                                    {
                                        if (isBeingTransfer)
                                        {
                                            OnRetry();
                                        }
                                        break;
                                    }
                                // CONNECT either finishes a pending apply or, when there is none,
                                // clears the update flag and reads the version again.
                                case AirohaStatusCode.STATUS_CONNECT:
                                    {
                                        // The bar goes to full before the branch, so a reconnect
                                        // with no pending apply also shows 100. For PID 0567,
                                        // OnSetProgressBar maps 100 to 50 + 50 = 100.
                                        OnSetProgressBar(100);
                                        if (Common.updateInfo.updating_stage == 0 && isApplyNewFw)
                                        {
                                            isApplyNewFw = false;
                                            // false means the dongle side finished, and
                                            // OnUpdatingComplete moves to stage 1. The true call
                                            // below means the headset, and moves to stage 3.
                                            OnUpdatingComplete(false);
                                        }
                                        else if (Common.updateInfo.updating_stage == 2 && isApplyNewFw)
                                        {
                                            isApplyNewFw = false;
                                            OnUpdatingComplete(true);
                                        }
                                        else
                                        {
                                            // With no apply pending, CONNECT clears the update
                                            // flag and sets the read flag, so the version reply
                                            // that follows is compared again.
                                            isUpdatingStep = false;
                                            if (Common.updateInfo.updating_stage == 0)
                                            {
                                                isDongleRead = true;
                                                RequestDFUInfoEx(dongle_conn_handle);
                                            }
                                            else
                                            {
                                                isHeadsetRead = true;
                                                RequestDFUInfoEx(headset_conn_handle);
                                            }
                                        }
                                        break;
                                    }
                                // DFU_SUCCESS finishes a pending apply the same way as CONNECT,
                                // but without the fallback version read.
                                case AirohaStatusCode.STATUS_DFU_SUCCESS:
                                    {
                                        OnSetProgressBar(100);
                                        if (Common.updateInfo.updating_stage == 0 && isApplyNewFw)
                                        {
                                            isApplyNewFw = false;
                                            OnUpdatingComplete(false);
                                        }
                                        else if (Common.updateInfo.updating_stage == 2 && isApplyNewFw)
                                        {
                                            isApplyNewFw = false;
                                            OnUpdatingComplete(true);
                                        }
                                        break;
                                    }
                                case AirohaStatusCode.STATUS_NOTIFY:
                                    {
                                        // PROGRESS carries the percentage as text in extra3, for
                                        // example "42". Convert.ToInt32 needs that text to be a
                                        // plain integer.
                                        if (info.msgID == (int)AirohaMessageID.PROGRESS)
                                        {
                                            FWupdated = true;
                                            int value = Convert.ToInt32(Encoding.Default.GetString(info.extra3).Trim('\0'));
                                            // A value of 100 ends the transfer and applies the
                                            // firmware through the same steps as the other
                                            // triggers. A lower value updates the bar and marks
                                            // the transfer as running, which makes the REBOOT,
                                            // FAIL and DISCONNECT handling above take effect.
                                            if (value == 100)
                                            {
                                                isBeingTransfer = false;
                                                OnSetProgressBar(100);
                                                try
                                                {
                                                    if (Common.updateInfo.updating_stage == 0)
                                                    {
                                                        ResetDevUI(true, true);
                                                        ApplyNewFirmwareEx(dongle_conn_handle, 20);
                                                        is_reopen_sdk = false;
                                                    }
                                                    if (Common.updateInfo.updating_stage == 2)
                                                    {
                                                        ResetDevUI(false, true);
                                                        ApplyNewFirmwareEx(headset_conn_handle, 20);
                                                        is_reopen_sdk = false;
                                                    }
                                                    isApplyNewFw = true;
                                                    //Reconnect time period.
                                                    if (!backgroundWorker_reconnect_timeout.IsBusy)
                                                    {
                                                        backgroundWorker_reconnect_timeout.RunWorkerAsync();
                                                    }
                                                }
                                                catch (Exception)
                                                {

                                                }
                                            }
                                            else
                                            {
                                                OnSetProgressBar(value);
                                                isBeingTransfer = true;
                                            }
                                        }
                                        break;
                                    }
                                default:
                                    break;
                            }
                        }));
                    }
                    catch (Exception e)
                    {
                        // If BeginInvoke itself throws, for example once the window handle is
                        // gone, the failure goes to OnRetry.
                        Console.WriteLine(e.Message);
                        OnRetry();
                    }
                }
            }
        }

        /// <summary>
        /// Sends ResetDevice to the headset's VID/PID, parsed from hex. OnUpdatingComplete calls it
        /// after a headset update, once the SDK has been closed.
        /// </summary>
        private void DeviceReset()
        {
            UInt16 vid = Convert.ToUInt16(Common.updateInfo.headset_VID, 16);
            UInt16 pid = Convert.ToUInt16(Common.updateInfo.headset_PID, 16);
            ResetDevice(vid, pid);
            gLog.Info("Headset Reset");
        }

        /// <summary>
        /// Switches to the "device is resetting" page that appears right before each
        /// ApplyNewFirmwareEx call. It chooses a picture by PID and by whether the dongle side is
        /// being applied, hides the step labels, versions, progress and Cancel, and fills the three
        /// prompt labels for stage 0 or 2. With resetpage false only the message pump runs.
        /// </summary>
        private void ResetDevUI(bool dongle, bool resetpage)
        {
            if (resetpage)
            {
                if (Common.updateInfo.headset_PID == "056E")
                {
                    if (dongle)
                    {
                        //Ixtelin_Black_Shark_V2__Odessa_T2W. Connect Dongle
                        this.BackgroundImage = Resources.OdessaT2WDong;
                    }
                    else
                    {
                        //Ixtelin_Black_Shark_V2__Odessa_T2W.
                        this.BackgroundImage = Resources.BlackShark_V2_HyperSpeed__Odessa_T2W_;
                    }
                }
                else if (Common.updateInfo.headset_PID == "056B" || Common.updateInfo.headset_PID == "0573" || Common.updateInfo.headset_PID == "0587")
                {
                    if (dongle)
                    {
                        //Ixtelin_Kraken_V4_+_Ixtelin_Kraken_V4_Pro. Connect Dongle
                        this.BackgroundImage = Resources.Kraken_V4__Billie_T2___Dongle___Step_2;
                    }
                    else
                    {
                        // Among the 056B, 0573 and 0587 headsets, 056B and 0587 have their own
                        // pictures, and 0573 takes the last one.
                        if (Common.updateInfo.headset_PID == "056B")
                        {
                            //Ixtelin_Kraken_V4_+_Ixtelin_Kraken_V4_Pro.
                            this.BackgroundImage = Resources.Kraken_V4__Billie_T2_;
                        }
                        else if (Common.updateInfo.headset_PID == "0587")
                        {
                            this.BackgroundImage = Resources.Kraken_Kitty_V3_Pro__Bastet_;
                        }
                        else
                        {
                            this.BackgroundImage = Resources.BarracudaXChroma_Mabel_T3C_;
                        }
                    }
                }
                else if (Common.updateInfo.headset_PID == "0567")
                {
                    if (dongle)
                    {
                        //Ixtelin_Kraken_V4_+_Ixtelin_Kraken_V4_Pro. Connect Control HUB
                        this.BackgroundImage = Resources.KrakenV4ProControlHub;
                    }
                    else
                    {
                        //Ixtelin_Kraken_V4_+_Ixtelin_Kraken_V4_Pro.
                        this.BackgroundImage = Resources.Kraken_V4_Pro___Billie_T1_;
                    }
                }
                else
                {
                    if (dongle)
                    {
                        //Ixtelin_Black_Shark_V2__Odessa_T2W. Connect Dongle
                        this.BackgroundImage = Resources.GEN2Dongle;
                    }
                    else
                    {
                        // Headset pictures for the remaining PIDs. A PID not listed here gets the
                        // default picture.
                        if (Common.updateInfo.headset_PID == "0576")
                        {
                            //Ixtelin Valkyrie T1 PC.
                            this.BackgroundImage = Resources.Valkyrie_T1_PC_firmware_updater_v0_1;
                        }
                        else if (Common.updateInfo.headset_PID == "0A4E")
                        {
                            this.BackgroundImage = Resources.ValkyrieT1XBOX_HomePage;
                        }
                        else if (Common.updateInfo.headset_PID == "101C")
                        {
                            //Ixtelin Valkyrie T1 PS.
                            this.BackgroundImage = Resources.Valkyrie_T1_PS_firmware_updater_v0_1;
                        }
                        else if (Common.updateInfo.headset_PID == "0579")
                        {
                            //Ixtelin Valkyrie T2 PC.
                            this.BackgroundImage = Resources.Valkyrie_T2_PC_firmware_updater_v0_1;
                        }
                        else if (Common.updateInfo.headset_PID == "0A51")
                        {
                            //Ixtelin Valkyrie T2 XBOX.
                            this.BackgroundImage = Resources.Valkyrie_T2_xbox_firmware_updater_v0_1;
                        }
                        else if (Common.updateInfo.headset_PID == "101F")
                        {
                            //Ixtelin Valkyrie T2 PS.
                            this.BackgroundImage = Resources.Valkyrie_T2_PS_firmware_updater_v0_1;
                        }
                        else
                        {
                            //Ixtelin_Black_Shark_V2__Odessa_T2W.
                            this.BackgroundImage = Resources.BlackShark_V2_HyperSpeed__Odessa_T2W_;
                        }
                    }
                }


                labelStep1.Visible = false;
                labelStep2.Visible = false;

                labelPrompt1.Visible = true;
                labelPrompt2.Visible = true;
                labelPromptMessage.Visible = true;


                labelUpdatefw.Visible = false;
                labelUpdateprogress.Visible = false;
                progressBarupdate.Visible = false;
                label_cur_ver.Visible = false;
                label_target_ver.Visible = false;

                // With Cancel hidden, the page offers no button that closes the form while the
                // firmware is being applied.
                buttonCancel.Visible = false;

                if (Common.updateInfo.updating_stage == 0)
                {
                    labelPrompt1.ForeColor = Common.greendarktheme;
                    labelPrompt2.ForeColor = Common.greendarktheme;
                    labelPromptMessage.ForeColor = Common.greendarktheme;
                    // In stage 0, PID 0567 uses its own reset texts, and every other PID shares
                    // the dongle reset texts.
                    if (Common.updateInfo.headset_PID == "0567")
                    {
                        labelPrompt1.Text = ResourceStr.resetcontrolhub;
                        labelPromptMessage.Text = ResourceStr.waitforcontrolhub;
                        labelPrompt2.Text = ResourceStr.donotunplugcontrolhub;
                    }
                    else
                    {
                        labelPrompt1.Text = ResourceStr.resetdongle;
                        labelPromptMessage.Text = ResourceStr.waitdonglereset;
                        labelPrompt2.Text = ResourceStr.nounglugdongle;
                    }
                }
                else if (Common.updateInfo.updating_stage == 2)
                {
                    labelPrompt1.ForeColor = Common.greendarktheme;
                    labelPrompt2.ForeColor = Common.greendarktheme;
                    labelPromptMessage.ForeColor = Common.greendarktheme;
                    labelPrompt1.Text = ResourceStr.resetheadset;
                    labelPromptMessage.Text = ResourceStr.waitheadsetreset;
                    labelPrompt2.Text = ResourceStr.nounglugheadset;
                }
            }

            // Processes pending window messages, so the new page is painted before the caller goes
            // on to ApplyNewFirmwareEx.
            Application.DoEvents();
        }

        /// <summary>
        /// To handle the version update from result
        /// </summary>
        /// <param name="isHeadset"></param>
        /// <param name="sVersion"></param>
        private void OnCompareDeviceVersion(bool isHeadset, string sVersion)
        {
            // Normalizes the reported version and shows the current and target versions. It then
            // either offers the update by enabling Next, or reports the device as current, closes
            // the SDK and moves the stage on: 1 for the dongle side, 3 for the headset. Calls from
            // other threads are run on the UI thread through Invoke.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<bool, string>(OnCompareDeviceVersion), new object[] { isHeadset, sVersion });
                return;
            }
            try
            {
                // Dual-system headsets report extra text before a space, and only the part after
                // the first space is kept, so "abc 1.2.3" gives "1.2.3". Without a space IndexOf
                // returns -1, Substring throws, and the empty catch leaves the string unchanged.
                if (((Common.updateInfo.headset_PID == "0567") || Common.updateInfo.headset_PID == "0576" || Common.updateInfo.headset_PID == "0A4E" || Common.updateInfo.headset_PID == "101C" ||
                    Common.updateInfo.headset_PID == "0579" || Common.updateInfo.headset_PID == "0A51" || Common.updateInfo.headset_PID == "101F") && isHeadset)
                {
                    try
                    {
                        int nIndex = sVersion.IndexOf(" ");
                        sVersion = sVersion.Substring(nIndex, sVersion.Length - nIndex).Trim();
                    }
                    catch
                    {
                    }
                }

                // A leading lower-case v is removed, so "v1.2.3" becomes "1.2.3".
                if (sVersion.StartsWith("v"))
                {
                    sVersion = sVersion.Substring(1);
                }
                sVersion = (sVersion == "0.2.0") ? "1.1.1.0" : sVersion;

                if (sVersion.Length > 6)
                {
                    int nIndex = sVersion.LastIndexOf('.');
                    sVersion = sVersion.Substring(0, nIndex);
                }

                Version current_version = new Version(sVersion);

                label_cur_ver.Visible = true;
                label_target_ver.Visible = true;
                if (isHeadset)
                {
                    // FWneedupdate stays true except on PID 0567, where it becomes false if the
                    // haptic version is below its target. The headset counts as current only when
                    // its main version is at or above target and FWneedupdate holds. Example: main
                    // 1.2.0 against target 1.2.0 with haptic 0.9.0 against 1.0.0 gives false, so
                    // the update is offered.
                    bool FWneedupdate = true;
                    if (Common.updateInfo.headset_PID == "0567")
                    {
                        Version version_haptic = new Version(haptic_version);
                        Version version_haptic_target = new Version(Common.updateInfo.haptic_target_version);
                        FWneedupdate = version_haptic >= version_haptic_target;
                        label_cur_ver.Text = ResourceStr.headsetversion + " " + sVersion + "-" + haptic_version;
                        label_target_ver.Text = ResourceStr.latestversion + " " + Common.updateInfo.headset_target_version + "-" + Common.updateInfo.haptic_target_version;
                    }
                    else
                    {
                        label_cur_ver.Text = ResourceStr.headsetversion + " " + sVersion;
                        label_target_ver.Text = ResourceStr.latestversion + " " + Common.updateInfo.headset_target_version;
                    }
                    this.BackgroundImage = Resources.Kraken_V4_Pro___Billie_T1___Headset_____Step_2;
                    labelStep1.ForeColor = Common.lightgray;
                    label_cur_ver.ForeColor = Common.lightgray;

                    Version target_version = new Version(Common.updateInfo.headset_target_version);
                    // & is the non-short-circuit AND. With two plain bools it gives the same
                    // result as &&.
                    if (current_version >= target_version & FWneedupdate)
                    {
                        label_target_ver.ForeColor = Common.lightgray;
                        labelPrompt1.Visible = true;
                        labelPromptMessage.Visible = true;

                        labelPrompt1.Text = ResourceStr.NotNeedUpdateRequired;
                        labelPromptMessage.Text = ResourceStr.headsetalreadyupdate;
                        labelPrompt1.ForeColor = Common.greendarktheme;
                        labelPromptMessage.ForeColor = Common.lightgray;
                        // Nothing to update: the stage jumps to 3 and the SDK session closes. Next
                        // keeps the disabled update state from the stage 2 page, so only Cancel is
                        // offered here.
                        Common.updateInfo.updating_stage = 3;

                        buttonCancel.Visible = true;

                        stopMsgThread();
                        CloseAirohaSDKEx();
                        if (resultCallbackHandle.IsAllocated)
                        {
                            resultCallbackHandle.Free();
                        }
                    }
                    else
                    {
                        // An update is needed: the target version is highlighted, and Next, still
                        // captioned update, is enabled.
                        labelPrompt1.Visible = false;
                        labelPrompt2.Visible = false;
                        label_target_ver.ForeColor = Common.greendarktheme;
                        labelPromptMessage.Text = ResourceStr.headsetupdaterequire;
                        labelPromptMessage.Visible = true;
                        labelPromptMessage.ForeColor = Common.greendarktheme;

                        buttonNext.Enabled = true;
                        buttonNext.BackgroundImage = Resources.button_update_normal;
                    }
                }
                else
                {
                    // The dongle side mirrors the headset logic. For PID 0567 it checks
                    // bs_mcu_version against basestation_target_version and shows both versions
                    // joined by a dash.
                    bool FWneedupdate = true;
                    if (Common.updateInfo.headset_PID == "0567")
                    {
                        Version version_bs_mcu = new Version(bs_mcu_version);
                        Version version_bs_mcu_target = new Version(Common.updateInfo.basestation_target_version);
                        FWneedupdate = version_bs_mcu >= version_bs_mcu_target;
                        label_cur_ver.Text = ResourceStr.controlhubversion + " " + sVersion + "-" + bs_mcu_version;
                        label_target_ver.Text = ResourceStr.latestversion + " " + Common.updateInfo.dongle_target_version + "-" + Common.updateInfo.basestation_target_version;
                        this.BackgroundImage = Resources.Kraken_V4_Pro___Billie_T1___Control_Hub______Step_2;
                    }
                    else
                    {
                        label_cur_ver.Text = ResourceStr.dongleversion + " " + sVersion;
                        label_target_ver.Text = ResourceStr.latestversion + " " + Common.updateInfo.dongle_target_version;
                        if (Common.updateInfo.headset_PID == "056B" || Common.updateInfo.headset_PID == "0573" || Common.updateInfo.headset_PID == "0587")
                        {
                            this.BackgroundImage = Resources.Kraken_V4__Billie_T2___Dongle___Step_2;
                        }

                    }

                    labelStep1.ForeColor = Common.lightgray;
                    labelStep2.ForeColor = Common.lightgray;
                    label_cur_ver.ForeColor = Common.lightgray;

                    Version target_version = new Version(Common.updateInfo.dongle_target_version);
                    // The dongle side is already current: the stage becomes 1 and Next turns into
                    // next, so a click moves on to the headset. The dongle's SDK session is closed
                    // here.
                    if (current_version >= target_version & FWneedupdate)
                    {
                        label_target_ver.ForeColor = Common.lightgray;
                        if (Common.updateInfo.headset_PID == "0567")
                        {
                            labelPromptMessage.Text = ResourceStr.controlhubhaslatestfw;
                        }
                        else
                        {
                            labelPromptMessage.Text = ResourceStr.donglealreadyupdate;
                        }
                        labelPromptMessage.ForeColor = Common.lightgray;
                        labelPromptMessage.Visible = true;
                        labelPrompt1.Visible = true;
                        labelPrompt1.Text = ResourceStr.NotNeedUpdateRequired;
                        labelPrompt1.ForeColor = Common.greendarktheme;
                        labelPrompt2.Visible = true;
                        labelPrompt2.Text = ResourceStr.checkheadset;
                        labelPrompt2.ForeColor = Common.lightgray;

                        buttonNext.Enabled = true;
                        buttonNext.Text = ResourceStr.next;
                        buttonNext.ForeColor = MelriZa.Common.btnfontcolor;
                        buttonNext.BackgroundImage = Resources.button_update_normal;
                        Common.updateInfo.updating_stage = 1;

                        buttonCancel.Visible = false;

                        stopMsgThread();
                        CloseAirohaSDKEx();
                        if (resultCallbackHandle.IsAllocated)
                        {
                            resultCallbackHandle.Free();
                        }
                    }
                    else
                    {
                        // The dongle side needs an update: the target is highlighted and Next,
                        // still captioned update, is enabled.
                        labelPrompt1.Visible = false;
                        labelPrompt2.Visible = false;
                        label_target_ver.ForeColor = Common.greendarktheme;
                        if (Common.updateInfo.headset_PID == "0567")
                        {
                            labelPromptMessage.Text = ResourceStr.anupdaterequired;
                        }
                        else
                        {
                            labelPromptMessage.Text = ResourceStr.dongleupdaterequire;
                        }


                        buttonNext.Enabled = true;
                        buttonNext.BackgroundImage = Resources.button_update_normal;
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                gLog.Error(e.StackTrace);
            }
        }

        /// <summary>
        /// To set all status when finish the FW update.
        /// </summary>
        private void OnUpdatingComplete(bool isHeadset)
        {
            // Finishes an apply step on the UI thread: it clears isUpdatingStep, closes the SDK
            // session and shows the next page. For the headset it moves to stage 3, shows replug
            // instructions and resets the headset with DeviceReset. For the dongle side it moves
            // to stage 1 and shows the congratulation prompts. Both branches caption Next as next,
            // so buttonNext_Click advances instead of starting a transfer.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<bool>(OnUpdatingComplete), new object[] { isHeadset });
                return;
            }

            // Cleared before the teardown, so later device events take the normal connect and
            // disconnect paths again.
            isUpdatingStep = false;
            stopMsgThread();
            CloseAirohaSDKEx();
            if (resultCallbackHandle.IsAllocated)
            {
                resultCallbackHandle.Free();
            }
            gLog.Info("stopMsgThread()-->CloseAirohaSDKEx()");

            Thread.Sleep(50);

            if (isHeadset)
            {
                labelStep2.Visible = true;
                labelStep1.Visible = true;
                if (Common.updateInfo.headset_PID == "056E")
                {
                    //Ixtelin_Black_Shark_V2__Odessa_T2W. Connect Dongle , Power on headset
                    this.BackgroundImage = Resources.BlackShark_V2_HyperSpeed__Odessa_T2W_____Headset_Step_2;
                    labelStep1.Text = ResourceStr.connectdongle;
                    labelStep2.Text = ResourceStr.poweronheadset;
                }
                else if (Common.updateInfo.headset_PID == "056B" || Common.updateInfo.headset_PID == "0573" || Common.updateInfo.headset_PID == "0587")
                {
                    //Ixtelin_Kraken_V4_+_Ixtelin_Kraken_V4_Pro. Unplug Headset, Connect Dongle
                    this.BackgroundImage = Resources.KrakenV4_BillieT2_Repower;
                    labelStep1.Text = ResourceStr.unplugheadset;
                    labelStep2.Text = ResourceStr.connectdongle;
                }
                else if (Common.updateInfo.headset_PID == "0567")
                {
                    //Ixtelin_Kraken_V4_+_Ixtelin_Kraken_V4_Pro. Unplug Headset, Connect Control HUB
                    this.BackgroundImage = Resources.KrakenV4Pro_Billie_T1_Replug_Step1;
                    labelStep1.Text = ResourceStr.unplugheadset;
                    labelStep2.Text = ResourceStr.connectcontrolhub;
                }
                else
                {
                    //Ixtelin_Black_Shark_V2__Odessa_T2W. Connect Dongle , Power on headset
                    this.BackgroundImage = Resources.BlackShark_V2_HyperSpeed__Odessa_T2W_____Headset_Step_2;
                    labelStep1.Text = ResourceStr.connectdongle;
                    labelStep2.Text = ResourceStr.poweronheadset;
                }
                Common.updateInfo.updating_stage = 3;
                labelPrompt1.Visible = false;
                labelPrompt2.Visible = false;

                labelStep1.ForeColor = Common.greendarktheme;
                labelStep2.ForeColor = Common.greendarktheme;

                labelPromptMessage.Text = string.Empty;
                labelUpdatefw.Visible = false;
                labelUpdateprogress.Visible = false;
                progressBarupdate.Visible = false;
                label_cur_ver.Text = string.Empty;
                label_target_ver.ForeColor = Common.lightgray;

                buttonCancel.Visible = false;

                // The reset goes out after the SDK has already been closed above.
                DeviceReset();

                buttonNext.Enabled = true;
                buttonNext.Text = Localization.ResourceStr.next;
                buttonNext.BackgroundImage = Resources.button_update_normal;
            }
            else
            {
                // Stage 1 makes the next Next click open the headset page through
                // backgroundWorker_connect_device.
                Common.updateInfo.updating_stage = 1;
                labelPrompt1.Visible = true;
                labelPrompt2.Visible = true;

                labelPrompt1.Text = ResourceStr.congratulations;
                if (Common.updateInfo.headset_PID == "0567")
                {
                    labelPromptMessage.Text = ResourceStr.controlhuupdatedtolatest;
                }
                else
                {
                    labelPromptMessage.Text = ResourceStr.donglealreadyupdate;
                }

                labelPrompt2.Text = ResourceStr.checkheadset;
                labelPrompt1.ForeColor = Common.greendarktheme;
                labelPromptMessage.ForeColor = Common.lightgray;
                labelPrompt2.ForeColor = Common.lightgray;

                buttonNext.Enabled = true;
                buttonNext.Text = Localization.ResourceStr.next;
                buttonNext.BackgroundImage = Resources.button_update_normal;
                labelUpdatefw.Visible = false;
                labelUpdateprogress.Visible = false;
                progressBarupdate.Visible = false;
                label_cur_ver.Text = string.Empty;
                label_target_ver.Text = string.Empty;

                buttonCancel.Visible = false;
            }
        }
        #endregion

        #region Local events
        /// <summary>
        /// Remembers where the press happened, which Form_Update_MouseMove needs to drag the
        /// window.
        /// </summary>
        private void Form_Update_MouseDown(object sender, MouseEventArgs e)
        {
            Trace.WriteLine(string.Format("MouseDown at: {0},{1}.", e.X, e.Y));
            this.lastPoint = new Point(e.X, e.Y);
        }

        /// <summary>
        /// Sets Close as the default next page, so closing the window by any route that does not
        /// choose another page ends the wizard.
        /// </summary>
        private void Form_Update_Shown(object sender, EventArgs e)
        {
            Common.NextPage = PageIndex.Close;

            // The header font shrinks one point at a time until the label fits beside the logo.
            // With a 720 px form the scale is 720 / 730, about 0.986, so the label must be
            // narrower than 720 minus 0.986 times logowidth minus 50.
            var rate_scale = this.Width / 730f;
            while (labelHeader.Width > this.Width - (Common.logowidth * rate_scale) - 50F)
            {
                labelHeader.Font = new Font(labelHeader.Font.FontFamily, labelHeader.Font.Size - 1F);
            }

            // Position the Buttons
            buttonNext.Location = new Point(this.Size.Width - buttonNext.Width - 40, this.Size.Height - buttonNext.Height - Common.hspacebtnbottom);

            // Next sits 40 px from the right edge and hspacebtnbottom from the bottom. Cancel sits
            // to its left at the same height, with a gap of wspacebutton.
            buttonCancel.Location = new Point(buttonNext.Location.X - Common.wspacebutton - buttonCancel.Width, buttonNext.Location.Y);


        }

        /// <summary>
        /// With the left button held, the window moves by how far the pointer has moved from the
        /// press point. A press at (10, 10) followed by a move to (15, 12) moves the form 5 px
        /// right and 2 px down. Since the form follows the pointer, the pointer stays near
        /// lastPoint in the control's coordinates.
        /// </summary>
        private void Form_Update_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.Left = this.Left + (e.X - lastPoint.X);
                this.Top = this.Top + (e.Y - lastPoint.Y);
            }
        }

        private void buttonCancel_MouseEnter(object sender, EventArgs e)
        {
            this.buttonCancel.BackgroundImage = Resources.button_cancel_hover;
        }

        private void buttonCancel_MouseLeave(object sender, EventArgs e)
        {
            this.buttonCancel.BackgroundImage = Resources.button_cancel_normal;
        }

        /// <summary>
        /// Cancel closes the wizard. FormClosing then deletes the temporary firmware files and
        /// releases the SDK and MCU handles.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.buttonCancel.BackgroundImage = Resources.button_cancel_clicked;
            Common.NextPage = PageIndex.Close;
            Close();
        }
        private void buttonNext_MouseEnter(object sender, EventArgs e)
        {
            this.buttonNext.BackgroundImage = Resources.button_update_hover;
        }

        private void buttonNext_MouseLeave(object sender, EventArgs e)
        {
            this.buttonNext.BackgroundImage = Resources.button_update_normal;
        }

        private void buttonNext_Click(object sender, EventArgs e)
        {
            // The caption decides the action. The localized next text advances the wizard, from
            // stage 1 to the headset or from stage 3 to the congratulation page. Any other caption
            // starts the firmware transfer for the current stage.
            if (this.buttonNext.Text == Localization.ResourceStr.next)
            {
                gLog.Info("buttonNext_Click()->(buttonNext.Text == Localization.ResourceStr.next)");
                // Stage 1 shows the headset connect page and disables Next, then
                // backgroundWorker_connect_device closes the dongle session and opens the headset
                // away from the UI thread.
                if (Common.updateInfo.updating_stage == 1)
                {
                    //Change label, image.
                    labelStep2.Visible = false;
                    labelStep2.Text = string.Empty;
                    if (Common.updateInfo.headset_PID == "056E")
                    {
                        //Ixtelin_Black_Shark_V2__Odessa_T2W. Connect Headset
                        this.BackgroundImage = Resources.BlackShark_V2_HyperSpeed__Odessa_T2W_____Headset_Step_1;
                        labelStep1.Text = ResourceStr.connectheadset;
                    }
                    else if (Common.updateInfo.headset_PID == "056B" || Common.updateInfo.headset_PID == "0573" || Common.updateInfo.headset_PID == "0587")
                    {
                        //Ixtelin_Kraken_V4_+_Ixtelin_Kraken_V4_Pro. Connect Headset
                        this.BackgroundImage = Resources.Kraken_V4_Pro___Billie_T1___Headset______Step_1;
                        labelStep1.Text = ResourceStr.connectheadset;
                    }
                    else if (Common.updateInfo.headset_PID == "0567")
                    {
                        //Ixtelin_Kraken_V4_+_Ixtelin_Kraken_V4_Pro. Connect Headset
                        this.BackgroundImage = Resources.Kraken_V4_Pro___Billie_T1___Headset______Step_1;
                        labelStep1.Text = ResourceStr.connectheadset;
                    }
                    else
                    {
                        //Ixtelin_Black_Shark_V2__Odessa_T2W. Connect Headset
                        this.BackgroundImage = Resources.BlackShark_V2_HyperSpeed__Odessa_T2W_____Headset_Step_1;
                        labelStep1.Text = ResourceStr.connectheadset;
                    }
                    labelStep1.ForeColor = Common.greendarktheme;
                    labelStep1.Visible = true;

                    buttonNext.Text = Localization.ResourceStr.update;
                    buttonNext.Enabled = false;
                    buttonNext.BackgroundImage = Resources.button_update_disabled;
                    labelPrompt1.Visible = false;
                    labelPrompt2.Visible = false;
                    labelPromptMessage.Text = string.Empty;
                    labelPromptMessage.Visible = false;
                    label_cur_ver.Text = string.Empty;
                    label_target_ver.Text = string.Empty;

                    buttonCancel.Visible = true;
                    // DoEvents paints the new page before the worker starts.
                    Application.DoEvents();

                    if (!backgroundWorker_connect_device.IsBusy)
                    {
                        backgroundWorker_connect_device.RunWorkerAsync();
                    }
                }
                else if (Common.updateInfo.updating_stage == 3)
                {
                    //Go to the next page.
                    Common.updateInfo.updating_stage = 4;
                    // Stage 3 records stage 4 and FormCongratulation as the next page, then closes
                    // the form.
                    Common.NextPage = PageIndex.FormCongratulation;
                    Close();
                    gLog.Info("buttonNext_Click()-->Common.NextPage = PageIndex.FormCongratulation;(Common.updateInfo.updating_stage == 3)");
                }
            }
            else
            {
                // The update branch picks the in-progress picture for the stage and PID, shows the
                // progress widgets at 0%, then starts the worker chain.
                gLog.Info(String.Format("buttonNext_Click()->(Common.updateInfo.updating_stage == {0:D})", Common.updateInfo.updating_stage));
                //Change label, image.
                if (Common.updateInfo.updating_stage == 0)
                {
                    if (Common.updateInfo.headset_PID == "056E")
                    {
                        this.BackgroundImage = Resources.OdessaT2WDong;
                        labelStep1.Visible = false;
                        labelStep2.Visible = false;
                    }
                    else if (Common.updateInfo.headset_PID == "056B" || Common.updateInfo.headset_PID == "0573" || Common.updateInfo.headset_PID == "0587")
                    {
                        //Ixtelin_Kraken_V4_+_Ixtelin_Kraken_V4_Pro. Connect Dongle
                        this.BackgroundImage = Resources.Kraken_V4__Billie_T2___Dongle___Step_2;
                        labelStep1.Text = ResourceStr.connectdongle;
                        labelStep2.ForeColor = Common.lightgray;
                    }
                    else if (Common.updateInfo.headset_PID == "0567")
                    {
                        //Ixtelin_Kraken_V4_+_Ixtelin_Kraken_V4_Pro. Connect Control HUB
                        this.BackgroundImage = Resources.KrakenV4ProControlHub;
                        labelStep1.Visible = false;
                        labelStep2.Visible = false;
                    }
                    else
                    {
                        this.BackgroundImage = Resources.GEN2Dongle;
                        labelStep1.Visible = false;
                        labelStep2.Visible = false;
                    }
                }
                else if (Common.updateInfo.updating_stage == 2)
                {
                    if (Common.updateInfo.headset_PID == "056E")
                    {
                        this.BackgroundImage = Resources.BlackShark_V2_HyperSpeed__Odessa_T2W_;
                        labelStep1.Visible = false;
                        labelStep2.Visible = false;
                    }
                    else if (Common.updateInfo.headset_PID == "056B" || Common.updateInfo.headset_PID == "0573" || Common.updateInfo.headset_PID == "0587")
                    {
                        //Ixtelin_Kraken_V4_+_Ixtelin_Kraken_V4_Pro. Connect Headset
                        this.BackgroundImage = Resources.Kraken_V4_Pro___Billie_T1___Headset_____Step_2;
                        labelStep1.Text = ResourceStr.connectheadset;
                        labelStep2.ForeColor = Common.lightgray;
                    }
                    else if (Common.updateInfo.headset_PID == "0567")
                    {
                        //Ixtelin_Kraken_V4_+_Ixtelin_Kraken_V4_Pro. Connect Headset
                        this.BackgroundImage = Resources.Kraken_V4_Pro___Billie_T1_;
                        labelStep1.Visible = false;
                        labelStep2.Visible = false;
                    }
                    else if (Common.updateInfo.headset_PID == "0576")
                    {
                        //Ixtelin Valkyrie T1 PC.
                        this.BackgroundImage = Resources.Valkyrie_T1_PC_firmware_updater_v0_1;
                        labelStep1.Visible = false;
                        labelStep2.Visible = false;
                    }
                    else if (Common.updateInfo.headset_PID == "0A4E")
                    {
                        //Ixtelin Valkyrie T1 XBOX.
                        this.BackgroundImage = Resources.ValkyrieT1XBOX_HomePage;
                        labelStep1.Visible = false;
                        labelStep2.Visible = false;
                    }
                    else if (Common.updateInfo.headset_PID == "101C")
                    {
                        //Ixtelin Valkyrie T1 PS.
                        this.BackgroundImage = Resources.Valkyrie_T1_PS_firmware_updater_v0_1;
                        labelStep1.Visible = false;
                        labelStep2.Visible = false;
                    }
                    else if (Common.updateInfo.headset_PID == "0579")
                    {
                        //Ixtelin Valkyrie T2 PC.
                        this.BackgroundImage = Resources.Valkyrie_T2_PC_firmware_updater_v0_1;
                        labelStep1.Visible = false;
                        labelStep2.Visible = false;
                    }
                    else if (Common.updateInfo.headset_PID == "0A51")
                    {
                        //Ixtelin Valkyrie T2 XBOX.
                        this.BackgroundImage = Resources.Valkyrie_T2_xbox_firmware_updater_v0_1;
                        labelStep1.Visible = false;
                        labelStep2.Visible = false;
                    }
                    else if (Common.updateInfo.headset_PID == "101F")
                    {
                        //Ixtelin Valkyrie T2 PS.
                        this.BackgroundImage = Resources.Valkyrie_T2_PS_firmware_updater_v0_1;
                        labelStep1.Visible = false;
                        labelStep2.Visible = false;
                    }
                    else
                    {
                        this.BackgroundImage = Resources.BlackShark_V2_HyperSpeed__Odessa_T2W_;
                        labelStep1.Visible = false;
                        labelStep2.Visible = false;
                    }
                }

                // Next stays disabled for the whole transfer. OnUpdatingComplete enables it again,
                // and a retry rebuilds the page.
                buttonNext.Enabled = false;
                buttonNext.BackgroundImage = Resources.button_update_disabled;
                buttonNext.ForeColor = MelriZa.Common.btnfontcolor;
                labelPromptMessage.Visible = true;
                labelPromptMessage.ForeColor = Common.greendarktheme;
                labelPromptMessage.Text = ResourceStr.dontpoweroff;

                labelPrompt1.Visible = false;
                labelPrompt2.Visible = false;

                labelUpdatefw.Visible = true;
                labelUpdatefw.ForeColor = MelriZa.Common.lightgray;
                labelUpdatefw.Text = ResourceStr.updatefw;
                labelUpdateprogress.Visible = true;
                labelUpdateprogress.ForeColor = MelriZa.Common.lightgray;
                labelUpdateprogress.Text = "0%";

                progressBarupdate.Visible = true;
                progressBarupdate.Value = 0;
                progressBarupdate.Maximum = 100;
                progressBarupdate.Minimum = 0;
                Thread.Sleep(50);

                // PID 0567 first updates an extra MCU with its own worker, and that worker's
                // completion starts backgroundWorker_update for the main image. Every other PID
                // goes straight to backgroundWorker_update. The IsBusy checks stop a second click
                // from starting a worker that is already running.
                if (Common.updateInfo.headset_PID == "0567" && Common.updateInfo.updating_stage == 0)
                {
                    //Bridge
                    if (!backgroundWorker_bs_mcu_update.IsBusy)
                    {
                        backgroundWorker_bs_mcu_update.RunWorkerAsync();
                    }
                }
                else if (Common.updateInfo.headset_PID == "0567" && Common.updateInfo.updating_stage == 2)
                {
                    //headset
                    if (!backgroundWorker_haptic_update.IsBusy)
                    {
                        backgroundWorker_haptic_update.RunWorkerAsync();
                    }
                }
                else
                {
                    if (!backgroundWorker_update.IsBusy)
                    {
                        backgroundWorker_update.RunWorkerAsync();
                    }
                }
            }
        }

        /// <summary>
        /// To update the progress value when updating device.
        /// </summary>
        /// <param name="nPro"></param>
        private void OnSetProgressBar(int nPro)
        {
            // Can be called from any thread: off the UI thread it calls itself again through
            // Invoke and waits.
            if (this.InvokeRequired)
            {
                var d = new Action<int>(OnSetProgressBar);
                this.Invoke(d, new object[] { nPro });
                return;
            }

            // For PID 0567 the main transfer fills the second half of the bar, because the MCU
            // update already took it to 50. So 0 shows as 50, 40 as 70 and 100 as 100.
            if (Common.updateInfo.headset_PID == "0567")
            {
                nPro = 50 + nPro / 2;
            }

            progressBarupdate.Value = nPro;
            labelUpdateprogress.Text = string.Format("{0:D}%", nPro);
            gLog.Info(String.Format("Updating progress: {0:D}", nPro));
        }

        /// <summary>
        /// Shows the update-failed dialog once. The flag is checked and set on the calling thread
        /// before Invoke, so a second caller returns early while the dialog is open. Invoke blocks
        /// the caller until the user answers.
        /// </summary>
        private void OnRetry()
        {
            if (is_in_retry_status) {
                gLog.Error("OnRetry() is already in retry status.");
                return;
            }
            is_in_retry_status = true;
            this.Invoke(new Action(() =>
            {
                // The transfer on the current stage's handle is stopped before the dialog appears.
                if (Common.updateInfo.updating_stage == 0)
                {
                    StopDataTransferEx(dongle_conn_handle);
                }
                else if (Common.updateInfo.updating_stage == 2)
                {
                    StopDataTransferEx(headset_conn_handle);
                }
                gLog.Error("OnRetry()");
                if (MessageBox.Show(Localization.ResourceStr.updatefail, labelHeader.Text, MessageBoxButtons.RetryCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) == DialogResult.Retry)
                {
                    // Retry closes the session and resets every update flag, including the
                    // watchdog counter and is_reopen_sdk. It then rebuilds the page and reconnects
                    // the current stage's device, so the version check starts over.
                    stopMsgThread();
                    CloseAirohaSDKEx();
                    if (resultCallbackHandle.IsAllocated)
                    {
                        resultCallbackHandle.Free();
                    }
                    isBeingTransfer = false;
                    isUpdatingStep = false;
                    isApplyNewFw = false;
                    checkdevconn = false;
                    reconnretry = 0;
                    is_reopen_sdk = false;
                    FWupdated = false;
                    isDgConn = false;
                    isHsConn = false;
                    is_in_retry_status = false;
                    OnInitialization();
                    // Only stages 0 and 2 reconnect. In other stages the rebuilt page waits for
                    // the user.
                    if (Common.updateInfo.updating_stage == 0)
                    {
                        IsDongleConnected();
                    }
                    else if (Common.updateInfo.updating_stage == 2)
                    {
                        IsHeadsetConnected();
                    }
                }
                else
                {
                    // Cancel clears the flag and closes the form, with Close as the next page.
                    gLog.Error("OnRetry()-->(Common.NextPage = PageIndex.Close)");
                    is_in_retry_status = false;
                    Common.NextPage = PageIndex.Close;
                    Close();
                }
            }));
        }

        /// <summary>
        /// Cleans up in a fixed order: delete the temporary firmware files, stop the watchdog, end
        /// the message thread, close the SDK, free the callback handle and close any open MCU
        /// handles. It then waits and forces a garbage collection.
        /// </summary>
        private void Form_Update_FormClosing(object sender, FormClosingEventArgs e)
        {
            Common.updateInfo.DeleteTemporaryFWFile(Common.updateInfo.dongle_fw_file_path);
            Common.updateInfo.DeleteTemporaryFWFile(Common.updateInfo.headset_fw_file_path);

            // Clearing isApplyNewFw makes the reconnect watchdog leave its loop, and the 50 ms
            // wait gives it time to see the change.
            if (isApplyNewFw)
            {
                isApplyNewFw = false;
                Thread.Sleep(50);
            }

            stopMsgThread();
            CloseAirohaSDKEx();
            if (resultCallbackHandle.IsAllocated)
            {
                resultCallbackHandle.Free();
            }
            // Either MCU handle may still be open from a version read or an MCU update, so each
            // one is closed if it is set.
            if (mMcuHandle != IntPtr.Zero)
            {
                ProtocolInterface.CloseDevice(mMcuHandle);
            }
            if (mHapHandle != IntPtr.Zero)
            {
                ProtocolInterface.CloseDevice(mHapHandle);
            }
            gLog.Info("Form Closing-->stopMsgThread()-->CloseAirohaSDKEx()");
            Thread.Sleep(500);
            // GC.Collect followed by WaitForPendingFinalizers runs pending finalizers before the
            // form is gone.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Starts the SDK data transfer for the current stage away from the UI thread. It reports
        /// true, or false if a required reconnect failed. Everything after the start arrives as SDK
        /// messages in FWUpdateResult.
        /// </summary>
        private void backgroundWorker_update_DoWork(object sender, DoWorkEventArgs e)
        {
            // FWupdated is cleared so a FotaPingTask message can trigger the apply step again,
            // until PROGRESS arrives.
            FWupdated = false;
            if (Common.updateInfo.updating_stage == 0)
            {
                // For PID 0567 the MCU worker closed the SDK, so it is reopened here: up to six
                // IsDongleConnected calls 500 ms apart, each trying InitializeDongle up to four
                // times. is_reopen_sdk is set by then, which skips the MCU version read.
                if (Common.updateInfo.headset_PID == "0567")
                {
                    int retry = 0;
                    while (true)
                    {
                        retry += 1;
                        if (IsDongleConnected())
                        {
                            break;
                        }
                        else if (retry > 5)
                        {
                            e.Result = false;
                            return;
                        }
                        Thread.Sleep(500);
                    }
                }

                Thread.Sleep(200);
                // The dongle always uses this order: battery level, LOCAL target, agent image
                // path, then StartDataTransferEx.
                SetBatteryLevelEx(dongle_conn_handle, 20);
                SetTargetDeviceEx(dongle_conn_handle, (byte)AirohaCmdRecipient.LOCAL);
                SetDfuAgentFilepathEx(dongle_conn_handle, Common.updateInfo.dongle_fw_file_path);
                StartDataTransferEx(dongle_conn_handle);
                gLog.Info("Start Dongle FW Update-->SetBatteryLevelEx(dongle_conn_handle, 20)-->SetTargetDeviceEx(dongle_conn_handle, (byte)AirohaCmdRecipient.LOCAL)-->SetDfuAgentFilepathEx(dongle_conn_handle, dongle_fw_file_path)-->StartDataTransferEx(dongle_conn_handle).");
            }
            else if (Common.updateInfo.updating_stage == 2)
            {
                if (Common.updateInfo.headset_PID == "0567")
                {
                    int retry = 0;
                    while (true)
                    {
                        retry += 1;
                        if (IsHeadsetConnected())
                        {
                            break;
                        }
                        else if (retry > 5)
                        {
                            e.Result = false;
                            return;
                        }
                        Thread.Sleep(500);
                    }
                }

                Thread.Sleep(200);
                SetBatteryLevelEx(headset_conn_handle, 20);
                // Dual-system headsets get the DUAL target and the partner image path as well. The
                // others get LOCAL with only the agent image.
                if (Common.updateInfo.headset_PID == "0567" || Common.updateInfo.headset_PID == "0576" || Common.updateInfo.headset_PID == "0A4E" ||
                    Common.updateInfo.headset_PID == "101C" || Common.updateInfo.headset_PID == "0579" || Common.updateInfo.headset_PID == "0A51" ||
                    Common.updateInfo.headset_PID == "101F")
                {
                    SetTargetDeviceEx(headset_conn_handle, (byte)AirohaCmdRecipient.DUAL);
                    SetDfuAgentFilepathEx(headset_conn_handle, Common.updateInfo.headset_fw_file_path);
                    SetDfuPartnerFilepathEx(headset_conn_handle, Common.updateInfo.hs_slv_fw_file_path);
                    gLog.Info("Start Headset FW Update-->SetBatteryLevelEx(headset_conn_handle, 20)-->SetTargetDeviceEx(headset_conn_handle, (byte)AirohaCmdRecipient.DUAL)-->SetDfuAgentFilepathEx(headset_conn_handle, headset_fw_file_path)-->AirohaDFUInterface.SetDfuPartnerFilepathEx(headset_conn_handle, Common.updateInfo.hs_slv_fw_file_path).");
                }
                else
                {
                    SetTargetDeviceEx(headset_conn_handle, (byte)AirohaCmdRecipient.LOCAL);
                    SetDfuAgentFilepathEx(headset_conn_handle, Common.updateInfo.headset_fw_file_path);
                    gLog.Info("Start Headset FW Update-->SetBatteryLevelEx(headset_conn_handle, 20)-->SetTargetDeviceEx(headset_conn_handle, (byte)AirohaCmdRecipient.LOCAL)-->SetDfuAgentFilepathEx(headset_conn_handle, headset_fw_file_path).");
                }

                StartDataTransferEx(headset_conn_handle);
            }

            // Set last, after the transfer has started. From here on, device events only record
            // connection state, and version replies are not compared.
            isUpdatingStep = true;
            e.Result = true;
        }

        /// <summary>
        /// A false result opens the retry dialog. A true one leaves the rest to SDK messages.
        /// </summary>
        private void backgroundWorker_update_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!Convert.ToBoolean(e.Result))
            {
                OnRetry();
            }
        }

        /// <summary>
        /// Watchdog for the apply step. It loops while fewer than three timeout dialogs have been
        /// confirmed, and leaves as soon as isApplyNewFw is cleared. After 40 s without a reconnect
        /// it shows the timeout dialog through OnReConnectTimeout, which blocks this thread until
        /// the user confirms, and then restarts the clock.
        /// </summary>
        private void backgroundWorker_reconnect_timeout_DoWork(object sender, DoWorkEventArgs e)
        {
            DateTime stime = DateTime.Now;

            while (reconnretry < 3)
            {
                if (!isApplyNewFw)
                {
                    break;
                }
                if ((DateTime.Now - stime).TotalSeconds > 40)
                {
                    gLog.Error("Reconnect Timeout: over 35s.");
                    OnReConnectTimeout();
                    stime = DateTime.Now;
                }
                Thread.Sleep(100);
            }
            // After three confirmed timeouts with the apply still pending, it waits one second and
            // opens the retry dialog. Without a reconnect that takes about 120 s, plus the time
            // the dialogs stay open.
            if (isApplyNewFw && reconnretry >= 3)
            {
                Thread.Sleep(1000);
                OnRetry();
            }
        }

        /// <summary>
        /// Runs on the UI thread and calls itself through Invoke when needed. Confirming the dialog
        /// counts one timeout. If the current stage's device has been seen connected and the SDK is
        /// not reconnecting by itself, the session is reopened at once. Otherwise checkdevconn is
        /// set, so the next arrival event does the reopen.
        /// </summary>
        private void OnReConnectTimeout()
        {
            if (isApplyNewFw)
            {
                if (this.InvokeRequired)
                {
                    try
                    {
                        var d = new Action(OnReConnectTimeout);
                        this.Invoke(d);
                    }
                    catch (Exception)
                    {

                    }
                }
                else
                {
                    string reconnecttext = string.Empty;
                    if (Common.updateInfo.updating_stage == 0)
                    {
                        reconnecttext = ResourceStr.donglereconntimeout;
                    }
                    else
                    {
                        reconnecttext = ResourceStr.headsetreconntimeout;
                    }
                    if (MessageBox.Show(reconnecttext, labelHeader.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) == DialogResult.OK)
                    {
                        // Counted when the dialog is confirmed, whether or not the reopen below
                        // succeeds.
                        reconnretry++;
                        if (isApplyNewFw)
                        {
                            if (Common.updateInfo.updating_stage == 0 && isDgConn)
                            {
                                //connect dongle
                                if (!devisreconnect)
                                {
                                    stopMsgThread();
                                    CloseAirohaSDKEx();
                                    if (resultCallbackHandle.IsAllocated)
                                    {
                                        resultCallbackHandle.Free();
                                    }
                                    gLog.Info("stopMsgThread()-->CloseAirohaSDKEx()");
                                    Thread.Sleep(2000);
                                    // The reopen calls InitializeDongle directly, without
                                    // IsDongleConnected's MCU version read and retries. The thread
                                    // starts only if it succeeds.
                                    if (InitializeDongle())
                                    {
                                        startMsgThread();
                                    }
                                }
                            }
                            else if (Common.updateInfo.updating_stage == 2 && isHsConn)
                            {
                                if (!devisreconnect)
                                {
                                    stopMsgThread();
                                    CloseAirohaSDKEx();
                                    if (resultCallbackHandle.IsAllocated)
                                    {
                                        resultCallbackHandle.Free();
                                    }
                                    gLog.Info("stopMsgThread()-->CloseAirohaSDKEx()");
                                    Thread.Sleep(200);
                                    // The headset path waits only 200 ms before its single
                                    // InitializeHeadset attempt.
                                    if (InitializeHeadset())
                                    {
                                        startMsgThread();
                                    }
                                }
                            }
                            else
                            {
                                //After click ok button, no connect events return. reset
                                checkdevconn = true;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// SDK log callback used in debug mode. It maps the SDK's info, debug and error levels onto
        /// the log4net logger and drops other levels.
        /// </summary>
        private void Log_Output(int log_level, string log_text)
        {
            if (log_level == (int)LOG_LEVEL.LOG_INFO)
            {
                gLog.Info(log_text);
            }
            else if (log_level == (int)LOG_LEVEL.LOG_DEBUG)
            {
                gLog.Debug(log_text);
            }
            else if (log_level == (int)LOG_LEVEL.LOG_ERROR)
            {
                gLog.Error(log_text);
            }
        }
        #endregion

        /// <summary>
        /// Moves from the dongle side to the headset away from the UI thread: it closes the dongle
        /// session, waits, sets stage 2 and opens the headset. Stage 2 has to be set before
        /// IsHeadsetConnected, because the MCU version read and the message handling choose the
        /// device by stage.
        /// </summary>
        private void backgroundWorker_connect_device_DoWork(object sender, DoWorkEventArgs e)
        {
            stopMsgThread();
            CloseAirohaSDKEx();
            if (resultCallbackHandle.IsAllocated)
            {
                resultCallbackHandle.Free();
            }
            //Before connect headset, close sdk.
            gLog.Info("stopMsgThread()-->CloseAirohaSDKEx(): before connect headset.");
            Thread.Sleep(800);
            Common.updateInfo.updating_stage = 2;
            Thread.Sleep(200);
            IsHeadsetConnected();
        }

        /// <summary>
        /// Reads the extra MCU version for PID 0567 through ProtocolInterface before the SDK opens.
        /// Stage 0 reads the dongle side, stage 2 the headset. It returns true when the read
        /// succeeds or is not needed (other PIDs, or while is_reopen_sdk is set). It returns false
        /// when the device cannot be opened or the read fails, which makes the connect methods give
        /// up before the SDK is touched.
        /// </summary>
        private bool OnGetHapticAndBsMcuVersion()
        {
            if (Common.updateInfo.headset_PID != "0567" || is_reopen_sdk)
            {
                gLog.Info("no need to read Haptic MCU firmware version.");
                return true;
            }
            try
            {
                if (Common.updateInfo.updating_stage == 0)
                {
                    UInt16 vid = Convert.ToUInt16(Common.updateInfo.dongle_VID, 16);
                    UInt16 pid = Convert.ToUInt16(Common.updateInfo.dongle_PID, 16);
                    // Any earlier handle is closed before the device is reopened. The new handle
                    // stays open for backgroundWorker_bs_mcu_update.
                    if (mMcuHandle != IntPtr.Zero)
                    {
                        ProtocolInterface.CloseDevice(mMcuHandle);
                    }
                    // The dongle side is opened with IsOledOpenDevice(true) and 62-byte reports.
                    // The headset below uses false and 64.
                    ProtocolInterface.IsOledOpenDevice(true);
                    ProtocolInterface.SetUSBReportLength(62);
                    mMcuHandle = ProtocolInterface.OpenDevice(vid, pid);
                    if (mMcuHandle != IntPtr.Zero)
                    {
                        byte[] version = new byte[4];
                        if (ProtocolInterface.GetBasestationVersion(mMcuHandle, version) == (int)ProtocolInterface.ERROR_CODE.E_SUCCESSFUL)
                        {
                            // The four bytes are read by BitConverter as an int in machine byte
                            // order and hold major*10000 + minor*100 + patch. For example 10203
                            // gives "1.2.3": 10203 / 10000 = 1, 203 / 100 = 2, 10203 % 100 = 3.
                            int dwVersion = BitConverter.ToInt32(version, 0);
                            bs_mcu_version = string.Format("{0:D}.{1:D}.{2:D}",
                                dwVersion / 10000, ((dwVersion % 10000) / 100), dwVersion % 100);
                            return true;
                        }
                    }
                }
                else if (Common.updateInfo.updating_stage == 2)
                {
                    UInt16 vid = Convert.ToUInt16(Common.updateInfo.headset_VID, 16);
                    UInt16 pid = Convert.ToUInt16(Common.updateInfo.headset_PID, 16);
                    if (mHapHandle != IntPtr.Zero)
                    {
                        ProtocolInterface.CloseDevice(mHapHandle);
                    }
                    ProtocolInterface.IsOledOpenDevice(false);
                    ProtocolInterface.SetUSBReportLength(64);
                    mHapHandle = ProtocolInterface.OpenDevice(vid, pid);
                    if (mHapHandle != IntPtr.Zero)
                    {
                        byte[] version = new byte[4];
                        ProtocolInterface.SetUSBReportLength(64);
                        // Any return other than 5 counts as a successful read. The first three
                        // bytes are major, minor and patch, so bytes 1, 4, 0 give "1.4.0".
                        if (ProtocolInterface.GetMCUImageVersion(mHapHandle, version) != 5)
                        {
                            haptic_version = string.Format("{0:D}.{1:D}.{2:D}", version[0], version[1], version[2]);
                            return true;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                gLog.Error(ex.ToString());
            }

            // Reached for stages other than 0 and 2, after a failed open or read, or after an
            // exception.
            return false;
        }

        /// <summary>
        /// Updates the PID 0567 dongle-side MCU through ProtocolInterface while the SDK is closed.
        /// The image is read in full, then the steps run in order: Step1, Step2, progress callback
        /// registration, packet send, send complete, execute. The first step that does not return
        /// E_SUCCESSFUL ends the work with its code. On success the bar is left at 50%,
        /// is_reopen_sdk is set and the worker waits 10 s before completion starts the main
        /// transfer.
        /// </summary>
        private void backgroundWorker_bs_mcu_update_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                stopMsgThread();
                CloseAirohaSDKEx();
                if (resultCallbackHandle.IsAllocated)
                {
                    resultCallbackHandle.Free();
                }
                Thread.Sleep(500);

                // A 200 ms command delay for the setup steps. It drops to 5 just before the
                // packets are sent.
                ProtocolInterface.SetCommandDelayTime(200);

                FileStream fs = new FileStream(Common.updateInfo.bs_mcu_fw_file_path, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);
                int nFwSize = (int)fs.Length;
                byte[] bFwData = br.ReadBytes(nFwSize);
                fs.Close();
                br.Close();

                // mMcuHandle is the handle OnGetHapticAndBsMcuVersion opened during the stage 0
                // connect, so that read has to have succeeded before this worker runs.
                int ret = ProtocolInterface.McuUpgradeStartStep1(mMcuHandle);
                if (ret != (int)ProtocolInterface.ERROR_CODE.E_SUCCESSFUL)
                {
                    e.Result = ret;
                    return;
                }

                ret = ProtocolInterface.McuUpgradeStartStep2(mMcuHandle);
                if (ret != (int)ProtocolInterface.ERROR_CODE.E_SUCCESSFUL)
                {
                    e.Result = ret;
                    return;
                }

                // The delegate is kept in callback_func so it stays reachable for the whole native
                // transfer. GC.KeepAlive by itself only covers the code up to this line.
                callback_func = this.OnUpdateProgress;
                GC.KeepAlive(callback_func);

                ProtocolInterface.McuUpgradeProcessStatus(callback_func);
                ProtocolInterface.SetCommandDelayTime(5);
                ret = ProtocolInterface.McuUpgradeSendPacket(mMcuHandle, bFwData, (uint)nFwSize);
                if (ret != (int)ProtocolInterface.ERROR_CODE.E_SUCCESSFUL)
                {
                    e.Result = ret;
                    return;
                }

                ret = ProtocolInterface.McuUpgradeSendPktComplete(mMcuHandle);
                if (ret != (int)ProtocolInterface.ERROR_CODE.E_SUCCESSFUL)
                {
                    e.Result = ret;
                    return;
                }

                ret = ProtocolInterface.McuUpgradeExecute(mMcuHandle);
                if (ret != (int)ProtocolInterface.ERROR_CODE.E_SUCCESSFUL)
                {
                    e.Result = ret;
                    return;
                }
                // The bar is set to exactly 50% once execution succeeds, whatever the last
                // progress callback reported.
                this.BeginInvoke(new Action(() =>
                {
                    progressBarupdate.Value = 50;
                    labelUpdateprogress.Text = "50%";
                }));

                e.Result = (int)ProtocolInterface.ERROR_CODE.E_SUCCESSFUL;
                // is_reopen_sdk makes device events stay out of the way and lets
                // backgroundWorker_update reconnect without repeating the MCU version read.
                is_reopen_sdk = true;
                Thread.Sleep(10000);
            }
            catch (Exception ex)
            {
                // Any exception, such as a missing image file, ends with FAIL_UNDEFINE, which the
                // completion handler sends to the retry dialog.
                e.Result = (int)ProtocolInterface.ERROR_CODE.FAIL_UNDEFINE;
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Progress callback from the MCU transfer, posted to the UI thread. The MCU update fills
        /// the first half of the bar, so 60 shows as 30%.
        /// </summary>
        private void OnUpdateProgress(int nProgress)
        {
            try
            {
                this.BeginInvoke(new Action(() =>
                {
                    nProgress = nProgress / 2;
                    progressBarupdate.Value = nProgress;
                    labelUpdateprogress.Text = string.Format("{0:D}%", nProgress);
                }));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Success goes straight on to backgroundWorker_update for the main image. Any other code
        /// opens the retry dialog.
        /// </summary>
        private void backgroundWorker_bs_mcu_update_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            int ret = Convert.ToInt32(e.Result);
            if (ret == (int)ProtocolInterface.ERROR_CODE.E_SUCCESSFUL)
            {
                if (!backgroundWorker_update.IsBusy)
                {
                    backgroundWorker_update.RunWorkerAsync();
                }
            }
            else
            {
                OnRetry();
            }
        }

        /// <summary>
        /// Updates the PID 0567 headset's extra MCU while the SDK is closed. It reopens the headset
        /// through ProtocolInterface, switches the MCU to OTA mode if needed, starts OTA, sends the
        /// image in 32-byte chunks and finishes with a 16-bit checksum. During setup a NO_READ or
        /// TIMEOUT return ends the work with that code, while chunks and the finish step retry on
        /// them. Exceptions reach RunWorkerCompleted through e.Error.
        /// </summary>
        private void backgroundWorker_haptic_update_DoWork(object sender, DoWorkEventArgs e)
        {
            stopMsgThread();
            CloseAirohaSDKEx();
            if (resultCallbackHandle.IsAllocated)
            {
                resultCallbackHandle.Free();
            }
            Thread.Sleep(500);

            FileStream fs = new FileStream(Common.updateInfo.haptic_fw_file_path, FileMode.Open, FileAccess.Read);
            BinaryReader br = new BinaryReader(fs);
            int nFwSize = (int)fs.Length;
            byte[] bitmap_data = br.ReadBytes(nFwSize);
            fs.Close();
            br.Close();

            ProtocolInterface.IsOledOpenDevice(false);
            ProtocolInterface.SetUSBReportLength(64);
            UInt16 vid = Convert.ToUInt16(Common.updateInfo.headset_VID, 16);
            UInt16 pid = Convert.ToUInt16(Common.updateInfo.headset_PID, 16);
            if (mHapHandle != IntPtr.Zero)
            {
                ProtocolInterface.CloseDevice(mHapHandle);
            }
            // Kept in mHapHandle, so the next version read or the form's closing closes it.
            IntPtr handle = mHapHandle = ProtocolInterface.OpenDevice(vid, pid);

            // SetMCUOTAMode is sent only when GetMCUOTAMode reports a mode other than 1.
            byte mode = 0;
            int ret = ProtocolInterface.GetMCUOTAMode(handle, ref mode);
            if (ret == (int)(ProtocolInterface.ERROR_CODE.FAIL_ERROR_NO_READ)
                || ret == (int)(ProtocolInterface.ERROR_CODE.FAIL_TIMEOUT))
            {
                e.Result = ret;
                return;
            }
            if (mode != 1)
            {
                Thread.Sleep(20);
                ret = ProtocolInterface.SetMCUOTAMode(handle);
                if (ret == (int)(ProtocolInterface.ERROR_CODE.FAIL_ERROR_NO_READ)
                    || ret == (int)(ProtocolInterface.ERROR_CODE.FAIL_TIMEOUT))
                {
                    e.Result = ret;
                    return;
                }
            }
            Thread.Sleep(20);

            // StartMCUOTAProcess follows a 20 ms pause, and another 20 ms pause comes before the
            // first chunk.
            ret = ProtocolInterface.StartMCUOTAProcess(handle);
            if (ret == (int)(ProtocolInterface.ERROR_CODE.FAIL_ERROR_NO_READ)
               || ret == (int)(ProtocolInterface.ERROR_CODE.FAIL_TIMEOUT))
            {
                e.Result = ret;
                return;
            }
            Thread.Sleep(20);

            // The chunk count rounds up. A 100-byte image gives 100 / 32 = 3 full chunks plus one,
            // four in all, and the last holds 100 % 32 = 4 bytes.
            int nNum = nFwSize / 32;
            if (nFwSize % 32 != 0)
            {
                nNum++;
            }
            int nRetry = 0;
            for (int i = 0; i < nNum; i++)
            {
                int nSize = 32;
                if (i == nNum - 1 && nFwSize % 32 != 0)
                {
                    nSize = nFwSize % 32;
                }
                byte[] bRevData = new byte[nSize];
                Array.Copy(bitmap_data, 32 * i, bRevData, 0, nSize);
                ret = ProtocolInterface.SetMCUOTAData(handle, (byte)i, bRevData, (byte)nSize);
                if (ret == (int)(ProtocolInterface.ERROR_CODE.FAIL_ERROR_NO_READ)
                    || ret == (int)(ProtocolInterface.ERROR_CODE.FAIL_TIMEOUT))
                {
                    // A chunk that gets NO_READ or TIMEOUT is sent again after 60 ms, by moving i
                    // back one. More than ten failures in a row end the work with -1, and each
                    // success resets the count.
                    nRetry++;
                    if (nRetry > 10)
                    {
                        e.Result = -1;
                        return;
                    }
                    i--;
                    Thread.Sleep(60);
                    continue;
                }
                Thread.Sleep(10);
                // Progress for the four-chunk example: i = 0, 1, 2, 3 gives 0, 33, 66, 100, and
                // ProgressChanged then halves it.
                int v = i * 100 / (nNum - 1);
                backgroundWorker_haptic_update.ReportProgress(v);
                nRetry = 0;
            }
            Thread.Sleep(500);
            int total_sum = 0;
            // The checksum is the sum of all image bytes, cut to 16 bits at each step, so it wraps
            // past 65535.
            for (int i = 0; i < nFwSize; i++)
            {
                total_sum = (UInt16)(total_sum + bitmap_data[i]);
            }
            // BitConverter gives the bytes in machine order, which is little-endian on usual
            // Windows hardware. Reversing them sends the high byte first, so a sum of 0x1234 goes
            // out as 0x12, 0x34.
            byte[] chksum = BitConverter.GetBytes((UInt16)total_sum);
            Array.Reverse(chksum);
            // Finish is tried up to five times, 50 ms apart, while it returns NO_READ or TIMEOUT.
            // A result other than 1 ends with MCU_UPGRADE_ERROR. A result of 1 sets is_reopen_sdk
            // and reports MCU_NEED_POWER_OFF, the only code the completion handler treats as
            // success. If all five tries time out, e.Result stays unset.
            for (int i = 0; i < 5; ++i)
            {
                byte result = 0;
                ret = ProtocolInterface.SetMCUOTAFinish(handle, chksum, ref result);
                if (ret == (int)(ProtocolInterface.ERROR_CODE.FAIL_ERROR_NO_READ)
                    || ret == (int)(ProtocolInterface.ERROR_CODE.FAIL_TIMEOUT))
                {
                    Thread.Sleep(50);
                    continue;
                }
                else if (result != 1)
                {
                    e.Result = (int)(ProtocolInterface.ERROR_CODE.MCU_UPGRADE_ERROR);
                    return;
                }
                else
                {
                    is_reopen_sdk = true;
                    e.Result = (int)(ProtocolInterface.ERROR_CODE.MCU_NEED_POWER_OFF);
                    break;
                }
            }
            // The 9 s wait runs on every path that reaches this line, before completion hands
            // over.
            Thread.Sleep(9000);
        }

        /// <summary>
        /// Runs on the UI thread. It halves the percentage so the MCU transfer fills the first half
        /// of the bar, and 100 shows as 50%.
        /// </summary>
        private void backgroundWorker_haptic_update_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            int progress = e.ProgressPercentage / 2;
            progressBarupdate.Value = progress;
            labelUpdateprogress.Text = string.Format("{0:D}%", progress);
        }

        /// <summary>
        /// e.Result is read only when e.Error is null, because reading it after an exception
        /// throws, and an exception counts as FAIL_UNDEFINE. MCU_NEED_POWER_OFF goes on to
        /// backgroundWorker_update for the main image. Anything else opens the retry dialog.
        /// </summary>
        private void backgroundWorker_haptic_update_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            int ret = (e.Error != null) ? (int)ProtocolInterface.ERROR_CODE.FAIL_UNDEFINE : Convert.ToInt32(e.Result);
            if (ret == (int)ProtocolInterface.ERROR_CODE.MCU_NEED_POWER_OFF)
            {
                if (!backgroundWorker_update.IsBusy)
                {
                    backgroundWorker_update.RunWorkerAsync();
                }
            }
            else
            {
                OnRetry();
            }
        }
    }
}
