// Stand-in for the NDI SDK's C# binding (NewTek.NDIlib): only the members this program calls,
// with the SDK's names, values and struct layouts. The functions are the SDK's C exports of
// Processing.NDI.Lib.x64.dll (libProcessing.NDI.Lib.x64.so beside the exe under Mono).
using System;
using System.Runtime.InteropServices;

namespace NewTek
{
    public static partial class NDIlib
    {
        /// <summary>
        /// This stub imports only the x64 library, so a 32-bit process cannot load it. The SDK's C#
        /// binding checks IntPtr.Size on each call and uses either the x86 or the x64 library.
        /// </summary>
        private const string Lib = "Processing.NDI.Lib.x64.dll";

        // Assigned to a frame's timecode so the library fills in the send time.
        public static Int64 send_timecode_synthesize = Int64.MaxValue;

        public enum frame_type_e
        {
            frame_type_none = 0,
            frame_type_video = 1,
            frame_type_audio = 2,
            frame_type_metadata = 3,
            frame_type_error = 4
        }

        public enum frame_format_type_e
        {
            frame_format_type_interleaved = 0,
            frame_format_type_progressive = 1
        }

        // Little-endian FourCC: the bytes in memory read B, G, R, X.
        public enum FourCC_type_e
        {
            FourCC_type_BGRX = 0x58524742
        }

        public enum recv_color_format_e
        {
            recv_color_format_BGRX_BGRA = 0
        }

        public enum recv_bandwidth_e
        {
            recv_bandwidth_lowest = 0,
            recv_bandwidth_highest = 100
        }

        // C++ bool is one byte, hence U1 on every bool field and return.
        [StructLayout(LayoutKind.Sequential)]
        public struct source_t
        {
            public IntPtr p_ndi_name;
            public IntPtr p_url_address;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct find_create_t
        {
            [MarshalAs(UnmanagedType.U1)]
            public bool show_local_sources;
            public IntPtr p_groups;
            public IntPtr p_extra_ips;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct send_create_t
        {
            public IntPtr p_ndi_name;
            public IntPtr p_groups;
            [MarshalAs(UnmanagedType.U1)]
            public bool clock_video;
            [MarshalAs(UnmanagedType.U1)]
            public bool clock_audio;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct recv_create_v3_t
        {
            public source_t source_to_connect_to;
            public recv_color_format_e color_format;
            public recv_bandwidth_e bandwidth;
            [MarshalAs(UnmanagedType.U1)]
            public bool allow_video_fields;
            public IntPtr p_ndi_recv_name;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct video_frame_v2_t
        {
            public int xres;
            public int yres;
            public FourCC_type_e FourCC;
            public int frame_rate_N;
            public int frame_rate_D;
            public float picture_aspect_ratio;
            public frame_format_type_e frame_format_type;
            public Int64 timecode;
            public IntPtr p_data;
            public int line_stride_in_bytes;
            public IntPtr p_metadata;
            public Int64 timestamp;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct audio_frame_v2_t
        {
            public int sample_rate;
            public int no_channels;
            public int no_samples;
            public Int64 timecode;
            public IntPtr p_data;
            public int channel_stride_in_bytes;
            public IntPtr p_metadata;
            public Int64 timestamp;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct audio_frame_interleaved_16s_t
        {
            public int sample_rate;
            public int no_channels;
            public int no_samples;
            public Int64 timecode;
            public int reference_level;
            public IntPtr p_data;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct metadata_frame_t
        {
            public int length;
            public Int64 timecode;
            public IntPtr p_data;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct tally_t
        {
            [MarshalAs(UnmanagedType.U1)]
            public bool on_program;
            [MarshalAs(UnmanagedType.U1)]
            public bool on_preview;
        }

        [DllImport(Lib, EntryPoint = "NDIlib_initialize", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool initialize();

        [DllImport(Lib, EntryPoint = "NDIlib_destroy", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void destroy();

        [DllImport(Lib, EntryPoint = "NDIlib_is_supported_CPU", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool is_supported_CPU();

        [DllImport(Lib, EntryPoint = "NDIlib_find_create_v2", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr find_create_v2(ref find_create_t p_create_settings);

        [DllImport(Lib, EntryPoint = "NDIlib_find_destroy", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void find_destroy(IntPtr p_instance);

        // Returns a library-owned array of source_t, valid until the next call or find_destroy.
        [DllImport(Lib, EntryPoint = "NDIlib_find_get_current_sources", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr find_get_current_sources(IntPtr p_instance, ref uint p_no_sources);

        [DllImport(Lib, EntryPoint = "NDIlib_recv_create_v3", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr recv_create_v3(ref recv_create_v3_t p_create_settings);

        [DllImport(Lib, EntryPoint = "NDIlib_recv_destroy", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void recv_destroy(IntPtr p_instance);

        [DllImport(Lib, EntryPoint = "NDIlib_recv_set_tally", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool recv_set_tally(IntPtr p_instance, ref tally_t p_tally);

        [DllImport(Lib, EntryPoint = "NDIlib_recv_get_no_connections", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int recv_get_no_connections(IntPtr p_instance);

        [DllImport(Lib, EntryPoint = "NDIlib_recv_free_video_v2", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void recv_free_video_v2(IntPtr p_instance, ref video_frame_v2_t p_video_data);

        [DllImport(Lib, EntryPoint = "NDIlib_recv_free_audio_v2", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void recv_free_audio_v2(IntPtr p_instance, ref audio_frame_v2_t p_audio_data);

        [DllImport(Lib, EntryPoint = "NDIlib_recv_free_metadata", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void recv_free_metadata(IntPtr p_instance, ref metadata_frame_t p_metadata);

        [DllImport(Lib, EntryPoint = "NDIlib_send_create", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr send_create(ref send_create_t p_create_settings);

        [DllImport(Lib, EntryPoint = "NDIlib_send_destroy", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void send_destroy(IntPtr p_instance);

        [DllImport(Lib, EntryPoint = "NDIlib_send_get_no_connections", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int send_get_no_connections(IntPtr p_instance, uint timeout_in_ms);

        // Synchronous: the frame's buffers may be reused once it returns.
        [DllImport(Lib, EntryPoint = "NDIlib_send_send_video_v2", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void send_send_video_v2(IntPtr p_instance, ref video_frame_v2_t p_video_data);

        [DllImport(Lib, EntryPoint = "NDIlib_send_send_audio_v2", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void send_send_audio_v2(IntPtr p_instance, ref audio_frame_v2_t p_audio_data);

        [DllImport(Lib, EntryPoint = "NDIlib_send_send_metadata", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void send_send_metadata(IntPtr p_instance, ref metadata_frame_t p_metadata);

        // Metadata a receiver sent upstream; free it with send_free_metadata.
        [DllImport(Lib, EntryPoint = "NDIlib_send_capture", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern frame_type_e send_capture(IntPtr p_instance, ref metadata_frame_t p_metadata, uint timeout_in_ms);

        [DllImport(Lib, EntryPoint = "NDIlib_send_free_metadata", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void send_free_metadata(IntPtr p_instance, ref metadata_frame_t p_metadata);

        [DllImport(Lib, EntryPoint = "NDIlib_util_audio_to_interleaved_16s_v2", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void util_audio_to_interleaved_16s_v2(ref audio_frame_v2_t p_src, ref audio_frame_interleaved_16s_t p_dst);

        [DllImport(Lib, EntryPoint = "NDIlib_util_audio_from_interleaved_16s_v2", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void util_audio_from_interleaved_16s_v2(ref audio_frame_interleaved_16s_t p_src, ref audio_frame_v2_t p_dst);
    }
}
