/*
 * Forwards calls from the rest of the program to native exports of three libraries, so most public
 * methods are a single P/Invoke call with their arguments passed through, reordered in a few
 * cases. Two kinds of handle are in use: int handles from OpenAVDEV, which the firmware, pairing,
 * flash and serial-memory calls take, and IntPtr handles from OpenDev(vid, pid, ...) or OpenAudio,
 * which the write-protect pin and audio-component calls take. Several methods accept VID and PID
 * as hexadecimal strings and parse them before the native call. The audio-component getters and
 * setters retry a failed call up to three times and turn any exception into false, while the other
 * wrappers let exceptions from the native layer propagate.
 */
using System;
using System.Runtime.InteropServices;

namespace CyleRex
{
    /// <summary>
    /// Thin managed layer over HeadsetDll.dll, FWUpdaterDLL.dll and DravadexT2ProtocolInterface.dll.
    /// Every import uses Cdecl, so its signature must match the native export exactly. The class
    /// keeps one headset handle and one dongle handle, and is otherwise stateless.
    /// </summary>
    public class DeviceInterface
    {
        //Detect headset firmware
        [DllImport("HeadsetDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern byte GetFWVER(int handle);

        /// <summary>
        /// EntryPoint sets the exported name to bind, so the managed name can be changed freely but
        /// the EntryPoint string must match the export exactly, or the first call throws
        /// EntryPointNotFoundException.
        /// </summary>
        [DllImport("HeadsetDll.dll", EntryPoint = "GetCXVer", CallingConvention = CallingConvention.Cdecl)]
        static extern ushort GetCXFWVER(ushort vid, ushort pid, Int32 rpttypr, Int32 featurerptlen, Int32 inputrptlen, Int32 outputrptlen);

        //Detect DLL and device status (dongle, headset)
        [DllImport("HeadsetDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern bool DllInitialize();

        /// <summary>
        /// This one-argument OpenDev is distinct from the public six-argument OpenDev below because
        /// the arities differ, so OpenAVDEV's call OpenDev(devid) binds here.
        /// </summary>
        [DllImport("HeadsetDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int OpenDev(UInt64 deviceid);

        /// <summary>
        /// With default marshalling a bool parameter or return is a 4-byte Win32 BOOL, so every
        /// bool in these imports needs an int-sized BOOL on the native side.
        /// </summary>
        [DllImport("HeadsetDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern bool DevExist(UInt32 vid, UInt32 pid);

        //Upgrade firmware files (dongle, headset)
        [DllImport("HeadsetDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern Status ProgramFW(int handle, PartType partnumber, UInt32 fwlines);

        /// <summary>
        /// The three ref arguments pass pointers to the caller's own variables, so the native code
        /// writes the failing offset and the expected and received bytes straight into them; a ref
        /// byte points at a single byte, not a buffer.
        /// </summary>
        [DllImport("HeadsetDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern Status VerifyFW(int handle, PartType partnumber, ref UInt64 failoffset, ref byte expecteddata,
        ref byte recievedata, UInt32 fwlines);

        //Reset devices (dongle, headset)
        [DllImport("HeadsetDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern bool ResetDev(int handle);

        //Close the DLL (dongle, headset)
        [DllImport("HeadsetDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern bool ShutDownDLL(int handle);

        //Get upgrading progress (dongle, headset)
        [DllImport("HeadsetDll.dll", EntryPoint = "GETProgress", CallingConvention = CallingConvention.Cdecl)]
        static extern byte GetProgress();

        //Starting pairing(headset)
        [DllImport("HeadsetDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern Status SendPairCmd(int handle);

        //Cancel pairing(headset)
        [DllImport("HeadsetDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern Status SendCancelPairCmd(int handle);

        //Power headset on(headset)
        [DllImport("HeadsetDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern Status POWERNCMD(int handle, bool on);

        [DllImport("HeadsetDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern Status EnterBL(int handle);

        //Get device status(headset)
        [DllImport("HeadsetDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern Status GetLinkStatus(int handle, bool headset, ref byte linkstatus);

        //Close device handle (dongle, headset)
        [DllImport("HeadsetDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern Status CloseDevHandle(int handle);

        //Enter flash mode (dongle, headset)
        [DllImport("HeadsetDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern Status EnterFlashMode(int handle);

        //Erase memory(dongle, headset)
        [DllImport("HeadsetDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern Status EraseMem(int handle, PartType partnumber, UInt64 len);

        //Write memory(dongle, headset)
        [DllImport("HeadsetDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern Status MemWrite(int handle, PartType partnumber, int addr, int len);

        //Erase the program if the firmware type is incompatible with the application.(dongle, headset)
        [DllImport("HeadsetDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern Status EraseWrongFW(int handle, bool headset);

        //Write and Read Kestrel SERIAL SPI MEMORY
        [DllImport("HeadsetDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern Status WRSerialMEM(int handle, UInt16 ramaddr, UInt16 internalmem, UInt32 eeprmaddr, UInt16 size, byte[] data);

        /// <summary>
        /// A byte[] of a blittable type is pinned and passed directly, so bytes the native read
        /// writes into data are visible to the caller afterwards; size should not exceed
        /// data.Length.
        /// </summary>
        [DllImport("HeadsetDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern Status RDSerialMEM(int handle, UInt16 ramaddr, UInt16 internalmem, UInt32 eeprmaddr, UInt16 size, byte[] data);

        //Get firmware linenum per device (dongle, headset)
        [DllImport("HeadsetDll.dll", EntryPoint = "GetFWLine", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        static extern string GetFirmwareLine(bool headset, UInt32 linenum);

        //Get device id (dongle, headset)
        [DllImport("HeadsetDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern Status GetSystemDeviceId(int handle, ref UInt64 deviceid);

        [DllImport("HeadsetDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern Status GetsystemPairedArbDeviceID(int handle, ref UInt64 deviceid);

        //CX firmware upgrade
        [DllImport("HeadsetDll.dll", EntryPoint = "UpgradeFirmware", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern bool UpgradeCXFirmware(UInt16 vid, UInt16 pid, bool verify, string fwfilepath);

        /// <summary>
        /// Returns an int counter reported separately from the byte counter of GETProgress; the CX
        /// upgrade path reads this one.
        /// </summary>
        [DllImport("HeadsetDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int GetCXFWProgress();

        [DllImport("HeadsetDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void SetCXFWProgress();

        /// <summary>
        /// Returns an IntPtr handle, unlike the int handles from the one-argument OpenDev;
        /// SetWPPinDiretion and SetWPPinLevel take this kind.
        /// </summary>
        [DllImport("HeadsetDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr OpenDevice(UInt32 VID, UInt32 PID, Int32 reporttype, Int32 featurelen, Int32 inputlen, Int32 outputlen);

        [DllImport("HeadsetDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern bool SetWPPinDiretion(IntPtr handle, bool output);

        [DllImport("HeadsetDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern bool SetWPPinLevel(IntPtr handle);

        [DllImport("HeadsetDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern bool UnstallAudioDriver(UInt32 VID, UInt32 PID);

        [DllImport("HeadsetDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        static extern bool DoStopSvc(string servicename);

        [DllImport("HeadsetDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern bool ResetHeadset(UInt32 VID, UInt32 PID);

        [DllImport("HeadsetDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void EnumerationDevice();

        /// <summary>
        /// The only import from FWUpdaterDLL.dll; the unit of duration is set by the native code.
        /// </summary>
        [DllImport("FWUpdaterDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void delay(float duration);

        /// <summary>
        /// The hardware ID comes back through a single ref byte written by the native code.
        /// </summary>
        [DllImport("HeadsetDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern bool GetHWID(UInt16 vid, UInt16 pid, Int32 rpttypr, Int32 featurerptlen, Int32 inputrptlen, Int32 outputrptlen, ref byte hwid);



        //for the management of audio components like Edition ID, serial number and so on
        [DllImport("DravadexT2ProtocolInterface.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr GetAudioHandle(UInt16 vid, UInt16 pid);

        /// <summary>
        /// The caller supplies the fwver buffer, which the native code fills.
        /// </summary>
        [DllImport("DravadexT2ProtocolInterface.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern bool GetAudioFwVersion(IntPtr handle, byte[] fwver);

        [DllImport("DravadexT2ProtocolInterface.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern bool GetAudioSerialNumber(IntPtr handle, byte[] sn);

        [DllImport("DravadexT2ProtocolInterface.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern bool SetAudioEdition(IntPtr handle, byte editionid);

        [DllImport("DravadexT2ProtocolInterface.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern bool GetAudioEdition(IntPtr handle, ref byte editionid);

        [DllImport("DravadexT2ProtocolInterface.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern bool SetAudioHwID(IntPtr handle, byte hwid);

        [DllImport("DravadexT2ProtocolInterface.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern bool GetAudioHwID(IntPtr handle, ref byte hwid);

        //End of audio components calls


        public int avheadsethandle; //Headset handle
        /// <summary>
        /// Both handle fields are public and are written in this class only by OpenAVDEV, which
        /// chooses one by its headset flag.
        /// </summary>
        public int avdonglehandle; //Dongle handle


        public void Delay(float duration)
        {
            delay(duration);
        }
        public bool UnstallDriver(UInt32 VID, UInt32 PID)
        {
            return (UnstallAudioDriver(VID, PID));
        }
        public bool StopSvc(string servicename)
        {
            return (DoStopSvc(servicename));
        }
        public void ReEnumerationDevice()
        {
            EnumerationDevice();
        }
        /// <summary>
        /// Parameters are forwarded unchanged; a caller passes the returned IntPtr to
        /// SetwpPinDiretion and SetwpPinLevel.
        /// </summary>
        public IntPtr OpenDev(UInt32 vid, UInt32 pid, Int32 reporttype, Int32 featurelen, Int32 inputlen, Int32 outputlen)
        {
            return (OpenDevice(vid, pid, reporttype, featurelen, inputlen, outputlen));
        }
        public bool SetwpPinDiretion(IntPtr handle, bool output)
        {
            return (SetWPPinDiretion(handle, output));
        }
        public bool SetwpPinLevel(IntPtr handle)
        {
            return (SetWPPinLevel(handle));
        }
        /// <summary>
        /// devid is passed by reference so the native call can write the device ID into the
        /// caller's variable; the returned Status tells whether it did.
        /// </summary>
        public Status GetSystemDevID(int handle, ref ulong devid)
        {
            return (GetSystemDeviceId(handle, ref devid));
        }
        public Status GetSystemPaireArbDevID(int handle, ref ulong devid)
        {
            return (GetsystemPairedArbDeviceID(handle, ref  devid));
        }


        //read headset firmware version 
        public ushort GetFirmwareVer(int handle)
        {

            // The native result is a byte, widened to ushort, so this method returns values from 0
            // to 255 only.
            return (GetFWVER(handle));// byte
        }
        /// <summary>
        /// Reads the CX firmware version for the device whose VID and PID are given as hexadecimal
        /// text.
        /// </summary>
        public ushort GetCXFirmwareVer(string strvid, string strpid, Int32 rpttype, Int32 featurerptlen, Int32 inputrptlen, Int32 outputrptlen)
        {

            // Convert.ToUInt16(s, 16) parses hex, so "0520" becomes 0x0520 (1312); non-hex text
            // throws FormatException and values above FFFF throw OverflowException.
            ushort version = GetCXFWVER(Convert.ToUInt16(strvid, 16), Convert.ToUInt16(strpid, 16), rpttype, featurerptlen, inputrptlen, outputrptlen);
            // For the PID string exactly "0520" only the low byte is kept, so a native result of
            // 0x1234 becomes 0x34; any other spelling, such as "520", skips this step.
            if (strpid == "0520")
                version = (ushort)(version & 0xFF);


            // Formatting the value as hex text and parsing it back as hex returns the same number,
            // for example 0x34 gives "34", which parses to 0x34.
            return Convert.ToUInt16(string.Format("{0:X}", version), 16);
        }

        //get hardware id
        public bool getHWID(string strvid, string strpid, Int32 rpttype, Int32 featurerptlen, Int32 inputrptlen, Int32 outputrptlen, ref byte hwid)
        {
            // Takes VID and PID as hex text and goes through HeadsetDll.dll; GetHwID further down
            // reads a hardware ID through an audio handle with retries instead.
            return GetHWID(Convert.ToUInt16(strvid, 16), Convert.ToUInt16(strpid, 16), rpttype, featurerptlen, inputrptlen, outputrptlen, ref hwid);
        }

        //check if certain device exists
        public bool IsExist(uint vid, uint pid)
        {
            return DevExist(vid, pid);
        }
        public bool initAVDLL()
        {
            return DllInitialize();
        }
        //Get device handles
        public int OpenAVDEV(UInt64 devid, bool headset)
        {
            // The headset flag chooses which field receives the new handle, and the same value is
            // returned to the caller.
            if (headset)
            {
                avheadsethandle = 0;
                // Each call replaces the stored headset handle, so only the most recent headset
                // open is kept in the field.
                avheadsethandle = OpenDev(devid);
                return avheadsethandle;
            }
            else
            {
                avdonglehandle = 0;
                // Each call replaces the stored dongle handle in the same way.
                avdonglehandle = OpenDev(devid);
                return avdonglehandle;
            }
        }
        public Status ProgramFWData(int handle, PartType partnumber, UInt32 fwlines)
        {
            return (ProgramFW(handle, partnumber, fwlines));
        }
        public Status VerifyFWData(int handle, PartType partnumber, ref UInt64 failoffset, ref byte expecteddata,
        ref byte recievedata, UInt32 fwlines)
        {
            return (VerifyFW(handle, partnumber, ref failoffset, ref expecteddata, ref recievedata, fwlines));
        }

        public bool ResetDevice(int handle)
        {
            return (ResetDev(handle));
        }

        public bool ResetHeadsetDev(uint VID, uint PID)
        {
            return (ResetHeadset(VID, PID));
        }

        /// <summary>
        /// Takes no handle, so it reports whatever progress the native library is tracking at the
        /// time.
        /// </summary>
        public byte GetUpdateProgress()
        {
            return (GetProgress());
        }

        public bool CloseDLL(int avhandle)
        {
            return (ShutDownDLL(avhandle));
        }

        public Status SendDevPairCmd(int handle)
        {
            return (SendPairCmd(handle));
        }

        public Status CancelPair(int handle)
        {
            return (SendCancelPairCmd(handle));
        }

        public Status SendPowerCMD(int handle, bool on)
        {
            return (POWERNCMD(handle, on));
        }

        public Status EnterBootloader(int handle)
        {
            return (EnterBL(handle));
        }

        public Status GetDevMacState(int handle, bool headset, ref byte linkstatus)
        {
            return (GetLinkStatus(handle, headset, ref linkstatus));
        }

        public Status FlashModeEnter(int handle)
        {
            return (EnterFlashMode(handle));
        }

        /// <summary>
        /// Arguments arrive as (handle, len, parttype) and are passed on as (handle, parttype,
        /// len), the native order.
        /// </summary>
        public Status MemErase(int handle, ulong len, PartType parttype)
        {
            return (EraseMem(handle, parttype, len));
        }

        //Write firmware files to memory
        public Status WriteMem(int handle, int addr, int len, PartType parttype)
        {
            // Reorders as well: parttype moves ahead of addr and len for the native call.
            return (MemWrite(handle, parttype, addr, len));
        }

        //close the device handle
        public Status CloseHandle(int handle)
        {
            // Only positive handles reach the native close; CloseHandle(0) or a negative handle
            // returns Status_NOT_SUPPORTED without a native call.
            if (handle > 0)
                return (CloseDevHandle(handle));
            return (Status.Status_NOT_SUPPORTED);
        }

        public Status WriteSerialMEM(int handle, UInt16 ramaddr, UInt16 internalmem, UInt32 eeprmaddr, UInt16 size, byte[] data)
        {
            // data is passed pinned, as for the read; size should not exceed data.Length.
            return (WRSerialMEM(handle, ramaddr, internalmem, eeprmaddr, size, data));
        }

        public Status ReadSerialMEM(int handle, UInt16 ramaddr, UInt16 internalmem, UInt32 eeprmaddr, UInt16 size, byte[] data)
        {
            return (RDSerialMEM(handle, ramaddr, internalmem, eeprmaddr, size, data));
        }

        //CX firmware upgrade
        public bool UpdateCXFW(string strvid, string strpid, bool verify, string fwfilepath)
        {
            // VID and PID are parsed as hex with overflow checking, as in GetCXFirmwareVer, before
            // the ANSI-marshalled path is passed on.
            return UpgradeCXFirmware(Convert.ToUInt16(strvid, 16), Convert.ToUInt16(strpid, 16), verify, fwfilepath);
        }

        public int GetCXFWupdateProgress()
        {
            return GetCXFWProgress();
        }

        public void ResetCXFWProgress()
        {

            // The native call takes no argument; which value the progress takes afterwards is
            // decided on the native side.
            SetCXFWProgress();
        }


        public IntPtr OpenAudio(string sVID, string sPID)
        {
            // Parsing to Int32 and then casting truncates without a check, so "12345" (0x12345)
            // becomes 0x2345 instead of throwing as Convert.ToUInt16 would.
            UInt16 vid = (UInt16)Convert.ToInt32(sVID, 16);
            UInt16 pid = (UInt16)Convert.ToInt32(sPID, 16);

            return GetAudioHandle(vid, pid);
        }

        public UInt16 GetAudioFirmwareVersion(IntPtr handle)
        {
            // A three-byte buffer is handed to the native call, and only its first two bytes form
            // the result.
            byte[] fwver = new byte[3];
            UInt16 firmwarever = 0;
            if (GetAudioFwVersion(handle, fwver))
            {
                // The first byte is the high part, so {0x01, 0x02, x} gives 0x0102 (258); on
                // failure 0 is returned, which a caller cannot tell apart from a real version of
                // 0.
                firmwarever = (UInt16)(fwver[0] * 256 + fwver[1]);
            }
            return firmwarever;
        }

        public bool GetSerialNumber(IntPtr handle, byte[] sn)
        {
            bool ret = false;
            try
            {
                // Up to three attempts, stopping at the first success; each failed attempt, the
                // third included, is followed by a 100 ms sleep, so three failures take about 300
                // ms.
                for (int i = 0; i < 3; i++)
                {
                    ret = GetAudioSerialNumber(handle, sn);
                    if (ret)
                        break;
                    System.Threading.Thread.Sleep(100);
                }
            }
            catch
            {
                // Any exception during the attempts, for example when the DLL or export cannot be
                // loaded, becomes false instead of propagating.
                return false;
            }
            return ret;
        }

        public bool SetEditionID(IntPtr handle, byte edition)
        {
            bool bRet = false;
            try
            {
                for (int i = 0; i < 3; i++)
                {
                    // Same retry pattern as GetSerialNumber: three attempts, 100 ms after each
                    // failure, and false on any exception.
                    bRet = SetAudioEdition(handle, edition);
                    if (bRet)
                        break;
                    System.Threading.Thread.Sleep(100);
                }

            }
            catch (Exception)
            {
                return false;
            }

            return bRet;
        }

        public bool GetEditionID(IntPtr handle, ref byte edition)
        {
            bool bRet = false;
            try
            {
                for (int i = 0; i < 3; i++)
                {
                    // edition is written only by the native call, so after a failed or throwing
                    // run it keeps whatever value the caller passed in.
                    bRet = GetAudioEdition(handle, ref edition);
                    if (bRet)
                        break;
                    System.Threading.Thread.Sleep(100);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return bRet;
        }

        public bool SetHwID(IntPtr handle, byte hwid)
        {
            bool bRet = false;
            try
            {
                for (int i = 0; i < 3; i++)
                {
                    // Retried like the other audio setters; false means all three attempts failed
                    // or one of them threw.
                    bRet = SetAudioHwID(handle, hwid);
                    if (bRet)
                        break;
                    System.Threading.Thread.Sleep(100);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return bRet;
        }

        public bool GetHwID(IntPtr handle, ref byte hwid)
        {
            bool bRet = false;
            try
            {
                for (int i = 0; i < 3; i++)
                {
                    // Reads the hardware ID through the audio handle rather than through VID and
                    // PID as getHWID does; hwid is unchanged if no attempt writes it.
                    bRet = GetAudioHwID(handle, ref hwid);
                    if (bRet)
                        break;
                    System.Threading.Thread.Sleep(100);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return bRet;
        }
    }

}
