/* Stand-in for the NDI runtime's public C header: the SDK's struct layouts, enums and exported
 * prototypes (NDIlib_*) that the program and the peer tool use. Shared by ndi.c (the runtime
 * stand-in) and ndi_tool.c (the peer tool). LP64 offsets are noted where the C# wrapper relies on them. */
#ifndef NDI_STANDIN_H
#define NDI_STANDIN_H

#include <stdbool.h>
#include <stdint.h>

#define NDIlib_send_timecode_synthesize INT64_MAX

typedef void *NDIlib_find_instance_t;
typedef void *NDIlib_recv_instance_t;
typedef void *NDIlib_send_instance_t;

typedef enum NDIlib_frame_type_e
{
    NDIlib_frame_type_none = 0,
    NDIlib_frame_type_video = 1,
    NDIlib_frame_type_audio = 2,
    NDIlib_frame_type_metadata = 3,
    NDIlib_frame_type_error = 4,
    NDIlib_frame_type_status_change = 100
} NDIlib_frame_type_e;

typedef enum NDIlib_FourCC_video_type_e
{
    NDIlib_FourCC_type_UYVY = 0x59565955,
    NDIlib_FourCC_type_UYVA = 0x41565955,
    NDIlib_FourCC_type_BGRA = 0x41524742,
    NDIlib_FourCC_type_BGRX = 0x58524742,
    NDIlib_FourCC_type_RGBA = 0x41424752,
    NDIlib_FourCC_type_RGBX = 0x58424752
} NDIlib_FourCC_video_type_e;

typedef enum NDIlib_frame_format_type_e
{
    NDIlib_frame_format_type_interleaved = 0,
    NDIlib_frame_format_type_progressive = 1,
    NDIlib_frame_format_type_field_0 = 2,
    NDIlib_frame_format_type_field_1 = 3
} NDIlib_frame_format_type_e;

typedef enum NDIlib_recv_color_format_e
{
    NDIlib_recv_color_format_BGRX_BGRA = 0,
    NDIlib_recv_color_format_UYVY_BGRA = 1,
    NDIlib_recv_color_format_RGBX_RGBA = 2,
    NDIlib_recv_color_format_UYVY_RGBA = 3,
    NDIlib_recv_color_format_fastest = 100,
    NDIlib_recv_color_format_best = 101
} NDIlib_recv_color_format_e;

typedef enum NDIlib_recv_bandwidth_e
{
    NDIlib_recv_bandwidth_metadata_only = -10,
    NDIlib_recv_bandwidth_audio_only = 10,
    NDIlib_recv_bandwidth_lowest = 0,
    NDIlib_recv_bandwidth_highest = 100
} NDIlib_recv_bandwidth_e;

/* size 16 */
typedef struct NDIlib_source_t
{
    const char *p_ndi_name;           /* @0, "HOST (name)" */
    union
    {
        const char *p_url_address;    /* @8 */
        const char *p_ip_address;
    };
} NDIlib_source_t;

/* size 24 */
typedef struct NDIlib_find_create_t
{
    bool show_local_sources;          /* @0 */
    const char *p_groups;             /* @8, comma-separated; NULL = "public" */
    const char *p_extra_ips;          /* @16 */
} NDIlib_find_create_t;

/* size 24 */
typedef struct NDIlib_send_create_t
{
    const char *p_ndi_name;           /* @0 */
    const char *p_groups;             /* @8 */
    bool clock_video;                 /* @16 */
    bool clock_audio;                 /* @17 */
} NDIlib_send_create_t;

/* size 40 */
typedef struct NDIlib_recv_create_v3_t
{
    NDIlib_source_t source_to_connect_to;   /* @0 */
    NDIlib_recv_color_format_e color_format;/* @16 */
    NDIlib_recv_bandwidth_e bandwidth;      /* @20 */
    bool allow_video_fields;                /* @24 */
    const char *p_ndi_recv_name;            /* @32 */
} NDIlib_recv_create_v3_t;

/* size 72 */
typedef struct NDIlib_video_frame_v2_t
{
    int xres, yres;                               /* @0, @4 */
    NDIlib_FourCC_video_type_e FourCC;            /* @8 */
    int frame_rate_N, frame_rate_D;               /* @12, @16 */
    float picture_aspect_ratio;                   /* @20 */
    NDIlib_frame_format_type_e frame_format_type; /* @24 */
    int64_t timecode;                             /* @32 */
    uint8_t *p_data;                              /* @40 */
    union
    {
        int line_stride_in_bytes;                 /* @48 */
        int data_size_in_bytes;
    };
    const char *p_metadata;                       /* @56 */
    int64_t timestamp;                            /* @64 */
} NDIlib_video_frame_v2_t;

/* size 56; float planar */
typedef struct NDIlib_audio_frame_v2_t
{
    int sample_rate, no_channels, no_samples;     /* @0, @4, @8 */
    int64_t timecode;                             /* @16 */
    float *p_data;                                /* @24 */
    int channel_stride_in_bytes;                  /* @32 */
    const char *p_metadata;                       /* @40 */
    int64_t timestamp;                            /* @48 */
} NDIlib_audio_frame_v2_t;

/* size 40; int16 interleaved */
typedef struct NDIlib_audio_frame_interleaved_16s_t
{
    int sample_rate, no_channels, no_samples;     /* @0, @4, @8 */
    int64_t timecode;                             /* @16 */
    int reference_level;                          /* @24, dB */
    int16_t *p_data;                              /* @32 */
} NDIlib_audio_frame_interleaved_16s_t;

/* size 24 */
typedef struct NDIlib_metadata_frame_t
{
    int length;                                   /* @0, bytes incl. NUL; 0 = strlen */
    int64_t timecode;                             /* @8 */
    char *p_data;                                 /* @16, UTF-8 */
} NDIlib_metadata_frame_t;

/* size 2 */
typedef struct NDIlib_tally_t
{
    bool on_program, on_preview;
} NDIlib_tally_t;

bool NDIlib_initialize(void);
void NDIlib_destroy(void);
bool NDIlib_is_supported_CPU(void);

NDIlib_find_instance_t NDIlib_find_create_v2(const NDIlib_find_create_t *p_create_settings);
void NDIlib_find_destroy(NDIlib_find_instance_t p_instance);
const NDIlib_source_t *NDIlib_find_get_current_sources(NDIlib_find_instance_t p_instance, uint32_t *p_no_sources);

NDIlib_recv_instance_t NDIlib_recv_create_v3(const NDIlib_recv_create_v3_t *p_create_settings);
void NDIlib_recv_destroy(NDIlib_recv_instance_t p_instance);
NDIlib_frame_type_e NDIlib_recv_capture_v2(NDIlib_recv_instance_t p_instance, NDIlib_video_frame_v2_t *p_video_data,
                                           NDIlib_audio_frame_v2_t *p_audio_data, NDIlib_metadata_frame_t *p_metadata,
                                           uint32_t timeout_in_ms);
void NDIlib_recv_free_video_v2(NDIlib_recv_instance_t p_instance, const NDIlib_video_frame_v2_t *p_video_data);
void NDIlib_recv_free_audio_v2(NDIlib_recv_instance_t p_instance, const NDIlib_audio_frame_v2_t *p_audio_data);
void NDIlib_recv_free_metadata(NDIlib_recv_instance_t p_instance, const NDIlib_metadata_frame_t *p_metadata);
bool NDIlib_recv_send_metadata(NDIlib_recv_instance_t p_instance, const NDIlib_metadata_frame_t *p_metadata);
bool NDIlib_recv_set_tally(NDIlib_recv_instance_t p_instance, const NDIlib_tally_t *p_tally);
int NDIlib_recv_get_no_connections(NDIlib_recv_instance_t p_instance);

NDIlib_send_instance_t NDIlib_send_create(const NDIlib_send_create_t *p_create_settings);
void NDIlib_send_destroy(NDIlib_send_instance_t p_instance);
void NDIlib_send_send_video_v2(NDIlib_send_instance_t p_instance, const NDIlib_video_frame_v2_t *p_video_data);
void NDIlib_send_send_audio_v2(NDIlib_send_instance_t p_instance, const NDIlib_audio_frame_v2_t *p_audio_data);
void NDIlib_send_send_metadata(NDIlib_send_instance_t p_instance, const NDIlib_metadata_frame_t *p_metadata);
NDIlib_frame_type_e NDIlib_send_capture(NDIlib_send_instance_t p_instance, NDIlib_metadata_frame_t *p_metadata,
                                        uint32_t timeout_in_ms);
void NDIlib_send_free_metadata(NDIlib_send_instance_t p_instance, const NDIlib_metadata_frame_t *p_metadata);
int NDIlib_send_get_no_connections(NDIlib_send_instance_t p_instance, uint32_t timeout_in_ms);

void NDIlib_util_audio_to_interleaved_16s_v2(const NDIlib_audio_frame_v2_t *p_src,
                                             NDIlib_audio_frame_interleaved_16s_t *p_dst);
void NDIlib_util_audio_from_interleaved_16s_v2(const NDIlib_audio_frame_interleaved_16s_t *p_src,
                                               NDIlib_audio_frame_v2_t *p_dst);

#endif
