/* Peer tool for the NDI runtime stand-in: plays the two peers the program meets over NDI.
 *   ndi-tool source NAME                   an NDI source NAME (default group) sending a moving test
 *                                          picture, 1280x720 BGRX at 29.97, with a 1 kHz stereo tone
 *   ndi-tool remote NAME MESSAGE [SECONDS] the remote client: connects to the sender "(NAME)" of group
 *                                          "Screener", sends MESSAGE as metadata, prints every metadata
 *                                          frame that comes back, then the video frame count and the
 *                                          last video frame's metadata
 *   ndi-tool list [GROUPS]                 prints the sources found */
#include "ndi.h"

#include <math.h>
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

#define W 1280
#define H 720

static volatile sig_atomic_t stop;

static void on_signal(int sig)
{
    (void)sig;
    stop = 1;
}

static int64_t now_ms(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return (int64_t)t.tv_sec * 1000 + t.tv_nsec / 1000000;
}

/* 75% colour bars, a white bar sweeping across, and the frame number in binary as 16 blocks. */
static void draw(uint32_t *pix, unsigned frame)
{
    static const uint32_t bars[7] = { 0xFFBFBFBF, 0xFFBFBF00, 0xFF00BFBF, 0xFF00BF00,
                                      0xFFBF00BF, 0xFFBF0000, 0xFF0000BF };
    for (int x = 0; x < W; x++)
    {
        pix[x] = bars[x * 7 / W];
    }
    for (int y = 1; y < H * 3 / 4; y++)
    {
        memcpy(pix + y * W, pix, W * 4);
    }
    for (int y = H * 3 / 4; y < H; y++)
    {
        for (int x = 0; x < W; x++)
        {
            int bit = x / (W / 16);
            pix[y * W + x] = (frame >> (15 - bit)) & 1 ? 0xFFFFFFFF : 0xFF101010;
        }
    }
    int bx = (int)(frame * 8 % (W - 32));
    for (int y = 0; y < H * 3 / 4; y++)
    {
        for (int x = bx; x < bx + 32; x++)
        {
            pix[y * W + x] = 0xFFFFFFFF;
        }
    }
}

static int run_source(const char *name)
{
    NDIlib_send_create_t sc = { .p_ndi_name = name, .p_groups = NULL, .clock_video = true, .clock_audio = false };
    NDIlib_send_instance_t snd = NDIlib_send_create(&sc);
    uint32_t *pix = malloc(W * H * 4);
    float *aud = malloc(2 * 1602 * sizeof(float));
    if (!snd || !pix || !aud)
    {
        fprintf(stderr, "ndi-tool: cannot create sender\n");
        return 1;
    }
    signal(SIGINT, on_signal);
    signal(SIGTERM, on_signal);
    printf("sending as %s\n", name);
    fflush(stdout);
    uint64_t sample = 0;
    for (unsigned frame = 0; !stop; frame++)
    {
        draw(pix, frame);
        NDIlib_video_frame_v2_t v = { .xres = W, .yres = H, .FourCC = NDIlib_FourCC_type_BGRX,
            .frame_rate_N = 30000, .frame_rate_D = 1001, .picture_aspect_ratio = 16.0f / 9.0f,
            .frame_format_type = NDIlib_frame_format_type_progressive,
            .timecode = NDIlib_send_timecode_synthesize, .p_data = (uint8_t *)pix, .line_stride_in_bytes = W * 4 };
        NDIlib_send_send_video_v2(snd, &v);
        /* 48000 * 1001 / 30000 samples per frame: 1601 or 1602, spread evenly */
        int n = (int)((frame + 1ull) * 48048 / 30 - frame * 48048ull / 30);
        for (int i = 0; i < n; i++)
        {
            float x = 0.1f * sinf(2.0f * (float)M_PI * (float)((sample + i) % 48) / 48.0f);
            aud[i] = x;
            aud[n + i] = x;
        }
        sample += (uint64_t)n;
        NDIlib_audio_frame_v2_t a = { .sample_rate = 48000, .no_channels = 2, .no_samples = n,
            .timecode = NDIlib_send_timecode_synthesize, .p_data = aud, .channel_stride_in_bytes = n * 4 };
        NDIlib_send_send_audio_v2(snd, &a);
    }
    NDIlib_send_destroy(snd);
    free(pix);
    free(aud);
    return 0;
}

/* Finds the source whose name ends with "(NAME)" in groups, waiting up to 5 s. */
static int find_source(NDIlib_find_instance_t fnd, const char *name, char *full, size_t size)
{
    char tail[300];
    snprintf(tail, sizeof tail, "(%s)", name);
    for (int64_t end = now_ms() + 5000; now_ms() < end; usleep(100000))
    {
        uint32_t n = 0;
        const NDIlib_source_t *s = NDIlib_find_get_current_sources(fnd, &n);
        for (uint32_t i = 0; i < n; i++)
        {
            size_t l = strlen(s[i].p_ndi_name), t = strlen(tail);
            if (l >= t && strcmp(s[i].p_ndi_name + l - t, tail) == 0)
            {
                snprintf(full, size, "%s", s[i].p_ndi_name);
                return 0;
            }
        }
    }
    return -1;
}

static int run_remote(const char *name, const char *msg, double seconds)
{
    NDIlib_find_create_t fc = { .show_local_sources = true, .p_groups = "Screener", .p_extra_ips = "127.0.0.1" };
    NDIlib_find_instance_t fnd = NDIlib_find_create_v2(&fc);
    char full[600];
    if (!fnd || find_source(fnd, name, full, sizeof full) != 0)
    {
        fprintf(stderr, "ndi-tool: no source \"(%s)\" in group Screener\n", name);
        return 1;
    }
    NDIlib_find_destroy(fnd);
    NDIlib_recv_create_v3_t rc = { .source_to_connect_to = { .p_ndi_name = full },
        .color_format = NDIlib_recv_color_format_BGRX_BGRA, .bandwidth = NDIlib_recv_bandwidth_highest,
        .allow_video_fields = true };
    NDIlib_recv_instance_t rcv = NDIlib_recv_create_v3(&rc);
    for (int64_t end = now_ms() + 5000; rcv && NDIlib_recv_get_no_connections(rcv) == 0 && now_ms() < end;)
    {
        usleep(20000);
    }
    NDIlib_metadata_frame_t out = { .length = 0, .timecode = NDIlib_send_timecode_synthesize, .p_data = (char *)msg };
    if (!rcv || !NDIlib_recv_send_metadata(rcv, &out))
    {
        fprintf(stderr, "ndi-tool: cannot connect to %s\n", full);
        return 1;
    }
    long videos = 0;
    char *last = NULL;
    for (int64_t end = now_ms() + (int64_t)(seconds * 1000); now_ms() < end;)
    {
        NDIlib_video_frame_v2_t v;
        NDIlib_audio_frame_v2_t a;
        NDIlib_metadata_frame_t m;
        switch (NDIlib_recv_capture_v2(rcv, &v, &a, &m, 100))
        {
            case NDIlib_frame_type_video:
                videos++;
                free(last);
                last = strdup(v.p_metadata ? v.p_metadata : "");
                NDIlib_recv_free_video_v2(rcv, &v);
                break;
            case NDIlib_frame_type_audio:
                NDIlib_recv_free_audio_v2(rcv, &a);
                break;
            case NDIlib_frame_type_metadata:
                printf("metadata: %s\n", m.p_data);
                fflush(stdout);
                NDIlib_recv_free_metadata(rcv, &m);
                break;
            default:
                break;
        }
    }
    printf("video frames: %ld\n", videos);
    printf("last video metadata: %s\n", last ? last : "");
    free(last);
    NDIlib_recv_destroy(rcv);
    return 0;
}

static int run_list(const char *groups)
{
    NDIlib_find_create_t fc = { .show_local_sources = true, .p_groups = groups, .p_extra_ips = NULL };
    NDIlib_find_instance_t fnd = NDIlib_find_create_v2(&fc);
    uint32_t n = 0;
    const NDIlib_source_t *s = fnd ? NDIlib_find_get_current_sources(fnd, &n) : NULL;
    for (uint32_t i = 0; i < n; i++)
    {
        printf("%s\t%s\n", s[i].p_ndi_name, s[i].p_url_address);
    }
    NDIlib_find_destroy(fnd);
    return 0;
}

int main(int argc, char **argv)
{
    if (!NDIlib_initialize())
    {
        return 1;
    }
    int rc = 2;
    if (argc == 3 && strcmp(argv[1], "source") == 0)
    {
        rc = run_source(argv[2]);
    }
    else if ((argc == 4 || argc == 5) && strcmp(argv[1], "remote") == 0)
    {
        rc = run_remote(argv[2], argv[3], argc == 5 ? atof(argv[4]) : 5.0);
    }
    else if ((argc == 2 || argc == 3) && strcmp(argv[1], "list") == 0)
    {
        rc = run_list(argc == 3 ? argv[2] : NULL);
    }
    else
    {
        fprintf(stderr, "usage: ndi-tool source NAME | remote NAME MESSAGE [SECONDS] | list [GROUPS]\n");
    }
    NDIlib_destroy();
    return rc;
}
