/* Stand-in for kernel32.dll when AppManager runs under Mono on Linux (built into libkernel32.so).
 * Exports only the entry points the program imports. The desktop list view of the user32 stand-in
 * lives in this process, so "another process's memory" is this process's own. */
#include <stdlib.h>
#include <string.h>
#include <stdint.h>
#include <unistd.h>

void *GetModuleHandleA(const char *name) { return (void *)0x400000; }
void *OpenProcess(unsigned access, int inherit, unsigned pid) { return pid == (unsigned)getpid() ? (void *)0x30030 : 0; }
int CloseHandle(void *h) { return 1; }
void *VirtualAllocEx(void *proc, void *addr, size_t size, unsigned type, unsigned protect) { return calloc(1, size); }
int VirtualFreeEx(void *proc, void *addr, size_t size, unsigned type) { free(addr); return 1; }

int ReadProcessMemory(void *proc, const void *addr, void *buf, size_t size, size_t *done)
{
    memcpy(buf, addr, size);
    if (done) *done = size;
    return 1;
}

int WriteProcessMemory(void *proc, void *addr, const void *buf, size_t size, size_t *done)
{
    memcpy(addr, buf, size);
    if (done) *done = size;
    return 1;
}
