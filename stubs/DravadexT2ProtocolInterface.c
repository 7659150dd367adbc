/* Stand-in for DravadexT2ProtocolInterface.dll: the headset's audio firmware version (hex text
 * such as 1203 in version) and hardware id (hwid, 0 = old chipset, 128 = new and the default)
 * from its folder in $STUB_STATE_DIR (see stub_state.h). */
#include "stub_state.h"

void *GetAudioHandle(uint16_t vid, uint16_t pid)
{
    return plugged(vid, pid) ? DEVICE_HANDLE(vid, pid) : NULL;
}

/* Two bytes, high first: 1203 gives 0x12, 0x03. */
int GetAudioFwVersion(void *handle, uint8_t *fwver)
{
    char text[16];
    if (!handle || !plugged(HANDLE_VID(handle), HANDLE_PID(handle)) || !state_read(HANDLE_VID(handle), HANDLE_PID(handle), "version", text, sizeof text))
        return 0;
    unsigned version = (unsigned)strtoul(text, NULL, 16);
    fwver[0] = (uint8_t)(version >> 8);
    fwver[1] = (uint8_t)version;
    return 1;
}

int GetAudioHwID(void *handle, uint8_t *hwid)
{
    char text[16];
    if (!handle || !plugged(HANDLE_VID(handle), HANDLE_PID(handle)))
        return 0;
    *hwid = state_read(HANDLE_VID(handle), HANDLE_PID(handle), "hwid", text, sizeof text) ? (uint8_t)atoi(text) : 128;
    return 1;
}
