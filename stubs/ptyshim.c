/* Stand-in for the device hardware (not the maker's firmware): an LD_PRELOAD shim that lets
 * Mono's System.IO.Ports.SerialPort open the pseudo-terminal the device stand-in creates.
 * Mono 6.8 sets DTR/RTS with TIOCMGET/TIOCMSET, which a pty refuses; on a pty (and only when the
 * real call fails) this shim makes the modem-line ioctls and tcsetattr succeed and remembers the
 * line bits. Build: gcc -shared -fPIC -o stubs/ptyshim.so stubs/ptyshim.c -ldl
 * Use:   LD_PRELOAD=$PWD/stubs/ptyshim.so mono iConfig.exe */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <string.h>
#include <sys/ioctl.h>
#include <sys/stat.h>
#include <sys/sysmacros.h>
#include <termios.h>
#include <linux/serial.h>

static int modem_bits = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;

/* Unix98 pty slaves have majors 136..143; the master (/dev/ptmx) is 5:2. */
static int is_pty(int fd)
{
    struct stat st;
    if (fstat(fd, &st) != 0 || !S_ISCHR(st.st_mode))
        return 0;
    unsigned maj = major(st.st_rdev), min = minor(st.st_rdev);
    return (maj >= 136 && maj <= 143) || (maj == 5 && min == 2);
}

int ioctl(int fd, unsigned long req, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, req);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int r = real_ioctl(fd, req, arg);
    if (r != -1 || !is_pty(fd))
        return r;
    const int fixed = TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
    switch (req) {
    case TIOCMGET:
        if (arg) *(int *)arg = modem_bits;
        break;
    case TIOCMSET:
        if (arg) modem_bits = *(int *)arg | fixed;
        break;
    case TIOCMBIS:
        if (arg) modem_bits |= *(int *)arg;
        break;
    case TIOCMBIC:
        if (arg) modem_bits = (modem_bits & ~*(int *)arg) | fixed;
        break;
    case TIOCGSERIAL:
        if (arg) memset(arg, 0, sizeof(struct serial_struct));
        break;
    case TIOCSSERIAL:
        break;
    default:
        return r;
    }
    errno = 0;
    return 0;
}

int tcsetattr(int fd, int act, const struct termios *t)
{
    static int (*real_tcsetattr)(int, int, const struct termios *);
    if (!real_tcsetattr)
        real_tcsetattr = (int (*)(int, int, const struct termios *))dlsym(RTLD_NEXT, "tcsetattr");
    int r = real_tcsetattr(fd, act, t);
    if (r == -1 && is_pty(fd)) {
        errno = 0;
        return 0;
    }
    return r;
}
