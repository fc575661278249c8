/* Stands in for Windows kernel32.dll's CloseHandle: LogonUser's token is a uid, so there is nothing to close. */
#include <stdint.h>

int CloseHandle(intptr_t handle)
{
    (void)handle;
    return 1;
}
