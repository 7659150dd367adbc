namespace CyleRex
{
    /// <summary>
    /// Members take implicit values in declaration order, starting at 0. Inserting, removing or
    /// reordering a member shifts every later value, so any stored or exchanged numbers would
    /// change meaning.
    /// </summary>
    public enum PartType
    {
        /// <summary>
        /// Use last target settings.
        /// </summary>
        part_uselast,

        part_24C11,
        part_24C01A,
        part_24C02,
        part_24C04,
        part_24C08A,

        part_24C16A,
        part_24C164,
        part_24C32A,
        part_24C64A,
        part_24C128,
        part_24AA128,
        part_24C128B,
        part_24C256,
        part_24C256B,
        part_24AA515,
        part_24C512,
        part_24AA512,
        part_24FC512,
        part_24LC512,
        part_24C512B,
        part_24C1024,

        part_25010A,
        part_25020A,
        part_25040A,
        part_25080A,
        part_25160A,
        part_25320A,
        part_25640A,
        part_25128A,
        part_25256A,
        part_25512,
        part_25F512,
        part_25P05,
        part_25LV512,
        part_SST25VF512A,
        part_45PE10,
        part_25LV010,
        part_25LV1006,
        part_25LV020,
        part_25LV2006,
        part_25LV040,

        /// <summary>
        /// This member counts the parts listed before it rather than naming a part. part_uselast is
        /// 0, part_24C1024 is 21 and part_25LV040 is 41, so part_count is 42. New parts must go
        /// above it.
        /// </summary>
        part_count,
    }

    /// <summary>
    /// Every member has an explicit value, so reordering lines changes nothing. Success is 0 and
    /// every failure is negative, which lets a caller test for failure with "&lt; 0". The range
    /// runs from -38 to 0 with no gaps. A new code should take an unused value rather than reuse
    /// one.
    /// </summary>
    public enum Status
    {
        #region Error code for AARD_TOOLS status

        /// <summary>
        /// I2C No data to read or write - IIC没有要读或写的数据。
        /// </summary>
        Status_AARD_I2C_NO_DATA_TRANSFERRED = -38,

        #endregion

        /// <summary>
        /// Unable to load library - 无法加载库。
        /// </summary>
        Status_AARD_UNABLE_TO_LOAD_LIBRARY = -37,

        /// <summary>
        /// Unable to load driver - 无法加载驱动程序。
        /// </summary>
        Status_AARD_UNABLE_TO_LOAD_DRIVER = -36,

        /// <summary>
        /// Unable to load function - 无法加载功能。
        /// </summary>
        Status_AARD_UNABLE_TO_LOAD_FUNCTION = -35,

        /// <summary>
        /// Incompatible library version - 不兼容的库版本。
        /// </summary>
        Status_AARD_INCOMPATIBLE_LIBRARY = -34,

        /// <summary>
        /// Incompatible device - 不兼容的设备。
        /// </summary>
        Status_AARD_INCOMPATIBLE_DEVICE = -33,

        /// <summary>
        /// Communication error with device - 与设备通信错误。
        /// </summary>
        Status_AARD_COMMUNICATION_ERROR = -32,

        /// <summary>
        /// Unable to open device - 无法打开设备。
        /// </summary>
        Status_AARD_UNABLE_TO_OPEN = -31,

        /// <summary>
        /// Unable to close device - 无法关闭设备。
        /// </summary>
        Status_AARD_UNABLE_TO_CLOSE = -30,

        /// <summary>
        /// Invalide handle - 句柄无效。
        /// </summary>
        Status_AARD_INVALID_HANDLE = -29,

        /// <summary>
        /// Device is not or incorrectly configured - 设备未正确配置或未正确配置。
        /// </summary>
        Status_AARD_CONFIG_ERROR = -28,

        #region Error code for I2CResult

        /// <summary>
        /// I2C Bus error (Misplaced START or STOP) - IIC总线错误（放错了START或STOP）
        /// </summary>
        Status_AARD_I2C_BUS_ERROR = -27, // Misplaced START or STOP

        /// <summary>
        /// Write command acknowledged by slave - 写入命令已被奴隶确认。
        /// </summary>
        Status_AARD_I2C_SLA_ACK = -26,

        /// <summary>
        /// Write command not acknowledged by slave - 奴隶未确认写入命令。
        /// </summary>
        Status_AARD_I2C_SLA_NACK = -25,

        /// <summary>
        /// Data byte not acknowledged by slave - 。从站未确认数据字节。
        /// </summary>
        Status_AARD_I2C_DATA_NACK = -24,

        /// <summary>
        /// I2C Bus lost arbitration to another master - IIC总线上丢失仲裁给另一个主机。
        /// </summary>
        Status_AARD_I2C_ARB_LOST = -23,

        /// <summary>
        /// I2C Bus is locked by another I2C master - IIC总线被另一个IIC主机锁定。
        /// </summary>
        Status_AARD_I2C_BUS_LOCKED = -22,

        /// <summary>
        /// Last byte of read transfer was ACKed - 读取传输的最后一个字节被确认。
        /// </summary>
        /// <remarks>
        /// This indicates an error on the I2C bus since the last received data byte should be NACKed. 
        /// The data has however still been received correctly. This error code may also
        /// be returned if a EEPROM device does not do an NACK on the last data byte right before the 
        /// STOP condition.
        /// </remarks>
        Status_AARD_I2C_LAST_DATA_ACK = -21, // Not really an error...

        #endregion

        /// <summary>
        /// Function not supported by device - 功能不支持设备。
        /// </summary>
        Status_NOT_SUPPORTED = -20,

        /// <summary>
        /// Operation timeout for SPI - SPI的超时运行。
        /// </summary>
        Status_SPI_TIMEOUT = -19,

        /// <summary>
        /// Operation timeout for HID - HID的操作超时。
        /// </summary>
        Status_HID_TIMEOUT = -18,

        /// <summary>
        /// Get HID feature report failed - 获取HID功能报告失败。
        /// </summary>
        Status_HID_GET_FEATURE_FAIL = -17,

        /// <summary>
        /// Set HID feature report failed - 无法设置HID功能报告。
        /// </summary>
        Status_HID_SET_FEATURE_FAIL = -16,

        /// <summary>
        /// Close HID handle failed - 关闭HID句柄失败。
        /// </summary>
        Status_HID_CLOSE_FAIL = -15,

        /// <summary>
        /// Open HID handle failed - 打开HID手柄失败。
        /// </summary>
        Status_HID_OPEN_FAIL = -14,

        /// <summary>
        /// Invalid chip revision read from device - 从设备读取芯片修订版无效。
        /// </summary>
        Status_BAD_CHIP_REVISION = -13,

        /// <summary>
        /// Invalid chip type read from device - 从设备读取芯片类型无效。
        /// </summary>
        Status_BAD_CHIP_TYPE = -12,

        /// <summary>
        /// Function returned invalid result - 函数返回无效的结果。
        /// </summary>
        Status_INVALID_RESULT = -11,

        /// <summary>
        /// Next device not found in multi-connection user setup - 在多连接用户设置中找不到下一个设备。
        /// </summary>
        Status_NEXT_DEVICE_NOT_FOUND = -10,

        /// <summary>
        /// Memory verify error - 内存验证错误。
        /// </summary>
        Status_ERROR_MEMVERIFY_FAIL = -9,

        /// <summary>
        /// Device not found - 找不到设备。
        /// </summary>
        Status_DEVICE_NOT_FOUND = -8,

        /// <summary>
        /// Error accessing device memory - 访问设备内存时出错。
        /// </summary>
        Status_ERROR_DATA_IO = -7,

        /// <summary>
        /// Invalid chip ID read from device - 从设备读取芯片ID无效。
        /// </summary>
        Status_BAD_CHIP_ID = -6,

        /// <summary>
        /// Assert communication error (SPI devices) - 断言通讯错误（SPI设备）。
        /// </summary>
        Status_SPI_ASSERT = -5,

        /// <summary>
        /// Invalid argument - 无效的参数。
        /// </summary>
        Status_ARGUMENT_ERROR = -4,

        /// <summary>
        /// Invalid device pointer - 设备指针无效。
        /// </summary>
        Status_INVALID_HANDLE = -3,

        /// <summary>
        /// Still is rather Unknown - 还是比较未知的。
        /// </summary>
        Status_UNIMPLEMENTED = -2,

        /// <summary>
        /// Unexpected error (Should never happend) - 预料之外的错误（永远不会发生）。
        /// </summary>
        Status_FAILURE = -1,

        /// <summary>
        /// Function completed successfully - 功能成功完成。
        /// </summary>
        Status_SUCCESS = 0
    }

    /// <summary>
    /// States get implicit values from 0 upward, so the order of the members sets their numbers.
    /// </summary>
    public enum eState
    {
        /// <summary>
        /// STATE_NULL is explicitly 0, the default value of an eState field that has not been
        /// assigned.
        /// </summary>
        STATE_NULL = 0,
        STATE_CHECKFW,
        STATE_UPDATEING,
        STATE_DEVRESET,
        STATE_VERIFY,
        STATE_FAILED,
        STATE_STM32UPDATING,
        STATE_STM32ENDUPDATE,
        STATE_STM32FAILED,
        /// <summary>
        /// NUM_STATES is not a state. It holds the number of states declared before it (9). New
        /// states belong above it so the count stays right.
        /// </summary>
        NUM_STATES
    };

    /// <summary>
    /// Values follow declaration order from 0: FormGuide 0, FormUpdateFW 1, FormCongratulation 2,
    /// Close 3. Close comes after the three pages, so reordering these members would change which
    /// value means which page.
    /// </summary>
    public enum PageIndex
    {
       FormGuide,
       FormUpdateFW,
       FormCongratulation,
       Close
    }

    /// <summary>
    /// Implicit values are PTC 0, SFS 1 and BIN 2. PTC is also the default for an unassigned field
    /// of this type.
    /// </summary>
    public enum FWFileType
    {
        PTC,
        SFS,
        BIN
    }

    /// <summary>
    /// Values run from 0 in declaration order. MacCtxtState_Invalid is 0, so an unset field of this
    /// type reads as Invalid. The last member, MacCtxtState_PairViaSynchro, is 13.
    /// </summary>
    public enum MacCtxtState
    {
        MacCtxtState_Invalid,
        MacCtxtState_Active,
        MacCtxtState_Pair,
        MacCtxtState_Search,
        MacCtxtState_Standby,
        MacCtxtState_ReSync,
        MacCtxtState_IScan,
        MacCtxtState_TestMode,
        MacCtxtState_PairCancel,
        MacCtxtState_ActiveSearch,
        /// <summary>
        /// MacCtxtState_Reserved still takes a position, 10, which keeps MacCtxtState_ActivePair at
        /// 11 and the members after it at their current numbers. Removing it would shift them down
        /// by one.
        /// </summary>
        MacCtxtState_Reserved,
        MacCtxtState_ActivePair,
        MacCtxtState_SearchViaSynchro,
        MacCtxtState_PairViaSynchro
    }


}
