/*
 * Defines named integer codes for log severity, message IDs and status codes. Every member has an
 * explicit value, so reordering leaves the numbers unchanged, but editing a value changes which
 * code an int maps to. Message IDs fall in three bands: 9001 to 9003 plus 9999, 10000 to 10017,
 * and 20000 to 20004.
 */
namespace MelriZa
{
    public enum LOG_LEVEL
    {
        LOG_ERROR = 0,
        LOG_INFO = 1,
        LOG_DEBUG = 2
    };

    public enum AirohaMessageID
    {
        CHIP_SETTING = 9001,
        DEVICE_TYPE = 9002,
        AGENT_CHANNEL = 9003,
        SEND_CUSTOM_CMD = 9999,
        PROGRESS = 10000,
        NORMAL = 10001,
        TASK_TIMEOUT_RETRY = 10002,
        QUERY_SINGLE_FOTA_INFO = 10003,
        QUERY_DUAL_FOTA_INFO = 10004,
        DEVICE_CANCEL = 10005,
        DFU_PING = 10006,
        RECONNECT = 10007,
        CONNECT = 10008,
        COMMIT = 10009,
        FOTA_STATUS = 10010,
        INTEGRITY_CHECK_SUCCESS = 10011,
        DFU_SUCCESS = 10012,
        DFU_FAIL = 10013,
        DFU_USER_CANCEL = 10014,
        BATTERY_LOW = 10015,
        READ_WRITE_ERROR = 10016,
        LOG_DUMP_PROGRESS = 10017,

        MCU_COMMIT = 20000,
        MCU_CHECK_INTEGRITY = 20001,
        MCU_STATE = 20002,
        MCU_UPDATE_SUCCESS = 20003,
        UNKNOWN_NOTIFY_FROM_DEVICE = 20004
    };

    public enum AirohaStatusCode
    {
        STATUS_SUCCESS = 0,
        STATUS_DFU_SUCCESS = 1,
        STATUS_TIMEOUT = 2,
        STATUS_CANCEL = 3,
        STATUS_FAIL = 4,
        STATUS_REBOOT = 5,
        STATUS_RECONNECT = 6,
        STATUS_CONNECT = 7,
        STATUS_DISCONNECT = 8,
        STATUS_NOTIFY = 9
    };
}
