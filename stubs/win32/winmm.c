/* Stands in for winmm.dll (Windows multimedia) when the program runs under Mono: two audio output
   devices, a headphone and speakers, as waveOutGetNumDevs / waveOutGetDevCapsW report them. */
#include <stdint.h>
#include <string.h>
#include <uchar.h>

typedef struct {
    uint16_t wMid, wPid;
    uint32_t vDriverVersion;
    char16_t szPname[32];
    uint32_t dwFormats;
    uint16_t wChannels, wReserved1;
    uint32_t dwSupport;
} WAVEOUTCAPSW;

static const char16_t *names[] = { u"ヘッドホン (USB Audio Device)", u"スピーカー (Realtek(R) Audio)" };

uint32_t waveOutGetNumDevs(void) { return 2; }

uint32_t waveOutGetDevCapsW(uintptr_t id, WAVEOUTCAPSW *caps, uint32_t size)
{
    if (id >= 2) return 2; /* MMSYSERR_BADDEVICEID */
    if (caps == NULL || size < sizeof(WAVEOUTCAPSW)) return 11; /* MMSYSERR_INVALPARAM */
    memset(caps, 0, sizeof(WAVEOUTCAPSW));
    for (int i = 0; names[id][i] && i < 31; i++) caps->szPname[i] = names[id][i];
    caps->wChannels = 2;
    return 0;
}
