/* Stand-in for hub4com.exe, the Windows serial hub of com0com: prints its arguments and
   stays running until it is killed, as the real hub does while it routes the ports. */
#include <stdio.h>
#include <unistd.h>
int main(int argc, char **argv)
{
    printf("hub4com:");
    for (int i = 1; i < argc; i++) printf(" %s", argv[i]);
    printf("\n");
    fflush(stdout);
    for (;;) pause();
}
