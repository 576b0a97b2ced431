/*
 * Stand-in for the external clip player process (LibVlcPlayer64.exe, run by the program as
 * LibVlcScreenerPlayer.exe). It renders no video; it only plays the protocol VLcPlayer.cs
 * speaks, with a playback clock in place of a real player.
 *
 * Usage: LibVlcPlayer64.exe -e <window handle, unused> -p <port>
 * Listens on 127.0.0.1:<port> at once and serves the program's one connection; it exits when
 * that connection closes or on "Shutdown". Commands are raw UTF-8 with no framing, so several
 * may arrive in one read or one may be split over reads:
 *   <Load>PATH</Load>...<DlChan>n</DlChan>  load a clip; replies <Info><Duration>TC</Duration></Info>
 *   play / stop / eject / Shutdown
 * While playing it sends <LTC>TC</LTC><PC>nnn</PC> (position in the clip, percent complete)
 * every 150 ms, each reply in one write under 255 bytes, and stops at the clip's end at 100%.
 * Duration and frame rate come from ffprobe; timecodes use the program's separators
 * (TcMath.cs): ':' 30, ';' 29.97 drop-frame, '.' 25, ',' 24, '\'' 23.976.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <signal.h>
#include <time.h>
#include <unistd.h>
#include <poll.h>
#include <sys/wait.h>
#include <sys/socket.h>
#include <netinet/in.h>
#include <netinet/tcp.h>
#include <arpa/inet.h>

#define TICK_MS 150

static int conn = -1;
static int loaded, playing;
static char sep = ';';
static double rate = 29.97;       /* the rate the separator stands for */
static double dur, pos, play_t0, play_pos0;

static double now(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec + ts.tv_nsec / 1e9;
}

static void reply(const char *msg)
{
    if (send(conn, msg, strlen(msg), MSG_NOSIGNAL) < 0)
        exit(0);
}

/* Frames to "HH:MM:SS?FF" the way TcMath.Frames2TcEx counts them. */
static void frames2tc(long x, char *out)
{
    long hour = 107892, min = 1798, fps = 30;
    switch (sep)
    {
    case ':': hour = 108000; min = 1800; break;
    case '.': hour = 90000; min = 1500; fps = 25; break;
    case ',': case '\'': hour = 86400; min = 1440; fps = 24; break;
    }
    long h = (x / hour) % 24, m = 0;
    x %= hour;
    if (sep == ';')
    {
        m = x / 17982 * 10;
        x %= 17982;
        while (x > 1799)
        {
            m++;
            x -= min;
        }
    }
    else
    {
        m = x / min;
        x %= min;
    }
    sprintf(out, "%02ld:%02ld:%02ld%c%02ld", h, m, x / fps, sep, x % fps);
}

static void secs2tc(double s, char *out)
{
    frames2tc((long)(s * rate + 1e-6), out);
}

/* Runs ffprobe on the clip; sets dur, sep and rate. Returns 0 when it gives no duration. */
static int probe(const char *path)
{
    int fd[2];
    if (pipe(fd) < 0)
        return 0;
    pid_t pid = fork();
    if (pid == 0)
    {
        dup2(fd[1], 1);
        close(fd[0]);
        close(fd[1]);
        execlp("ffprobe", "ffprobe", "-v", "error", "-select_streams", "v:0",
               "-show_entries", "stream=r_frame_rate:format=duration", "-of", "default=nw=1",
               path, (char *)NULL);
        _exit(127);
    }
    close(fd[1]);
    char out[1024];
    size_t n = 0;
    ssize_t r;
    while (n < sizeof out - 1 && (r = read(fd[0], out + n, sizeof out - 1 - n)) > 0)
        n += r;
    out[n] = 0;
    close(fd[0]);
    if (pid > 0)
        waitpid(pid, NULL, 0);

    double d = -1, fr = 0, num, den;
    char *p;
    if ((p = strstr(out, "duration=")) && sscanf(p + 9, "%lf", &d) != 1)
        d = -1;
    if ((p = strstr(out, "r_frame_rate=")) && sscanf(p + 13, "%lf/%lf", &num, &den) == 2 && den > 0)
        fr = num / den;
    if (d < 0)
        return 0;
    dur = d;
    /* As TcMath: rates above 30 count frames as fields (50 -> 25, 59.94 -> 29.97), and the
       whole part of the rate picks the separator (TcMath.Fps2Sep), drop-frame when unknown. */
    if (fr > 30.5)
        fr /= 2;
    switch ((int)fr)
    {
    case 30: sep = ':'; rate = 30; break;
    case 25: sep = '.'; rate = 25; break;
    case 24: sep = ','; rate = 24; break;
    case 23: sep = '\''; rate = 24000.0 / 1001; break;
    default: sep = ';'; rate = 30000.0 / 1001; break;
    }
    return 1;
}

/* Moves pos on to the playback clock; stops at the end of the clip. */
static void advance(void)
{
    pos = play_pos0 + (now() - play_t0);
    if (pos >= dur)
    {
        pos = dur;
        playing = 0;
    }
}

static void send_position(void)
{
    char tc[16], msg[64];
    secs2tc(pos, tc);
    int pc = dur > 0 ? (int)(pos * 100 / dur) : 100;
    snprintf(msg, sizeof msg, "<LTC>%s</LTC><PC>%03d</PC>", tc, pc > 100 ? 100 : pc);
    reply(msg);
}

static void load(const char *path)
{
    char tc[16], msg[64];
    playing = 0;
    pos = 0;
    loaded = probe(path);
    if (!loaded)
    {
        fprintf(stderr, "player: cannot read %s\n", path);
        return;
    }
    secs2tc(dur, tc);
    snprintf(msg, sizeof msg, "<Info><Duration>%s</Duration></Info>", tc);
    reply(msg);
}

/* Takes whole commands off the front of buf; returns how many bytes were used. */
static size_t run_commands(char *buf, size_t len)
{
    static const char *words[] = { "play", "stop", "eject", "Shutdown", "<Load>" };
    size_t used = 0;
    while (used < len)
    {
        char *s = buf + used;
        size_t left = len - used, i, wl = 0;
        int partial = 0;
        for (i = 0; i < 5; i++)
        {
            wl = strlen(words[i]);
            if (left >= wl && !memcmp(s, words[i], wl))
                break;
            if (left < wl && !memcmp(s, words[i], left))
                partial = 1;
        }
        if (i == 5)
        {
            if (partial)
                break;          /* wait for the rest of the word */
            used++;             /* not a command: skip a byte */
            continue;
        }
        if (i == 4)
        {
            char *end = strstr(s, "</DlChan>"), *pe = strstr(s, "</Load>");
            if (!end || !pe || pe > end)
                break;          /* the load command is not complete yet */
            *pe = 0;
            load(s + 6);
            used += end + 9 - s;
            continue;
        }
        used += wl;
        if (i == 0 && loaded && !playing)
        {
            if (pos >= dur)
                pos = 0;        /* play after the end starts over */
            playing = 1;
            play_t0 = now();
            play_pos0 = pos;
        }
        else if (i == 1 && playing)
        {
            advance();
            playing = 0;
        }
        else if (i == 2)
            playing = loaded = 0, pos = 0;
        else if (i == 3)
            exit(0);
    }
    return used;
}

int main(int argc, char **argv)
{
    int port = 6056;
    for (int i = 1; i + 1 < argc; i++)
        if (!strcmp(argv[i], "-p"))
            port = atoi(argv[++i]);

    int ls = socket(AF_INET, SOCK_STREAM, 0), one = 1;
    struct sockaddr_in a = { 0 };
    a.sin_family = AF_INET;
    a.sin_port = htons(port);
    a.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    setsockopt(ls, SOL_SOCKET, SO_REUSEADDR, &one, sizeof one);
    if (bind(ls, (struct sockaddr *)&a, sizeof a) < 0 || listen(ls, 1) < 0)
    {
        perror("player: listen");
        return 1;
    }
    conn = accept(ls, NULL, NULL);
    if (conn < 0)
        return 1;
    close(ls);
    setsockopt(conn, IPPROTO_TCP, TCP_NODELAY, &one, sizeof one);

    char buf[8192];
    size_t len = 0;
    double next_tick = 0;
    for (;;)
    {
        int wait_ms = -1;
        if (playing)
        {
            double t = now();
            if (t >= next_tick)
            {
                advance();
                send_position();
                next_tick = t + TICK_MS / 1000.0;
            }
            if (playing)
                wait_ms = (int)((next_tick - t) * 1000) + 1;
        }
        struct pollfd pf = { conn, POLLIN, 0 };
        if (poll(&pf, 1, wait_ms) <= 0)
            continue;
        ssize_t r = recv(conn, buf + len, sizeof buf - 1 - len, 0);
        if (r <= 0)
            return 0;           /* the program closed the connection */
        len += r;
        buf[len] = 0;
        size_t used = run_commands(buf, len);
        if (used == 0 && len == sizeof buf - 1)
            used = len;         /* an overlong partial command is dropped */
        memmove(buf, buf + used, len - used);
        len -= used;
        buf[len] = 0;
    }
}
