/* Stand-in for dxva2.dll (Windows monitor configuration API): one physical monitor whose
   brightness (0..100, starting at 50) is kept in memory; each change is printed to stderr. */
#include <stdio.h>
#include <string.h>

typedef struct { void *hPhysicalMonitor; unsigned short szPhysicalMonitorDescription[128]; } PHYSICAL_MONITOR;

static unsigned int brightness = 50;

int GetNumberOfPhysicalMonitorsFromHMONITOR(void *hMonitor, unsigned int *count)
{
    *count = 1;
    return 1;
}

int GetPhysicalMonitorsFromHMONITOR(void *hMonitor, unsigned int size, PHYSICAL_MONITOR *monitors)
{
    if (size < 1) return 0;
    memset(&monitors[0], 0, sizeof(PHYSICAL_MONITOR));
    monitors[0].hPhysicalMonitor = (void *)1;
    return 1;
}

int GetMonitorBrightness(void *hMonitor, unsigned int *min, unsigned int *cur, unsigned int *max)
{
    *min = 0;
    *cur = brightness;
    *max = 100;
    return 1;
}

int SetMonitorBrightness(void *hMonitor, unsigned int value)
{
    if (value > 100) return 0;
    brightness = value;
    fprintf(stderr, "monitor brightness: %u\n", value);
    return 1;
}

int DestroyPhysicalMonitors(unsigned int size, PHYSICAL_MONITOR *monitors)
{
    return 1;
}
