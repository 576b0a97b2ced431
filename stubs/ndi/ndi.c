/* Stand-in for the NDI runtime library (Processing.NDI.Lib / libndi), exporting the SDK's C names.
 * A working NDI for this one machine: each sender listens on 127.0.0.1 on an ephemeral TCP port
 * and announces itself with one file (name, groups, port) in /tmp/ndi-standin-<uid>/; finders
 * list those files, receivers connect by source name (retrying in the background). Video, audio
 * and metadata frames go from sender to receivers, metadata also back from receivers to the sender.
 * The audio helpers convert between float planar and 16-bit interleaved for real. */
#define _GNU_SOURCE
#include "ndi.h"

#include <ctype.h>
#include <dirent.h>
#include <errno.h>
#include <math.h>
#include <netinet/in.h>
#include <netinet/tcp.h>
#include <pthread.h>
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/stat.h>
#include <sys/uio.h>
#include <time.h>
#include <unistd.h>

#define EXPORT __attribute__((visibility("default")))
#define MAX_VIDEO_QUEUE 5     /* undelivered video frames per receiver; the oldest is dropped */
#define MAX_OTHER_QUEUE 100   /* undelivered audio or metadata frames per kind */
#define MAX_PACKET (256u << 20)

/* ---------- helpers ---------- */

static int64_t mono_ns(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return (int64_t)t.tv_sec * 1000000000 + t.tv_nsec;
}

/* SDK timestamps and synthesized timecodes are in 100 ns units. */
static int64_t now_100ns(void)
{
    struct timespec t;
    clock_gettime(CLOCK_REALTIME, &t);
    return (int64_t)t.tv_sec * 10000000 + t.tv_nsec / 100;
}

static void sleep_until(int64_t target_ns)
{
    struct timespec t = { target_ns / 1000000000, target_ns % 1000000000 };
    while (clock_nanosleep(CLOCK_MONOTONIC, TIMER_ABSTIME, &t, NULL) == EINTR)
    {
    }
}

static void init_cond(pthread_cond_t *c)
{
    pthread_condattr_t a;
    pthread_condattr_init(&a);
    pthread_condattr_setclock(&a, CLOCK_MONOTONIC);
    pthread_cond_init(c, &a);
    pthread_condattr_destroy(&a);
}

/* Waits on c until deadline (monotonic ns); returns false once the deadline has passed. */
static bool wait_until(pthread_cond_t *c, pthread_mutex_t *m, int64_t deadline)
{
    if (mono_ns() >= deadline)
    {
        return false;
    }
    struct timespec t = { deadline / 1000000000, deadline % 1000000000 };
    pthread_cond_timedwait(c, m, &t);
    return true;
}

static char host[256], dir[64];

static void init_names(void)
{
    if (gethostname(host, sizeof host - 1) != 0 || !host[0])
    {
        strcpy(host, "LOCALHOST");
    }
    host[strcspn(host, ".")] = 0;
    for (char *p = host; *p; p++)
    {
        *p = (char)toupper((unsigned char)*p);
    }
    snprintf(dir, sizeof dir, "/tmp/ndi-standin-%u", (unsigned)getuid());
    mkdir(dir, 0700);
}

/* Upper-case short host name, as the SDK shows it in "HOST (name)". */
static const char *host_name(void)
{
    static pthread_once_t once = PTHREAD_ONCE_INIT;
    pthread_once(&once, init_names);
    return host;
}

/* Source names and addresses handed out by finders stay valid for the life of the process
 * (a superset of the SDK's "until the next call"); there are only a few distinct ones. */
static const char *intern(const char *s)
{
    static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
    static struct str { struct str *next; char s[]; } *all;
    pthread_mutex_lock(&lock);
    struct str *p = all;
    while (p && strcmp(p->s, s) != 0)
    {
        p = p->next;
    }
    if (!p && (p = malloc(sizeof *p + strlen(s) + 1)))
    {
        strcpy(p->s, s);
        p->next = all;
        all = p;
    }
    pthread_mutex_unlock(&lock);
    return p ? p->s : "";
}

static int read_all(int fd, void *buf, size_t n)
{
    char *p = buf;
    while (n > 0)
    {
        ssize_t r = recv(fd, p, n, 0);
        if (r < 0 && errno == EINTR)
        {
            continue;
        }
        if (r <= 0)
        {
            return -1;
        }
        p += r;
        n -= (size_t)r;
    }
    return 0;
}

/* Writes all of iov (modified in place). A socket send timeout bounds how long a stalled peer can block. */
static int write_iov(int fd, struct iovec *iov, int cnt)
{
    while (cnt > 0)
    {
        struct msghdr m = { .msg_iov = iov, .msg_iovlen = (size_t)cnt };
        ssize_t w = sendmsg(fd, &m, MSG_NOSIGNAL);
        if (w < 0 && errno == EINTR)
        {
            continue;
        }
        if (w <= 0)
        {
            return -1;
        }
        while (cnt > 0 && (size_t)w >= iov->iov_len)
        {
            w -= (ssize_t)iov->iov_len;
            iov++;
            cnt--;
        }
        if (cnt > 0)
        {
            iov->iov_base = (char *)iov->iov_base + w;
            iov->iov_len -= (size_t)w;
        }
    }
    return 0;
}

static void set_sock_opts(int fd)
{
    struct timeval tv = { 2, 0 };
    int one = 1;
    setsockopt(fd, SOL_SOCKET, SO_SNDTIMEO, &tv, sizeof tv);
    setsockopt(fd, IPPROTO_TCP, TCP_NODELAY, &one, sizeof one);
}

/* ---------- wire format (same machine, native byte order) ---------- */

typedef struct { uint32_t type, len; } wire_hdr;   /* len = bytes after this header */
typedef struct
{
    int32_t xres, yres, fourcc, rate_n, rate_d;
    float aspect;
    int32_t format, stride, data_len, meta_len;
    int64_t timecode, timestamp;
} wire_video;                                       /* then data_len bytes, then meta_len bytes */
typedef struct
{
    int32_t sample_rate, no_channels, no_samples, meta_len;
    int64_t timecode, timestamp;
} wire_audio;                                       /* then channels*samples floats, then metadata */
typedef struct
{
    int64_t timecode;
    int32_t len, pad;
} wire_meta;                                        /* then len bytes (with NUL) */

/* One received frame, kept in arrival order. Each frame's data and metadata share one malloc
 * block starting at p_data, so freeing a frame needs nothing but free(p_data). */
typedef struct qframe
{
    struct qframe *next;
    int type;
    union
    {
        NDIlib_video_frame_v2_t v;
        NDIlib_audio_frame_v2_t a;
        NDIlib_metadata_frame_t m;
    };
} qframe;

typedef struct
{
    qframe *head, *tail;
    int count[4];
} fqueue;

static void *frame_data(qframe *f)
{
    return f->type == NDIlib_frame_type_video ? (void *)f->v.p_data
         : f->type == NDIlib_frame_type_audio ? (void *)f->a.p_data : (void *)f->m.p_data;
}

/* Unlinks the oldest frame whose kind is in mask (bit 1 << type). */
static qframe *q_take(fqueue *q, int mask)
{
    qframe **pp = &q->head, *prev = NULL;
    while (*pp && !(mask & (1 << (*pp)->type)))
    {
        prev = *pp;
        pp = &(*pp)->next;
    }
    qframe *f = *pp;
    if (f)
    {
        *pp = f->next;
        if (q->tail == f)
        {
            q->tail = prev;
        }
        q->count[f->type]--;
    }
    return f;
}

/* Appends f; over the bound, the oldest frame of that kind is dropped. */
static void q_push(fqueue *q, qframe *f)
{
    f->next = NULL;
    if (q->tail)
    {
        q->tail->next = f;
    }
    else
    {
        q->head = f;
    }
    q->tail = f;
    if (++q->count[f->type] > (f->type == NDIlib_frame_type_video ? MAX_VIDEO_QUEUE : MAX_OTHER_QUEUE))
    {
        qframe *old = q_take(q, 1 << f->type);
        free(frame_data(old));
        free(old);
    }
}

static void q_clear(fqueue *q)
{
    while (q->head)
    {
        qframe *f = q->head;
        q->head = f->next;
        free(frame_data(f));
        free(f);
    }
    memset(q, 0, sizeof *q);
}

/* Reads one packet into a new frame; NULL when the connection is gone or sends garbage. */
static qframe *read_packet(int fd)
{
    wire_hdr h;
    if (read_all(fd, &h, sizeof h) != 0 || h.len > MAX_PACKET)
    {
        return NULL;
    }
    qframe *f = calloc(1, sizeof *f);
    char *buf = NULL;
    size_t sub = h.type == NDIlib_frame_type_video ? sizeof(wire_video)
               : h.type == NDIlib_frame_type_audio ? sizeof(wire_audio)
               : h.type == NDIlib_frame_type_metadata ? sizeof(wire_meta) : 0;
    union { wire_video v; wire_audio a; wire_meta m; } w;
    if (!f || sub == 0 || h.len < sub || read_all(fd, &w, sub) != 0)
    {
        goto bad;
    }
    size_t body = h.len - sub;
    if (!(buf = malloc(body + 1)) || read_all(fd, buf, body) != 0)
    {
        goto bad;
    }
    buf[body] = 0;
    f->type = (int)h.type;
    if (h.type == NDIlib_frame_type_video)
    {
        if (w.v.data_len < 0 || w.v.meta_len < 0 || (size_t)w.v.data_len + (size_t)w.v.meta_len != body)
        {
            goto bad;
        }
        f->v = (NDIlib_video_frame_v2_t){ .xres = w.v.xres, .yres = w.v.yres, .FourCC = w.v.fourcc,
            .frame_rate_N = w.v.rate_n, .frame_rate_D = w.v.rate_d, .picture_aspect_ratio = w.v.aspect,
            .frame_format_type = w.v.format, .timecode = w.v.timecode, .p_data = (uint8_t *)buf,
            .line_stride_in_bytes = w.v.stride, .p_metadata = w.v.meta_len ? buf + w.v.data_len : NULL,
            .timestamp = w.v.timestamp };
    }
    else if (h.type == NDIlib_frame_type_audio)
    {
        size_t data = (size_t)w.a.no_channels * (size_t)w.a.no_samples * 4;
        if (w.a.no_channels < 0 || w.a.no_samples < 0 || w.a.meta_len < 0 || data + (size_t)w.a.meta_len != body)
        {
            goto bad;
        }
        f->a = (NDIlib_audio_frame_v2_t){ .sample_rate = w.a.sample_rate, .no_channels = w.a.no_channels,
            .no_samples = w.a.no_samples, .timecode = w.a.timecode, .p_data = (float *)buf,
            .channel_stride_in_bytes = w.a.no_samples * 4, .p_metadata = w.a.meta_len ? buf + data : NULL,
            .timestamp = w.a.timestamp };
    }
    else
    {
        f->m = (NDIlib_metadata_frame_t){ .length = (int)strlen(buf) + 1, .timecode = w.m.timecode, .p_data = buf };
    }
    return f;
bad:
    free(buf);
    free(f);
    return NULL;
}

/* Builds a metadata packet in iov[0..3]: header, sub-header, the text (cut to length-1 bytes when
 * length is given, as length counts the NUL) and the NUL. */
static void meta_packet(const NDIlib_metadata_frame_t *m, wire_hdr *h, wire_meta *w, struct iovec *iov)
{
    size_t len = m->p_data ? strlen(m->p_data) : 0;
    if (m->length > 0 && (size_t)m->length - 1 < len)
    {
        len = (size_t)m->length - 1;
    }
    *w = (wire_meta){ m->timecode == NDIlib_send_timecode_synthesize ? now_100ns() : m->timecode, (int32_t)len + 1, 0 };
    *h = (wire_hdr){ NDIlib_frame_type_metadata, (uint32_t)(sizeof *w + len + 1) };
    iov[0] = (struct iovec){ h, sizeof *h };
    iov[1] = (struct iovec){ w, sizeof *w };
    iov[2] = (struct iovec){ m->p_data, len };
    iov[3] = (struct iovec){ "", 1 };
}

/* ---------- discovery folder ---------- */

typedef struct
{
    char name[520], groups[256];
    int port;
} announce;

static const char *discovery_dir(void)
{
    host_name();
    return dir;
}

/* Lists the live senders' files (named "<pid>-<port>"); files of dead processes are removed. */
static int scan_senders(announce **out)
{
    const char *dir = discovery_dir();
    DIR *d = opendir(dir);
    int n = 0, cap = 0;
    *out = NULL;
    if (!d)
    {
        return 0;
    }
    struct dirent *e;
    while ((e = readdir(d)))
    {
        int pid, port, used = 0;
        char path[512], line[3][256];
        if (sscanf(e->d_name, "%d-%d%n", &pid, &port, &used) != 2 || e->d_name[used])
        {
            continue;
        }
        snprintf(path, sizeof path, "%s/%s", dir, e->d_name);
        if (kill(pid, 0) != 0 && errno == ESRCH)
        {
            unlink(path);
            continue;
        }
        FILE *fp = fopen(path, "r");
        if (!fp)
        {
            continue;
        }
        int i = 0;
        while (i < 3 && fgets(line[i], sizeof line[i], fp))
        {
            line[i][strcspn(line[i], "\n")] = 0;
            i++;
        }
        fclose(fp);
        if (i < 3)
        {
            continue;
        }
        if (n == cap)
        {
            announce *bigger = realloc(*out, (size_t)(cap = cap * 2 + 8) * sizeof **out);
            if (!bigger)
            {
                break;
            }
            *out = bigger;
        }
        snprintf((*out)[n].name, sizeof (*out)[n].name, "%s (%s)", host_name(), line[0]);
        snprintf((*out)[n].groups, sizeof (*out)[n].groups, "%s", line[1]);
        (*out)[n].port = atoi(line[2]);
        n++;
    }
    closedir(d);
    return n;
}

/* Trims spaces from a group token in place. */
static char *trim(char *s)
{
    while (isspace((unsigned char)*s))
    {
        s++;
    }
    char *e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1]))
    {
        *--e = 0;
    }
    return s;
}

/* True when the comma-separated group lists share a group (case-insensitive). */
static bool groups_meet(const char *a, const char *b)
{
    char x[256], y[256], *sa, *sb;
    snprintf(x, sizeof x, "%s", a);
    for (char *ta = strtok_r(x, ",", &sa); ta; ta = strtok_r(NULL, ",", &sa))
    {
        snprintf(y, sizeof y, "%s", b);
        for (char *tb = strtok_r(y, ",", &sb); tb; tb = strtok_r(NULL, ",", &sb))
        {
            if (*trim(ta) && strcasecmp(trim(ta), trim(tb)) == 0)
            {
                return true;
            }
        }
    }
    return false;
}

/* ---------- library ---------- */

EXPORT bool NDIlib_initialize(void)
{
    return true;
}

/* Nothing global to release: every instance is destroyed on its own, so calls from several users are safe. */
EXPORT void NDIlib_destroy(void)
{
}

EXPORT bool NDIlib_is_supported_CPU(void)
{
    return true;
}

/* ---------- finder ---------- */

typedef struct
{
    pthread_mutex_t lock;
    char groups[256];
    bool show_local;
    NDIlib_source_t *list;
} finder;

EXPORT NDIlib_find_instance_t NDIlib_find_create_v2(const NDIlib_find_create_t *p)
{
    finder *f = calloc(1, sizeof *f);
    if (!f)
    {
        return NULL;
    }
    pthread_mutex_init(&f->lock, NULL);
    snprintf(f->groups, sizeof f->groups, "%s", p && p->p_groups ? p->p_groups : "public");
    f->show_local = p ? p->show_local_sources : true;
    return f;
}

EXPORT void NDIlib_find_destroy(NDIlib_find_instance_t inst)
{
    finder *f = inst;
    if (!f)
    {
        return;
    }
    free(f->list);
    pthread_mutex_destroy(&f->lock);
    free(f);
}

/* The array stays valid until the next call or find_destroy. Every source here is local, so
 * show_local_sources false shows none. */
EXPORT const NDIlib_source_t *NDIlib_find_get_current_sources(NDIlib_find_instance_t inst, uint32_t *p_no)
{
    finder *f = inst;
    uint32_t k = 0;
    if (!f)
    {
        if (p_no)
        {
            *p_no = 0;
        }
        return NULL;
    }
    announce *a = NULL;
    int n = f->show_local ? scan_senders(&a) : 0;
    pthread_mutex_lock(&f->lock);
    free(f->list);
    f->list = calloc((size_t)n + 1, sizeof *f->list);
    for (int i = 0; f->list && i < n; i++)
    {
        if (groups_meet(f->groups, a[i].groups))
        {
            char url[32];
            snprintf(url, sizeof url, "127.0.0.1:%d", a[i].port);
            f->list[k].p_ndi_name = intern(a[i].name);
            f->list[k].p_url_address = intern(url);
            k++;
        }
    }
    const NDIlib_source_t *res = f->list;
    pthread_mutex_unlock(&f->lock);
    free(a);
    if (p_no)
    {
        *p_no = k;
    }
    return res;
}

/* ---------- sender ---------- */

typedef struct sconn
{
    struct sconn *next;
    int fd;
    bool dead;
    struct sender *s;
} sconn;

/* A destroyed sender's struct is kept (see send_destroy), so lock and cond stay usable. */
typedef struct sender
{
    pthread_mutex_t lock;    /* conns list, nconn, queue, dead */
    pthread_mutex_t wlock;   /* one writer at a time; also held to change the conns list */
    pthread_cond_t cond;
    bool dead, clock_video, clock_audio;
    int lfd, nconn;
    sconn *conns;
    fqueue q;                /* metadata from receivers */
    pthread_t acceptor;
    int64_t next_video, next_audio;
    char file[128];
} sender;

static void *sconn_reader(void *arg)
{
    sconn *c = arg;
    sender *s = c->s;
    qframe *f;
    while ((f = read_packet(c->fd)))
    {
        if (f->type != NDIlib_frame_type_metadata)
        {
            free(frame_data(f));
            free(f);
            continue;
        }
        pthread_mutex_lock(&s->lock);
        q_push(&s->q, f);
        pthread_cond_broadcast(&s->cond);
        pthread_mutex_unlock(&s->lock);
    }
    pthread_mutex_lock(&s->wlock);
    pthread_mutex_lock(&s->lock);
    for (sconn **pp = &s->conns; *pp; pp = &(*pp)->next)
    {
        if (*pp == c)
        {
            *pp = c->next;
            break;
        }
    }
    s->nconn--;
    pthread_cond_broadcast(&s->cond);
    pthread_mutex_unlock(&s->lock);
    pthread_mutex_unlock(&s->wlock);
    close(c->fd);
    free(c);
    return NULL;
}

static void *sender_acceptor(void *arg)
{
    sender *s = arg;
    for (;;)
    {
        int fd = accept4(s->lfd, NULL, NULL, SOCK_CLOEXEC);
        pthread_mutex_lock(&s->lock);
        bool dead = s->dead;
        pthread_mutex_unlock(&s->lock);
        if (dead)
        {
            if (fd >= 0)
            {
                close(fd);
            }
            return NULL;
        }
        if (fd < 0)
        {
            if (errno != EINTR && errno != ECONNABORTED)
            {
                usleep(100000);
            }
            continue;
        }
        set_sock_opts(fd);
        sconn *c = calloc(1, sizeof *c);
        pthread_t t;
        pthread_attr_t at;
        pthread_attr_init(&at);
        pthread_attr_setdetachstate(&at, PTHREAD_CREATE_DETACHED);
        pthread_mutex_lock(&s->wlock);
        pthread_mutex_lock(&s->lock);
        if (c)
        {
            *c = (sconn){ s->conns, fd, false, s };
            s->conns = c;
            s->nconn++;
        }
        if (!c || pthread_create(&t, &at, sconn_reader, c) != 0)
        {
            if (c)
            {
                s->conns = c->next;
                s->nconn--;
            }
            close(fd);
            free(c);
        }
        pthread_cond_broadcast(&s->cond);
        pthread_mutex_unlock(&s->lock);
        pthread_mutex_unlock(&s->wlock);
        pthread_attr_destroy(&at);
    }
}

/* Sends one packet to every connected receiver. A receiver that cannot take it is dropped. */
static void send_all(sender *s, const struct iovec *iov, int cnt)
{
    struct iovec tmp[8];
    pthread_mutex_lock(&s->wlock);
    for (sconn *c = s->conns; c; c = c->next)
    {
        if (c->dead)
        {
            continue;
        }
        memcpy(tmp, iov, (size_t)cnt * sizeof *iov);
        if (write_iov(c->fd, tmp, cnt) != 0)
        {
            c->dead = true;
            shutdown(c->fd, SHUT_RDWR);   /* its reader thread then removes it */
        }
    }
    pthread_mutex_unlock(&s->wlock);
}

/* Blocks until the next frame slot of a clocked stream; a caller that falls behind restarts the clock. */
static void pace(sender *s, int64_t *next, int64_t interval)
{
    pthread_mutex_lock(&s->lock);
    int64_t now = mono_ns();
    if (*next < now - interval)
    {
        *next = now;
    }
    int64_t target = *next;
    *next += interval;
    pthread_mutex_unlock(&s->lock);
    sleep_until(target);
}

EXPORT NDIlib_send_instance_t NDIlib_send_create(const NDIlib_send_create_t *p)
{
    const char *name = p && p->p_ndi_name && *p->p_ndi_name ? p->p_ndi_name : "Sender";
    const char *groups = p && p->p_groups && *p->p_groups ? p->p_groups : "public";
    sender *s = calloc(1, sizeof *s);
    if (!s)
    {
        return NULL;
    }
    s->clock_video = p ? p->clock_video : true;
    s->clock_audio = p ? p->clock_audio : true;
    s->lfd = socket(AF_INET, SOCK_STREAM | SOCK_CLOEXEC, 0);
    struct sockaddr_in a = { .sin_family = AF_INET, .sin_addr.s_addr = htonl(INADDR_LOOPBACK) };
    socklen_t al = sizeof a;
    if (s->lfd < 0 || bind(s->lfd, (struct sockaddr *)&a, sizeof a) != 0 || listen(s->lfd, 16) != 0
        || getsockname(s->lfd, (struct sockaddr *)&a, &al) != 0)
    {
        goto fail;
    }
    int port = ntohs(a.sin_port);
    char tmp[160];
    snprintf(s->file, sizeof s->file, "%s/%d-%d", discovery_dir(), (int)getpid(), port);
    snprintf(tmp, sizeof tmp, "%s.tmp", s->file);
    FILE *fp = fopen(tmp, "w");
    if (!fp)
    {
        goto fail;
    }
    fprintf(fp, "%s\n%s\n%d\n", name, groups, port);
    /* written whole, then renamed, so a finder never reads half a file */
    if (fclose(fp) != 0 || rename(tmp, s->file) != 0)
    {
        unlink(tmp);
        goto fail;
    }
    pthread_mutex_init(&s->lock, NULL);
    pthread_mutex_init(&s->wlock, NULL);
    init_cond(&s->cond);
    if (pthread_create(&s->acceptor, NULL, sender_acceptor, s) != 0)
    {
        unlink(s->file);
        goto fail;
    }
    return s;
fail:
    if (s->lfd >= 0)
    {
        close(s->lfd);
    }
    free(s);
    return NULL;
}

/* Stops listening, drops every receiver and removes the announcement. The struct itself is not
 * freed: another thread of the caller may still be inside send_capture or send_get_no_connections
 * on this handle (the program destroys a sender while its metadata thread runs). */
EXPORT void NDIlib_send_destroy(NDIlib_send_instance_t inst)
{
    sender *s = inst;
    if (!s)
    {
        return;
    }
    pthread_mutex_lock(&s->lock);
    if (s->dead)
    {
        pthread_mutex_unlock(&s->lock);
        return;
    }
    s->dead = true;
    pthread_mutex_unlock(&s->lock);
    unlink(s->file);
    shutdown(s->lfd, SHUT_RDWR);   /* wakes accept */
    pthread_join(s->acceptor, NULL);
    close(s->lfd);
    pthread_mutex_lock(&s->lock);
    for (sconn *c = s->conns; c; c = c->next)
    {
        shutdown(c->fd, SHUT_RDWR);
    }
    while (s->nconn > 0)
    {
        pthread_cond_wait(&s->cond, &s->lock);
    }
    q_clear(&s->q);
    pthread_cond_broadcast(&s->cond);
    pthread_mutex_unlock(&s->lock);
}

EXPORT int NDIlib_send_get_no_connections(NDIlib_send_instance_t inst, uint32_t timeout_in_ms)
{
    sender *s = inst;
    if (!s)
    {
        return 0;
    }
    int64_t deadline = mono_ns() + (int64_t)timeout_in_ms * 1000000;
    pthread_mutex_lock(&s->lock);
    while (s->nconn == 0 && !s->dead && wait_until(&s->cond, &s->lock, deadline))
    {
    }
    int n = s->dead ? 0 : s->nconn;
    pthread_mutex_unlock(&s->lock);
    return n;
}

static size_t video_bytes(const NDIlib_video_frame_v2_t *v, int *stride)
{
    bool yuv = v->FourCC == NDIlib_FourCC_type_UYVY || v->FourCC == NDIlib_FourCC_type_UYVA;
    *stride = v->line_stride_in_bytes > 0 ? v->line_stride_in_bytes : v->xres * (yuv ? 2 : 4);
    size_t n = (size_t)*stride * (size_t)v->yres;
    if (v->FourCC == NDIlib_FourCC_type_UYVA)
    {
        n += (size_t)v->xres * (size_t)v->yres;   /* alpha plane after the UYVY plane */
    }
    return n;
}

/* Synchronous: the frame is written out before returning, so the caller may reuse its buffers. */
EXPORT void NDIlib_send_send_video_v2(NDIlib_send_instance_t inst, const NDIlib_video_frame_v2_t *v)
{
    sender *s = inst;
    if (!s || !v)
    {
        return;
    }
    if (s->clock_video && v->frame_rate_N > 0 && v->frame_rate_D > 0)
    {
        pace(s, &s->next_video, (int64_t)1000000000 * v->frame_rate_D / v->frame_rate_N);
    }
    if (!v->p_data || v->xres <= 0 || v->yres <= 0)
    {
        return;
    }
    int stride;
    size_t data = video_bytes(v, &stride);
    size_t meta = v->p_metadata ? strlen(v->p_metadata) + 1 : 0;
    if (data + meta > MAX_PACKET)
    {
        return;
    }
    wire_video w = { v->xres, v->yres, (int32_t)v->FourCC, v->frame_rate_N, v->frame_rate_D,
                     v->picture_aspect_ratio, (int32_t)v->frame_format_type, stride, (int32_t)data, (int32_t)meta,
                     v->timecode == NDIlib_send_timecode_synthesize ? now_100ns() : v->timecode, now_100ns() };
    wire_hdr h = { NDIlib_frame_type_video, (uint32_t)(sizeof w + data + meta) };
    struct iovec iov[4] = { { &h, sizeof h }, { &w, sizeof w }, { v->p_data, data }, { (void *)v->p_metadata, meta } };
    send_all(s, iov, meta ? 4 : 3);
}

EXPORT void NDIlib_send_send_audio_v2(NDIlib_send_instance_t inst, const NDIlib_audio_frame_v2_t *a)
{
    sender *s = inst;
    if (!s || !a)
    {
        return;
    }
    if (s->clock_audio && a->sample_rate > 0)
    {
        pace(s, &s->next_audio, (int64_t)1000000000 * a->no_samples / a->sample_rate);
    }
    if (!a->p_data || a->no_channels <= 0 || a->no_samples <= 0)
    {
        return;
    }
    size_t chan = (size_t)a->no_samples * 4;
    size_t data = chan * (size_t)a->no_channels;
    size_t meta = a->p_metadata ? strlen(a->p_metadata) + 1 : 0;
    char *buf = data + meta <= MAX_PACKET ? malloc(data + meta) : NULL;
    if (!buf)
    {
        return;
    }
    /* channels packed back to back, whatever the caller's stride */
    int stride = a->channel_stride_in_bytes > 0 ? a->channel_stride_in_bytes : (int)chan;
    for (int c = 0; c < a->no_channels; c++)
    {
        memcpy(buf + c * chan, (const char *)a->p_data + (size_t)c * (size_t)stride, chan);
    }
    memcpy(buf + data, a->p_metadata ? a->p_metadata : "", meta);
    wire_audio w = { a->sample_rate, a->no_channels, a->no_samples, (int32_t)meta,
                     a->timecode == NDIlib_send_timecode_synthesize ? now_100ns() : a->timecode, now_100ns() };
    wire_hdr h = { NDIlib_frame_type_audio, (uint32_t)(sizeof w + data + meta) };
    struct iovec iov[3] = { { &h, sizeof h }, { &w, sizeof w }, { buf, data + meta } };
    send_all(s, iov, 3);
    free(buf);
}

/* Goes to every connected receiver. */
EXPORT void NDIlib_send_send_metadata(NDIlib_send_instance_t inst, const NDIlib_metadata_frame_t *m)
{
    sender *s = inst;
    if (!s || !m)
    {
        return;
    }
    wire_hdr h;
    wire_meta w;
    struct iovec iov[4];
    meta_packet(m, &h, &w, iov);
    send_all(s, iov, 4);
}

/* Returns metadata sent by a receiver (recv_send_metadata), or none after the timeout. */
EXPORT NDIlib_frame_type_e NDIlib_send_capture(NDIlib_send_instance_t inst, NDIlib_metadata_frame_t *m,
                                               uint32_t timeout_in_ms)
{
    sender *s = inst;
    qframe *f = NULL;
    if (!s || !m)
    {
        return NDIlib_frame_type_none;
    }
    int64_t deadline = mono_ns() + (int64_t)timeout_in_ms * 1000000;
    pthread_mutex_lock(&s->lock);
    while (!(f = q_take(&s->q, 1 << NDIlib_frame_type_metadata)) && !s->dead && wait_until(&s->cond, &s->lock, deadline))
    {
    }
    pthread_mutex_unlock(&s->lock);
    if (!f)
    {
        return NDIlib_frame_type_none;
    }
    *m = f->m;
    free(f);
    return NDIlib_frame_type_metadata;
}

EXPORT void NDIlib_send_free_metadata(NDIlib_send_instance_t inst, const NDIlib_metadata_frame_t *m)
{
    (void)inst;
    if (m)
    {
        free(m->p_data);
    }
}

/* ---------- receiver ---------- */

/* As with senders, a destroyed receiver's struct is kept: the program's receive thread may still
 * call capture on the old handle after Recorder destroys it. */
typedef struct
{
    pthread_mutex_t lock;    /* fd, connected, dead, queue */
    pthread_mutex_t wlock;   /* upstream metadata writes; held to close fd */
    pthread_cond_t cond;
    bool dead, connected;
    int fd;
    char name[520];
    fqueue q;
    pthread_t thread;
} receiver;

static int lookup_port(const char *name)
{
    announce *a;
    int n = scan_senders(&a), port = -1;
    for (int i = 0; i < n && port < 0; i++)
    {
        if (strcmp(a[i].name, name) == 0)
        {
            port = a[i].port;
        }
    }
    free(a);
    return port;
}

/* Finds the source, connects, reads frames into the queue; on loss or absence, tries again. */
static void *receiver_thread(void *arg)
{
    receiver *r = arg;
    for (;;)
    {
        pthread_mutex_lock(&r->lock);
        bool dead = r->dead;
        pthread_mutex_unlock(&r->lock);
        if (dead)
        {
            return NULL;
        }
        int port = lookup_port(r->name);
        int fd = port > 0 ? socket(AF_INET, SOCK_STREAM | SOCK_CLOEXEC, 0) : -1;
        struct sockaddr_in a = { .sin_family = AF_INET, .sin_port = htons((uint16_t)port),
                                 .sin_addr.s_addr = htonl(INADDR_LOOPBACK) };
        if (fd >= 0 && connect(fd, (struct sockaddr *)&a, sizeof a) == 0)
        {
            set_sock_opts(fd);
            pthread_mutex_lock(&r->lock);
            bool go = !r->dead;
            if (go)
            {
                r->fd = fd;   /* from here on recv_destroy can shut it down */
                r->connected = true;
            }
            pthread_mutex_unlock(&r->lock);
            qframe *f;
            while (go && (f = read_packet(fd)))
            {
                pthread_mutex_lock(&r->lock);
                q_push(&r->q, f);
                pthread_cond_broadcast(&r->cond);
                pthread_mutex_unlock(&r->lock);
            }
            pthread_mutex_lock(&r->wlock);
            pthread_mutex_lock(&r->lock);
            r->fd = -1;
            r->connected = false;
            pthread_mutex_unlock(&r->lock);
            pthread_mutex_unlock(&r->wlock);
        }
        if (fd >= 0)
        {
            close(fd);
        }
        pthread_mutex_lock(&r->lock);
        int64_t deadline = mono_ns() + 200000000;
        while (!r->dead && wait_until(&r->cond, &r->lock, deadline))
        {
        }
        pthread_mutex_unlock(&r->lock);
    }
}

EXPORT NDIlib_recv_instance_t NDIlib_recv_create_v3(const NDIlib_recv_create_v3_t *p)
{
    receiver *r = calloc(1, sizeof *r);
    if (!r)
    {
        return NULL;
    }
    r->fd = -1;
    if (p && p->source_to_connect_to.p_ndi_name)
    {
        snprintf(r->name, sizeof r->name, "%s", p->source_to_connect_to.p_ndi_name);
    }
    pthread_mutex_init(&r->lock, NULL);
    pthread_mutex_init(&r->wlock, NULL);
    init_cond(&r->cond);
    if (pthread_create(&r->thread, NULL, receiver_thread, r) != 0)
    {
        free(r);
        return NULL;
    }
    return r;
}

/* Disconnects and drops queued frames; frames the caller still holds stay valid until freed. */
EXPORT void NDIlib_recv_destroy(NDIlib_recv_instance_t inst)
{
    receiver *r = inst;
    if (!r)
    {
        return;
    }
    pthread_mutex_lock(&r->lock);
    if (r->dead)
    {
        pthread_mutex_unlock(&r->lock);
        return;
    }
    r->dead = true;
    if (r->fd >= 0)
    {
        shutdown(r->fd, SHUT_RDWR);
    }
    pthread_cond_broadcast(&r->cond);
    pthread_mutex_unlock(&r->lock);
    pthread_join(r->thread, NULL);
    pthread_mutex_lock(&r->lock);
    q_clear(&r->q);
    pthread_mutex_unlock(&r->lock);
}

EXPORT int NDIlib_recv_get_no_connections(NDIlib_recv_instance_t inst)
{
    receiver *r = inst;
    if (!r)
    {
        return 0;
    }
    pthread_mutex_lock(&r->lock);
    int n = r->connected ? 1 : 0;
    pthread_mutex_unlock(&r->lock);
    return n;
}

/* Returns the oldest queued frame of a kind asked for (non-NULL pointer), or none after the timeout.
 * Frames arrive as sent (BGRX/BGRA stay BGRX/BGRA, which is what BGRX_BGRA asks for). */
EXPORT NDIlib_frame_type_e NDIlib_recv_capture_v2(NDIlib_recv_instance_t inst, NDIlib_video_frame_v2_t *v,
                                                  NDIlib_audio_frame_v2_t *a, NDIlib_metadata_frame_t *m,
                                                  uint32_t timeout_in_ms)
{
    receiver *r = inst;
    if (!r)
    {
        return NDIlib_frame_type_error;
    }
    int64_t deadline = mono_ns() + (int64_t)timeout_in_ms * 1000000;
    qframe *f = NULL;
    pthread_mutex_lock(&r->lock);
    int mask = (v ? 1 << NDIlib_frame_type_video : 0) | (a ? 1 << NDIlib_frame_type_audio : 0)
             | (m ? 1 << NDIlib_frame_type_metadata : 0);
    while (!(f = q_take(&r->q, mask)) && !r->dead && wait_until(&r->cond, &r->lock, deadline))
    {
    }
    pthread_mutex_unlock(&r->lock);
    if (!f)
    {
        return NDIlib_frame_type_none;
    }
    int type = f->type;
    if (type == NDIlib_frame_type_video)
    {
        *v = f->v;
    }
    else if (type == NDIlib_frame_type_audio)
    {
        *a = f->a;
    }
    else
    {
        *m = f->m;
    }
    free(f);
    return (NDIlib_frame_type_e)type;
}

/* Frame memory belongs to no instance, so these work even after recv_destroy. */
EXPORT void NDIlib_recv_free_video_v2(NDIlib_recv_instance_t inst, const NDIlib_video_frame_v2_t *v)
{
    (void)inst;
    if (v)
    {
        free(v->p_data);
    }
}

EXPORT void NDIlib_recv_free_audio_v2(NDIlib_recv_instance_t inst, const NDIlib_audio_frame_v2_t *a)
{
    (void)inst;
    if (a)
    {
        free(a->p_data);
    }
}

EXPORT void NDIlib_recv_free_metadata(NDIlib_recv_instance_t inst, const NDIlib_metadata_frame_t *m)
{
    (void)inst;
    if (m)
    {
        free(m->p_data);
    }
}

/* Sends metadata upstream to the sender (its send_capture returns it); false when not connected. */
EXPORT bool NDIlib_recv_send_metadata(NDIlib_recv_instance_t inst, const NDIlib_metadata_frame_t *m)
{
    receiver *r = inst;
    if (!r || !m)
    {
        return false;
    }
    wire_hdr h;
    wire_meta w;
    struct iovec iov[4];
    meta_packet(m, &h, &w, iov);
    pthread_mutex_lock(&r->wlock);
    pthread_mutex_lock(&r->lock);
    int fd = r->fd;
    pthread_mutex_unlock(&r->lock);
    bool ok = fd >= 0 && write_iov(fd, iov, 4) == 0;
    if (fd >= 0 && !ok)
    {
        shutdown(fd, SHUT_RDWR);
    }
    pthread_mutex_unlock(&r->wlock);
    return ok;
}

/* Accepted; there is no tally light to drive. */
EXPORT bool NDIlib_recv_set_tally(NDIlib_recv_instance_t inst, const NDIlib_tally_t *t)
{
    (void)t;
    return inst != NULL;
}

/* ---------- audio conversion ---------- */

/* reference_level is how many dB above 0 dB float full scale the 16-bit full range sits:
 * at 0, float 1.0 is 32767; at +20, float 10.0 is 32767. Only dst->no_channels channels are written. */
EXPORT void NDIlib_util_audio_to_interleaved_16s_v2(const NDIlib_audio_frame_v2_t *src,
                                                    NDIlib_audio_frame_interleaved_16s_t *dst)
{
    if (!src || !dst || !dst->p_data)
    {
        return;
    }
    dst->sample_rate = src->sample_rate;
    dst->no_samples = src->no_samples;
    dst->timecode = src->timecode;
    int nc = dst->no_channels;
    int stride = src->channel_stride_in_bytes > 0 ? src->channel_stride_in_bytes : src->no_samples * 4;
    float gain = 32767.0f / powf(10.0f, dst->reference_level / 20.0f);
    for (int c = 0; c < nc; c++)
    {
        const float *in = c < src->no_channels && src->p_data
                        ? (const float *)((const char *)src->p_data + (size_t)c * (size_t)stride) : NULL;
        for (int i = 0; i < src->no_samples; i++)
        {
            float x = in ? roundf(in[i] * gain) : 0.0f;
            dst->p_data[(size_t)i * (size_t)nc + (size_t)c] = (int16_t)(x > 32767.0f ? 32767 : x < -32768.0f ? -32768 : x);
        }
    }
}

/* The inverse; dst->p_data is the caller's, sized for dst->no_channels (or the source's count
 * when that is 0) planes of channel_stride_in_bytes (no_samples*4 when 0). */
EXPORT void NDIlib_util_audio_from_interleaved_16s_v2(const NDIlib_audio_frame_interleaved_16s_t *src,
                                                      NDIlib_audio_frame_v2_t *dst)
{
    if (!src || !dst || !dst->p_data)
    {
        return;
    }
    dst->sample_rate = src->sample_rate;
    dst->no_samples = src->no_samples;
    dst->timecode = src->timecode;
    if (dst->no_channels <= 0)
    {
        dst->no_channels = src->no_channels;
    }
    if (dst->channel_stride_in_bytes <= 0)
    {
        dst->channel_stride_in_bytes = src->no_samples * 4;
    }
    float gain = powf(10.0f, src->reference_level / 20.0f) / 32767.0f;
    for (int c = 0; c < dst->no_channels; c++)
    {
        float *out = (float *)((char *)dst->p_data + (size_t)c * (size_t)dst->channel_stride_in_bytes);
        for (int i = 0; i < src->no_samples; i++)
        {
            out[i] = c < src->no_channels && src->p_data
                   ? src->p_data[(size_t)i * (size_t)src->no_channels + (size_t)c] * gain : 0.0f;
        }
    }
}
