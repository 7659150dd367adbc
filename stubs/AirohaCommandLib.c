/* Stand-in for AirohaCommandLib.dll: ResetDevice restarts the device in $STUB_STATE_DIR
 * (see stub_state.h), as the headset does after its update. */
#include <pthread.h>
#include "stub_state.h"

static void *restart(void *arg)
{
    uintptr_t id = (uintptr_t)arg;
    restart_device(HANDLE_VID(id), HANDLE_PID(id), 100);
    return NULL;
}

int ResetDevice(uint16_t vid, uint16_t pid)
{
    pthread_t t;
    if (!plugged(vid, pid))
        return 0;
    pthread_create(&t, NULL, restart, DEVICE_HANDLE(vid, pid));
    pthread_detach(t);
    return 1;
}
