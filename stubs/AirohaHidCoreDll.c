/* Stand-in for AirohaHidCoreDll.dll, the SDK that updates the dongle, control hub and headset
 * (the exports Form_Update reaches). Devices and versions come from $STUB_STATE_DIR (see
 * stub_state.h). Results reach the program through the INIT_PARAM's result_cb from the SDK's own
 * threads, as the real SDK's do. A session reports CONNECT once it has connected to its device;
 * a version query answers BATTERY_LEVEL_LOW instead while the device's battery is below the level
 * SetBatteryLevelEx gave (20 until then); a device unplugged during a transfer makes it report
 * STATUS_DISCONNECT. ApplyNewFirmwareEx restarts the device with the version at the start of the
 * received agent image and reports CONNECT when the device is back, if the session is still
 * open. */
#include <pthread.h>
#include "stub_state.h"

#pragma pack(push, 1)
typedef struct {
    int msgID;
    int statusCode;
    double extra1;
    double extra2;
    char extra3[512];
} Result;
typedef void (*log_cb_t)(int level, const char *log);
typedef void (*result_cb_t)(Result result);
typedef struct {
    uint16_t vid;
    uint16_t pid;
    int conn_dev_type;
    int target_dev_type;
    log_cb_t log_cb;
    result_cb_t result_cb;
} INIT_PARAM;
#pragma pack(pop)

enum { PROGRESS = 10000, QUERY_SINGLE_FOTA_INFO = 10003, QUERY_DUAL_FOTA_INFO = 10004, CONNECT = 10008, DFU_FAIL = 10013 };
enum { STATUS_SUCCESS = 0, STATUS_FAIL = 4, STATUS_CONNECT = 7, STATUS_DISCONNECT = 8, STATUS_NOTIFY = 9 };
enum { TARGET_DUAL = 4 };

#define MAX_SESSIONS 8
typedef struct {
    int used;
    INIT_PARAM param;
    int target;
    int battery_level;
    char agent[1024];
    char partner[1024];
    char received_version[64];
    volatile int stop;
} Session;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static Session sessions[MAX_SESSIONS];
static int generation;

typedef struct {
    int handle;
    int generation;
    void (*work)(int handle, int generation);
} Job;

/* Calls the session's result callback unless the SDK was closed since the job began. */
static int report(int handle, int gen, int msg, int status, const char *text)
{
    int alive;
    pthread_mutex_lock(&lock);
    Session *s = &sessions[handle - 1];
    alive = gen == generation && s->used;
    if (alive) {
        Result r;
        memset(&r, 0, sizeof r);
        r.msgID = msg;
        r.statusCode = status;
        snprintf(r.extra3, sizeof r.extra3, "%s", text);
        if (s->param.log_cb)
            s->param.log_cb(1, text);
        s->param.result_cb(r);
    }
    pthread_mutex_unlock(&lock);
    return alive;
}

static void *run_job(void *arg)
{
    Job *job = arg;
    usleep(50 * 1000);
    job->work(job->handle, job->generation);
    free(job);
    return NULL;
}

static void start_job(int handle, void (*work)(int, int))
{
    Job *job = malloc(sizeof *job);
    pthread_t t;
    pthread_mutex_lock(&lock);
    job->handle = handle;
    job->generation = generation;
    job->work = work;
    pthread_mutex_unlock(&lock);
    pthread_create(&t, NULL, run_job, job);
    pthread_detach(t);
}

static int session_open(int handle, int gen)
{
    pthread_mutex_lock(&lock);
    int result = gen == generation && sessions[handle - 1].used;
    pthread_mutex_unlock(&lock);
    return result;
}

static int valid(int handle)
{
    return handle >= 1 && handle <= MAX_SESSIONS && sessions[handle - 1].used;
}

static void connected(int handle, int gen)
{
    report(handle, gen, CONNECT, STATUS_CONNECT, "CONNECTED");
}

static void dfu_info(int handle, int gen)
{
    Session *s = &sessions[handle - 1];
    char version[64], text[128], battery[16];
    state_read(s->param.vid, s->param.pid, "version", version, sizeof version);
    if (state_read(s->param.vid, s->param.pid, "battery", battery, sizeof battery) && atoi(battery) < s->battery_level)
        snprintf(version, sizeof version, "BATTERY_LEVEL_LOW");
    if (s->target == TARGET_DUAL) {
        snprintf(text, sizeof text, "Agent %s", version);
        report(handle, gen, QUERY_DUAL_FOTA_INFO, STATUS_SUCCESS, text);
    } else {
        report(handle, gen, QUERY_SINGLE_FOTA_INFO, STATUS_SUCCESS, version);
    }
}

static void transfer(int handle, int gen)
{
    Session *s = &sessions[handle - 1];
    size_t len = 0, partner_len = 0;
    unsigned char *agent = read_file(s->agent, &len);
    unsigned char *partner = s->target == TARGET_DUAL ? read_file(s->partner, &partner_len) : NULL;
    if (!agent || len == 0 || (s->target == TARGET_DUAL && (!partner || partner_len == 0))) {
        report(handle, gen, DFU_FAIL, STATUS_FAIL, "READ_FILE_FAIL");
    } else {
        image_version(agent, len, s->received_version, sizeof s->received_version);
        for (int percent = 0; percent <= 100; percent += 10) {
            if (s->stop || !plugged(s->param.vid, s->param.pid)) {
                report(handle, gen, DFU_FAIL, STATUS_DISCONNECT, "DEVICE_DISCONNECTED");
                break;
            }
            char text[8];
            snprintf(text, sizeof text, "%d", percent);
            if (!report(handle, gen, PROGRESS, STATUS_NOTIFY, text))
                break;
            usleep(150 * 1000);
        }
    }
    free(agent);
    free(partner);
}

static void apply(int handle, int gen)
{
    Session *s = &sessions[handle - 1];
    unsigned vid = s->param.vid, pid = s->param.pid;
    state_write(vid, pid, "version", s->received_version);
    restart_device(vid, pid, 100);
    while (!plugged(vid, pid)) {
        if (!session_open(handle, gen))
            return;
        usleep(100 * 1000);
    }
    usleep(300 * 1000);
    connected(handle, gen);
}

int InitializeAirohaSDKEx(INIT_PARAM param)
{
    if (!plugged(param.vid, param.pid))
        return -1;
    pthread_mutex_lock(&lock);
    int handle = 0;
    for (int i = 0; i < MAX_SESSIONS && !handle; i++)
        if (!sessions[i].used)
            handle = i + 1;
    if (handle) {
        memset(&sessions[handle - 1], 0, sizeof(Session));
        sessions[handle - 1].used = 1;
        sessions[handle - 1].param = param;
        sessions[handle - 1].target = param.target_dev_type;
        sessions[handle - 1].battery_level = 20;
    }
    pthread_mutex_unlock(&lock);
    if (!handle)
        return -1;
    start_job(handle, connected);
    return 0;
}

int GetDeviceHandleEx(INIT_PARAM param)
{
    int handle = -1;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < MAX_SESSIONS; i++)
        if (sessions[i].used && sessions[i].param.vid == param.vid && sessions[i].param.pid == param.pid)
            handle = i + 1;
    pthread_mutex_unlock(&lock);
    return handle;
}

void CloseAirohaSDKEx(void)
{
    pthread_mutex_lock(&lock);
    generation++;
    for (int i = 0; i < MAX_SESSIONS; i++) {
        sessions[i].stop = 1;
        sessions[i].used = 0;
    }
    pthread_mutex_unlock(&lock);
}

void RequestDFUInfoEx(int handle)
{
    if (valid(handle))
        start_job(handle, dfu_info);
}

void SetTargetDeviceEx(int handle, uint8_t target)
{
    if (valid(handle))
        sessions[handle - 1].target = target;
}

void SetBatteryLevelEx(int handle, int level)
{
    if (valid(handle))
        sessions[handle - 1].battery_level = level;
}

void SetDfuAgentFilepathEx(int handle, const char *path)
{
    if (valid(handle))
        snprintf(sessions[handle - 1].agent, sizeof sessions[0].agent, "%s", path);
}

void SetDfuPartnerFilepathEx(int handle, const char *path)
{
    if (valid(handle))
        snprintf(sessions[handle - 1].partner, sizeof sessions[0].partner, "%s", path);
}

void StartDataTransferEx(int handle)
{
    if (valid(handle)) {
        sessions[handle - 1].stop = 0;
        start_job(handle, transfer);
    }
}

void ApplyNewFirmwareEx(int handle, int battery_level)
{
    (void)battery_level;
    if (valid(handle))
        start_job(handle, apply);
}

void StopDataTransferEx(int handle)
{
    if (valid(handle))
        sessions[handle - 1].stop = 1;
}
