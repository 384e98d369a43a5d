/*
 * Stand-in for the Windows logon API (LogonUser in advapi32.dll, CloseHandle in kernel32.dll),
 * which is not on these machines. CourseRegistration.dll.config maps both DLLs to this library.
 * The logon is not checked: the token is the current user's uid, which Mono's WindowsIdentity
 * takes as a uid on Unix, so Impersonate and Undo keep the site's own user.
 */
#include <stdint.h>
#include <unistd.h>

int LogonUser(const void *user, const void *domain, const void *password, unsigned int logonType,
              unsigned int logonProvider, intptr_t *token)
{
    *token = (intptr_t)getuid();
    return 1;
}

int CloseHandle(intptr_t handle)
{
    return 1;
}
