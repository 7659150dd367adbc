/* Stand-in for hid.dll's HidD_SetOutputReport and HidD_GetInputReport: the headset's STM32 boot
 * protocol as FormUpdateFW speaks it, output report 0x60 and input report 0x61, 37 bytes each.
 * Every output report's last byte must be 0x100 minus the sum of the bytes between the report id
 * and it; other reports are ignored. The MCU's version is mcu_version (text such as 1.02.15) in the
 * device's folder of $STUB_STATE_DIR (see stub_state.h).
 *   0x81 version      -> 01, major, minor, patch
 *   0x83 update mode  -> 01
 *   0x84 DFU check    -> 01, 01
 *   0x85 start        -> 01 (the received image is cleared)
 *   0x86 data         -> 01, packet id; bytes 2 and 3 are length and packet id, data from byte 4
 *   0x87 finish       -> 01, 01 when bytes 2..3 (high first) equal the 16-bit sum of the data,
 *                        and the MCU then runs the received image's version; else 01, 00 */
#include "stub_state.h"

#define REPORT_LEN 37
static uint8_t response[REPORT_LEN];
static uint8_t image[1 << 20];
static size_t image_len;
static uint16_t image_sum;
static unsigned next_packet;

static int present(void *handle)
{
    return handle && plugged(HANDLE_VID(handle), HANDLE_PID(handle));
}

int HidD_SetOutputReport(void *handle, const uint8_t *report, int length)
{
    uint8_t sum = 0;
    char text[64];
    int major = 0, minor = 0, patch = 0;
    if (!present(handle) || length != REPORT_LEN || report[0] != 0x60)
        return 0;
    for (int i = 1; i < length - 1; i++)
        sum = (uint8_t)(sum + report[i]);
    if ((uint8_t)(sum + report[length - 1]) != 0)
        return 1;
    memset(response, 0, sizeof response);
    response[1] = report[1];
    response[2] = 0x01;
    switch (report[1]) {
    case 0x81:
        state_read(HANDLE_VID(handle), HANDLE_PID(handle), "mcu_version", text, sizeof text);
        sscanf(text, "%d.%d.%d", &major, &minor, &patch);
        response[3] = (uint8_t)major;
        response[4] = (uint8_t)minor;
        response[5] = (uint8_t)patch;
        break;
    case 0x84:
        response[3] = 0x01;
        break;
    case 0x85:
        image_len = 0;
        image_sum = 0;
        next_packet = 0;
        break;
    case 0x86:
        if (report[3] == (uint8_t)next_packet && report[2] <= 32 && image_len + report[2] <= sizeof image) {
            memcpy(image + image_len, report + 4, report[2]);
            image_len += report[2];
            for (int i = 0; i < report[2]; i++)
                image_sum = (uint16_t)(image_sum + report[4 + i]);
            next_packet++;
        } else if (report[3] != (uint8_t)(next_packet - 1)) {
            response[1] = 0;
        }
        response[3] = report[3];
        break;
    case 0x87:
        response[3] = ((report[2] << 8) | report[3]) == image_sum;
        if (response[3]) {
            image_version(image, image_len, text, sizeof text);
            state_write(HANDLE_VID(handle), HANDLE_PID(handle), "mcu_version", text);
        }
        break;
    }
    return 1;
}

int HidD_GetInputReport(void *handle, uint8_t *report, int length)
{
    if (!present(handle))
        return 0;
    memcpy(report, response, length < REPORT_LEN ? length : REPORT_LEN);
    report[0] = 0x61;
    return 1;
}
