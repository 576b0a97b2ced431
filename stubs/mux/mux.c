/*
 * Stand-in for the third-party MP4 muxer, H.264 encoder and scaler library (mg_MP4MuxTool_r).
 *
 * The scaler converts UYVY (BT.709, limited range) or BGRA frames to packed top-down BGRA
 * with A=255, resizing by nearest neighbour. The muxer hands the encoding to Debian's ffmpeg:
 * raw BGRA video goes to its stdin and s16le stereo 48 kHz audio to its fd 3, and it writes
 * H.264 + AAC to a fragmented MP4 that grows at its path while recording.
 *
 * Frame calls only copy into a bounded queue (full means the frame is dropped); one writer
 * thread per pipe feeds ffmpeg, so a slow encoder never stalls a capture thread and a stream
 * waiting on the other never deadlocks. Each handle has its own lock, so two muxers and two
 * scalers can run at once.
 */
#define _GNU_SOURCE
#include <errno.h>
#include <fcntl.h>
#include <pthread.h>
#include <signal.h>
#include <spawn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <sys/wait.h>
#include <unistd.h>

extern char **environ;

enum { CS_UYVY = 0, CS_BGRA = 1 };
enum { ST_RUNNING = 0, ST_FINISHED = 1, ST_FAILED = 2 };

/* Passed by pointer (C# ref); 56 bytes on LP64. */
typedef struct
{
    const char *pFilename;
    int32_t frame_rate_num, frame_rate_den;
    int32_t in_video_width, in_video_height, in_colorspace;
    int32_t out_video_width, out_video_height, out_video_bit_rate;
    int32_t out_video_preset, out_video_crf, encoder;
} CMuxToolConfig;

/* ------------------------------------------------------------------------------------------
 * Scaler
 * ---------------------------------------------------------------------------------------- */

typedef struct
{
    int in_w, in_h, in_cs, out_w, out_h;
    int xmap[];                 /* source column of each output column */
} scaler;

void *mux_scaler_tool_create(int in_w, int in_h, int32_t in_cs, int out_w, int out_h, int32_t out_cs)
{
    if (in_w <= 0 || in_h <= 0 || out_w <= 0 || out_h <= 0 || out_cs != CS_BGRA ||
        (in_cs != CS_UYVY && in_cs != CS_BGRA))
        return NULL;
    scaler *s = malloc(sizeof *s + sizeof(int) * (size_t)out_w);
    if (!s)
        return NULL;
    s->in_w = in_w; s->in_h = in_h; s->in_cs = in_cs; s->out_w = out_w; s->out_h = out_h;
    for (int x = 0; x < out_w; x++)
        s->xmap[x] = (int)(((int64_t)x * 2 + 1) * in_w / ((int64_t)out_w * 2));
    return s;
}

int mux_scaler_tool_required_size_for_output(void *h)
{
    scaler *s = h;
    return s ? s->out_w * s->out_h * 4 : 0;
}

static inline uint8_t clip8(int v)
{
    return v < 0 ? 0 : v > 255 ? 255 : (uint8_t)v;
}

void mux_scaler_tool_scale(void *h, const void *src, int src_size, void *dst, int dst_size)
{
    scaler *s = h;
    if (!s || !src || !dst || src_size <= 0 || dst_size <= 0)
        return;
    /* No stride is passed: it follows from the buffer size. */
    int stride = src_size / s->in_h;
    if (stride < s->in_w * (s->in_cs == CS_UYVY ? 2 : 4))
        return;
    int rows = dst_size / (s->out_w * 4);
    if (rows > s->out_h)
        rows = s->out_h;
    for (int y = 0; y < rows; y++)
    {
        const uint8_t *row = (const uint8_t *)src + (size_t)stride * (size_t)(((int64_t)y * 2 + 1) * s->in_h / ((int64_t)s->out_h * 2));
        uint8_t *d = (uint8_t *)dst + (size_t)y * s->out_w * 4;
        if (s->in_cs == CS_BGRA)
        {
            for (int x = 0; x < s->out_w; x++, d += 4)
            {
                memcpy(d, row + (size_t)s->xmap[x] * 4, 3);
                d[3] = 255;
            }
        }
        else
        {
            /* U0 Y0 V0 Y1 per pixel pair; BT.709 limited range, 16.16 fixed point. */
            for (int x = 0; x < s->out_w; x++, d += 4)
            {
                int sx = s->xmap[x];
                const uint8_t *p = row + (size_t)(sx & ~1) * 2;
                int c = 76309 * (p[1 + (sx & 1) * 2] - 16) + 32768;
                int u = p[0] - 128, v = p[2] - 128;
                d[0] = clip8((c + 138438 * u) >> 16);
                d[1] = clip8((c - 13975 * u - 34925 * v) >> 16);
                d[2] = clip8((c + 117489 * v) >> 16);
                d[3] = 255;
            }
        }
    }
}

void mux_scaler_tool_delete(void *h)
{
    free(h);
}

/* ------------------------------------------------------------------------------------------
 * Muxer
 * ---------------------------------------------------------------------------------------- */

#define AUDIO_QUEUE_MAX 512     /* chunks; each is usually one frame's worth */
#define AUDIO_AHEAD 12000       /* samples audio may run ahead of video (0.25 s) */
#define AUDIO_BEHIND 24000      /* samples audio may lag before silence fills in (0.5 s) */

typedef struct chunk
{
    struct chunk *next;
    size_t len;
    uint8_t data[];
} chunk;

struct mux;
typedef struct
{
    struct mux *m;
    chunk *head, *tail;
    int count, fd;
    pthread_t th;
} stream;

typedef struct mux
{
    pthread_mutex_t lock;
    pthread_cond_t cond;
    stream s[2];                /* 0 video (ffmpeg stdin), 1 audio (ffmpeg fd 3) */
    size_t vsize;
    int vmax, num, den, closing, closer_started;
    int64_t vframes, asamples;
    pid_t pid;
    pthread_t closer;
    int status;
    char path[4096];
} mux;

/* Audio samples that span the first f video frames. */
static int64_t video_samples(mux *m, int64_t f)
{
    return f * 48000 * m->den / m->num;
}

/* Called with the lock held; data NULL queues silence. */
static int push(stream *s, const void *data, size_t len)
{
    chunk *c = malloc(sizeof *c + len);
    if (!c)
        return 0;
    c->next = NULL;
    c->len = len;
    if (data)
        memcpy(c->data, data, len);
    else
        memset(c->data, 0, len);
    if (s->tail)
        s->tail->next = c;
    else
        s->head = c;
    s->tail = c;
    s->count++;
    pthread_cond_broadcast(&s->m->cond);
    return 1;
}

static void *writer(void *arg)
{
    stream *s = arg;
    mux *m = s->m;
    /* A write to a dead ffmpeg must give EPIPE here, not a SIGPIPE that takes the process down. */
    sigset_t ss;
    sigemptyset(&ss);
    sigaddset(&ss, SIGPIPE);
    pthread_sigmask(SIG_BLOCK, &ss, NULL);
    int ok = 1;
    for (;;)
    {
        pthread_mutex_lock(&m->lock);
        while (!s->head && !m->closing)
            pthread_cond_wait(&m->cond, &m->lock);
        chunk *c = s->head;
        if (c)
        {
            s->head = c->next;
            if (!s->head)
                s->tail = NULL;
            s->count--;
        }
        pthread_mutex_unlock(&m->lock);
        if (!c)
            break;
        for (size_t off = 0; ok && off < c->len;)
        {
            ssize_t n = write(s->fd, c->data + off, c->len - off);
            if (n > 0)
                off += (size_t)n;
            else if (n < 0 && errno == EINTR)
                continue;
            else
            {
                ok = 0;
                __atomic_store_n(&m->status, ST_FAILED, __ATOMIC_RELEASE);
            }
        }
        free(c);
    }
    close(s->fd);               /* EOF tells ffmpeg this input is complete */
    return NULL;
}

/* Waits for ffmpeg after the inputs are closed, killing it after 10 s, then sets the status. */
static void *closer(void *arg)
{
    mux *m = arg;
    int st = 0, ok;
    pid_t r = 0;
    for (int i = 0; i < 1000; i++)
    {
        r = waitpid(m->pid, &st, WNOHANG);
        if (r != 0 && !(r < 0 && errno == EINTR))
            break;
        r = 0;
        usleep(10000);
    }
    if (r == 0)
    {
        kill(m->pid, SIGKILL);
        while (waitpid(m->pid, &st, 0) < 0 && errno == EINTR)
            ;
        ok = 0;
    }
    else if (r < 0)
    {
        /* Someone else reaped it: judge by the file. */
        struct stat sb;
        ok = stat(m->path + 5, &sb) == 0 && sb.st_size > 0;
    }
    else
        ok = WIFEXITED(st) && WEXITSTATUS(st) == 0;
    pthread_join(m->s[0].th, NULL);
    pthread_join(m->s[1].th, NULL);
    __atomic_store_n(&m->status, ok ? ST_FINISHED : ST_FAILED, __ATOMIC_RELEASE);
    return NULL;
}

static const char *presets[] = { "ultrafast", "superfast", "veryfast", "faster", "fast",
                                 "medium", "slow", "slower", "veryslow", "placebo" };

void *mux_tool_create(const CMuxToolConfig *c)
{
    if (!c || !c->pFilename || c->in_video_width <= 0 || c->in_video_height <= 0 ||
        c->frame_rate_num <= 0 || c->frame_rate_den <= 0)
        return NULL;
    mux *m = calloc(1, sizeof *m);
    if (!m)
        return NULL;

    /* "file:" keeps ffmpeg from reading a protocol into the name; the bytes are used as they are. */
    strcpy(m->path, "file:");
    size_t n = 5;
    for (const char *p = c->pFilename; n < sizeof m->path - 1 && *p; p++)
        m->path[n++] = *p;
    m->path[n] = 0;
    if (n == 5)
    {
        free(m);
        return NULL;
    }

    m->num = c->frame_rate_num;
    m->den = c->frame_rate_den;
    if (m->den == 100 && (m->num == 2997 || m->num == 5994 || m->num == 2397 || m->num == 2398))
    {
        m->num = m->num == 5994 ? 60000 : m->num == 2997 ? 30000 : 24000;
        m->den = 1001;
    }
    m->vsize = (size_t)c->in_video_width * c->in_video_height * 4;
    /* About 96 MB of queued video, between 4 and 60 frames. */
    m->vmax = (int)((96u << 20) / m->vsize);
    m->vmax = m->vmax < 4 ? 4 : m->vmax > 60 ? 60 : m->vmax;

    char size[32], rate[32], crf[16];
    snprintf(size, sizeof size, "%dx%d", c->in_video_width, c->in_video_height);
    snprintf(rate, sizeof rate, "%d/%d", m->num, m->den);
    snprintf(crf, sizeof crf, "%d", c->out_video_crf < 0 ? 0 : c->out_video_crf > 51 ? 51 : c->out_video_crf);
    const char *preset = presets[c->out_video_preset >= 0 && c->out_video_preset <= 9 ? c->out_video_preset : 0];
    char *argv[] = {
        "ffmpeg", "-hide_banner", "-nostdin", "-nostats", "-loglevel", "error", "-y",
        "-f", "rawvideo", "-pix_fmt", "bgra", "-video_size", size, "-framerate", rate, "-i", "pipe:0",
        "-f", "s16le", "-ar", "48000", "-ac", "2", "-i", "pipe:3",
        "-map", "0:v", "-map", "1:a",
        "-c:v", "libx264", "-preset", (char *)preset, "-crf", crf, "-pix_fmt", "yuv420p",
        "-c:a", "aac",
        /* Fragments of about a second: the file grows and stays readable while recording. */
        "-movflags", "+empty_moov+default_base_moof", "-frag_duration", "1000000", "-flush_packets", "1",
        "-f", "mp4", m->path, NULL
    };

    int vp[2], ap[2];
    if (pipe2(vp, O_CLOEXEC) < 0)
    {
        free(m);
        return NULL;
    }
    if (pipe2(ap, O_CLOEXEC) < 0)
    {
        close(vp[0]); close(vp[1]); free(m);
        return NULL;
    }
    fcntl(vp[1], F_SETPIPE_SZ, 1 << 20);
    posix_spawn_file_actions_t fa;
    posix_spawn_file_actions_init(&fa);
    posix_spawn_file_actions_adddup2(&fa, vp[0], 0);
    posix_spawn_file_actions_adddup2(&fa, ap[0], 3);
    posix_spawn_file_actions_addopen(&fa, 1, "/dev/null", O_WRONLY, 0);
    posix_spawn_file_actions_adddup2(&fa, 1, 2);
    posix_spawnattr_t at;
    posix_spawnattr_init(&at);
    sigset_t none;
    sigemptyset(&none);
    posix_spawnattr_setsigmask(&at, &none);
    posix_spawnattr_setflags(&at, POSIX_SPAWN_SETSIGMASK);
    int err = posix_spawnp(&m->pid, "ffmpeg", &fa, &at, argv, environ);
    posix_spawn_file_actions_destroy(&fa);
    posix_spawnattr_destroy(&at);
    close(vp[0]);
    close(ap[0]);
    if (err)
    {
        close(vp[1]); close(ap[1]); free(m);
        return NULL;
    }

    pthread_mutex_init(&m->lock, NULL);
    pthread_cond_init(&m->cond, NULL);
    m->s[0].fd = vp[1];
    m->s[1].fd = ap[1];
    for (int i = 0; i < 2; i++)
    {
        m->s[i].m = m;
        if (pthread_create(&m->s[i].th, NULL, writer, &m->s[i]) != 0)
        {
            /* Nothing can feed ffmpeg: end it and give up. */
            pthread_mutex_lock(&m->lock);
            m->closing = 1;
            pthread_cond_broadcast(&m->cond);
            pthread_mutex_unlock(&m->lock);
            if (i == 1)
                pthread_join(m->s[0].th, NULL);
            close(ap[1]);
            if (i == 0)
                close(vp[1]);
            kill(m->pid, SIGKILL);
            waitpid(m->pid, NULL, 0);
            pthread_mutex_destroy(&m->lock);
            pthread_cond_destroy(&m->cond);
            free(m);
            return NULL;
        }
    }
    return m;
}

void mux_tool_new_video_frame(void *h, const void *data, int size)
{
    mux *m = h;
    if (!m || !data || size <= 0 || (size_t)size != m->vsize)
        return;
    pthread_mutex_lock(&m->lock);
    if (!m->closing && m->s[0].count < m->vmax && push(&m->s[0], data, m->vsize))
    {
        m->vframes++;
        /* A source without audio (or with audio lagging far behind) gets silence instead,
           so the audio track keeps to video time and ffmpeg never waits on it. */
        int64_t lag = video_samples(m, m->vframes) - AUDIO_BEHIND - m->asamples;
        if (lag > 0 && push(&m->s[1], NULL, (size_t)lag * 4))
            m->asamples += lag;
    }
    pthread_mutex_unlock(&m->lock);
}

void mux_tool_new_audio_frame(void *h, const void *data, int size)
{
    mux *m = h;
    if (!m || !data || size < 4)
        return;
    pthread_mutex_lock(&m->lock);
    /* Audio running too far ahead of the video written so far is cut, which keeps sync bounded
       when video frames were dropped. */
    int64_t n = size / 4, room = video_samples(m, m->vframes) + AUDIO_AHEAD - m->asamples;
    if (n > room)
        n = room;
    if (!m->closing && n > 0 && m->s[1].count < AUDIO_QUEUE_MAX && push(&m->s[1], data, (size_t)n * 4))
        m->asamples += n;
    pthread_mutex_unlock(&m->lock);
}

void mux_tool_close_streams(void *h)
{
    mux *m = h;
    if (!m)
        return;
    pthread_mutex_lock(&m->lock);
    if (m->closing)
    {
        pthread_mutex_unlock(&m->lock);
        return;
    }
    /* Audio ends with the video. */
    int64_t lag = video_samples(m, m->vframes) - m->asamples;
    if (lag > 0)
        push(&m->s[1], NULL, (size_t)lag * 4);
    m->closing = 1;
    pthread_cond_broadcast(&m->cond);
    /* Started under the lock, so a delete on another thread always sees it and joins it. */
    m->closer_started = pthread_create(&m->closer, NULL, closer, m) == 0;
    pthread_mutex_unlock(&m->lock);
    if (!m->closer_started)
        closer(m);
}

int32_t mux_tool_status(void *h)
{
    mux *m = h;
    return m ? __atomic_load_n(&m->status, __ATOMIC_ACQUIRE) : ST_FAILED;
}

int32_t mux_tool_error_msg(void *h)
{
    (void)h;
    return 0;
}

void mux_tool_delete(void *h)
{
    mux *m = h;
    if (!m)
        return;
    mux_tool_close_streams(m);
    if (m->closer_started)
        pthread_join(m->closer, NULL);
    /* The writers have drained both queues by now. */
    pthread_mutex_destroy(&m->lock);
    pthread_cond_destroy(&m->cond);
    free(m);
}

void mux_tool_start_logging(void)
{
}

void mux_tool_stop_logging(void)
{
}
