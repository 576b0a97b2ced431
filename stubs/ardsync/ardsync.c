/*
 * Stand-in for the LTC reader device library (ArduinoSync64.dll; here libArduinoSync64.so).
 * No reader hardware is attached: the "read" timecode is the time of day at 30 fps, and the
 * device never reports a licence string, so the program's licence check on it stays closed.
 * Strings are UTF-16LE and NUL-terminated (Marshal.PtrToStringUni); wchar_t is 32-bit on Linux,
 * so 16-bit code units are used.
 */
#include <stdint.h>
#include <stdio.h>
#include <time.h>

static int64_t handle;

/* Any port above 0 "opens"; 0 or below means not configured. */
int64_t StartArdSync(int64_t cPort)
{
    handle = cPort > 0 ? cPort : 0;
    return handle;
}

void StopArdSync(void)
{
    handle = 0;
}

/* Polled every 15 ms from a background thread. Each thread gets its own buffer, so a string
   handed out stays intact until that thread calls again. */
const uint16_t *GetArdLtc64(void)
{
    static _Thread_local uint16_t out[12];
    struct timespec ts;
    struct tm tm;
    char tc[16];

    clock_gettime(CLOCK_REALTIME, &ts);
    localtime_r(&ts.tv_sec, &tm);
    snprintf(tc, sizeof tc, "%02d:%02d:%02d:%02d", tm.tm_hour, tm.tm_min, tm.tm_sec,
             (int)(ts.tv_nsec / (1000000000L / 30)) % 30);
    for (int i = 0; i < 12; i++)
        out[i] = (uint8_t)tc[i];
    return out;
}

/* No licence string, ever. */
const uint16_t *GetArdLicense64(void)
{
    return NULL;
}
