/* Stands in for Windows advapi32.dll's LogonUser: checks a local Unix account's password (shadow + crypt); the token is its uid. */
#define _GNU_SOURCE
#include <crypt.h>
#include <pwd.h>
#include <shadow.h>
#include <stdint.h>
#include <string.h>

/* WinAPIs.cs declares LogonUser without CharSet (Ansi), which Mono marshals as UTF-8 char * on Linux.
   The domain (machine name) is ignored: only local accounts exist here. */
int LogonUser(const char *user, const char *domain, const char *password, int logonType, int logonProvider, intptr_t *token)
{
    char buf[4096], pbuf[4096];
    struct spwd sp, *spr = NULL;
    struct passwd pw, *pwr = NULL;
    struct crypt_data cd;
    const char *hash, *out;
    size_t n;
    unsigned char diff = 0;
    size_t i;

    (void)domain; (void)logonType; (void)logonProvider;
    if (token)
    {
        *token = 0;
    }
    if (!user || !*user || !password || !token)
    {
        return 0;
    }
    if (getpwnam_r(user, &pw, pbuf, sizeof pbuf, &pwr) != 0 || !pwr)
    {
        return 0;
    }
    hash = pwr->pw_passwd;
    if (getspnam_r(user, &sp, buf, sizeof buf, &spr) == 0 && spr)
    {
        hash = spr->sp_pwdp;
    }
    /* no password, locked ("!", "*") or shadowed without access ("x") */
    if (!hash || !*hash || *hash == '!' || *hash == '*' || strcmp(hash, "x") == 0)
    {
        return 0;
    }
    memset(&cd, 0, sizeof cd);
    out = crypt_r(password, hash, &cd);
    if (!out || *out == '*' || (n = strlen(hash)) != strlen(out))
    {
        return 0;
    }
    for (i = 0; i < n; i++)
    {
        diff |= (unsigned char)(out[i] ^ hash[i]);
    }
    if (diff)
    {
        return 0;
    }
    *token = (intptr_t)pwr->pw_uid;
    return 1;
}
