/*
 * Reads the firmware package (Common.resfile) once, in the constructor, into public fields. It
 * parses hex text for versions, and booleans, numbers and delays from objects or text, and sets
 * Common.fordummy and Common.retailfw along the way. When UpdateSTM32 or Update2Chip is set,
 * WriteImage rebuilds that image from its numbered chunks and writes it to the matching file
 * beside the executable.
 */
using System;
using System.IO;
using System.Resources;

namespace CyleRex
{
    /// <summary>
    /// Loads the product, its USB ids, target versions and transfer settings from the package,
    /// and writes the STM32 images out beside the .exe for backgroundWorkerProgram.
    /// </summary>
    public class UpdateInfo
    {
        public string ProductName;
        public string CHSProductName;
        public string VID;
        public string PID;
        public string ROMVID;
        public string ROMPID;
        public ushort TargetFWVer;
        public ushort TargeOldChipFWVer;
        public string STM32NewVer;
        public string SecondSTM32NewVer;
        public bool UpdateSTM32;
        public bool Update2Chip;
        public bool IncludeOldChipFW;
        public FWFileType FWType;
        public int OutputRptLen;
        public int InputRptLen;
        public float SendAndGetDelay;
        public float RetryDelay;
        public ushort PageSize;
        public ushort DataPacketSize;

        // Read from the device by FormUpdateFW.
        public ushort ActFWVer;
        public string ActSTM32FWVer;
        public int STM32VerSame;
        public bool VerSame;
        public bool is_old_chipset_detect;

        /// <summary>
        /// FileMode.Create in WriteImage truncates any existing STM32.bin here, so each
        /// construction rewrites the file from the package.
        /// </summary>
        public string stm32_fw_file_path = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "STM32.bin";
        public string second_stm32_fw_file_path = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "SecondSTM32.bin";

        /// <summary>
        /// Versions and ids are hex text in the package; a key a product doesn't use may be left
        /// out and reads as 0, false or null.
        /// </summary>
        public UpdateInfo()
        {
            // The whole package is opened here; a missing file throws, so no field is filled.
            ResourceSet res = new ResourceSet(Common.resfile);
            ProductName = res.GetString("Product Name");
            CHSProductName = res.GetString("CHS Product Name");
            VID = res.GetString("VID");
            PID = res.GetString("PID");
            ROMVID = res.GetString("ROM VID");
            ROMPID = res.GetString("ROM PID");
            // Convert.ToUInt16 with base 16 turns a missing key (null) into 0 and "0105" into
            // 0x0105 = 261. Text such as "1.05" throws FormatException.
            TargetFWVer = Convert.ToUInt16(res.GetString("FW Version"), 16);
            TargeOldChipFWVer = Convert.ToUInt16(res.GetString("Old Chip FW Version"), 16);
            STM32NewVer = res.GetString("STM32 FW Version");
            SecondSTM32NewVer = res.GetString("Second STM32 FW Version");
            // Convert.ToBoolean accepts a stored bool or the text "True"/"False" in any case, and
            // a missing key reads false. Other text, such as "1", throws FormatException.
            UpdateSTM32 = Convert.ToBoolean(res.GetObject("Update STM32"));
            Update2Chip = Convert.ToBoolean(res.GetObject("Update 2 Chip"));
            IncludeOldChipFW = Convert.ToBoolean(res.GetObject("Include Old Chip FW"));
            // Unlike the other keys, FW Type can't be left out: Enum.Parse throws on null. It is
            // also case-sensitive, so the text must match a FWFileType member name exactly.
            FWType = (FWFileType)Enum.Parse(typeof(FWFileType), res.GetString("FW Type"));
            OutputRptLen = Convert.ToInt32(res.GetObject("Output Report Length"));
            InputRptLen = Convert.ToInt32(res.GetObject("Input Report Length"));
            SendAndGetDelay = Convert.ToSingle(res.GetObject("Send And Get Delay"));
            RetryDelay = Convert.ToSingle(res.GetObject("Retry Delay"));
            // A value above 65535 throws OverflowException rather than wrapping.
            PageSize = Convert.ToUInt16(res.GetObject("Page Size"));
            DataPacketSize = Convert.ToUInt16(res.GetObject("Data Packet Size"));
            Common.fordummy = Convert.ToBoolean(res.GetObject("Is Dummy Release"));
            Common.retailfw = Convert.ToBoolean(res.GetObject("Is Retail Release"));
            if (UpdateSTM32)
            {
                WriteImage(res, stm32_fw_file_path, "STM32 FW");
            }
            if (Update2Chip)
            {
                WriteImage(res, second_stm32_fw_file_path, "Second STM32 FW");
            }
            // The set stays open until both images are written, because WriteImage reads their
            // chunks from it.
            res.Close();
        }

        /// <summary>
        /// Joins the chunks name + " Sector0", " Sector1", ... until name + " Size" bytes are
        /// written; a missing chunk throws.
        /// </summary>
        private static void WriteImage(ResourceSet res, string path, string name)
        {
            // A missing Size key reads as 0, so the loop never runs and an empty file is left at
            // the path.
            long size = Convert.ToInt64(res.GetObject(name + " Size"));
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                // The loop stops on the bytes written, not on a chunk count. With Size 70 and
                // 32-byte chunks, Sector0 to Sector2 (32 + 32 + 6 bytes) are read. A final chunk
                // longer than needed is still written whole.
                for (int sector = 0; fs.Length < size; sector++)
                {
                    // An entry that isn't a byte array throws InvalidCastException, and the partly
                    // written file stays on disk.
                    byte[] chunk = (byte[])res.GetObject(name + " Sector" + sector);
                    fs.Write(chunk, 0, chunk.Length);
                }
            }
        }
    }
}
