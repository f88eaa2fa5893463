/* Stand-in for kernel32.dll when AppManager runs under Mono on Linux (built into libkernel32.so).
 * Exports only the entry points the program imports. */
void *GetModuleHandleA(const char *name) { return (void *)0x400000; }
