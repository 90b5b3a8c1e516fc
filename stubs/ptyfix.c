/* LD_PRELOAD helper for Mono's SerialPort on a pseudo-terminal (the desk stand-in's socat pair):
   the modem-line ioctls that a pty does not support answer 0 instead of ENOTTY, and a pty that
   keeps 8 data bits without parity (all it can do) is taken as set to the parity and data bits
   asked for, as a serial port would be. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <termios.h>
int ioctl(int fd, unsigned long req, ...)
{
    static int (*real)(int, unsigned long, void *);
    va_list ap;
    va_start(ap, req);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real) real = dlsym(RTLD_NEXT, "ioctl");
    int r = real(fd, req, arg);
    if (r < 0 && errno == ENOTTY &&
        (req == TIOCMGET || req == TIOCMSET || req == TIOCMBIS || req == TIOCMBIC)) {
        if (req == TIOCMGET) *(int *)arg = 0;
        return 0;
    }
    return r;
}
int tcsetattr(int fd, int act, const struct termios *t)
{
    static int (*real)(int, int, const struct termios *);
    if (!real) real = dlsym(RTLD_NEXT, "tcsetattr");
    int r = real(fd, act, t);
    if (r < 0 && errno == EINVAL) {
        struct termios p = *t;
        p.c_cflag = (p.c_cflag & ~(PARENB | PARODD | CSIZE)) | CS8;
        r = real(fd, act, &p);
    }
    return r;
}
