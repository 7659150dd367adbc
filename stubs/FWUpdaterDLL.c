/* Stand-in for FWUpdaterDLL.dll: delay(ms) waits that many milliseconds. */
#include <unistd.h>

void delay(float duration)
{
    usleep((useconds_t)(duration * 1000));
}
