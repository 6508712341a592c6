/*
 * Stand-in for winmm.dll (no sound device on these machines): PlaySound, as CWaveSound calls it,
 * plays nothing and appends one line per call to the file named by WINMM_STUB_LOG
 * (default /tmp/winmm-stub.log):
 *   play wav bytes=<size of the RIFF data> loop=<0|1> flags=0x..   (SND_MEMORY)
 *   stop flags=0x..                                                  (no sound: SND_PURGE)
 * Build: gcc -shared -fPIC -o libwinmm.so winmm.c ; Mono finds it for "winmm.dll" on LD_LIBRARY_PATH.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define SND_MEMORY 0x0004
#define SND_LOOP   0x0008

int PlaySound(const void *sound, void *hmod, unsigned int flags)
{
    const char *path = getenv("WINMM_STUB_LOG");
    FILE *f = fopen(path ? path : "/tmp/winmm-stub.log", "a");
    (void)hmod;
    if (f == NULL) return 0;
    if (sound == NULL) {
        fprintf(f, "stop flags=0x%x\n", flags);
    } else if ((flags & SND_MEMORY) && memcmp(sound, "RIFF", 4) == 0) {
        uint32_t size;
        memcpy(&size, (const char *)sound + 4, 4);
        fprintf(f, "play wav bytes=%u loop=%d flags=0x%x\n", size + 8, (flags & SND_LOOP) != 0, flags);
    } else {
        fprintf(f, "play %s flags=0x%x\n", (flags & SND_MEMORY) ? "data" : (const char *)sound, flags);
    }
    fclose(f);
    return 1;
}
