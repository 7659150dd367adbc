/*
 * Holds the target firmware versions, vendor and product IDs and product name for an update, all
 * read from the resource file at Common.resfile. It also unpacks the firmware images stored there
 * into .bin files under the FW folder of the application directory. The constructor reads the
 * strings and sets Common.fordummy. It then calls ParseFWFile for the dongle and headset images
 * and, depending on which dongle and headset PID pair matches, for the slave, haptic and base
 * station images. ParseFWFile rebuilds each image from numbered chunks. DeleteTemporaryFWFile
 * removes an extracted file.
 */
using System.Resources;
using System.IO;
using System;
using System.Windows.Forms;
using System.Threading;

namespace MelriZa
{
    public class UpdateInfo
    {
        public int updating_stage;

        //strings of version code, vid, pid from resource .
        const string ISDUMMY = "Is Dummy Release";
        private string sHsFwVer = null;
        private string sDgFwVer = null;
        private string sHsVID = null;
        private string sHsPID = null;
        private string sDgVID = null;
        private string sDgPID = null;
        private string strProductName = null;
        private string sHapticVer = null;
        private string sBSMcuVer = null;
        /// <summary>
        /// These accessors return the values read in the constructor; the setters overwrite them
        /// without touching the resource file.
        /// </summary>
        public string headset_target_version
        {
            get
            {
                return sHsFwVer;
            }
            set
            {
                sHsFwVer = value;
            }
        }
        public string dongle_target_version
        {
            get
            {
                return sDgFwVer;
            }
            set
            {
                sDgFwVer = value;
            }
        }
        public string headset_VID{
            get
            {
                return sHsVID;
            }
            set
            {
                sHsVID = value;
            }
        }
        public string headset_PID
        {
            get
            {
                return sHsPID;
            }
            set
            {
                sHsPID = value;
            }
        }
        public string dongle_VID
        {
            get
            {
                return sDgVID;
            }
            set
            {
                sDgVID = value;
            }
        }
        public string dongle_PID
        {
            get
            {
                return sDgPID;
            }
            set
            {
                sDgPID = value;
            }
        }
        /// <summary>
        /// In English mode, or under any UI culture other than zh-CN, the name from the resource
        /// file is returned; otherwise a fixed Chinese name is chosen from the PID pair.
        /// </summary>
        public string product_name {
            get
            {
                if (Common.englishver || Thread.CurrentThread.CurrentUICulture.Name != "zh-CN")
                        return strProductName;

                // PIDs are compared by substring, so a PID matches if it contains the text
                // anywhere. The first matching pair in this order wins, and an unmatched pair
                // falls back to the same name as the first branch. A PID set to null would throw
                // here.
                if ((sDgPID.Contains("565") && sHsPID.Contains("56E")))
                {
                    return "曜石旋风黑鲨 V2 极速版";
                }else if((sDgPID.Contains("56C") && sHsPID.Contains("56B")))
                {
                    return "曜石北海巨妖 V4 ";
                }else if((sDgPID.Contains("568") && sHsPID.Contains("567")))
                {
                    return "曜石北海巨妖 V4 专业版";
                }else if((sDgPID.Contains("574") && sHsPID.Contains("573")))
                {
                    return "曜石梭鱼 X 幻彩版";
                }else if (sDgPID.Contains("577") && sHsPID.Contains("576"))
                {
                    return "曜石旋风黑鲨 V3 专业版";
                }
                else if (sDgPID.Contains("A55") && sHsPID.Contains("A4E"))
                {
                    return "曜石旋风黑鲨 V3 专业版（XBOX授权）";
                }
                else if (sDgPID.Contains("101B") && sHsPID.Contains("101C"))
                {
                    return "曜石旋风黑鲨 V3 专业版（PlayStation授权）";
                }
                else if (sDgPID.Contains("57A") && sHsPID.Contains("579"))
                {
                    return "曜石旋风黑鲨 V3 ";
                }
                else if (sDgPID.Contains("A58") && sHsPID.Contains("A51"))
                {
                    return "曜石旋风黑鲨 V3（XBOX授权）";
                }
                else if (sDgPID.Contains("101E") && sHsPID.Contains("101F"))
                {
                    return "曜石旋风黑鲨 V3（PlayStation授权）";
                }
                else if (sDgPID.Contains("588") && sHsPID.Contains("587"))
                {
                    return "曜石北海巨妖萌猫专业版 V3 ";
                }
                else
                {
                    return "曜石旋风黑鲨 V2 极速版";
                }
            }

            set
            {
                strProductName = value;
            }
        }
        public string haptic_target_version
        {
            get
            {
                return sHapticVer;
            }
            set
            {
                sHapticVer = value;
            }
        }
        public string basestation_target_version
        {
            get
            {
                return sBSMcuVer;
            }
            set
            {
                sBSMcuVer = value;
            }
        }

        /// <summary>
        /// Keys looked up in the resource set; the sector keys are prefixes to which ParseFWFile
        /// appends a chunk index.
        /// </summary>
        string PRODUCTNAME = "Product Name";
        string HSFWVERSION = "Headset FW Version";
        string DGFWVERSION = "Dongle FW Version";
        string HSVID = "Headset VID";
        string HSPID = "Headset PID";
        string DGVID = "Dongle VID";
        string DGPID = "Dongle PID";

        string HSFWSECTOR = "HS FW Sector";
        string HSFWSIZE = "HS FW Size";

        string DGFWSECTOR = "DG FW Sector";
        string DGFWSIZE = "DG FW Size";
        string HAPTICVERSION = "Haptic FW Version";
        string BSMCUVERSION = "Basestation MCU FW Version";


        string HS_SLV_FW_SECTOR = "HS Slave FW Sector";
        string HAPTIC_FW_SECTOR = "Haptic FW Sector";
        string BSMCU_FW_SECTOR = "Basestation MCU FW Sector";

        string HS_SLV_FW_SIZE = "HS Slave FW Size";
        string HAPTIC_FW_SIZE = "Haptic FW Size";
        string BSMCU_FW_SIZE = "Basestation MCU FW Size";


        /// <summary>
        /// Output paths for the unpacked images, built from the application base directory when the
        /// object is constructed.
        /// </summary>
        public string dongle_fw_file_path = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "FW\\donglefw.bin";
        public string headset_fw_file_path = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "FW\\headsetfw.bin";

        public string hs_slv_fw_file_path = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "FW\\headsetslavefw.bin";
        public string haptic_fw_file_path = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "FW\\hapticfw.bin";
        public string bs_mcu_fw_file_path = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "FW\\bsmcufw.bin";

        public UpdateInfo()
        {
            ResourceSet res;

            // A missing string key makes GetObject return null and ToString throw, which this
            // constructor does not catch; a missing dummy flag converts to false.
            res = new ResourceSet(Common.resfile);
            strProductName = res.GetObject(PRODUCTNAME).ToString();
            sHsFwVer = res.GetObject(HSFWVERSION).ToString();
            sDgFwVer = res.GetObject(DGFWVERSION).ToString();
            sHsVID = res.GetObject(HSVID).ToString();
            sHsPID = res.GetObject(HSPID).ToString();
            sDgVID = res.GetObject(DGVID).ToString();
            sDgPID = res.GetObject(DGPID).ToString();
            Common.fordummy = Convert.ToBoolean(res.GetObject(ISDUMMY));
            // On any parse failure the constructor returns early, and later images are not
            // written.
            if(!ParseFWFile(dongle_fw_file_path, DGFWSIZE, DGFWSECTOR))
            {
                MessageBox.Show("Parse Firmware File Error.");
                res.Close();
                return;
            }
            if (!ParseFWFile(headset_fw_file_path, HSFWSIZE, HSFWSECTOR))
            {
                MessageBox.Show("Parse Firmware File Error.");
                res.Close();
                return;
            }
            // Only this PID pair also reads the haptic and base station versions and writes three
            // more images: haptic, headset slave and base station, in that order.
            if ((sDgPID.Contains("568") && sHsPID.Contains("567")))
            {
                sHapticVer = res.GetObject(HAPTICVERSION).ToString();
                sBSMcuVer = res.GetObject(BSMCUVERSION).ToString();
                if (!ParseFWFile(haptic_fw_file_path, HAPTIC_FW_SIZE, HAPTIC_FW_SECTOR))
                {
                    MessageBox.Show("Parse Firmware File Error.");
                    res.Close();
                    return;
                }

                if (!ParseFWFile(hs_slv_fw_file_path, HS_SLV_FW_SIZE, HS_SLV_FW_SECTOR))
                {
                    MessageBox.Show("Parse Firmware File Error.");
                    res.Close();
                    return;
                }

                if (!ParseFWFile(bs_mcu_fw_file_path, BSMCU_FW_SIZE, BSMCU_FW_SECTOR))
                {
                    MessageBox.Show("Parse Firmware File Error.");
                    res.Close();
                    return;
                }
            }else if ((sDgPID.Contains("577") && sHsPID.Contains("576")) ||
                (sDgPID.Contains("A55") && sHsPID.Contains("A4E")) ||
                (sDgPID.Contains("101B") && sHsPID.Contains("101C")) ||
                (sDgPID.Contains("57A") && sHsPID.Contains("579")) ||
                (sDgPID.Contains("A58") && sHsPID.Contains("A51")) ||
                (sDgPID.Contains("101E") && sHsPID.Contains("101F")) )
            {
                // These pairs need only the headset slave image beyond the dongle and headset
                // images; any other pair writes nothing more.
                if (!ParseFWFile(hs_slv_fw_file_path, HS_SLV_FW_SIZE, HS_SLV_FW_SECTOR))
                {
                    MessageBox.Show("Parse Firmware File Error.");
                    res.Close();
                    return;
                }
            }

            res.Close();
        }
        
        /// <summary>
        /// Rebuilds one firmware image. It reads the total size stored under file_size, then reads
        /// byte-array chunks keyed fw_sector + 0, 1, 2 and so on, writing each in order until the
        /// bytes read reach the total. Whole chunks are written, so with a size of 10000 and
        /// 4096-byte chunks it reads chunks 0 to 2 and the file holds 12288 bytes.
        /// </summary>
        public bool ParseFWFile(string fw_path, string file_size, string fw_sector)
        {
            BinaryWriter w = null;
            ResourceSet res = null;
            try
            {
                byte[] fw;
                int fw_sec;
                long filesize = 0;
                long filecount;

                // FileMode.Create replaces any existing file, and a missing FW folder throws here,
                // which becomes a false result.
                FileStream fs = new FileStream(fw_path, FileMode.Create);
                w = new BinaryWriter(fs);
                // Each call opens its own ResourceSet on the same file, separate from the one the
                // constructor uses.
                res = new ResourceSet(Common.resfile);
                // A missing size key converts to 0, so the loop never runs and an empty file is
                // written with a true result.
                filecount = Convert.ToInt64(res.GetObject(file_size));
                fw_sec = 0;
                while (filesize < filecount)
                {
                    // A missing chunk key yields null, and reading its Length throws, which the
                    // catch turns into false.
                    fw = (byte[])res.GetObject(fw_sector + fw_sec++);
                    filesize += fw.Length;
                    w.Write(fw);
                }
                fs.Close();
                w.Close();
                res.Close();
                return true;
            }
            catch (Exception e)
            {
                // Errors only go to the console, and the caller sees just false.
                Console.WriteLine(e.Message);
                // Closing the writer also closes the file stream it wraps.
                if (w != null)
                {
                    w.Close();
                }
                if (res != null)
                {
                    res.Close();
                }
                return false;
            }
        }

        /// <summary>
        /// Removes an extracted image if it is present; a missing file is not an error, but
        /// failures from Delete, such as a locked file, reach the caller.
        /// </summary>
        public void DeleteTemporaryFWFile(string fw_path)
        {
                FileInfo file = new FileInfo(fw_path);
                if (file.Exists)
                {
                    file.Delete();
                }
        }
    }
}
