/* Stand-in for HeadsetDll.dll, which finds the headset and flashes its audio chip (the exports
 * FormUpdateFW and HIDClass reach). Devices and versions come from $STUB_STATE_DIR (see
 * stub_state.h). UpgradeFirmware reads the .sfs or .ptc image it is given, advances the progress
 * GetCXFWProgress reports, fails when the device is unplugged meanwhile, writes the version at the
 * image's start (hex text such as 1203) and restarts the headset. An old-chipset headset
 * (hwid 0) takes an image only after SetWPPinDiretion released its write-protect pin, and doesn't
 * re-enumerate afterwards. A boot-loader device restarts as the device its app file names. */
#include <pthread.h>
#include "stub_state.h"

static volatile int progress;
static int write_protect_released;

int DevExist(uint32_t vid, uint32_t pid)
{
    return plugged(vid, pid);
}

void *OpenDevice(uint32_t vid, uint32_t pid, int reporttype, int featurelen, int inputlen, int outputlen)
{
    (void)reporttype;
    (void)featurelen;
    (void)inputlen;
    (void)outputlen;
    return plugged(vid, pid) ? DEVICE_HANDLE(vid, pid) : NULL;
}

int SetWPPinDiretion(void *handle, int output)
{
    if (!handle || !plugged(HANDLE_VID(handle), HANDLE_PID(handle)))
        return 0;
    write_protect_released = !output;
    return 1;
}

int GetCXFWProgress(void)
{
    return progress;
}

void SetCXFWProgress(void)
{
    progress = 0;
}

static int old_chipset(unsigned vid, unsigned pid)
{
    char hwid[16];
    return state_read(vid, pid, "hwid", hwid, sizeof hwid) && atoi(hwid) == 0;
}

static void *restart(void *arg)
{
    unsigned vid = HANDLE_VID(arg), pid = HANDLE_PID(arg);
    char app[32];
    unsigned app_vid, app_pid;
    if (state_read(vid, pid, "app", app, sizeof app) && sscanf(app, "%4X_%4X", &app_vid, &app_pid) == 2) {
        usleep(500 * 1000);
        state_write(vid, pid, "plugged", "0");
        usleep(restart_time(vid, pid) * 1000);
        state_write(app_vid, app_pid, "plugged", "1");
    } else {
        restart_device(vid, pid, 500);
    }
    return NULL;
}

int UpgradeFirmware(uint16_t vid, uint16_t pid, int verify, const char *path)
{
    size_t len = 0;
    char version[64], app[32];
    unsigned target_vid = vid, target_pid = pid;
    unsigned char *image = read_file(path, &len);
    int old = old_chipset(vid, pid), ok = image && len > 0 && (!old || write_protect_released);
    for (int step = 1; ok && step <= 20; step++) {
        usleep(100 * 1000);
        ok = plugged(vid, pid);
        progress = step * 5;
    }
    if (ok && !verify) {
        if (state_read(vid, pid, "app", app, sizeof app))
            sscanf(app, "%4X_%4X", &target_vid, &target_pid);
        image_version(image, len, version, sizeof version);
        state_write(target_vid, target_pid, "version", version);
        if (!old) {
            pthread_t t;
            pthread_create(&t, NULL, restart, DEVICE_HANDLE(vid, pid));
            pthread_detach(t);
        }
    }
    free(image);
    write_protect_released = 0;
    return ok;
}
