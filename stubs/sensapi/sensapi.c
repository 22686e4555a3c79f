/* Stand-in for the Windows system library sensapi.dll: only IsNetworkAlive, which
   NetworkCenter.IsConnected calls. It reports whether any network interface is up;
   loopback counts, so a server on 127.0.0.1 is reachable. Mapped for Mono by solroLor.dll.config. */
#include <ifaddrs.h>
#include <net/if.h>

int IsNetworkAlive(int *flags)
{
    struct ifaddrs *list, *i;
    int up = 0;
    if (getifaddrs(&list) != 0)
        return 0;
    for (i = list; i != 0; i = i->ifa_next)
        if (i->ifa_flags & IFF_UP)
            up = 1;
    freeifaddrs(list);
    if (flags)
        *flags = up; /* NETWORK_ALIVE_LAN */
    return up;
}
