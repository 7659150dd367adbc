/* Stand-in for user32.dll's device notifications (RegisterDeviceNotificationW,
 * UnregisterDeviceNotification) under Mono's X11 driver.
 *
 * It keeps the registered window handles (X window ids) and watches the plugged files of the
 * devices in $STUB_STATE_DIR (see stub_state.h). When one changes it posts WM_DEVICECHANGE
 * (DBT_DEVICEARRIVAL or DBT_DEVICEREMOVECOMPLETE) to each window as a _SWF_PostMessageAtom
 * client message, with a DEV_BROADCAST_DEVICEINTERFACE_W whose name holds
 * VID_xxxx&PID_xxxx, so the form's WndProc sees it as on Windows. */
#include <X11/Xlib.h>
#include <dirent.h>
#include <pthread.h>
#include <sys/mman.h>
#include "stub_state.h"

#define MAX_WINDOWS 256
#define MAX_DEVICES 64
#define MAX_BROADCASTS 1024

typedef struct {
    uint32_t dbcc_size;
    uint32_t dbcc_devicetype;
    uint32_t dbcc_reserved;
    uint8_t dbcc_classguid[16];
    uint16_t dbcc_name[128];
} DEV_BROADCAST_DEVICEINTERFACE_W;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static unsigned long windows[MAX_WINDOWS];
static int watching;

/* X carries 32 bits of each client-message value, so the broadcasts live below 2 GiB. The form
 * reads one after post returns; a slot is reused only 1024 notifications later. */
static DEV_BROADCAST_DEVICEINTERFACE_W *broadcasts;
static unsigned next_broadcast;

static void post(Display *d, unsigned long hwnd, long change, unsigned vid, unsigned pid)
{
    DEV_BROADCAST_DEVICEINTERFACE_W *b = &broadcasts[next_broadcast++ % MAX_BROADCASTS];
    memset(b, 0, sizeof *b);
    char name[128];
    snprintf(name, sizeof name, "\\\\?\\HID#VID_%04X&PID_%04X#7&1&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}", vid, pid);
    for (int i = 0; name[i]; i++)
        b->dbcc_name[i] = (uint16_t)name[i];
    b->dbcc_size = sizeof *b;
    b->dbcc_devicetype = 5; /* DBT_DEVTYP_DEVICEINTERFACE */
    XEvent e;
    memset(&e, 0, sizeof e);
    e.xclient.type = ClientMessage;
    e.xclient.window = hwnd;
    e.xclient.message_type = XInternAtom(d, "_SWF_PostMessageAtom", False);
    e.xclient.format = 32;
    e.xclient.data.l[0] = (long)hwnd;
    e.xclient.data.l[1] = 0x219; /* WM_DEVICECHANGE */
    e.xclient.data.l[2] = change;
    e.xclient.data.l[3] = (long)(uintptr_t)b;
    XSendEvent(d, hwnd, False, 0, &e);
    XFlush(d);
}

static void *watch(void *arg)
{
    (void)arg;
    Display *d = XOpenDisplay(NULL);
    broadcasts = mmap(NULL, MAX_BROADCASTS * sizeof *broadcasts, PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS | MAP_32BIT, -1, 0);
    if (broadcasts == MAP_FAILED)
        return NULL;
    char names[MAX_DEVICES][32];
    int states[MAX_DEVICES], count = 0;
    for (;;) {
        const char *dir = getenv("STUB_STATE_DIR");
        DIR *dp = opendir(dir ? dir : ".");
        struct dirent *ent;
        while (dp && (ent = readdir(dp))) {
            unsigned vid, pid;
            if (strlen(ent->d_name) != 9 || sscanf(ent->d_name, "%4X_%4X", &vid, &pid) != 2)
                continue;
            int now = plugged(vid, pid), i;
            for (i = 0; i < count && strcmp(names[i], ent->d_name); i++)
                ;
            if (i == count) {
                if (count == MAX_DEVICES)
                    continue;
                snprintf(names[count], sizeof names[count], "%s", ent->d_name);
                states[count++] = now;
            } else if (states[i] != now) {
                states[i] = now;
                pthread_mutex_lock(&lock);
                for (int w = 0; w < MAX_WINDOWS && d; w++)
                    if (windows[w])
                        post(d, windows[w], now ? 0x8000 : 0x8004, vid, pid);
                pthread_mutex_unlock(&lock);
            }
        }
        if (dp)
            closedir(dp);
        usleep(100 * 1000);
    }
    return NULL;
}

void *RegisterDeviceNotificationW(void *hwnd, void *filter, uint32_t flags)
{
    (void)filter;
    (void)flags;
    pthread_mutex_lock(&lock);
    int slot = -1;
    for (int w = 0; w < MAX_WINDOWS; w++)
        if (!windows[w] && slot < 0)
            slot = w;
    if (slot >= 0)
        windows[slot] = (unsigned long)(uintptr_t)hwnd;
    if (!watching) {
        pthread_t t;
        watching = pthread_create(&t, NULL, watch, NULL) == 0;
    }
    pthread_mutex_unlock(&lock);
    return slot < 0 ? NULL : (void *)(uintptr_t)(slot + 1);
}

int UnregisterDeviceNotification(void *handle)
{
    uintptr_t slot = (uintptr_t)handle;
    if (slot < 1 || slot > MAX_WINDOWS)
        return 0;
    pthread_mutex_lock(&lock);
    windows[slot - 1] = 0;
    pthread_mutex_unlock(&lock);
    return 1;
}
