/* Shared by the stand-ins in this folder: the simulated devices' state folder.
 *
 * $STUB_STATE_DIR holds one folder per device, named VVVV_PPPP (hex, upper case), with one
 * value per file:
 *   plugged      1 while the device is plugged in, 0 (or missing) when it is not
 *   version      the main firmware version (Airoha text such as 1.2.3; audio chip hex such as 1203)
 *   mcu_version  the MCU beside it (base station, haptic or STM32), text such as 1.0.5
 *   hwid         the audio chip's hardware id (0 = old chipset, 128 = new; missing = 128)
 *   app          for a boot-loader device, the folder of the device it restarts as
 *   restart_ms   how long the device stays away while it restarts (missing = 700)
 *   battery      the battery level in percent (missing = full)
 *   ota_mode     1 while the haptic MCU is in its OTA mode (missing = 0)
 * A firmware image's version is the text at its very start, up to the first NUL, CR or LF.
 * A device "restarts" by writing plugged 0 and then, restart_ms later, 1, which the user32
 * stand-in turns into removal and arrival notifications. */
#ifndef STUB_STATE_H
#define STUB_STATE_H
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

static inline void state_path(char *out, size_t n, unsigned vid, unsigned pid, const char *key)
{
    const char *dir = getenv("STUB_STATE_DIR");
    snprintf(out, n, "%s/%04X_%04X/%s", dir ? dir : ".", vid & 0xFFFF, pid & 0xFFFF, key);
}

static inline int state_read(unsigned vid, unsigned pid, const char *key, char *out, size_t n)
{
    char path[1024];
    state_path(path, sizeof path, vid, pid, key);
    FILE *f = fopen(path, "r");
    out[0] = 0;
    if (!f)
        return 0;
    size_t len = fread(out, 1, n - 1, f);
    fclose(f);
    out[len] = 0;
    out[strcspn(out, "\r\n")] = 0;
    return 1;
}

static inline void state_write(unsigned vid, unsigned pid, const char *key, const char *value)
{
    char path[1024];
    state_path(path, sizeof path, vid, pid, key);
    FILE *f = fopen(path, "w");
    if (f) {
        fprintf(f, "%s\n", value);
        fclose(f);
    }
}

static inline int plugged(unsigned vid, unsigned pid)
{
    char v[16];
    return state_read(vid, pid, "plugged", v, sizeof v) && v[0] == '1';
}

static inline int restart_time(unsigned vid, unsigned pid)
{
    char v[16];
    return state_read(vid, pid, "restart_ms", v, sizeof v) ? atoi(v) : 700;
}

/* Unplugs the device for its restart time and plugs it in again, as a restart does. */
static inline void restart_device(unsigned vid, unsigned pid, int delay_ms)
{
    usleep(delay_ms * 1000);
    state_write(vid, pid, "plugged", "0");
    usleep(restart_time(vid, pid) * 1000);
    state_write(vid, pid, "plugged", "1");
}

/* The whole file, with Windows backslashes read as folder separators. */
static inline unsigned char *read_file(const char *winpath, size_t *len)
{
    char path[1024];
    snprintf(path, sizeof path, "%s", winpath);
    for (char *p = path; *p; p++)
        if (*p == '\\')
            *p = '/';
    FILE *f = fopen(path, "rb");
    if (!f)
        return NULL;
    fseek(f, 0, SEEK_END);
    *len = (size_t)ftell(f);
    fseek(f, 0, SEEK_SET);
    unsigned char *data = malloc(*len + 1);
    *len = fread(data, 1, *len, f);
    fclose(f);
    return data;
}

static inline void image_version(const unsigned char *data, size_t len, char *out, size_t n)
{
    size_t i = 0;
    while (i < len && i < n - 1 && data[i] && data[i] != '\r' && data[i] != '\n') {
        out[i] = (char)data[i];
        i++;
    }
    out[i] = 0;
}

/* The handles these stand-ins give out name the device: VID in the high half, PID in the low. */
#define DEVICE_HANDLE(vid, pid) ((void *)(uintptr_t)((((vid) & 0xFFFF) << 16) | ((pid) & 0xFFFF)))
#define HANDLE_VID(h) ((unsigned)(((uintptr_t)(h) >> 16) & 0xFFFF))
#define HANDLE_PID(h) ((unsigned)((uintptr_t)(h) & 0xFFFF))

#endif
