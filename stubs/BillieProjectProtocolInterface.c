/* Stand-in for BillieProjectProtocolInterface.dll, which talks to the MCU beside the Airoha chip:
 * the control hub's base-station MCU (McuUpgrade* calls) and the headset's haptic MCU
 * (MCUOTA calls). The MCU's version is mcu_version in the device's folder of $STUB_STATE_DIR
 * (see stub_state.h); an update receives the image, checks it, takes the new version from the
 * image's start and restarts the device. SetMCUOTAMode writes ota_mode 1, which GetMCUOTAMode
 * reports until the MCU restarts with a new image. Return codes are ProtocolInterface.ERROR_CODE's. */
#include <pthread.h>
#include "stub_state.h"

enum { E_SUCCESSFUL = 0, E_VERIFY_FAILED = 1, E_WAIT_TIMEOUT = 2, E_CMD_EXECUTE_ERROR = 3, E_CMD_FW_SIZE_ERROR = 5, FAIL_TIMEOUT = 8 };

typedef void (*progress_cb_t)(int progress);
static progress_cb_t progress_cb;
static unsigned char received[1 << 20];
static size_t received_len;
static unsigned next_index;

void *OpenDevice(uint16_t vid, uint16_t pid)
{
    return plugged(vid, pid) ? DEVICE_HANDLE(vid, pid) : NULL;
}

void CloseDevice(void *handle) { (void)handle; }
void IsOledOpenDevice(int isOled) { (void)isOled; }
void SetUSBReportLength(int length) { (void)length; }
void SetCommandDelayTime(unsigned delay) { (void)delay; }
void McuUpgradeProcessStatus(progress_cb_t cb) { progress_cb = cb; }

static int present(void *h)
{
    return h && plugged(HANDLE_VID(h), HANDLE_PID(h));
}

static void read_mcu_version(void *h, int part[3])
{
    char text[64];
    part[0] = part[1] = part[2] = 0;
    state_read(HANDLE_VID(h), HANDLE_PID(h), "mcu_version", text, sizeof text);
    sscanf(text, "%d.%d.%d", &part[0], &part[1], &part[2]);
}

/* The base-station version as one int: major * 10000 + minor * 100 + patch. */
int GetBasestationVersion(void *h, uint8_t *version)
{
    int part[3];
    if (!present(h))
        return FAIL_TIMEOUT;
    read_mcu_version(h, part);
    int32_t packed = part[0] * 10000 + part[1] * 100 + part[2];
    memcpy(version, &packed, 4);
    return E_SUCCESSFUL;
}

int GetMCUImageVersion(void *h, uint8_t *version)
{
    int part[3];
    if (!present(h))
        return E_CMD_FW_SIZE_ERROR;
    read_mcu_version(h, part);
    for (int i = 0; i < 3; i++)
        version[i] = (uint8_t)part[i];
    return E_SUCCESSFUL;
}

static void *restart(void *arg)
{
    restart_device(HANDLE_VID(arg), HANDLE_PID(arg), 300);
    return NULL;
}

/* The received image becomes the MCU's firmware; the device restarts with it. */
static void take_image(void *h)
{
    char version[64];
    pthread_t t;
    image_version(received, received_len, version, sizeof version);
    state_write(HANDLE_VID(h), HANDLE_PID(h), "mcu_version", version);
    state_write(HANDLE_VID(h), HANDLE_PID(h), "ota_mode", "0");
    pthread_create(&t, NULL, restart, h);
    pthread_detach(t);
}

int McuUpgradeStartStep1(void *h)
{
    received_len = 0;
    return present(h) ? E_SUCCESSFUL : FAIL_TIMEOUT;
}

int McuUpgradeStartStep2(void *h)
{
    return present(h) ? E_SUCCESSFUL : FAIL_TIMEOUT;
}

int McuUpgradeSendPacket(void *h, const uint8_t *packet, unsigned length)
{
    const unsigned chunk = 16;
    if (length > sizeof received)
        return E_CMD_EXECUTE_ERROR;
    for (unsigned sent = 0; sent < length; sent += chunk) {
        if (!present(h))
            return E_WAIT_TIMEOUT;
        unsigned n = length - sent < chunk ? length - sent : chunk;
        memcpy(received + sent, packet + sent, n);
        received_len = sent + n;
        if (progress_cb)
            progress_cb((int)(received_len * 100 / length));
        usleep(100 * 1000);
    }
    return E_SUCCESSFUL;
}

int McuUpgradeSendPktComplete(void *h)
{
    return present(h) ? E_SUCCESSFUL : FAIL_TIMEOUT;
}

int McuUpgradeExecute(void *h)
{
    if (!present(h))
        return FAIL_TIMEOUT;
    take_image(h);
    return E_SUCCESSFUL;
}

int GetMCUOTAMode(void *h, uint8_t *mode)
{
    char text[16];
    if (!present(h))
        return FAIL_TIMEOUT;
    *mode = state_read(HANDLE_VID(h), HANDLE_PID(h), "ota_mode", text, sizeof text) && text[0] == '1';
    return E_SUCCESSFUL;
}

int SetMCUOTAMode(void *h)
{
    if (!present(h))
        return FAIL_TIMEOUT;
    state_write(HANDLE_VID(h), HANDLE_PID(h), "ota_mode", "1");
    return E_SUCCESSFUL;
}

int StartMCUOTAProcess(void *h)
{
    received_len = 0;
    next_index = 0;
    return present(h) ? E_SUCCESSFUL : FAIL_TIMEOUT;
}

/* Packets must come in index order (the index is a byte and wraps). */
int SetMCUOTAData(void *h, uint8_t index, const uint8_t *data, uint8_t length)
{
    if (!present(h))
        return FAIL_TIMEOUT;
    if (index != (uint8_t)next_index || received_len + length > sizeof received)
        return E_VERIFY_FAILED;
    memcpy(received + received_len, data, length);
    received_len += length;
    next_index++;
    return E_SUCCESSFUL;
}

/* check_result is 1 only when the 16-bit big-endian sum of the received bytes matches. */
int SetMCUOTAFinish(void *h, const uint8_t *checksum, uint8_t *check_result)
{
    uint16_t sum = 0;
    if (!present(h))
        return FAIL_TIMEOUT;
    for (size_t i = 0; i < received_len; i++)
        sum = (uint16_t)(sum + received[i]);
    *check_result = (uint8_t)(sum == ((checksum[0] << 8) | checksum[1]));
    if (*check_result)
        take_image(h);
    return E_SUCCESSFUL;
}
