/*
 * Runs one capture channel, picked by MyChan. Frames arrive from a DeckLink input through
 * VideoInputFrameArrived or from an NDI receiver thread. Each is scaled into the pinned BGRA
 * buffer RgbBytes, keyed with watermark or text and stamped with timecode. While
 * Misc.gRecording[MyChan] is set, frames and audio go to the native MP4 muxer in CmuxTool. A
 * low-priority preview thread wakes on waitPreview, takes the newest VidBmp ring bitmap, draws
 * audio meters, queues it to NdiSender and shows it. StartPreview must precede StartRecordProc;
 * StopRecord closes the muxer, StopPreview the source, and ShutDown everything.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using static NewTek.NDIlib;
using static DeckLinkAPI._BMDVideoInputFormatChangedEvents;

namespace Screener
{
    /// <summary>
    /// Implementing IDeckLinkInputCallback lets StartPreviewDeckLink register this control with
    /// SetCallback(this), so the DeckLink input calls VideoInputFrameArrived for every captured
    /// frame and VideoInputFormatChanged when format detection reports a new signal. The same
    /// control also drives the NDI path, so most fields below are shared by both sources and
    /// switched by Misc.ChanType[MyChan].
    /// </summary>
    public sealed class Recorder : UserControl, DeckLinkAPI.IDeckLinkInputCallback
    {
        #region MuxTool
        /// <summary>
        /// Creates a muxer from the config passed by reference and returns its handle, or zero on
        /// failure; SetRecProperties stores the result in CmuxTool and StartRecordProc gives up
        /// when it is zero. Every other mux_tool_ call below takes that handle.
        /// </summary>
        [DllImport("mg_MP4MuxTool_r.dll")]
        private static extern IntPtr mux_tool_create(ref CMuxToolConfig config);

        /// <summary>
        /// Callers pass a BGRA frame of the negotiated output size: the NDI path gives OutPutWidth
        /// * 4 * OutPutHeight bytes, the DeckLink path RgbBytes.Length, which is the scaler's
        /// required output size.
        /// </summary>
        [DllImport("mg_MP4MuxTool_r.dll")]
        private static extern void mux_tool_new_video_frame(IntPtr CMuxTool, IntPtr source_dataPtr, int source_data_size);

        /// <summary>
        /// Takes interleaved 16-bit stereo PCM. DeckLink passes SampCount * 4 bytes (2 channels × 2
        /// bytes), NDI passes no_samples * no_channels * 2 bytes from its converted buffer.
        /// </summary>
        [DllImport("mg_MP4MuxTool_r.dll")]
        private static extern void mux_tool_new_audio_frame(IntPtr CMuxTool, IntPtr source_dataPtr, int source_data_size);

        /// <summary>
        /// StopRecord calls this first, then polls mux_tool_status until Finished or Failed, and
        /// only then calls mux_tool_delete; deleting before the poll ends would free a muxer that
        /// is still flushing.
        /// </summary>
        [DllImport("mg_MP4MuxTool_r.dll")]
        private static extern void mux_tool_close_streams(IntPtr CMuxTool);

        /// <summary>
        /// Polled by mux_tool_finished during shutdown and read once per recorded frame so
        /// UpdateClipSize can show "Record" while the muxer reports Running.
        /// </summary>
        [DllImport("mg_MP4MuxTool_r.dll")]
        private static extern CMuxToolStatus mux_tool_status(IntPtr CMuxTool);

        [DllImport("mg_MP4MuxTool_r.dll")]
        private static extern int mux_tool_error_msg(IntPtr CMuxTool);

        [DllImport("mg_MP4MuxTool_r.dll")]
        private static extern void mux_tool_delete(IntPtr CMuxTool);

        /// <summary>
        /// Logging is switched on in the constructor and off again in the finalizer, one pair per
        /// Recorder instance.
        /// </summary>
        [DllImport("mg_MP4MuxTool_r.dll")]
        private static extern void mux_tool_start_logging();

        [DllImport("mg_MP4MuxTool_r.dll")]
        private static extern void mux_tool_stop_logging();

        // #scaler tool #

        // Create tool
        [DllImport("mg_MP4MuxTool_r.dll")]
        private static extern IntPtr mux_scaler_tool_create(int in_width, int in_height, CMuxToolColorspaces in_colorspace, int out_width, int out_height, CMuxToolColorspaces out_colorspace);

        /// <summary>
        /// Gives the byte count the scaler writes per frame; after every scaler creation RgbBytes
        /// is reallocated to exactly this size, because the scale call writes RgbBuffersize bytes
        /// into it.
        /// </summary>
        [DllImport("mg_MP4MuxTool_r.dll")]
        private static extern int mux_scaler_tool_required_size_for_output(IntPtr scaler_tool);

        /// <summary>
        /// The source size is the row byte count times the frame height (DeckLink GetRowBytes or
        /// NDI line_stride_in_bytes); the target is the pinned RgbBytes array with RgbBuffersize as
        /// its length.
        /// </summary>
        [DllImport("mg_MP4MuxTool_r.dll")]
        private static extern void mux_scaler_tool_scale(IntPtr scaler_tool, IntPtr source_dataPtr, int source_data_size, IntPtr target_dataPtr, int target_data_size);

        [DllImport("mg_MP4MuxTool_r.dll")]
        private static extern void mux_scaler_tool_delete(IntPtr scaler_tool);

        /// <summary>
        /// UYVY is the scaler input for the DeckLink path, which captures 8-bit YUV; BGRA is the
        /// NDI input format, every scaler output and the muxer input.
        /// </summary>
        private enum CMuxToolColorspaces : int
        {
            CMuxToolColorspaces_UYVY = 0,
            CMuxToolColorspaces_BGRA = 1,
        }

        /// <summary>
        /// Passed by reference to native code; C# structs default to sequential layout, so the
        /// field order and int-sized types here form the layout the native side reads and must not
        /// be reordered.
        /// </summary>
        private struct CMuxToolConfig
        {
            /// <summary>
            /// Points to a pinned, NUL-terminated ASCII copy of the path; SetRecProperties frees
            /// the pin right after mux_tool_create returns, so the pointer is only valid during
            /// that call.
            /// </summary>
            public IntPtr pFilename;
            /// <summary>
            /// SetRecProperties sets numerator to the real rate times 100 over a denominator of
            /// 100, so 29.97 fps becomes 2997/100 and 25 fps becomes 2500/100.
            /// </summary>
            public int frame_rate_num;
            public int frame_rate_den;
            public int in_video_width;
            public int in_video_height;
            public CMuxToolColorspaces in_colorspace;
            public int out_video_width;
            public int out_video_height;
            /// <summary>
            /// Filled as Misc.IntelBitRate * 1000 * 1000, so a setting of 8 gives 8,000,000.
            /// </summary>
            public int out_video_bit_rate;
            public CMuxToolH264Preset out_video_preset;
            /// <summary>
            /// Taken from Misc.x264Quality.
            /// </summary>
            public int out_video_crf;
            /// <summary>
            /// Selected in SetRecProperties: x264 by default, openh264 when Misc.UseOpenH264 is
            /// set, and the intel value when Misc.IntelEncoder is set, which wins because it is
            /// checked last.
            /// </summary>
            public CMuxToolEncoder encoder;
        }

        /// <summary>
        /// Numeric values are passed straight to native code, so they must stay as listed.
        /// </summary>
        private enum CMuxToolEncoder : int
        {
            CMuxToolEncoder_x264 = 0,
            CMuxToolEncoder_intel = 1,
            CMuxToolEncoder_openh264 = 2,
        }

        /// <summary>
        /// Only the ultrafast value is assigned in this control.
        /// </summary>
        private enum CMuxToolH264Preset : int
        {
            CMuxToolH264Preset_ultrafast = 0,
            CMuxToolH264Preset_superfast = 1,
            CMuxToolH264Preset_veryfast = 2,
            CMuxToolH264Preset_faster = 3,
            CMuxToolH264Preset_fast = 4,
            CMuxToolH264Preset_medium = 5,
            CMuxToolH264Preset_slow = 6,
            CMuxToolH264Preset_slower = 7,
            CMuxToolH264Preset_veryslow = 8,
            CMuxToolH264Preset_placebo = 9,
        }

        /// <summary>
        /// mux_tool_finished treats both Finished and Failed as the end of the close wait, so a
        /// failed muxer still lets StopRecord delete it.
        /// </summary>
        private enum CMuxToolStatus : int
        {
            CMuxToolStatus_Running = 0,
            CMuxToolStatus_Finished = 1,
            CMuxToolStatus_Failed = 2,
        }

        #endregion MuxTool

        #region SdlVars

        /// <summary>
        /// Set only when Misc.SdlInit is true and SDL could wrap RecordPanel; the constructor
        /// resets the window handle to zero if no surface was obtained, so a nonzero gSdlSurface is
        /// the test used elsewhere to choose SDL drawing over the PictureBox BackgroundImage.
        /// </summary>
        private IntPtr gSdlSurface = IntPtr.Zero;
        private IntPtr gSdlWindow = IntPtr.Zero;
        /// <summary>
        /// Renderer bound to gSdlWindow, used by ChangeBgImage and SetPanelImage.
        /// </summary>
        private IntPtr sdlRenderer = IntPtr.Zero;

        #endregion SdlVars

        #region Declarations

        /// <summary>
        /// Guards the VidBmp ring and BmpIndex between ProcNdiVid, which fills slots, and
        /// PreviewThread, which reads them.
        /// </summary>
        private object LockVidBmp = new object();
        /// <summary>
        /// Last meter levels in dB relative to full scale; -100 stands for silence and is restored
        /// after each drawing when no peak was measured.
        /// </summary>
        private volatile float LeftChn = -100;
        private volatile float RightChn = -100;
        private object UpdateStatsLock = new object();
        /// <summary>
        /// When non-empty at the end of StopRecord, the finished clip is renamed to this name and
        /// the field is cleared.
        /// </summary>
        public string RenameClipName = "";
        /// <summary>
        /// Refilled on each StartPreviewDeckLink with every device the iterator returns; MyChan
        /// indexes into it, so channel 1 needs at least two devices.
        /// </summary>
        public List<DeckLinkAPI.IDeckLink> _deckLinkList = new List<DeckLinkAPI.IDeckLink>();
        /// <summary>
        /// Nonzero only between SetRecProperties and the end of StopRecord; frame handlers write to
        /// the muxer only when this is nonzero and gRecording is set.
        /// </summary>
        public IntPtr CmuxTool = IntPtr.Zero;
        /// <summary>
        /// Scaler from the source size to OutPutWidth × OutPutHeight BGRA. The DeckLink path
        /// creates it once per preview; the NDI path recreates it in CheckScalerTool whenever the
        /// source size changes. StopPreview deletes it and resets it to zero.
        /// </summary>
        public IntPtr CMuxScalerTool = IntPtr.Zero;
        private IntPtr CMuxScalerTool1 = IntPtr.Zero;
        /// <summary>
        /// Timecode of the current frame: burned into the picture, used as the clip start timecode,
        /// and advanced per frame by FixCurTcCurDur on the DeckLink path.
        /// </summary>
        public volatile string myLtc = "";
        /// <summary>
        /// Running recording duration in timecode form, reset to zero whenever not recording and
        /// advanced one frame per processed frame while recording and not paused.
        /// </summary>
        public volatile string CurDur = "";
        #endregion Declarations

        #region PrivateVars

        private ToolTip ToolTip2;
        /// <summary>
        /// Ring of 30 preview bitmaps; BmpIndex is the newest slot, and a slot's old bitmap is
        /// disposed when the writer wraps around to it.
        /// </summary>
        private Bitmap[] VidBmp = new Bitmap[30];
        /// <summary>
        /// Serialises ProcDaAud so two preview passes never read AudArray and update the meter
        /// levels at once.
        /// </summary>
        private readonly object AudPreviewBusy = new object();

        /// <summary>
        /// Channel index used for every per-channel Misc array. Misc.gUseWaterMark,
        /// gWatermarkOpacity and gWaterMarkSize are indexed with MyChan + 1, because slot 0 there
        /// holds the global watermark. Channel 0 also owns the gang checkbox and LTC panel.
        /// </summary>
        public int MyChan;
        private bool SkipAud;
        /// <summary>
        /// Flips between 0 and 1 on every frame; above 30 fps the timecode and duration advance
        /// only when it is 0, so they move at half the frame rate.
        /// </summary>
        private int SkipUpdateTc;
        /// <summary>
        /// Counts recorded frames; the duration label is refreshed each time the counter wraps to
        /// zero, about once per second.
        /// </summary>
        private int SkipUpdateDur;
        /// <summary>
        /// Only the first 400 entries are written, by the DeckLink audio copy or the NDI copy in
        /// ProcDaAud, and the meters read the first 200 as 100 left/right pairs.
        /// </summary>
        private short[] AudArray = new short[3400];
        /// <summary>
        /// True while a source is streaming and previewing, not while a file is written; recording
        /// to file is tracked by Misc.gRecording[MyChan].
        /// </summary>
        public volatile bool Recording;
        /// <summary>
        /// Raised while the control resizes or starts and stops recording; frame handlers then drop
        /// incoming frames and the preview thread skips its work.
        /// </summary>
        private volatile bool HoldLocalThreads;
        /// <summary>
        /// While set, frames are still scaled and previewed but not sent to the muxer, and CurDur
        /// stops advancing.
        /// </summary>
        public volatile bool PauseRec;
        /// <summary>
        /// Thumbnail saved once per recording; PreviewThread creates it from the first preview
        /// frame while recording, and DisposePicon clears it so the next recording gets a new one.
        /// </summary>
        private Bitmap Picon;

        /// <summary>
        /// Size of the scaled frame: 960 × 540 by default, or the channel's recording size when
        /// Misc.gFullRes is set. The stride is always width × 4 bytes for BGRA, e.g. 960 × 4 =
        /// 3840.
        /// </summary>
        private volatile int OutPutWidth = 960;
        private volatile int OutPutHeight = 540;
        private volatile int OutPutStride = 3840;

        /// <summary>
        /// Set to -1 by StopPreview so the preview thread skips until a new frame is stored;
        /// writers advance it before using it, so the first frame lands in slot 0.
        /// </summary>
        private volatile int BmpIndex;
        /// <summary>
        /// Set by the DeckLink callback after it hands a bitmap to the preview thread and cleared
        /// by that thread just before it waits again; while set, the callback makes no new preview
        /// bitmaps.
        /// </summary>
        private volatile bool DoPreview;
        private Thread hPreviewThread;
        /// <summary>
        /// Auto-reset event that wakes PreviewThread once per frame to show. It is null before
        /// StartPreviewThread and again after the thread ends, which is what ShutDown waits for.
        /// </summary>
        public AutoResetEvent waitPreview;
        /// <summary>
        /// Scaler output for the current frame. It is pinned per frame and then shared by scaling,
        /// overlay keying, timecode burn-in, the muxer and the preview copy, and reallocated
        /// whenever the scaler is recreated.
        /// </summary>
        private byte[] RgbBytes;
        /// <summary>
        /// Keyed onto frames by DoOverLay: WaterMarkBitMap is the global or demo watermark,
        /// OverLayTextBmp the per-channel text overlay.
        /// </summary>
        private Bitmap WaterMarkBitMap;
        private Bitmap OverLayTextBmp;
        /// <summary>
        /// Target size of the watermark, worked out in SetLogoFile and SetDemo.
        /// </summary>
        public volatile int BWidth;
        public volatile int BHeight;

        /// <summary>
        /// Raised while overlay bitmaps are being replaced so DoOverLay leaves the frame alone
        /// instead of keying a bitmap that is being disposed.
        /// </summary>
        private volatile bool DontShowOverlay;
        /// <summary>
        /// Tells the NDI receive thread and the preview thread to leave their loops and makes the
        /// DeckLink callback drop frames; StopPreview sets it and resets it after the threads are
        /// gone.
        /// </summary>
        private volatile bool ShutMeDown;

        /// <summary>
        /// Latched when UpdateClipSize reports that the clip limit was reached; it triggers the
        /// StopRec click that rolls over to a new clip and is cleared in StartRecordClick.
        /// </summary>
        private volatile bool AutoStop;
        /// <summary>
        /// Alternates on each DeckLink frame, so at most every second frame is offered to the
        /// preview.
        /// </summary>
        private bool SkipVidPreview;
        private Rectangle LockRect = new Rectangle(0, 0, 0, 0);
        private readonly object LockVidPrev = new object();

        /// <summary>
        /// Cache for DrawWaterMark: the font and text extent are rebuilt only when the text,
        /// position, or drawing size changes.
        /// </summary>
        private Font WmTxtFont;
        private int WmFontSize;
        private int TxtH;
        private int TxtW;
        private int OldW;
        private int OldH;
        private string OldWmText = "";
        /// <summary>
        /// Starts at -1 so the first DrawWaterMark call with a non-zero position always builds the
        /// font.
        /// </summary>
        private int OldWmTxtPos = -1;

        #endregion PrivateVars

        #region BlackMagicVars

        private DeckLinkAPI.IDeckLinkIterator _deckLinkIterator;
        private DeckLinkAPI.IDeckLinkInput _deckLinkInput;
        private DeckLinkAPI.IDeckLink dl;
        private DeckLinkAPI.IDeckLinkStatus deckLinkStatus;

        /// <summary>
        /// Byte count of RgbBytes, taken from mux_scaler_tool_required_size_for_output.
        /// </summary>
        private int RgbBuffersize;
        private int RgbDisplayBuffersize;

        /// <summary>
        /// Tc0 is the zero timecode; Tc1 is one frame, added by TcMath.AddTcEx to advance myLtc and
        /// CurDur.
        /// </summary>
        private const string Tc0 = "00:00:00:00";
        private const string Tc1 = "00:00:00:01";

        #endregion BlackMagicVars

        #region NDIvars

        /// <summary>
        /// Rebuilt by NdiSendInit whenever a source goes live; PreviewThread queues each preview
        /// bitmap to it.
        /// </summary>
        public NDISend NdiSender;
        private Thread _NDIreceiveThread;
        private IntPtr _recvInstancePtr = IntPtr.Zero;

        /// <summary>
        /// Index of the newest slot in the 15-entry NDI video and audio rings; -1 means none yet,
        /// and ProcDaAud returns while aFCount is -1.
        /// </summary>
        private volatile int vfCount = -1;
        private volatile int aFCount = -1;
        private object LockUnSaveAud = new object();
        private object LockgVFrameQ = new object();
        /// <summary>
        /// NDI video frames are kept here until their slot comes round again, then returned with
        /// recv_free_video_v2, so up to 15 frames stay owned by the receiver at a time.
        /// </summary>
        private video_frame_v2_t[] videoFrame = new video_frame_v2_t[15];
        /// <summary>
        /// Interleaved 16-bit copies of NDI audio, written into buffers owned by the receive
        /// thread; ProcDaAud reads the newest one for the meters.
        /// </summary>
        private audio_frame_interleaved_16s_t[] Audio16iSmpls = new audio_frame_interleaved_16s_t[15];
        /// <summary>
        /// 1 for progressive, 0 for interlaced, -1 until the first frame after StartRecordProc sets
        /// it; StopRecord saves it with the clip info.
        /// </summary>
        public volatile int Progrsv;

        /// <summary>
        /// Direct Cdecl binding to the v2 capture call, so the capture loop can pass its own frame
        /// structs by reference; the loop uses a 10 ms timeout.
        /// </summary>
        [DllImport("Processing.NDI.Lib.x64.dll", EntryPoint = "NDIlib_recv_capture_v2", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern frame_type_e recv_capture_v2_32(IntPtr p_instance, ref video_frame_v2_t p_video_data, ref audio_frame_v2_t p_audio_data, ref metadata_frame_t p_metadata, uint timeout_in_ms);

        #endregion NDIvars

        #region Kernel32

        /// <summary>
        /// Raw memory copy used by MakePreviewBitMap to move a whole frame into a locked bitmap.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CopyMemory")]
        private static extern void CopyMemory(IntPtr dest, IntPtr src, uint count);

        #endregion Kernel32

        #region Init

        /// <summary>
        /// Builds the controls and lays them out before SDL is touched, because
        /// SDL_CreateWindowFrom needs RecordPanel's window handle.
        /// </summary>
        public Recorder()
        {
            InitializeComponent();
            // Recording is still false here, so this call only clears any existing sender and
            // returns without creating one.
            NdiSendInit();
            Misc.SetDoubleBuffered(LtcReaderPanel);
            RecordPanel.BringToFront();
            FixSize();

            // Paired with mux_tool_stop_logging in the finalizer.
            mux_tool_start_logging();
            // SDL drawing is only attempted when Misc.SdlInit is set; otherwise all preview
            // drawing goes through the PictureBox.
            if (Misc.SdlInit)
            {
                gSdlWindow = SDL.SDL_CreateWindowFrom(RecordPanel.Handle);
                if (gSdlWindow != IntPtr.Zero)
                {
                    gSdlSurface = SDL.SDL_GetWindowSurface(gSdlWindow);
                    sdlRenderer = SDL.SDL_CreateRenderer(gSdlWindow, -1, 0);
                }
                // Without a surface the window is destroyed and zeroed, so later checks fall back
                // to PictureBox drawing.
                if (gSdlSurface == IntPtr.Zero)
                {
                    SDL.SDL_DestroyWindow(gSdlWindow);
                    gSdlWindow = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// Runs on the finalizer thread; it disposes the preview ring and frees the SDL surface and
        /// window.
        /// </summary>
        ~Recorder()
        {
            DisposeVidBmps();
            mux_tool_stop_logging();
            if (gSdlSurface != IntPtr.Zero)
            {
                SDL.SDL_FreeSurface(gSdlSurface);
            }
            if (gSdlWindow != IntPtr.Zero)
            {
                SDL.SDL_DestroyWindow(gSdlWindow);
            }
            gSdlSurface = IntPtr.Zero;
            gSdlWindow = IntPtr.Zero;
        }

        /// <summary>
        /// Order matters: ShutMeDown is raised and the preview thread woken first, then the UI loop
        /// is pumped until that thread has set waitPreview to null. The pumping is needed because
        /// the preview thread may be blocked in RecordPanel.Invoke inside SetPanelImage, which only
        /// the UI thread can complete. Recording and preview are stopped after that, then the NDI
        /// sender.
        /// </summary>
        public void ShutDown()
        {
            ShutMeDown = true;
            if (waitPreview != null)
            {
                waitPreview.Set();
                // Each pass sleeps 60 ms and processes pending window messages so an Invoke from
                // the preview thread can complete.
                while (waitPreview != null)
                {
                    Thread.Sleep(60);
                    System.Windows.Forms.Application.DoEvents();
                }
            }
            // StopRecord runs before StopPreview so the muxer is closed before its frame source
            // disappears.
            StopRecord();
            StopPreview();
            if (NdiSender != null)
            {
                // The sender is told to shut down and given 100 ms before the reference is
                // dropped.
                NdiSender.ShutMeDown = true;
                Thread.Sleep(100);
                NdiSender = null;
            }
        }

        /// <summary>
        /// Stacks StopRec and HideButtons exactly over StartRecord so only one of them shows at a
        /// time, and sets the hotkey tooltips.
        /// </summary>
        private void RecorderLoad(object sender, System.EventArgs e)
        {
            StopRec.Width = StartRecord.Width;
            StopRec.Height = StartRecord.Height;
            HideButtons.Width = StopRec.Width;
            HideButtons.Height = StopRec.Height;
            HideButtons.Left = StartRecord.Left;
            HideButtons.Top = StartRecord.Top;
            StopRec.Left = StartRecord.Left;
            StopRec.Top = StartRecord.Top;

            ToolTip2 = new ToolTip();
            ToolTip2.IsBalloon = true;
            string LittleMsg = "\r\nCtl/F1 = Record \r\nCtl/F3 = Start Record Both Channels";
            // Channel 1 shows F2 instead of F1 for its own hotkey, e.g. "Ctl/F2 = Record", while
            // F3 for both channels stays.
            if (MyChan == 1)
            {
                LittleMsg = LittleMsg.Replace("F1", "F2");
            }
            ToolTip2.SetToolTip(StartRecord, "Start Recording" + LittleMsg);

            LittleMsg = "\r\nCtl/F1 = Stop \r\nCtl/F3 = Stop Record Both Channels";
            if (MyChan == 1)
            {
                LittleMsg = LittleMsg.Replace("F1", "F2");
            }
            ToolTip2.SetToolTip(StopRec, "Stop Recording" + LittleMsg);

            LittleMsg = "\r\nAlt/F1 = Toggle Pause \r\nAlt/F3 = Toggle Both Channels";
            if (MyChan == 1)
            {
                LittleMsg = LittleMsg.Replace("F1", "F2");
            }
            ToolTip2.SetToolTip(PauseRecording, "Toggle Pause Recording" + LittleMsg);
            // Pause stays disabled until StartRecordProc enables it for a recording.
            PauseRecording.Enabled = false;
        }

        /// <summary>
        /// Creates the preview thread only if none is running, creating the event first so the
        /// thread can wait on it at once. Lowest priority keeps preview drawing behind capture and
        /// encoding.
        /// </summary>
        public void StartPreviewThread()
        {
            if (hPreviewThread == null)
            {
                if (waitPreview == null)
                {
                    waitPreview = new AutoResetEvent(false);
                }
                hPreviewThread = new Thread(PreviewThread);
                hPreviewThread.Priority = ThreadPriority.Lowest;
                hPreviewThread.Start();
            }
        }

        #endregion Init

        #region StartPreview

        /// <summary>
        /// Demo mode loads the demo overlay first; the preview thread is started before the source
        /// so it is ready for the first frame. SRT and any unknown channel type return false
        /// without opening a source.
        /// </summary>
        public bool StartPreview()
        {
            if (Misc.DemoMode)
            {
                SetDemo();
            }
            StartPreviewThread();
            // Dispatch on the channel type stored for this channel.
            switch (Misc.ChanType[MyChan])
            {
                case (int)Misc.ChanTypes.DeckLink:
                    return StartPreviewDeckLink();

                case (int)Misc.ChanTypes.NDI:
                    return StartPreviewNDI();

                case (int)Misc.ChanTypes.SRT:
                    return false;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Enumerates DeckLink devices, opens device number MyChan, checks that the chosen display
        /// mode works in 8-bit YUV, enables video with format detection and 48 kHz 16-bit stereo
        /// audio, builds the scaler and output buffer, registers the callback and starts streaming.
        /// Any failing step returns false and leaves Recording false.
        /// </summary>
        public bool StartPreviewDeckLink()
        {
            if (Misc.gShutDown)
            {
                return false;
            }
            Misc.UpdateActivity("StartPreviewDeckLink");
            // Cleared first so the callback drops any frame that arrives before streaming is fully
            // set up.
            Recording = false;
            if (!string.IsNullOrEmpty(Misc.gWaterMarkFile))
            {
                SetLogo(true);
            }

            try
            {
                // Creates the iterator from its COM class ID; if creation fails for any reason,
                // the preview fails.
                _deckLinkIterator = (DeckLinkAPI.CDeckLinkIterator)Activator.CreateInstance(System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new Guid("BA6C6F44-6DA5-4DCE-94AA-EE2D1372A676")));
            }
            catch
            {
                return false;
            }
            _deckLinkList.Clear();
            while (true)
            {
                // The iterator returns null after the last device. Every device found is appended
                // to _deckLinkList, which is refilled on each start.
                _deckLinkIterator.Next(out dl);
                if (dl == null)
                {
                    break;
                }
                _deckLinkList.Add(dl);
            }
            // Fails when the device for this channel does not exist, e.g. one device (Count 1) and
            // MyChan 1 gives 0 < 1.
            if (_deckLinkList.Count - 1 < MyChan)
            {
                return false;
            }
            DeckLinkAPI.IDeckLink device = _deckLinkList[MyChan];
            _deckLinkInput = (DeckLinkAPI.IDeckLinkInput)device;
            if (_deckLinkInput == null)
            {
                return false;
            }
            // Starts from the configured mode; the device's detected mode may replace it below.
            DeckLinkAPI._BMDDisplayMode displayMode = Misc.gBMDDisplayMode[MyChan];
            deckLinkStatus = (DeckLinkAPI.IDeckLinkStatus)_deckLinkList[MyChan];
            DeckLinkAPI._BMDDeckLinkStatusID statusId = DeckLinkAPI._BMDDeckLinkStatusID.bmdDeckLinkStatusDetectedVideoInputMode;
            long detectedMode = 0;
            deckLinkStatus.GetInt(statusId, out detectedMode);
            // Zero means no input was detected, and the configured mode is kept. Any other
            // detected mode except bmdModeUnknown replaces the configured mode and is stored
            // back so the rest of the program uses the detected resolution.
            if (detectedMode != 0)
            {
                if (detectedMode != (long)DeckLinkAPI._BMDDisplayMode.bmdModeUnknown)
                {
                    displayMode = (DeckLinkAPI._BMDDisplayMode)detectedMode;
                    Misc.gBMDDisplayMode[MyChan] = displayMode;
                    Misc.FixResolution(MyChan);
                }
            }
            DeckLinkAPI.IDeckLinkDisplayModeIterator myDLmodes = null;
            _deckLinkInput.GetDisplayModeIterator(out myDLmodes);

            DeckLinkAPI._BMDDisplayMode supportedMode;
            int FormatSupport = 0;
            // FormatSupport stays 0 when the device cannot capture this display mode as 8-bit YUV,
            // and the preview gives up.
            _deckLinkInput.DoesSupportVideoMode(DeckLinkAPI._BMDVideoConnection.bmdVideoConnectionUnspecified
                , displayMode
                , DeckLinkAPI._BMDPixelFormat.bmdFormat8BitYUV
                , DeckLinkAPI._BMDVideoInputConversionMode.bmdNoVideoInputConversion
                , DeckLinkAPI._BMDSupportedVideoModeFlags.bmdSupportedVideoModeDefault
                , out supportedMode
                , out FormatSupport);
            if (FormatSupport == 0)
            {
                return false;
            }
            try
            {
                // Format detection makes the device call VideoInputFormatChanged when the incoming
                // signal changes.
                _deckLinkInput.EnableVideoInput(displayMode,
                    DeckLinkAPI._BMDPixelFormat.bmdFormat8BitYUV,
                    DeckLinkAPI._BMDVideoInputFlags.bmdVideoInputEnableFormatDetection);

                // Two 16-bit channels give 4 bytes per sample frame, which is why the callback
                // passes SampCount * 4 to the muxer.
                _deckLinkInput.EnableAudioInput(DeckLinkAPI._BMDAudioSampleRate.bmdAudioSampleRate48kHz,
                    DeckLinkAPI._BMDAudioSampleType.bmdAudioSampleType16bitInteger,
                    2);
            }
            catch
            {
                return false;
            }
            // Preview output is 960 × 540 unless full resolution is selected; the stride is width
            // × 4 bytes.
            OutPutWidth = 960;
            OutPutHeight = 540;
            if (Misc.gFullRes)
            {
                OutPutWidth = Misc.gRecWidth[MyChan];
                OutPutHeight = Misc.gRecHeight[MyChan];
            }
            OutPutStride = OutPutWidth * 4;
            // The scaler input is the channel's recording size in UYVY and its output is BGRA at
            // the output size, so gRecWidth and gRecHeight must describe the active mode. A zero
            // handle fails the preview.
            CMuxScalerTool = mux_scaler_tool_create(Misc.gRecWidth[MyChan], Misc.gRecHeight[MyChan], CMuxToolColorspaces.CMuxToolColorspaces_UYVY, OutPutWidth, OutPutHeight, CMuxToolColorspaces.CMuxToolColorspaces_BGRA);
            if (CMuxScalerTool == IntPtr.Zero)
            {
                return false;
            }
            // RgbBytes is sized to exactly what the scaler writes.
            RgbBuffersize = mux_scaler_tool_required_size_for_output(CMuxScalerTool);
            RgbBytes = null;
            RgbBytes = new byte[RgbBuffersize];
            RgbDisplayBuffersize = RgbBuffersize;
            if (Misc.gFullRes)
            {
                RgbDisplayBuffersize = RgbDisplayBuffersize / 4;
            }
            // The callback is registered before StartStreams so the first frame already reaches
            // VideoInputFrameArrived.
            _deckLinkInput.SetCallback(this);
            try
            {
                _deckLinkInput.StartStreams();
            }
            catch
            {
                Recording = false;
                return false;
            }
            Status.Text = "E/E";
            Misc.SetButtonImage("RecActive", StartRecord);
            // Recording is set only after streaming has started, and the NDI sender is recreated
            // now that Recording is true.
            Recording = true;
            NdiSendInit();
            return true;
        }

        /// <summary>
        /// Looks up the configured NDI source, creates a receiver for it in BGRX/BGRA, and starts
        /// the receive thread once; the thread reads _recvInstancePtr on each pass, so a new
        /// receiver takes effect without restarting it.
        /// </summary>
        private bool StartPreviewNDI()
        {
            if (Misc.gShutDown)
            {
                return false;
            }
            Recording = false;
            if (string.IsNullOrEmpty(Misc.gNDISourceName[MyChan]))
            {
                return false;
            }
            // GetSourceIndex returns -1 when the name is not among the discovered sources.
            int ndiSrc = NDISources.GetSourceIndex(Misc.gNDISourceName[MyChan]);
            if (ndiSrc == -1)
            {
                return false;
            }

            if (!string.IsNullOrEmpty(Misc.gWaterMarkFile))
            {
                SetLogo(true);
            }

            // Receiving BGRX/BGRA matches the scaler's BGRA input in CheckScalerTool. Bandwidth is
            // lowest unless full resolution is selected, which asks for highest.
            recv_create_v3_t recOpts = new recv_create_v3_t()
            {
                source_to_connect_to = NDISources.SourceList[ndiSrc],
                color_format = recv_color_format_e.recv_color_format_BGRX_BGRA,
                bandwidth = recv_bandwidth_e.recv_bandwidth_lowest,
                allow_video_fields = true
            };
            if (Misc.gFullRes)
            {
                recOpts.bandwidth = recv_bandwidth_e.recv_bandwidth_highest;
            }

            OutPutWidth = 960;
            OutPutHeight = 540;
            if (Misc.gFullRes)
            {
                OutPutWidth = Misc.gRecWidth[MyChan];
                OutPutHeight = Misc.gRecHeight[MyChan];
            }
            OutPutStride = OutPutWidth * 4;

            try
            {
                // Any previous receiver is destroyed first; exceptions from that are ignored.
                if (_recvInstancePtr != IntPtr.Zero)
                {
                    recv_destroy(_recvInstancePtr);
                }
            }
            catch
            {
            }

            Thread.Sleep(100);
            _recvInstancePtr = recv_create_v3(ref recOpts);

            // The thread is created only once and keeps running between restarts; it is a
            // background thread, so it does not keep the process alive.
            if (_NDIreceiveThread == null)
            {
                _NDIreceiveThread = new Thread(NDIReceiveThreadProc);
                _NDIreceiveThread.IsBackground = true;
                _NDIreceiveThread.Name = "NDIReceiveThread";
                _NDIreceiveThread.Priority = ThreadPriority.AboveNormal;
                Thread.Sleep(50);
                _NDIreceiveThread.Start();
            }

            Misc.SetButtonImage("RecActive", StartRecord);
            // Recording must be true before NdiSendInit, which only creates a sender while a
            // source is live.
            Recording = true;
            NdiSendInit();
            return true;
        }

        /// <summary>
        /// Always shuts down any existing sender, then creates one only while a source is live. The
        /// rate is taken from gChanFps: 23 gives 23.976, 24 and 25 map to themselves, 50 to 25, 59
        /// to 29.97, and every other value to the default 29.97. A failed construction is ignored
        /// and leaves NdiSender null.
        /// </summary>
        public void NdiSendInit()
        {
            if (NdiSender != null)
            {
                NdiSender.ShutDown();
                NdiSender = null;
            }
            if (!Recording)
            {
                return;
            }
            float FPS = 29.97f;
            switch (Misc.gChanFps[MyChan])
            {
                case 23:
                    FPS = 23.976f;
                    break;

                case 24:
                    FPS = 24.0f;
                    break;

                case 25:
                    FPS = 25.0f;
                    break;

                case 50:
                    FPS = 25.0f;
                    break;

                case 59:
                    FPS = 29.97f;
                    break;
            }
            try
            {
                NdiSender = new NDISend(MyChan, Misc.gRecWidth[MyChan], Misc.gRecHeight[MyChan], FPS);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns true only when HoldLocalThreads is set and this channel is not recording;
        /// PreviewThread then skips queuing the frame to NdiSender.
        /// </summary>
        private bool DontSend2ScreenerRemote()
        {
            if (!HoldLocalThreads)
            {
                return false;
            }
            if (Misc.gRecording[MyChan])
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loops until the program shuts down, ShutMeDown is set, the receiver is gone or the
        /// channel stops being NDI. Each capture returns one video, audio or metadata frame. Video
        /// is stored in the ring and processed synchronously; audio is converted to interleaved
        /// 16-bit and sent to the muxer. On exit every held video frame is returned and every audio
        /// buffer freed.
        /// </summary>
        private void NDIReceiveThreadProc()
        {
            video_frame_v2_t myVidFrame = new video_frame_v2_t();
            audio_frame_v2_t myAudFrame = new audio_frame_v2_t();
            metadata_frame_t myMetaFrame = new metadata_frame_t();
            NDISources.SetTallyIndicators(_recvInstancePtr, true, false);
            int oldw = 0;
            int oldh = 0;
            vfCount = -1;
            bool _toggle = false;
            Recording = true;
            // One unmanaged buffer per audio ring slot, with its size in AllocSize; a buffer is
            // only replaced when a larger frame arrives.
            IntPtr[] SamplePointer = new IntPtr[Audio16iSmpls.Length];
            int[] AllocSize = new int[Audio16iSmpls.Length];
            // aFCount serves as the loop counter here and is then reset to -1, so ProcDaAud sees
            // no audio until the first frame arrives.
            aFCount = 0;
            while (aFCount < Audio16iSmpls.Length)
            {
                SamplePointer[aFCount] = IntPtr.Zero;
                AllocSize[aFCount] = 0;
                aFCount++;
            }
            aFCount = -1;
            System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
            stopWatch.Start();
            while (!Misc.gShutDown)
            {
                if (_recvInstancePtr == IntPtr.Zero)
                {
                    break;
                }
                if (ShutMeDown)
                {
                    break;
                }
                if (Misc.ChanType[MyChan] != (int)Misc.ChanTypes.NDI)
                {
                    break;
                }
                // Without a connected sender, the loop idles in 15 ms steps instead of capturing.
                if (recv_get_no_connections(_recvInstancePtr) == 0)
                {
                    Thread.Sleep(15);
                    continue;
                }
                // Waits up to 10 ms for a frame; the returned type says which of the three structs
                // was filled.
                switch (recv_capture_v2_32(_recvInstancePtr, ref myVidFrame, ref myAudFrame, ref myMetaFrame, 10))
                {
                    // No data
                    case frame_type_e.frame_type_none:
                        {
                            continue;
                        }

                    // There is an error. Nothing to do here. The SDK should recover automatically from most situations.
                    case frame_type_e.frame_type_error:
                        {
                            continue;
                        }

                    // Video data
                    case frame_type_e.frame_type_video:
                        {
                            // An empty video frame is skipped without being stored.
                            if (myVidFrame.p_data == IntPtr.Zero)
                            {
                                break;
                            }
                            // While threads are held, or during rollover or auto stop, frames are
                            // returned to the receiver at once and never reach the ring.
                            if (HoldLocalThreads)
                            {
                                recv_free_video_v2(_recvInstancePtr, ref myVidFrame);
                                break;
                            }
                            if (Misc.gRollingOver || AutoStop)
                            {
                                recv_free_video_v2(_recvInstancePtr, ref myVidFrame);
                                break;
                            }
                            // At 30 fps and below _toggle is forced false, so the preview is
                            // signalled on every frame; above 30 fps it alternates, so the preview
                            // is signalled on every second frame.
                            _toggle = !_toggle;
                            if (Misc.gChanFps[MyChan] < 31)
                            {
                                _toggle = false;
                            }
                            if (HoldLocalThreads)
                            {
                                _toggle = true;
                            }
                            if (_toggle == false)
                            {
                                if (waitPreview != null)
                                {
                                    waitPreview.Set();
                                }
                            }
                            // Advances the ring index and wraps after 15 slots, e.g. 14 goes to 0.
                            vfCount = vfCount + 1;
                            if (vfCount > videoFrame.Length - 1)
                            {
                                vfCount = 0;
                            }
                            // The slot's previous frame is returned to the receiver before it is
                            // overwritten, so each frame is owned until 15 frames later.
                            if (videoFrame[vfCount].p_data != IntPtr.Zero)
                            {
                                recv_free_video_v2(_recvInstancePtr, ref videoFrame[vfCount]);
                                videoFrame[vfCount].p_data = IntPtr.Zero;
                            }
                            videoFrame[vfCount] = myVidFrame;
                            // Alternates between 0 and 1 each frame. ProcNdiVid uses it to drop
                            // every second frame of small high-rate sources, and to advance
                            // timecode on every second frame above 30 fps.
                            SkipUpdateTc = SkipUpdateTc ^ 1;
                            // Runs ProcNdiVid on a pool thread and waits for it, so frames are
                            // handled one at a time; oldw and oldh carry the last frame size into
                            // the next call.
                            Task.Run(() => { ProcNdiVid(ref oldw, ref oldh); }).Wait();
                            break;
                        }

                    // Audio data
                    case frame_type_e.frame_type_audio:
                        {
                            if (myAudFrame.p_data == IntPtr.Zero)
                            {
                                break;
                            }
                            // During rollover audio frames are returned without being converted or
                            // written.
                            if (Misc.gRollingOver)
                            {
                                recv_free_audio_v2(_recvInstancePtr, ref myAudFrame);
                                break;
                            }
                            aFCount = aFCount + 1;
                            if (aFCount > Audio16iSmpls.Length - 1)
                            {
                                aFCount = 0;
                            }
                            // The buffer must hold no_samples × 2 channels × 2 bytes; when the
                            // planar float stride is no_samples × 4 bytes, this is the same size,
                            // e.g. 1600 samples give 6400 bytes either way.
                            if (AllocSize[aFCount] < myAudFrame.channel_stride_in_bytes)
                            {
                                if (SamplePointer[aFCount] != IntPtr.Zero)
                                {
                                    Marshal.FreeHGlobal(SamplePointer[aFCount]);
                                }
                                SamplePointer[aFCount] = Marshal.AllocHGlobal(myAudFrame.channel_stride_in_bytes);
                                AllocSize[aFCount] = myAudFrame.channel_stride_in_bytes;
                            }
                            // The conversion always produces two channels, whatever the source
                            // channel count.
                            Audio16iSmpls[aFCount].no_channels = 2;
                            Audio16iSmpls[aFCount].no_samples = myAudFrame.no_samples;
                            Audio16iSmpls[aFCount].p_data = SamplePointer[aFCount];
                            Audio16iSmpls[aFCount].reference_level = 0;
                            Audio16iSmpls[aFCount].sample_rate = myAudFrame.sample_rate;
                            util_audio_to_interleaved_16s_v2(ref myAudFrame, ref Audio16iSmpls[aFCount]);
                            // Byte count of the converted audio, e.g. 1600 samples × 2 channels ×
                            // 2 bytes = 6400.
                            int aCount = Audio16iSmpls[aFCount].no_samples * Audio16iSmpls[aFCount].no_channels * 2;
                            if (Misc.gRecording[MyChan] && CmuxTool != IntPtr.Zero)
                            {
                                if (PauseRec == false)
                                {
                                    if (aCount > 0)
                                    {
                                        mux_tool_new_audio_frame(CmuxTool, Audio16iSmpls[aFCount].p_data, aCount);
                                        aCount = 0;
                                    }
                                }
                            }
                            // The source audio frame is returned at once, since its converted copy
                            // stays in the slot buffer.
                            recv_free_audio_v2(_recvInstancePtr, ref myAudFrame);
                            break;
                        }
                    // Metadata
                    case frame_type_e.frame_type_metadata:
                        {
                            // free frame
                            recv_free_metadata(_recvInstancePtr, ref myMetaFrame);
                            break;
                        }
                }
            }
            // vfCount is reused as the loop counter while every stored video frame is returned to
            // the receiver; exceptions from that are ignored.
            vfCount = 0;
            while (vfCount < videoFrame.Length)
            {
                if (videoFrame[vfCount].p_data != IntPtr.Zero)
                {
                    try
                    {
                        recv_free_video_v2(_recvInstancePtr, ref videoFrame[vfCount]);
                    }
                    catch
                    {
                    }
                    videoFrame[vfCount].p_data = IntPtr.Zero;
                }
                vfCount = vfCount + 1;
            }
            // Frees each unmanaged audio buffer allocated by this thread.
            aFCount = 0;
            while (aFCount < Audio16iSmpls.Length)
            {
                if (SamplePointer[aFCount] != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(SamplePointer[aFCount]);
                }
                aFCount = aFCount + 1;
            }
        }

        // This is to detect NDI source format changes
        private void CheckScalerTool(int oldw, int oldh, video_frame_v2_t vidFrame)
        {
            // Keeps the scaler when one exists and the frame size equals the last one; otherwise
            // it is deleted and recreated BGRA to BGRA at the new source size, and RgbBytes is
            // reallocated to the new output size. The first frame after StopPreview always creates
            // one, since the handle is zero and oldw starts at 0. Example: oldw 1920 and a 1280 ×
            // 720 frame force a new scaler.
            if (CMuxScalerTool != IntPtr.Zero)
            {
                if (oldw == vidFrame.xres)
                    if (oldh == vidFrame.yres)
                    {
                        return;
                    }
            }
            if (CMuxScalerTool != IntPtr.Zero)
            {
                mux_scaler_tool_delete(CMuxScalerTool);
            }
            CMuxScalerTool = mux_scaler_tool_create(vidFrame.xres, vidFrame.yres, CMuxToolColorspaces.CMuxToolColorspaces_BGRA, OutPutWidth, OutPutHeight, CMuxToolColorspaces.CMuxToolColorspaces_BGRA);
            RgbBuffersize = mux_scaler_tool_required_size_for_output(CMuxScalerTool);
            RgbBytes = null;
            RgbBytes = new byte[RgbBuffersize];
        }

        /// <summary>
        /// Handles the newest NDI frame: updates size and rate, drops alternate frames of small
        /// high-rate sources, updates timecode, scales and overlays, sends the frame to the muxer
        /// while recording, checks the clip limit and stores a preview bitmap. It runs while the
        /// receive thread waits, so nothing else touches the ring meanwhile.
        /// </summary>
        public void ProcNdiVid(ref int oldw, ref int oldh)
        {
            video_frame_v2_t vidFrame = videoFrame[vfCount];
            CheckScalerTool(oldw, oldh, vidFrame);
            // The channel's recording size follows the source, so SetRecProperties and the start
            // timecode save see the live size.
            Misc.gRecWidth[MyChan] = vidFrame.xres;
            Misc.gRecHeight[MyChan] = vidFrame.yres;
            if (vidFrame.frame_format_type == frame_format_type_e.frame_format_type_progressive)
            {
                Progrsv = 1;
            }
            else
            {
                Progrsv = 0;
            }
            // Example: 30000/1001 gives 29.97, stored as real rate 29.97 and integer rate 29;
            // 60000/1001 gives 59.94 and 59.
            float _newFPS = (float)vidFrame.frame_rate_N / (float)vidFrame.frame_rate_D;
            if (_newFPS != Misc.gChanRealFps[MyChan])
            {
                Misc.gChanRealFps[MyChan] = _newFPS;
                Misc.gChanFps[MyChan] = (int)_newFPS;
            }
            bool DoProc = true;
            // Sources narrower than 720 pixels above 30 fps drop every frame where SkipUpdateTc is
            // 1, halving the rate; SetRecProperties halves the muxer frame rate to match, e.g. 640
            // × 360 at 59.94 is recorded at 2997/100.
            if (Misc.gRecWidth[MyChan] < 720)
            {
                if (Misc.gChanFps[MyChan] > 30)
                {
                    if (SkipUpdateTc != 0)
                    {
                        DoProc = false;
                    }
                }
                if (DoProc == false)
                {
                    return;
                }
            }
            // NDI frames take their timecode from the LTC reader.
            myLtc = Misc.LtcReaderTc;
            // Above 30 fps every frame is still processed, but timecode and duration advance on
            // every second frame only, as the DeckLink path does in Check2FixTcDur.
            if (Misc.gChanFps[MyChan] <= 30 || SkipUpdateTc == 0)
            {
                FixCurTcCurDur();
            }
            // Pinning RgbBytes gives the native scaler and keyer a fixed address; the pin is
            // released only after the preview bitmap has been made.
            var pinnedArray = GCHandle.Alloc(RgbBytes, GCHandleType.Pinned);
            IntPtr RgbPointer = pinnedArray.AddrOfPinnedObject();
            try
            {
                // Source size is line stride times height; exceptions from scaling or keying are
                // ignored so one bad frame does not stop the loop.
                mux_scaler_tool_scale(CMuxScalerTool, vidFrame.p_data, vidFrame.line_stride_in_bytes * vidFrame.yres, RgbPointer, RgbBuffersize);
                if (DontShowOverlay == false)
                {
                    DoOverLay(RgbPointer);
                }
            }
            catch
            {
            }
            try
            {
                if (Misc.gTcBurnIn[MyChan] > 0)
                {
                    string burnInString = myLtc;
                    // Without frames, only the first 8 characters are burned in, e.g.
                    // "01:02:03:04" becomes "01:02:03".
                    if (Misc.gShowFrames[MyChan] == false)
                    {
                        burnInString = burnInString.Substring(0, 8);
                    }
                    TcBurnIn(RgbPointer, burnInString);
                }
            }
            catch
            {
            }

            if (Misc.gRecording[MyChan]) //recording
            {
                if (CmuxTool != IntPtr.Zero)
                {
                    if (PauseRec == false)
                    {
                        mux_tool_new_video_frame(CmuxTool, RgbPointer, OutPutWidth * 4 * OutPutHeight);
                    }
                    // The first recorded frame's timecode becomes the clip's start timecode.
                    if (string.IsNullOrEmpty(Misc.gCurStartTc[MyChan]))
                    {
                        Misc.gCurStartTc[MyChan] = myLtc;
                    }
                    // Refreshes the duration label about once a second: at 29.97 fps the counter
                    // runs 1 to 29, and 30 > 29.97 resets it to 0, so the label updates every 30
                    // frames.
                    SkipUpdateDur += 1;
                    if (SkipUpdateDur > _newFPS)
                    {
                        SkipUpdateDur = 0;
                    }
                    if (SkipUpdateDur == 0)
                    {
                        Misc.SetText(EncodingTime, Strings.Left(CurDur, 8));
                    }
                    // When UpdateClipSize reports the limit reached, rollover starts: gRollingOver
                    // and AutoStop are set and StopRec is clicked on the UI thread, where
                    // StopRecClick restarts recording into a new clip.
                    CMuxToolStatus curMuxStat = mux_tool_status(CmuxTool);
                    if (Misc.gRollingOver == false)
                    {
                        if (UpdateClipSize(curMuxStat))
                        {
                            Misc.gRollingOver = true;
                            AutoStop = true;
                            StopRec.BeginInvoke((MethodInvoker)(() => { StopRec.PerformClick(); }));
                        }
                    }
                }
            }

            // Advances the ring and replaces the bitmap in the new slot under LockVidBmp, so
            // PreviewThread never reads a slot while it is being replaced.
            lock (LockVidBmp)
            {
                BmpIndex = BmpIndex + 1;
                if (BmpIndex > VidBmp.Length - 1)
                {
                    BmpIndex = 0;
                }
                CleanUpCurrentVidBmp();
                VidBmp[BmpIndex] = Misc.MemPointer2Bitmap(RgbPointer, OutPutWidth, OutPutHeight);
            }
            pinnedArray.Free();

            // Saved last so the next CheckScalerTool compares against this frame's size.
            oldh = vidFrame.yres;
            oldw = vidFrame.xres;
        }

        /// <summary>
        /// Must run on the UI thread, so calls from other threads are marshalled there. It stops
        /// frame handling, waits for the NDI thread to end, destroys the receiver and scalers, then
        /// stops and disables the DeckLink input before clearing the callback. Flags are reset at
        /// the end so a later StartPreview starts clean.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void StopPreview()
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)(() => { StopPreview(); }));
                return;
            }
            // Raised first so frame handlers drop frames during teardown.
            HoldLocalThreads = true;
            Misc.SetText(EncodingTime, Strings.Left(Tc0, 8));
            Misc.SetText(Status, "Off");
            Recording = false;
            Misc.SetButtonImage("RecInactive", StartRecord);

            // Makes the NDI receive thread leave its loop and return its frames; the UI loop is
            // pumped and a few frames' time allowed before waiting on it.
            ShutMeDown = true;
            System.Windows.Forms.Application.DoEvents();
            Misc.SleepXFrames(4);

            // Polls every 100 ms until the NDI thread has ended.
            if (_NDIreceiveThread != null)
            {
                while (_NDIreceiveThread.IsAlive)
                {
                    Thread.Sleep(100);
                }
                _NDIreceiveThread = null;
            }
            // The thread has returned its frames, so the receiver and its connection can go.
            if (_recvInstancePtr != IntPtr.Zero)
            {
                recv_destroy(_recvInstancePtr);
                _recvInstancePtr = IntPtr.Zero;
            }

            // Scalers are deleted only after the NDI thread has stopped, since ProcNdiVid uses
            // CMuxScalerTool.
            if (CMuxScalerTool != IntPtr.Zero)
            {
                mux_scaler_tool_delete(CMuxScalerTool);
            }
            CMuxScalerTool = IntPtr.Zero;
            if (CMuxScalerTool1 != IntPtr.Zero)
            {
                mux_scaler_tool_delete(CMuxScalerTool1);
            }
            CMuxScalerTool1 = IntPtr.Zero;
            // A negative index makes the preview thread skip until a new frame is stored.
            BmpIndex = -1;
            if (_deckLinkInput != null)
            {
                System.Windows.Forms.Application.DoEvents();
                Misc.UpdateActivity("stop streams");
                // Streams are stopped before inputs are disabled, with a short pause and message
                // pumping between steps, and the callback is cleared last; exceptions are ignored
                // so teardown always completes.
                try
                {
                    _deckLinkInput.StopStreams();
                    System.Windows.Forms.Application.DoEvents();
                    Thread.Sleep(200);
                    Misc.UpdateActivity("Disable video input");
                    _deckLinkInput.DisableVideoInput();
                    System.Windows.Forms.Application.DoEvents();
                    Thread.Sleep(200);
                    Misc.UpdateActivity("Disable audio input");
                    _deckLinkInput.DisableAudioInput();
                    Misc.UpdateActivity("set callback to null");
                    _deckLinkInput.SetCallback(null);
                }
                catch
                {
                }
                _deckLinkInput = null;

                Misc.UpdateActivity("Shutdown preview");
            }
            // Cleared so frames from the next StartPreview are not dropped.
            HoldLocalThreads = false;
            ShutMeDown = false;
            ChangeBgImage();
            _deckLinkInput = null;
        }

        /// <summary>
        /// Shows the idle image only when no source is live. Without SDL the panel image is set by
        /// Misc.ChangeBgImage; with SDL an embedded JPEG named "Screener5.&lt;name&gt;.jpg" is
        /// stretched over the panel through the renderer.
        /// </summary>
        public void ChangeBgImage()
        {
            if (Recording)
            {
                return;
            }
            // gSdlWindow is zero whenever SDL is off or the surface could not be obtained.
            if (gSdlWindow == IntPtr.Zero)
            {
                Misc.ChangeBgImage(RecordPanel);
                return;
            }
            Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
            string BgImage = "LormezaLogo";
            if (Misc.DemoMode)
            {
                BgImage = "ScreenerDemoHD";
            }

            try
            {
                // The SDL drawing runs on the UI thread through Invoke; exceptions, for example a
                // missing resource, are ignored.
                RecordPanel.Invoke((MethodInvoker)(() =>
                {
                    Bitmap myBMP = (Bitmap)Bitmap.FromStream(thisExe.GetManifestResourceStream("Screener5." + BgImage + ".jpg"));

                    Rectangle r = new Rectangle(0, 0, myBMP.Width, myBMP.Height);
                    SDL.SDL_Rect sRect;
                    sRect.x = 0;
                    sRect.y = 0;
                    sRect.w = myBMP.Width;
                    sRect.h = myBMP.Height;

                    SDL.SDL_Rect dRect;
                    dRect.x = 0;
                    dRect.y = 0;
                    dRect.w = RecordPanel.Width;
                    dRect.h = RecordPanel.Height;

                    var pixelFormat = System.Drawing.Imaging.PixelFormat.Format32bppPArgb;
                    var bmpData = myBMP.LockBits(r, ImageLockMode.ReadWrite, pixelFormat);

                    // The SDL surface wraps the locked bitmap pixels with a 4-byte-per-pixel
                    // pitch, so the bits must stay locked until the surface is freed.
                    var wSurface = SDL.SDL_CreateRGBSurfaceFrom(bmpData.Scan0, sRect.w, sRect.h, 32, sRect.w * 4, 0, 0, 0, 0);

                    var texture = SDL.SDL_CreateTextureFromSurface(sdlRenderer, wSurface);

                    SDL.SDL_RenderCopy(sdlRenderer, texture, ref sRect, ref dRect);
                    SDL.SDL_RenderPresent(sdlRenderer);
                    SDL.SDL_DestroyTexture(texture);
                    SDL.SDL_FreeSurface(wSurface);
                    // Unlocked only after the surface that points into the bits has been freed.
                    myBMP.UnlockBits(bmpData);
                    myBMP.Dispose();
                }));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Disposes the bitmap in the slot at BmpIndex; callers advance BmpIndex first, so this
        /// frees the oldest bitmap that is about to be replaced.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void CleanUpCurrentVidBmp()
        {
            if (VidBmp[BmpIndex] != null)
            {
                VidBmp[BmpIndex].Dispose();
                VidBmp[BmpIndex] = null;
            }
        }

        /// <summary>
        /// Advances or resets the timecode strings once per processed frame. While recording,
        /// CurDur gains one frame unless paused; DeckLink also advances myLtc by one frame, while
        /// NDI keeps the value ProcNdiVid read from the LTC reader. When not recording, myLtc comes
        /// from the channel's LTC (zero if none) and CurDur is reset to zero.
        /// </summary>
        private void FixCurTcCurDur()
        {
            // Pausing stops only the duration; timecode keeps running.
            if (Misc.gRecording[MyChan]) //recording
            {
                if (PauseRec == false)
                {
                    CurDur = TcMath.AddTcEx(CurDur, Tc1, Misc.gChanFps[MyChan]);
                }
                if (Misc.ChanType[MyChan] == (int)Misc.ChanTypes.NDI)
                {
                    //ndi fixes upon new frame
                    return;
                }
                myLtc = TcMath.AddTcEx(myLtc, Tc1, Misc.gChanFps[MyChan]);
                return;
            }
            // An empty channel timecode falls back to zero formatted for the channel rate.
            myLtc = Misc.GetChanCurLtc(MyChan);
            if (string.IsNullOrEmpty(myLtc))
            {
                myLtc = TcMath.FixSep(Tc0, Misc.gChanFps[MyChan]);
            }
            if (Misc.gChanFps[MyChan] < 29)
            {
                myLtc = TcMath.FixSep(myLtc, Misc.gChanFps[MyChan]);
            }
            CurDur = TcMath.FixSep(Tc0, Misc.gChanFps[MyChan]);
        }

        /// <summary>
        /// Keys one overlay into the BGRA frame in place through TelnenixKeyerEx. Demo mode keys
        /// the demo bitmap at opacity 128. Otherwise the global watermark wins when present, and
        /// the per-channel text overlay is used only when no global bitmap was keyed. Opacity
        /// settings are percentages scaled to 0–255.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void DoOverLay(IntPtr RgbPointer)
        {
            if (DontShowOverlay)
            {
                return;
            }
            // Outside demo mode nothing is keyed unless the global or this channel's watermark
            // flag is set.
            if (Misc.DemoMode == false)
            {
                if (Misc.gUseWaterMark[0] == false)
                {
                    if (Misc.gUseWaterMark[MyChan + 1] == false)
                    {
                        return;
                    }
                }
            }

            long wmOpacity = 128;
            long wmTextPos = -1;
            // SetDemo replaces the bitmap under the same lock, so it is never disposed while
            // keyed.
            if (Misc.DemoMode)
            {
                // SetDemo replaces the bitmap under the same lock, so it is never disposed while keyed.
                lock (this)
                {
                    if (WaterMarkBitMap != null)
                    {
                        BitmapData bmpData = WaterMarkBitMap.LockBits(new Rectangle(0, 0, WaterMarkBitMap.Width, WaterMarkBitMap.Height), ImageLockMode.ReadOnly, WaterMarkBitMap.PixelFormat);
                        TelnenixKeyerEx(MyChan, RgbPointer, OutPutWidth, OutPutHeight, bmpData.Scan0, WaterMarkBitMap.Width, WaterMarkBitMap.Height, 0, wmOpacity, wmTextPos);
                        WaterMarkBitMap.UnlockBits(bmpData);
                    }
                }
                return;
            }
            // The global watermark uses the shared key type and position settings.
            if (Misc.gUseWaterMark[0])
            {
                if (WaterMarkBitMap != null)
                {
                    BitmapData bmpData = WaterMarkBitMap.LockBits(new Rectangle(0, 0, WaterMarkBitMap.Width, WaterMarkBitMap.Height), ImageLockMode.ReadOnly, WaterMarkBitMap.PixelFormat);
                    wmOpacity = Misc.gWatermarkOpacity[0];
                    // Percent to 0–255, e.g. 50 gives (int)127.5 = 127 and 100 gives 255.
                    wmOpacity = (int)(wmOpacity * 2.55f);
                    TelnenixKeyerEx(MyChan, RgbPointer, OutPutWidth, OutPutHeight, bmpData.Scan0, WaterMarkBitMap.Width, WaterMarkBitMap.Height, Misc.gKeyType, wmOpacity, Misc.gWaterMarkPosition);
                    WaterMarkBitMap.UnlockBits(bmpData);
                    return;
                }
            }
            // Text overlays key with key type 0 and this channel's text position.
            if (Misc.gUseWaterMark[MyChan + 1])
            {
                if (OverLayTextBmp != null)
                {
                    BitmapData bmpData = OverLayTextBmp.LockBits(new Rectangle(0, 0, OverLayTextBmp.Width, OverLayTextBmp.Height), ImageLockMode.ReadOnly, OverLayTextBmp.PixelFormat);
                    wmOpacity = Misc.gWatermarkOpacity[MyChan + 1];
                    wmTextPos = Misc.gWaterMarkTextPos[MyChan];
                    wmOpacity = (int)(wmOpacity * 2.55f);
                    TelnenixKeyerEx(MyChan, RgbPointer, OutPutWidth, OutPutHeight, bmpData.Scan0, OverLayTextBmp.Width, OverLayTextBmp.Height, 0, wmOpacity, wmTextPos);
                    OverLayTextBmp.UnlockBits(bmpData);
                }
            }
        }

        /// <summary>
        /// Sets the real frame rate and progressive flag from the DeckLink display mode, then
        /// updates timecode. For the 50 and 59.94 progressive modes, the timecode and duration
        /// advance only when SkipUpdateTc is 0, i.e. every second frame. Modes not listed keep the
        /// previous real rate and flag.
        /// </summary>
        private void Check2FixTcDur()
        {
            // Checkup on TC for fractional stuff
            bool DoProc = true;
            // Example: 1080p59.94 stores 59.94 and progressive 1, and advances timecode on every
            // second frame; 1080i50 stores 25 and interlaced 0, and advances every frame.
            switch (Misc.gBMDDisplayMode[MyChan])
            {
                case DeckLinkAPI._BMDDisplayMode.bmdModeHD720p5994:
                    Misc.gChanRealFps[MyChan] = 59.94f;
                    Progrsv = 1;
                    if (SkipUpdateTc != 0)
                    {
                        DoProc = false;
                    }
                    break;

                case DeckLinkAPI._BMDDisplayMode.bmdModeHD720p50:
                    Progrsv = 1;
                    Misc.gChanRealFps[MyChan] = 50;
                    if (SkipUpdateTc != 0)
                    {
                        DoProc = false;
                    }
                    break;

                case DeckLinkAPI._BMDDisplayMode.bmdModeHD1080p50:
                    Progrsv = 1;
                    Misc.gChanRealFps[MyChan] = 50;
                    if (SkipUpdateTc != 0)
                    {
                        DoProc = false;
                    }
                    break;

                case DeckLinkAPI._BMDDisplayMode.bmdModeHD1080p5994:
                    Progrsv = 1;
                    Misc.gChanRealFps[MyChan] = 59.94f;
                    if (SkipUpdateTc != 0)
                    {
                        DoProc = false;
                    }
                    break;

                case DeckLinkAPI._BMDDisplayMode.bmdModeHD1080p2398:
                    Progrsv = 1;
                    Misc.gChanRealFps[MyChan] = 23.98f;
                    break;

                case DeckLinkAPI._BMDDisplayMode.bmdModeHD1080i5994:
                    Progrsv = 0;
                    Misc.gChanRealFps[MyChan] = 29.97f;
                    break;

                case DeckLinkAPI._BMDDisplayMode.bmdModeHD1080p2997:
                    Progrsv = 1;
                    Misc.gChanRealFps[MyChan] = 29.97f;
                    break;

                case DeckLinkAPI._BMDDisplayMode.bmdModeHD1080i50:
                    Progrsv = 0;
                    Misc.gChanRealFps[MyChan] = 25;
                    break;
            }
            // DoProc is false only on the skipped half of frames in the 50 and 59.94 progressive
            // modes.
            if (DoProc)
            {
                FixCurTcCurDur();
            }
        }

        /// <summary>
        /// Called for each DeckLink frame. Unless the frame must be dropped, it scales video and
        /// copies meter audio in parallel, writes both to the muxer while recording, refreshes the
        /// duration and clip limit about once a second, makes a preview bitmap on alternate frames,
        /// and wakes the preview thread.
        /// </summary>
        void DeckLinkAPI.IDeckLinkInputCallback.VideoInputFrameArrived(DeckLinkAPI.IDeckLinkVideoInputFrame video, DeckLinkAPI.IDeckLinkAudioInputPacket audio)
        {
            // Each early exit releases both COM objects and returns. A null audio packet makes
            // ReleaseComObject throw, and the empty catch absorbs that.
            if (Misc.gShutDown)
            {
                try
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(video);
                }
                catch
                {
                }
                try
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(audio);
                }
                catch
                {
                }
                return;
            }
            if (Recording == false)
            {
                try
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(video);
                }
                catch
                {
                }
                try
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(audio);
                }
                catch
                {
                }
                return;
            }
            if (ShutMeDown)
            {
                try
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(video);
                }
                catch
                {
                }
                try
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(audio);
                }
                catch
                {
                }
                return;
            }
            if (Misc.ChanType[MyChan] != (int)Misc.ChanTypes.DeckLink)
            {
                try
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(video);
                }
                catch
                {
                }
                try
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(audio);
                }
                catch
                {
                }
                return;
            }
            if (HoldLocalThreads)
            {
                try
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(video);
                }
                catch
                {
                }
                try
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(audio);
                }
                catch
                {
                }
                return;
            }
            if(Misc.gRollingOver)
            {
                try
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(video);
                }
                catch
                {
                }
                try
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(audio);
                }
                catch
                {
                }
                return;
            }

            // RgbBytes is pinned, and the frame's size, pixel buffer and row bytes are read before
            // the video object is released.
            IntPtr VInBuffer = IntPtr.Zero;
            var pinnedArray = GCHandle.Alloc(RgbBytes, GCHandleType.Pinned);
            IntPtr RgbPointer = pinnedArray.AddrOfPinnedObject();
            int vidWidth = video.GetWidth();
            int vidHeight = video.GetHeight();
            video.GetBytes(out VInBuffer);
            int VidRowBytes = video.GetRowBytes();
            // Released here, before the scaling task uses VInBuffer.
            System.Runtime.InteropServices.Marshal.ReleaseComObject(video);
            // Video task: scales the UYVY frame into RgbBytes, keys the overlay, updates timecode
            // and burns it in. It runs next to the audio copy and both are awaited before muxing.
            Task pVideo = Task.Run(() =>
            {
                if (VInBuffer != IntPtr.Zero)
                {
                    try
                    {
                        mux_scaler_tool_scale(CMuxScalerTool, VInBuffer, VidRowBytes * vidHeight, RgbPointer, RgbBuffersize);
                        if (DontShowOverlay == false)
                        {
                            DoOverLay(RgbPointer);
                        }
                    }
                    catch
                    {
                    }
                }

                // Checkup on TC for fractional stuff
                Check2FixTcDur();

                string burnInString = myLtc;
                if (Misc.gShowFrames[MyChan] == false)
                {
                    burnInString = burnInString.Substring(0, 8);
                }

                try
                {
                    if (Misc.gTcBurnIn[MyChan] > 0)
                    {
                        TcBurnIn(RgbPointer, burnInString);
                    }
                }
                catch
                {
                }
            });

            IntPtr Abuffer = IntPtr.Zero;
            int SampCount = 0;
            audio.GetBytes(out Abuffer);
            // Copies 400 samples (200 stereo frames) into AudArray for the meters.
            Task pAud = Task.Run(() =>
            {
                if (Abuffer != IntPtr.Zero)
                {
                    SampCount = audio.GetSampleFrameCount();
                    System.Runtime.InteropServices.Marshal.Copy(Abuffer, AudArray, 0, 400);
                }
            });
            // Audio is awaited and released before waiting for video; both must finish before the
            // buffers are muxed.
            pAud.Wait();
            System.Runtime.InteropServices.Marshal.ReleaseComObject(audio);
            pVideo.Wait();

            // Flipped once per frame so Check2FixTcDur can advance timecode on every second frame.
            SkipUpdateTc = SkipUpdateTc ^ 1;
            if (Misc.gRecording[MyChan] && CmuxTool != IntPtr.Zero)
            {
                if (!PauseRec)
                {
                    if (VInBuffer != IntPtr.Zero)
                    {
                        // Writes the whole scaled frame; audio follows as SampCount × 4 bytes,
                        // e.g. 1920 sample frames at 25 fps give 7680 bytes.
                        mux_tool_new_video_frame(CmuxTool, RgbPointer, RgbBytes.Length);
                    }
                    if (Abuffer != IntPtr.Zero)
                    {
                        mux_tool_new_audio_frame(CmuxTool, Abuffer, SampCount * 4);
                    }
                }
                var curMuxStat = mux_tool_status(CmuxTool);
                if (string.IsNullOrEmpty(Misc.gCurStartTc[MyChan]))
                {
                    Misc.gCurStartTc[MyChan] = myLtc;
                }
                // The counter runs 1 to gChanFps and wraps on the next frame, e.g. at 25 fps the
                // label and clip limit are checked every 26 frames.
                SkipUpdateDur += 1;
                if (SkipUpdateDur > Misc.gChanFps[MyChan])
                {
                    SkipUpdateDur = 0;
                }
                if (SkipUpdateDur == 0)
                {
                    Misc.SetText(EncodingTime, Strings.Left(CurDur, 8));
                    // The clip limit is checked only on the label refresh and outside a rollover;
                    // once AutoStop is true it stays set until StartRecordClick clears it.
                    if (Misc.gRollingOver == false)
                    {
                        if (AutoStop == false)
                        {
                            AutoStop = UpdateClipSize(curMuxStat);
                        }
                    }
                }
            }
            // A preview bitmap is made only when there is video, the preview thread is idle
            // (DoPreview false), this is an alternate frame and the Setup window is closed.
            bool MakePreview = true;
            if (VInBuffer == IntPtr.Zero)
            {
                MakePreview = false;
            }
            if (DoPreview)
            {
                MakePreview = false;
            }
            if (SkipVidPreview)
            {
                MakePreview = false;
            }
            if (Misc.gParent.setup != null)
            {
                MakePreview = false;
            }
            bool GotVidBmp = false;
            if (MakePreview)
            {
                GotVidBmp = MakePreviewBitMap(RgbPointer);
            }
            // Unpinned after the muxer and preview copy have used RgbPointer.
            pinnedArray.Free();
            // Starts rollover once: StopRec is clicked on the UI thread, and StopRecClick restarts
            // recording because gRollingOver is set.
            if (AutoStop && Misc.gRollingOver == false)
            {
                Misc.gRollingOver = true;
                StopRec.BeginInvoke((MethodInvoker)(() => { StopRec.PerformClick(); }));
            }
            // Flips every frame whether or not a preview was made, so previews come from every
            // second frame.
            SkipVidPreview = !SkipVidPreview;
            if (MakePreview == false)
            {
                return;
            }
            if (GotVidBmp == false)
            {
                return;
            }
            // SkipAud is toggled here and forced true when the frame had no audio.
            SkipAud = !SkipAud;
            if (Abuffer == IntPtr.Zero)
            {
                SkipAud = true;
            }
            // DoPreview blocks further previews until the preview thread clears it before its next
            // wait.
            DoPreview = true;
            waitPreview.Set();
        }

        /// <summary>
        /// Burns a timecode string of 8 to 11 characters into the frame: the buffer is turned into
        /// a bitmap by Misc.MemPointer2Bitmap, drawn on, and written back with
        /// Misc.BitmapToMemPointer. gTcBurnIn picks the background box (1 solid black, 2 half
        /// transparent, 3 lighter, other values none) and gTcBurnInPos the position.
        /// </summary>
        private void TcBurnIn(IntPtr RgbPointer, string ltc)
        {
            if (Misc.gTcBurnIn[MyChan] == 0)
            {
                return;
            }
            if (Misc.gShutDown)
            {
                return;
            }
            if (string.IsNullOrEmpty(ltc))
            {
                return;
            }
            if (ltc.Length < 8)
            {
                return;
            }
            if (ltc.Length > 11)
            {
                return;
            }
            Bitmap bmp = Misc.MemPointer2Bitmap(RgbPointer, OutPutWidth, OutPutHeight);
            if (bmp == null)
            {
                return;
            }
            // Font size follows the output width: 60 for 1280, 80 for 1920, 40 for any other
            // width, including 960.
            float fontSize = 40.0f;
            if (OutPutWidth == 1280)
            {
                fontSize = 60.0f;
            }
            else if (OutPutWidth == 1920)
            {
                fontSize = 80.0f;
            }
            float X = 0;
            float Y = 0;
            Font QFont = new Font("Seque", fontSize, FontStyle.Bold);
            Size textSize = TextRenderer.MeasureText(ltc, QFont);
            // Positions: 0 top centre, 2 top right, 3 bottom centre, 4 bottom left, 5 bottom
            // right, 6 centre; 1 and any other value leave top left. Example: width 960 and text
            // 200 wide at position 0 gives X = 480 − 100 = 380.
            switch (Misc.gTcBurnInPos[MyChan])
            {
                case 0:
                    X = (OutPutWidth / 2) - (textSize.Width / 2);
                    break;

                case 2:
                    X = OutPutWidth - textSize.Width;
                    break;

                case 3:
                    X = (OutPutWidth / 2) - (textSize.Width / 2);
                    Y = OutPutHeight - textSize.Height;
                    break;

                case 4:
                    Y = OutPutHeight - textSize.Height;
                    break;

                case 5:
                    X = OutPutWidth - textSize.Width;
                    Y = OutPutHeight - textSize.Height;
                    break;

                case 6:
                    X = (OutPutWidth / 2) - (textSize.Width / 2);
                    Y = (OutPutHeight / 2) - (textSize.Height / 2);
                    break;
            }
            using (Graphics g = Graphics.FromImage(bmp))
            {
                Rectangle rect = new Rectangle((int)X, (int)Y, textSize.Width, textSize.Height);
                // The box covers exactly the measured text rectangle, and the white text is drawn
                // over it.
                switch (Misc.gTcBurnIn[MyChan])
                {
                    case 1:
                        {
                            g.FillRectangle(Brushes.Black, rect);
                            break;
                        }

                    case 2:
                        {
                            using (Brush b = new SolidBrush(Color.FromArgb(128, 0, 0, 0)))
                            {
                                g.FillRectangle(b, rect);
                            }
                            break;
                        }

                    case 3:
                        {
                            using (Brush b = new SolidBrush(Color.FromArgb(80, 0, 0, 0)))
                            {
                                g.FillRectangle(b, rect);
                            }
                            break;
                        }
                }

                g.DrawString(ltc, QFont, Brushes.White, X, Y);
            }
            // The drawing is copied back into the frame buffer before the bitmap is disposed.
            Misc.BitmapToMemPointer(bmp, RgbPointer);
            QFont.Dispose();
            bmp.Dispose();
        }

        /// <summary>
        /// Native keyer called by DoOverLay with the frame pointer and size, the overlay's locked
        /// pixels and size, a key type, an opacity from 0 to 255 and a text position.
        /// </summary>
        [DllImport("Screener64.dll")]
        private static extern void TelnenixKeyerEx(long chan, IntPtr Vid, long VWidth, long VHeight, IntPtr Bmp, long BmpWidth, long BmpHeight, long KeyType, long Opacity, long TextPos);

        /// <summary>
        /// Copies the scaled frame into the next VidBmp slot as a 32-bit PArgb bitmap. It returns
        /// false, and makes nothing, while threads are held or shutting down, or after clearing the
        /// slot when creating or copying fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private bool MakePreviewBitMap(IntPtr RgbPointer)
        {
            if (Misc.gHoldThreads)
            {
                return false;
            }
            if (Misc.gShutDown)
            {
                return false;
            }
            // Advances and wraps the ring index, then disposes the slot's previous bitmap.
            BmpIndex = BmpIndex + 1;
            if (BmpIndex > VidBmp.Length - 1)
            {
                BmpIndex = 0;
            }
            CleanUpCurrentVidBmp();
            try
            {
                // A PArgb bitmap has a stride of width × 4, so RgbBytes.Length bytes fill it when
                // the scaler output is OutPutWidth × OutPutHeight, e.g. 960 × 540 × 4 = 2,073,600.
                VidBmp[BmpIndex] = new Bitmap(OutPutWidth, OutPutHeight, PixelFormat.Format32bppPArgb);

                LockRect = new Rectangle(0, 0, OutPutWidth, OutPutHeight);

                BitmapData bmpData = VidBmp[BmpIndex].LockBits(LockRect, ImageLockMode.ReadWrite, PixelFormat.Format32bppPArgb);

                // Copy decompressed video directly to the Bitmap.
                CopyMemory(bmpData.Scan0, RgbPointer, (uint)RgbBytes.Length);

                // Unlock the pixels
                VidBmp[BmpIndex].UnlockBits(bmpData);
            }
            catch
            {
                // A failed copy leaves the slot empty rather than half filled.
                CleanUpCurrentVidBmp();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Serialises format-change handling across callbacks.
        /// </summary>
        private object LockFormatChanged = new object();

        /// <summary>
        /// Ignored when no source is live or shutdown is under way. When bit 0 of events is set,
        /// the new display mode is stored for the channel if it is one of the listed HD modes, and
        /// the main form is asked to restart this channel through its RestartChan1 or RestartChan2
        /// timer after 100 ms. Other modes are ignored.
        /// </summary>
        public void VideoInputFormatChanged(DeckLinkAPI._BMDVideoInputFormatChangedEvents events, DeckLinkAPI.IDeckLinkDisplayMode displayMode, DeckLinkAPI._BMDDetectedVideoInputFormatFlags flags)
        {
            if (!Recording)
            {
                return;
            }
            if (ShutMeDown)
            {
                return;
            }
            Misc.UpdateActivity("VideoInputFormatChanged");
            Misc.UpdateActivity(Convert.ToInt32(events).ToString());
            // Called twice for different events, first time for Video Mode next for FrameRate
            if (Misc.IsBitSet(Convert.ToInt32(events), 0))
            {
                lock (LockFormatChanged)
                {
                    DeckLinkAPI._BMDDisplayMode NewRes = displayMode.GetDisplayMode();
                    // Only these HD modes trigger a restart; any other detected mode leaves the
                    // channel as it is.
                    switch (NewRes)
                    {
                        case DeckLinkAPI._BMDDisplayMode.bmdModeHD1080p2398:
                        case DeckLinkAPI._BMDDisplayMode.bmdModeHD1080i50:
                        case DeckLinkAPI._BMDDisplayMode.bmdModeHD1080i5994:
                        case DeckLinkAPI._BMDDisplayMode.bmdModeHD1080p25:
                        case DeckLinkAPI._BMDDisplayMode.bmdModeHD1080p2997:
                        case DeckLinkAPI._BMDDisplayMode.bmdModeHD1080p50:
                        case DeckLinkAPI._BMDDisplayMode.bmdModeHD1080p5994:
                        case DeckLinkAPI._BMDDisplayMode.bmdModeHD720p50:
                        case DeckLinkAPI._BMDDisplayMode.bmdModeHD720p5994:
                            {
                                Misc.gBMDDisplayMode[MyChan] = NewRes;
                                // The timers belong to the main form, so they are started there
                                // through BeginInvoke.
                                if (MyChan == 0)
                                {
                                    Misc.gParent.BeginInvoke((MethodInvoker)(() =>
                                    {
                                        Misc.gParent.RestartChan1.Interval = 100;
                                        Misc.gParent.RestartChan1.Enabled = true;
                                    }));
                                }
                                else
                                {
                                    Misc.gParent.BeginInvoke((MethodInvoker)(() =>
                                    {
                                        Misc.gParent.RestartChan2.Interval = 100;
                                        Misc.gParent.RestartChan2.Enabled = true;
                                    }));
                                }
                                break;
                            }
                    }
                }
            }
        }

        #endregion StartPreview

        #region Controls

        /// <summary>
        /// Sizes the preview to 16:9 from the control height; threads are held meanwhile. Example:
        /// height 430 gives a back panel 362 high and (int)(362 × 1.77778) = 643 wide, and a video
        /// panel 12 pixels smaller each way. Only channel 0 shows the gang checkbox and LTC panel;
        /// other channels hide them.
        /// </summary>
        public void FixSize()
        {
            HoldLocalThreads = true;
            Thread.Sleep(50);
            // 68 pixels are left above for the button group.
            RecBackPanel.Height = (this.Height) - 68;
            RecBackPanel.Width = (int)(RecBackPanel.Height * 1.77778f);
            RecordPanel.Height = RecBackPanel.Height - 12;
            RecordPanel.Width = RecBackPanel.Width - 12;
            RecordPanel.Left = 4;
            RecordPanel.Top = 4;
            ChangeBgImage();
            RecGroup.Text = " " + Misc.gChanName[MyChan] + " ";
            if (!string.IsNullOrEmpty(Misc.gCurrentFileName[MyChan]))
            {
                string newName = Misc.gCurrentFileName[MyChan].Replace(".mp4", "");
                RecGroup.Text = RecGroup.Text + "    " + newName + " ";
            }
            StopRec.Top = StartRecord.Top;
            StopRec.Left = StartRecord.Left;
            HideButtons.Top = StartRecord.Top;
            RecGroup.Left = RecBackPanel.Left;
            // Both exits clear HoldLocalThreads so frames flow again.
            if (MyChan == 0)
            {
                GangRecord.Left = this.Width - GangRecord.Width;
                GangRecord.Top = StartRecord.Top + (StartRecord.Height / 2) - (GangRecord.Height / 2);
                LtcReaderPanel.Left = this.Width - LtcReaderPanel.Width;
                if (Misc.LtcReaderVisible)
                {
                    GangRecord.Top = RecBackPanel.Top - GangRecord.Height - 10;
                    GangRecord.BringToFront();
                    GangRecord.Left = LtcReaderPanel.Left;
                }
                HoldLocalThreads = false;
                return;
            }
            GangRecord.Visible = false;
            LtcReaderPanel.Visible = false;
            HoldLocalThreads = false;
        }

        private void EncodingTimePaint(object sender, PaintEventArgs e)
        {
            Misc.DrawTcLabel(EncodingTime, e.Graphics, Tc0);
        }

        private void LtcReaderPanelPaint(object sender, PaintEventArgs e)
        {
            Misc.DrawTcLabel(LtcReaderPanel, e.Graphics, Tc0);
        }

        /// <summary>
        /// While paused the label is forced to "Pause"; otherwise "Record" is drawn through
        /// Misc.DrawLabel with the channel's recording state.
        /// </summary>
        private void StatusPaint(object sender, PaintEventArgs e)
        {
            string txt = "Record";
            if (PauseRec)
            {
                txt = "Pause";
                Status.Text = txt;
            }
            Misc.DrawLabel(Status, e.Graphics, Color.White, txt, Misc.gRecording[MyChan]);
        }

        private void CurFileSizePaint(object sender, PaintEventArgs e)
        {
            Misc.DrawLabel(CurFileSize, e.Graphics, Color.White, "2000.000 MB", Misc.gRecording[MyChan]);
        }

        /// <summary>
        /// Ignored for disabled or already recording channels. When channel 0's gang checkbox is
        /// set and no rollover is running, the main form starts all channels instead. During
        /// rollover only this channel restarts. Afterwards gRollingOver and AutoStop are cleared so
        /// the next limit can trigger a new rollover.
        /// </summary>
        private void StartRecordClick(object sender, System.EventArgs e)
        {
            if (Misc.gChanEnabled[MyChan] == false)
            {
                return;
            }
            if (Misc.gRecording[MyChan])
            {
                return;
            }
            StartRecord.Enabled = false;
            // A rollover restarts just this channel even in gang mode.
            if (Misc.gRollingOver == false)
            {
                if (Misc.gParent.Rec[0].GangRecord.Checked)
                {
                    Misc.gParent.GangRecordStart();
                    StartRecord.Enabled = true;
                    return;
                }
            }
            HoldLocalThreads = true;
            Misc.gParent.Cursor = Cursors.WaitCursor;
            StartRecordProc(false);
            Misc.gParent.Cursor = Cursors.Default;
            Misc.gParent.SetAllRecButtons();
            // Cleared after the start so frames are handled again.
            HoldLocalThreads = false;
            StartRecord.Enabled = true;
            Misc.gRollingOver = false;
            AutoStop = false;
        }

        /// <summary>
        /// In gang mode, outside rollover, the main form stops all channels. Otherwise the channel
        /// stops under Misc.LockRollOver; during rollover recording restarts at once through a
        /// StartRecord click, else the clip list refresh timer is started for one second later.
        /// </summary>
        private void StopRecClick(object sender, System.EventArgs e)
        {
            if (Misc.gRollingOver == false)
            {
                if (Misc.gParent.Rec[0].GangRecord.Checked)
                {
                    Misc.gParent.GangStopRecord();
                    return;
                }
            }
            // The lock serialises a stop and its rollover restart with other rollovers.
            lock (Misc.LockRollOver)
            {
                Misc.gParent.Cursor = Cursors.WaitCursor;
                StopRecord();
                Misc.gParent.Cursor = Cursors.Default;
                Misc.gParent.SetAllRecButtons();
                Misc.gHoldThreads = false;
                // Rollover goes straight into a new recording after a 200 ms pause.
                if (Misc.gRollingOver)
                {
                    Thread.Sleep(200);
                    System.Windows.Forms.Application.DoEvents();
                    StartRecord.PerformClick();
                    System.Windows.Forms.Application.DoEvents();
                    return;
                }
                Misc.gParent.GetNewClipsTimer.Interval = 1000;
                Misc.gParent.GetNewClipsTimer.Enabled = true;
                HoldLocalThreads = false;
            }
        }

        /// <summary>
        /// True when the muxer reports Finished or Failed, false while it is still running.
        /// </summary>
        private bool mux_tool_finished()
        {
            CMuxToolStatus status = mux_tool_status(CmuxTool);
            if (status == CMuxToolStatus.CMuxToolStatus_Finished)
            {
                return true;
            }
            else if (status == CMuxToolStatus.CMuxToolStatus_Failed)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Ends the current clip: pause is cleared, gRecording is reset, the muxer streams are
        /// closed and awaited before the muxer is deleted, and the UI returns to E/E. Clip info is
        /// then saved with the duration, and the clip is renamed if a name is waiting. When no
        /// channel is left recording, the auto-naming counter advances.
        /// </summary>
        public void StopRecord()
        {
            if (Misc.gRecording[MyChan] == false)
            {
                return;
            }
            // Pause is reset first so the next recording starts unpaused.
            PauseRec = false;
            PauseRecording.Tag = 0;
            PauseRecording.Enabled = false;
            PauseRecording.Invalidate();
            Misc.SetButtonImage("RecInactive", StopRec);
            Cursor = Cursors.WaitCursor;
            // Taken while still recording: once gRecording is cleared the frame handlers reset
            // CurDur to zero (FixCurTcCurDur), so reading it after the pause would save a zero
            // duration.
            string dur = CurDur;
            Misc.gRecording[MyChan] = false;
            // Gives frame handlers that already passed the gRecording check a few frames to finish
            // writing before the streams are closed.
            Misc.SleepXFrames(3);
            if (CmuxTool != IntPtr.Zero)
            {
                // Closing runs on a task that polls the status every 2 ms; this thread waits for
                // it, so the caller blocks until the file is finished or the muxer failed.
                Task waitMuxClosed = new Task(() =>
                {
                    mux_tool_close_streams(CmuxTool);
                    while (!mux_tool_finished())
                    {
                        Thread.Sleep(2);
                    }
                    mux_tool_delete(CmuxTool);
                });
                waitMuxClosed.Start();
                waitMuxClosed.Wait();
            }
            Misc.gRecording[MyChan] = false;
            // Clears this channel's bit in LastChanRecorded; zero after this means every channel
            // has stopped.
            Misc.gParent.LastChanRecorded = Misc.ReSetBit(Misc.gParent.LastChanRecorded, MyChan);
            RecGroup.Text = " " + Misc.gChanName[MyChan] + " ";
            Misc.gCurStartTc[MyChan] = "";
            CmuxTool = IntPtr.Zero;
            DisposePicon();
            // Posted, so it lands after a "Record" status that a frame posted (UpdateClipSize)
            // before gRecording was cleared; set directly, that stale post would overwrite it.
            BeginInvoke((MethodInvoker)(() => { Status.Text = "E/E"; }));
            Status.ForeColor = Color.White;
            StartRecord.Visible = true;
            RecordPanel.Focus();
            RecBackPanel.BackColor = Color.FromArgb(48, 48, 48);
            string fName = Misc.gCurrentFileName[MyChan];
            Misc.gCurrentFileName[MyChan] = "";
            // Clip info is saved only for a full "HH:MM:SS:FF" duration of 11 characters, e.g.
            // "00:01:05:12".
            if (dur.Length == 11)
            {
                Files.SaveClipInfo(Misc.gStorageRoot + fName, "", dur, "", 0, false, Progrsv, Misc.gChanRealFps[MyChan]);
            }
            // Waits for the clip list refresh to finish before renaming the file.
            if (!string.IsNullOrEmpty(RenameClipName))
            {
                Thread.Sleep(250);
                Misc.gParent.WaitNotGettingClips();
                Misc.RenameClipWork(Misc.gStorageRoot + Path.DirectorySeparatorChar + fName, RenameClipName);
                RenameClipName = "";
            }
            Cursor = Cursors.Default;
            HoldLocalThreads = false;
            Misc.SetButtonImage("StopActive", StopRec);

            // With every channel stopped, the auto-naming counter moves on for the next clip.
            if (Misc.gParent.LastChanRecorded == 0)
            {
                //final clip done, running in automatic mode should incrment auto naming here
                Misc.gParent.IncrAutoNaming();
            }
        }

        /// <summary>
        /// Returns false while shutting down, held or not recording; otherwise returns what
        /// Misc.ProcRecSize reports for this channel and duration. Callers treat true as "start
        /// rollover". The status text becomes "Record" while the muxer is Running and "E/E"
        /// otherwise.
        /// </summary>
        private bool UpdateClipSize(CMuxToolStatus stat)
        {
            if (Misc.gShutDown)
            {
                return false;
            }
            if (HoldLocalThreads)
            {
                return false;
            }
            if (Misc.gRecording[MyChan] == false)
            {
                return false;
            }

            // Size and duration bookkeeping is done by Misc.ProcRecSize with the current duration.
            bool result = Misc.ProcRecSize(MyChan, Misc.gRecording[MyChan], CurDur);

            string curstat = "E/E";
            if (stat == CMuxToolStatus.CMuxToolStatus_Running)
            {
                curstat = "Record";
            }

            Misc.SetText(Status, curstat);
            return result;
        }

        /// <summary>
        /// Chooses the clip path, fills the muxer config and creates the muxer into CmuxTool. A
        /// blank channel name defaults to "Rec " plus the one-based channel number, e.g. "Rec 2"
        /// for MyChan 1.
        /// </summary>
        private void SetRecProperties()
        {
            string recFilename = "";
            if (string.IsNullOrEmpty(Misc.gChanName[MyChan]))
            {
                Misc.gChanName[MyChan] = "Rec " + (MyChan + 1).ToString();
            }

            // With a naming template, the auto-naming counter is advanced until the generated file
            // name contains no "(".
            if (Misc.UseClipNamingTemplate())
            {
                recFilename = Misc.gFiles.MakeNextClipNameFromTemplate(MyChan);
                while (Path.GetFileName(recFilename).Contains("("))
                {
                    Misc.gParent.IncrAutoNaming();
                    recFilename = Misc.gFiles.MakeNextClipNameFromTemplate(MyChan);
                }
            }
            else
            {
                // Without a template the name is date and channel name joined by "_", in the order
                // set by ChanNameInFront, with ".mp4" added.
                if (Misc.ChanNameInFront == false)
                {
                    recFilename = Misc.gStorageRoot + Path.DirectorySeparatorChar + Misc.gFiles.DateTime4FileName(MyChan) + "_" + Misc.gChanName[MyChan];
                }
                else
                {
                    recFilename = Misc.gStorageRoot + Path.DirectorySeparatorChar + Misc.gChanName[MyChan] + "_" + Misc.gFiles.DateTime4FileName(MyChan);
                }
                recFilename += ".mp4";
            }

            // Only the file name is stored; the storage root is added back where the path is
            // needed.
            Misc.gCurrentFileName[MyChan] = Path.GetFileName(recFilename);

            // The native muxer gets the path as NUL-terminated ASCII bytes through a pinned array.
            // The pin is held only until mux_tool_create returns.
            var pinnedArray = GCHandle.Alloc(Encoding.ASCII.GetBytes(recFilename + "\0"), GCHandleType.Pinned);
            IntPtr pointer = pinnedArray.AddrOfPinnedObject();

            // The rate goes in as hundredths, e.g. 23.98 fps gives 2398/100.
            CMuxToolConfig muxconfig = new CMuxToolConfig
            {
                pFilename = pointer,
                frame_rate_num = (int)(Misc.gChanRealFps[MyChan] * 100),
                frame_rate_den = 100
            };

            // Example: 5994 halved gives 2997, matching the every-other-frame drop in ProcNdiVid.
            if (Misc.ChanType[MyChan] == (int)Misc.ChanTypes.NDI)  //because we don't use TC for ndi this allows us to gain audio sync if we have to drop every other master frame
            {
                if (Misc.gRecWidth[MyChan] < 720)
                {
                    if (Misc.gChanRealFps[MyChan] > 30)
                    {
                        muxconfig.frame_rate_num = muxconfig.frame_rate_num / 2;
                    }
                }
            }
            // Frames always reach the muxer as BGRA from the scaler.
            muxconfig.in_colorspace = CMuxToolColorspaces.CMuxToolColorspaces_BGRA;
            muxconfig.out_video_preset = CMuxToolH264Preset.CMuxToolH264Preset_ultrafast;
            muxconfig.out_video_crf = Misc.x264Quality;
            muxconfig.out_video_bit_rate = ((Misc.IntelBitRate * 1000) * 1000);
            muxconfig.frame_rate_den = 100;
            // The input size must match the frames written, which are OutPutWidth x OutPutHeight, set
            // when the preview started; an NDI source may have changed size since.
            muxconfig.in_video_width = 960;
            muxconfig.in_video_height = 540;
            if (Misc.gFullRes)
            {
                muxconfig.in_video_width = OutPutWidth;
                muxconfig.in_video_height = OutPutHeight;
            }
            // Output size equals input size, so the muxer does not rescale.
            muxconfig.out_video_width = muxconfig.in_video_width;
            muxconfig.out_video_height = muxconfig.in_video_height;
            // openh264 replaces x264 when selected, and IntelEncoder overrides both because it is
            // checked last.
            muxconfig.encoder = CMuxToolEncoder.CMuxToolEncoder_x264;
            if (Misc.UseOpenH264)
            {
                muxconfig.encoder = CMuxToolEncoder.CMuxToolEncoder_openh264;
            }
            if (Misc.IntelEncoder)
            {
                muxconfig.encoder = CMuxToolEncoder.CMuxToolEncoder_intel;
            }

            // The path pin is released as soon as the muxer has been created.
            CmuxTool = mux_tool_create(ref muxconfig);
            pinnedArray.Free();
        }

        /// <summary>
        /// Starts a recording on a live channel: a muxer is created and the UI switches to
        /// recording before gRecording is set, so frame handlers begin writing only once the muxer
        /// exists. Gang starts skip the storage check and directory creation. If no muxer could be
        /// created, nothing else changes.
        /// </summary>
        public void StartRecordProc(bool gang)
        {
            if (Misc.gChanEnabled[MyChan] == false)
            {
                return;
            }
            // Stays -1 until the first frame handler sets the scan type.
            Progrsv = -1;
            Misc.IsLicensed();
            // A single-channel start refuses to run without a storage path.
            if (gang == false)
            {
                if (Misc.gStorageRoot.Length == 0)
                {
                    MessageBox.Show("You must have a Storage Path Defined!", Misc.gProgramName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            if (Misc.gChanEnabled[MyChan] == false)
            {
                return;
            }
            if (Misc.gRecording[MyChan])
            {
                return;
            }
            if (gang == false)
            {
                try
                {
                    Directory.CreateDirectory(Misc.gStorageRoot);
                }
                catch
                {
                }
            }
            Misc.SetCtlEnabled(PauseRecording, true);
            Misc.SetButtonImage("RecInactive", StartRecord);
            // CmuxTool stays zero when the muxer could not be created.
            SetRecProperties();

            if (CmuxTool == IntPtr.Zero)
            {
                return;
            }
            string newName = Misc.gCurrentFileName[MyChan].Replace(".mp4", "");
            newName = " " + Misc.gChanName[MyChan] + "    " + newName + " ";
            // The group title is capped at 50 characters plus " ...".
            if (newName.Length > 50)
            {
                newName = newName.Substring(0, 50) + " ...";
            }
            // The duration starts from zero before gRecording is set, so the first frame adds its
            // frame to zero.
            CurDur = TcMath.FixSep(Tc0, Misc.gChanFps[MyChan]);
            RecGroup.Text = newName + " ";
            RecBackPanel.BackColor = Color.FromArgb(192, 0, 0);
            StartRecord.Visible = false;
            Misc.SetButtonImage("StopActive", StopRec);
            RecordPanel.Focus();
            DisposePicon();
            Misc.gCurStartTc[MyChan] = "";
            // From here frame handlers write to the muxer; the cleared start timecode is filled by
            // the first recorded frame.
            Misc.gRecording[MyChan] = true;
            Misc.gParent.LastChanRecorded = Misc.SetBit(Misc.gParent.LastChanRecorded, MyChan);
            Status.Text = "Record";
            Misc.SetButtonImage("RecActive", StartRecord);
            // After one second the start timecode captured from the first frames is saved with the
            // clip.
            SaveStartTcTimer.Interval = 1000;
            SaveStartTcTimer.Enabled = true;
            // A single-channel start also triggers the clip list refresh three seconds later when
            // it is not already pending.
            if (gang == false)
            {
                if (Misc.gParent.GetNewClipsTimer.Enabled == false)
                {
                    Misc.gParent.GetNewClipsTimer.Interval = SaveStartTcTimer.Interval * 3;
                    Misc.gParent.GetNewClipsTimer.Enabled = true;
                    PauseRecording.Enabled = true;
                    PauseRec = false;
                }
            }
        }

        /// <summary>
        /// Clearing the thumbnail makes PreviewThread save a new one for the next recording.
        /// </summary>
        private void DisposePicon()
        {
            if (Picon != null)
            {
                Picon.Dispose();
                Picon = null;
            }
        }

        /// <summary>
        /// Disposes every ring bitmap; errors on one slot do not stop the rest.
        /// </summary>
        private void DisposeVidBmps()
        {
            for (int i = 0; i < VidBmp.Length; i++)
            {
                try
                {
                    if (VidBmp[i] != null)
                    {
                        VidBmp[i].Dispose();
                        VidBmp[i] = null;
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Frees both overlay bitmaps and nulls them, so DoOverLay skips them until they are
        /// rebuilt.
        /// </summary>
        private void DisposeOverLay()
        {
            if (WaterMarkBitMap != null)
            {
                WaterMarkBitMap.Dispose();
                WaterMarkBitMap = null;
            }
            if (OverLayTextBmp != null)
            {
                OverLayTextBmp.Dispose();
                OverLayTextBmp = null;
            }
        }

        /// <summary>
        /// Demo mode always uses the demo overlay. Otherwise the per-channel text overlay is built
        /// first, then the global watermark. Each call disposes both bitmaps first, so when both
        /// flags are set only WaterMarkBitMap remains, which DoOverLay keys first anyway.
        /// </summary>
        public void SetLogo(bool checkAlpha)
        {
            if (Misc.DemoMode)
            {
                SetDemo();
                return;
            }
            if (Misc.gUseWaterMark[0] == false)
            {
                if (Misc.gUseWaterMark[MyChan + 1] == false)
                {
                    return;
                }
            }
            // Text overlay for this channel, including the watermark file.
            if (Misc.gUseWaterMark[MyChan + 1])
            {
                SetLogoFile(true, checkAlpha);
            }
            if (Misc.gUseWaterMark[0])
            {
                SetLogoFile(false, checkAlpha);
            }
        }

        /// <summary>
        /// Rebuilds overlay bitmaps: keying is suspended for two frames, old bitmaps are disposed,
        /// the text bitmap is made if asked, and the watermark file is loaded, cleaned of black and
        /// resized. A missing or unreadable file leaves only the text overlay. Keying is re-enabled
        /// on every exit.
        /// </summary>
        private void SetLogoFile(bool useTextOverlay, bool CheckAlpha)
        {
            // Suspends DoOverLay and waits two frames so no frame is keyed while the bitmaps are
            // swapped.
            DontShowOverlay = true;
            Misc.SleepXFrames(2);
            DisposeOverLay();
            if (useTextOverlay)
            {
                SetLogoText();
            }
            if (string.IsNullOrEmpty(Misc.gWaterMarkFile))
            {
                DontShowOverlay = false;
                return;
            }
            try
            {
                WaterMarkBitMap = new Bitmap(Misc.gWaterMarkFile);
            }
            catch
            {
                DontShowOverlay = false;
                return;
            }
            if (WaterMarkBitMap == null)
            {
                DontShowOverlay = false;
                return;
            }
            // Black becomes transparent after Misc.DropBlacks processes the image.
            WaterMarkBitMap = Misc.DropBlacks(WaterMarkBitMap);
            WaterMarkBitMap.MakeTransparent(Color.Black);
            BWidth = WaterMarkBitMap.Width;
            BHeight = WaterMarkBitMap.Height;
            // The global watermark fills the frame at position 3; otherwise it is 98.5% × 55.4% of
            // the frame scaled by the size percent. Example: 960 × 540 at 20% gives 945 × 299,
            // then 189 × 59. The text overlay keeps the file's own size.
            if (useTextOverlay == false)
            {
                if (Misc.gWaterMarkPosition == 3)
                {
                    BWidth = OutPutWidth;
                    BHeight = OutPutHeight;
                }
                else
                {
                    BWidth = (int)(OutPutWidth * 0.985);
                    BHeight = (int)(OutPutHeight * 0.554);
                    float WmPercent = Misc.gWaterMarkSize[0] / 100.0f;
                    BWidth = (int)(BWidth * WmPercent);
                    BHeight = (int)(BHeight * WmPercent);
                }
            }
            // Sizes of 11 pixels or less are not resized.
            if (BWidth > 11)
            {
                if (BHeight > 11)
                {
                    WaterMarkBitMap = Misc.ResizeImage(WaterMarkBitMap, BWidth, BHeight);
                }
            }
            DontShowOverlay = false;
        }

        /// <summary>
        /// Builds OverLayTextBmp from this channel's watermark text: a font is found that keeps the
        /// text under two thirds of the output width, the text is drawn grey then white slightly up
        /// and left on black, and black is made transparent. Empty text leaves the bitmap as it is.
        /// </summary>
        public void SetLogoText()
        {
            if (string.IsNullOrEmpty(Misc.gWaterMarkText[MyChan]))
            {
                return;
            }
            StringFormat wmStringFormat = new StringFormat();
            wmStringFormat.Alignment = StringAlignment.Center;
            wmStringFormat.LineAlignment = StringAlignment.Center;

            Image img = new Bitmap(1, 1);
            Graphics drawing = Graphics.FromImage(img);
            SizeF textSize = new SizeF(OutPutWidth - 1, OutPutHeight - 1);

            //adjust the font size until the text fits within the image
            Font wmFont = null;
            float fontMult = Misc.gWaterMarkSize[MyChan + 1] / 100.0f;
            // Tries widths from OutPutWidth − 1 down in steps of 10 while above 500, scaled by the
            // size percent, and stops at the first font whose text is narrower than two thirds of
            // the output width, e.g. under 639 for width 960.
            for (int adjustedSize = OutPutWidth - 1; adjustedSize > 500; adjustedSize = adjustedSize - 10)
            {
                wmFont = Misc.FindFont(drawing, Misc.gWaterMarkText[MyChan], new Size((int)(adjustedSize * fontMult), (int)(textSize.Height * fontMult)), new Font("Segoe UI", 100), fontMult);
                textSize = drawing.MeasureString(Misc.gWaterMarkText[MyChan], wmFont);
                if (textSize.Width < (int)(OutPutWidth * 0.666f))
                {
                    break;
                }
            }
            img.Dispose();
            img = null;
            drawing.Dispose();

            if (OverLayTextBmp != null)
            {
                OverLayTextBmp.Dispose();
            }

            // The bitmap is two pixels narrower than the frame and 80% of the measured text
            // height.
            OverLayTextBmp = new Bitmap((OutPutWidth - 2), (int)(textSize.Height * 0.8));
            drawing = Graphics.FromImage(OverLayTextBmp);
            drawing.Clear(Color.Black);
            Rectangle rect = new Rectangle(0, 0, OverLayTextBmp.Width, OverLayTextBmp.Height);

            Brush brush = new SolidBrush(Color.FromArgb(130, 130, 130));
            drawing.DrawString(Misc.gWaterMarkText[MyChan], wmFont, brush, rect, wmStringFormat);
            brush = new SolidBrush(Color.White);
            // The second pass is shifted 4 pixels left and up, so the grey first pass shows as a
            // shadow.
            rect = new Rectangle(-4, rect.Y   -   4, rect.Width, rect.Height);
            drawing.DrawString(Misc.gWaterMarkText[MyChan], wmFont, brush, rect, wmStringFormat);

            brush.Dispose();
            wmFont.Dispose();
            wmStringFormat.Dispose();
            drawing.Dispose();
            // Black background becomes transparent so only the text is keyed.
            OverLayTextBmp = Misc.DropBlacks(OverLayTextBmp);
            OverLayTextBmp.MakeTransparent(Color.Black);
        }

        /// <summary>
        /// Demo overlay: the embedded demo JPEG is resized to the output size, cleaned with
        /// Misc.DropBlacks and used as WaterMarkBitMap. It is also shown on the panel at once. On
        /// failure the overlays are disposed.
        /// </summary>
        private void SetDemo()
        {
            string BgImageName = "ScreenerDemoHD";
            DontShowOverlay = true;
            // Locked on this so DoOverLay never keys the bitmap while it is replaced.
            lock (this)
            {
                DisposeOverLay();
                 //Need to resize water mark to video size. 
                try
                {
                    var thisExe = System.Reflection.Assembly.GetExecutingAssembly(); 
                    Stream file = thisExe.GetManifestResourceStream("Screener5." + BgImageName + ".jpg");
                    WaterMarkBitMap = (Bitmap)Bitmap.FromStream(file);

                    WaterMarkBitMap = Misc.ResizeImage(WaterMarkBitMap, OutPutWidth, OutPutHeight);
                    WaterMarkBitMap = Misc.DropBlacks(WaterMarkBitMap);
                    BWidth = WaterMarkBitMap.Width;
                    BHeight = WaterMarkBitMap.Height;

                    // Without an SDL surface the same bitmap becomes the panel background;
                    // PreviewThread leaves it undisposed when replacing that background.
                    if (gSdlSurface == IntPtr.Zero)
                    {
                        RecordPanel.Invoke((MethodInvoker)(() => { this.RecordPanel.BackgroundImage = WaterMarkBitMap; }));
                    }
                    else
                    {
                        SetPanelImage(WaterMarkBitMap);
                    }
                }
                catch
                {
                    DisposeOverLay();
                }
            }
            DontShowOverlay = false;
        }

        /// <summary>
        /// One-shot one second after a start: saves the start timecode, width and real rate for the
        /// clip on a pool thread.
        /// </summary>
        private void SaveStartTcTimerTick(object sender, System.EventArgs e)
        {
            SaveStartTcTimer.Enabled = false;
            Task.Run(() =>
            {
                Files.SaveClipInfo(Misc.gStorageRoot + Misc.gCurrentFileName[MyChan], Misc.gCurStartTc[MyChan], "", "", Misc.gRecWidth[MyChan], false, -1, Misc.gChanRealFps[MyChan]);
            });
        }

        /// <summary>
        /// One-shot restart: holds threads, stops the current recording, waits, and starts a new
        /// one, setting this channel's bit in LastChanRecorded again.
        /// </summary>
        private void StartRecTimerTick(object sender, System.EventArgs e)
        {
            StartRecTimer.Enabled = false;
            HoldLocalThreads = true;
            Thread.Sleep(50);
            StopRecord();
            Misc.gParent.Cursor = Cursors.WaitCursor;
            Thread.Sleep(500);
            StartRecordProc(false);
            Misc.gParent.LastChanRecorded = Misc.SetBit(Misc.gParent.LastChanRecorded, MyChan);
            Thread.Sleep(300);
            Misc.gParent.Cursor = Cursors.Default;
            Misc.gParent.SetAllRecButtons();
            HoldLocalThreads = false;
        }

        /// <summary>
        /// Draws a bitmap through SDL, stretched to the panel size. It runs synchronously on the UI
        /// thread through Invoke, which is why ShutDown keeps pumping messages while it waits for
        /// the preview thread.
        /// </summary>
        private void SetPanelImage(Bitmap bmp)
        {
            RecordPanel.Invoke((MethodInvoker)(() =>
            {
                Rectangle r = new Rectangle(0, 0, 960, 540);
                SDL.SDL_Rect sRect = default(SDL.SDL_Rect);
                SDL.SDL_Rect dRect = default(SDL.SDL_Rect);
                r.Width = bmp.Width;
                r.Height = bmp.Height;
                sRect.w = bmp.Width;
                sRect.h = bmp.Height;
                dRect.w = RecordPanel.Width;
                dRect.h = RecordPanel.Height;

                var pixelFormat = System.Drawing.Imaging.PixelFormat.Format32bppPArgb;
                var bmpData = bmp.LockBits(r, ImageLockMode.ReadOnly, pixelFormat);
                var wSurface = SDL.SDL_CreateRGBSurfaceFrom(bmpData.Scan0, r.Width, r.Height, 32, r.Width * 4, 0, 0, 0, 0);
                var texture = SDL.SDL_CreateTextureFromSurface(sdlRenderer, wSurface);

                SDL.SDL_RenderClear(sdlRenderer);
                SDL.SDL_RenderCopy(sdlRenderer, texture, ref sRect, ref dRect);
                SDL.SDL_RenderPresent(sdlRenderer);
                bmp.UnlockBits(bmpData);
                SDL.SDL_DestroyTexture(texture);
                SDL.SDL_FreeSurface(wSurface);
            }));
        }

        #endregion Controls

        #region Preview

        /// <summary>
        /// Waits on waitPreview for each frame, picks the newest ring bitmap, saves a thumbnail at
        /// the start of a recording, draws audio meters onto the bitmap, queues it to NdiSender and
        /// shows it unless the main form is minimized. It ends on program shutdown or ShutMeDown,
        /// then closes the event and nulls it, which ShutDown waits for.
        /// </summary>
        private void PreviewThread()
        {
            int LocalBmpIndex = 0;
            Bitmap bmp = null;
            while (true)
            {
                if (waitPreview == null)
                {
                    Thread.Sleep(30);
                    continue;
                }
                // Cleared before waiting so the DeckLink callback may hand over a new frame.
                DoPreview = false;
                waitPreview.WaitOne();

                if (Misc.gShutDown)
                {
                    break;
                }

                if (Misc.ChanType[MyChan] == (int)Misc.ChanTypes.DeckLink)
                {
                    if (_deckLinkInput == null)
                    {
                        // A DeckLink channel whose input never opened still ends on ShutDown,
                        // which waits for this thread.
                        if (ShutMeDown)
                        {
                            break;
                        }
                        continue;
                    }
                }

                // An index outside the ring, e.g. -1 after StopPreview, means no frame is ready.
                if (BmpIndex < 0)
                {
                    continue;
                }
                if (BmpIndex > VidBmp.Length - 1)
                {
                    continue;
                }
                LocalBmpIndex = BmpIndex;
                if (Misc.gShutDown)
                {
                    break;
                }
                if (ShutMeDown)
                {
                    break;
                }
                if (HoldLocalThreads)
                {
                    continue;
                }
                if (!Recording)
                {
                    continue;
                }
                if (VidBmp[LocalBmpIndex] == null)
                {
                    continue;
                }

                if (Misc.gParent.setup != null)
                {
                    continue;
                }
                // LockVidBmp keeps the slot from being replaced while it is drawn on, queued and
                // copied.
                lock (LockVidPrev)
                {
                    try
                    {
                        lock (LockVidBmp)
                        {
                            bmp = VidBmp[LocalBmpIndex];
                            // The first preview frame of a recording becomes a 95 × 54 JPEG next
                            // to the clip, e.g. "clip.mp4" gives "clip.jpg"; that frame is not
                            // shown.
                            if (Misc.gRecording[MyChan])
                            {
                                if (Picon == null)
                                {
                                    try
                                    {
                                        Picon = Misc.ResizeImageFast(bmp, 95, 54);
                                        string newClipImg = Misc.gStorageRoot + Misc.gCurrentFileName[MyChan];
                                        newClipImg = newClipImg.Replace(".mp4", ".jpg");
                                        Picon.Save(newClipImg, ImageFormat.Jpeg);
                                    }
                                    catch
                                    {
                                    }
                                    continue;
                                }
                            }
                            // Meters are drawn onto the ring bitmap itself, so the NDI output
                            // carries them too.
                            using (Graphics g = Graphics.FromImage(bmp))
                            {
                                ProcDaAud(g, 10, 0, bmp.Height);
                            }
                            // Frames go to NdiSender unless threads are held while this channel is
                            // not recording.
                            if (DontSend2ScreenerRemote() == false)
                            {
                                NdiSender?.AddVideoFrame2Queue(bmp);
                            }
                            // While the main form is minimized, frames are still queued to
                            // NdiSender but not drawn.
                            if (Misc.gParent.WindowState == FormWindowState.Minimized)
                            {
                                continue;
                            }

                            if (gSdlSurface == IntPtr.Zero)
                            {
                                // The panel shows its own copy: the ring slot is disposed when it
                                // is reused, also while the panel is not updated (Setup open).
                                Bitmap shown = new Bitmap(bmp);
                                RecordPanel.BeginInvoke((MethodInvoker)(() =>
                                {
                                    Image old = this.RecordPanel.BackgroundImage;
                                    this.RecordPanel.BackgroundImage = shown;
                                    // SetDemo shows the demo bitmap itself, which DoOverLay still keys.
                                    if (old != WaterMarkBitMap)
                                    {
                                        old?.Dispose();
                                    }
                                }));
                            }
                            else
                            {
                                SetPanelImage(bmp);
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            // Clearing these lets ShutDown's wait end and lets StartPreviewThread create a new
            // thread.
            waitPreview.Close();
            waitPreview = null;
            hPreviewThread = null;
        }

        /// <summary>
        /// Toggled on each ProcDaAud call so samples are re-read only every second call.
        /// </summary>
        private bool SkipAudProc = true;

        /// <summary>
        /// Draws left and right level meters at left and left + 20. Peaks come from the first 100
        /// stereo pairs of AudArray and become dB against 32767, e.g. a peak of 16384 is about −6
        /// dB. On calls that skip reading, the previous level is drawn, then reset to −100 for the
        /// next.
        /// </summary>
        private void ProcDaAud(Graphics g, int left, int top, int height)
        {
            if (Misc.gParent.WindowState == FormWindowState.Minimized)
            {
                return;
            }
            if (Misc.gParent.setup != null)
            {
                return;
            }
            int MaxLeftAmplitude = 0;
            int MaxRightAmplitude = 0;
            int LeftSample = 0;
            int RightSample = 0;
            // On the skipped half of calls the peaks stay 0, so the old level is drawn and then
            // reset.
            SkipAudProc = !SkipAudProc;
            lock (AudPreviewBusy)
            {
                // For NDI the newest converted audio slot is copied in; DeckLink filled AudArray
                // in the frame callback.
                if (Misc.ChanType[MyChan] == (int)Misc.ChanTypes.NDI)
                {
                    if (aFCount == -1)
                    {
                        return;
                    }
                    if (SkipAudProc == false)
                    {
                        Marshal.Copy(Audio16iSmpls[aFCount].p_data, AudArray, 0, 400);
                    }
                }
                if (SkipAudProc == false)
                {
                    for (int i = 0; i < 200; i += 2)
                    {
                        LeftSample = Math.Abs(AudArray[i]);
                        if (LeftSample > MaxLeftAmplitude)
                        {
                            MaxLeftAmplitude = LeftSample;
                        }

                        RightSample = Math.Abs(AudArray[i + 1]);
                        if (RightSample > MaxRightAmplitude)
                        {
                            MaxRightAmplitude = RightSample;
                        }
                    }
                }

                try
                {
                    // Only a positive peak gives a new level; log10 of zero would be negative
                    // infinity.
                    if (MaxLeftAmplitude > 0)
                    {
                        LeftChn = (float)(20 * Math.Log10((double)MaxLeftAmplitude / (double)32767));
                    }
                    DrawMeters(g, LeftChn, left, top, height);

                    // Resetting to −100 after drawing makes silence show as an empty meter on the
                    // next call.
                    if (MaxLeftAmplitude < 1)
                    {
                        LeftChn = -100;
                    }
                }
                catch
                {
                }

                try
                {
                    if (MaxRightAmplitude > 0)
                    {
                        RightChn = (float)(20 * Math.Log10((double)MaxRightAmplitude / (double)32767));
                    }

                    DrawMeters(g, RightChn, left + 20, top, height);

                    if (MaxRightAmplitude < 1)
                    {
                        RightChn = -100;
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Fills a 16-pixel-wide meter: the top edge sits |db|/40 of the height down, so 0 dB is
        /// full and −40 dB empty. The upper half of the filled part is red, the rest yellow.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void DrawMeters(Graphics g, float db, int left, int top, int height)
        {
            Brush bru = null;
            int HalfTop = (int)(height * 0.5f);
            // Example: height 540 at −6 dB gives 81; half is 270, so red covers 81–270 and yellow
            // 270–540.
            int fillProg = (int)(height * (Math.Abs(db) / 40.0f));
            if (fillProg == 0)
            {
                return;
            }
            // At −30 dB and height 540 the top is 405, so only yellow is drawn; at −100 dB it
            // lands below the bitmap and is clipped away.
            Rectangle rect = new Rectangle(left, top + fillProg, 16, height);
            if (fillProg < HalfTop)
            {
                rect = new Rectangle(left, HalfTop, 16, height - HalfTop);
            }
            bru = new SolidBrush(Color.FromArgb(160, 255, 255, 00));
            g.FillRectangle(bru, rect);
            bru.Dispose();
            if (fillProg >= HalfTop)
            {
                return;
            }
            // The red band runs from the meter top down to the half line.
            int leftOvr = HalfTop - fillProg;
            if (leftOvr < 1)
            {
                return;
            }
            rect = new Rectangle(left, top + fillProg, 16, leftOvr);
            bru = new SolidBrush(Color.FromArgb(160, 255, 0, 0));
            g.FillRectangle(bru, rect);
            bru.Dispose();
        }

        #endregion Preview

        #region RecButtonMods

        /// <summary>
        /// The Tag value picks the look passed to Misc.DrawDefaultButton: 0 normal, 1 hover or
        /// pressed, 2 paused, 3 hover while not recording.
        /// </summary>
        private void ButtonPaint(object sender, PaintEventArgs e)
        {
            Button btn = (Button)sender;
            Misc.DrawDefaultButton(btn, e.Graphics, btn.Text, Convert.ToInt32(btn.Tag), btn.Font);
        }

        /// <summary>
        /// Not recording overrides paused, so the tag is 3 whenever gRecording is false.
        /// </summary>
        private void ButtonMouseEnter(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            btn.Tag = 1;
            if (PauseRec)
            {
                btn.Tag = 2;
            }
            if (Misc.gRecording[MyChan] == false)
            {
                btn.Tag = 3;
            }
            Misc.InvalidateCtrl(btn);
        }

        /// <summary>
        /// Leaving returns to 0, or 2 while paused.
        /// </summary>
        private void ButtonMouseLeave(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            btn.Tag = 0;
            if (PauseRec)
            {
                btn.Tag = 2;
            }
            Misc.InvalidateCtrl(btn);
        }

        private void ButtonMouseDown(object sender, MouseEventArgs e)
        {
            Button btn = (Button)sender;
            btn.Tag = 1;
            if (PauseRec)
            {
                btn.Tag = 2;
            }
            Misc.InvalidateCtrl(btn);
        }

        private void ButtonMouseUp(object sender, MouseEventArgs e)
        {
            Button btn = (Button)sender;
            btn.Tag = 1;
            if (PauseRec)
            {
                btn.Tag = 2;
            }
            Misc.InvalidateCtrl(btn);
        }

        /// <summary>
        /// Toggles pause only while recording: paused turns the frame yellow, resumed back to red,
        /// and the status label and clip list are repainted.
        /// </summary>
        private void PauseRecordingClick(object sender, EventArgs e)
        {
            if (Misc.gRecording[MyChan] == false)
            {
                return;
            }
            PauseRec = !PauseRec;
            Misc.InvalidateCtrl(Status);
            if (PauseRec)
            {
                RecBackPanel.BackColor = Color.Yellow;
                PauseRecording.Tag = 2;
            }
            else
            {
                RecBackPanel.BackColor = Color.FromArgb(192, 0, 0);
                PauseRecording.Tag = 0;
            }
            Misc.InvalidateCtrl(PauseRecording);
            Misc.InvalidateCtrl(Misc.gParent.ClipListDG);
        }

        #endregion RecButtonMods

        /// <summary>
        /// Only channel 0 shows the LTC panel, top right, visible when Misc.LtcReaderVisible is
        /// set; the idle image is redrawn for the new size.
        /// </summary>
        private void RecorderResize(object sender, EventArgs e)
        {
            LtcReaderPanel.Visible = false;
            if (MyChan != 0)
            {
                return;
            }

            LtcReaderPanel.Left = this.Width - LtcReaderPanel.Width;
            LtcReaderPanel.Top = 0;
            LtcReaderPanel.Visible = Misc.LtcReaderVisible;
            GangRecord.BringToFront();
            LtcReaderPanel.BringToFront();
            ChangeBgImage();
        }

        /// <summary>
        /// Draws myLtc on a Graphics with a font of width / 30 points; position 0 draws nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void DrawLtc(Graphics g, int width, int height, int TcPos)
        {
            if (TcPos == 0)
            {
                return;
            }
            // Example: width 960 gives a 32-point font.
            int myFontSize = width / 30;
            Font QFont = new Font("Arial", myFontSize, FontStyle.Regular);
            SizeF textSize = g.MeasureString(" 00:00:00 ", QFont);
            int LabelHeight = (int)textSize.Height;
            int LabelWidth = (int)textSize.Width;
            int Y = 4;
            int X = 6;
            // Positions: 2 top right, 3 bottom centre, 4 bottom left, 5 bottom right; 1 and others
            // stay top left, 6 pixels in and 4 down.
            switch (TcPos)
            {
                case 2:
                    X = width - LabelWidth - 6;
                    break;

                case 3:
                    X = (width / 2) - (LabelWidth / 2);
                    Y = height - LabelHeight - 6;
                    break;

                case 4:
                    Y = height - LabelHeight - 6;
                    break;

                case 5:
                    X = width - LabelWidth - 6;
                    Y = height - LabelHeight - 6;
                    break;
            }
            RectangleF rectangle = new RectangleF(X, Y, LabelWidth, LabelHeight);
            g.DrawString(myLtc, QFont, Brushes.White, rectangle);
            QFont.Dispose();
        }

        /// <summary>
        /// Draws one or two lines of watermark text centred across the width. The font size is
        /// cached and grows from w / 30 until either line passes 60% of the width or height.
        /// Position 2 centres vertically, 3 sits at the bottom, 4 draws rotated 330 degrees over
        /// the full height, and others sit at the top. Position 0 draws nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void DrawWaterMark(Graphics g, int w, int h, int TextPos, string WMText, int Opacity)
        {
            if (TextPos == 0)
            {
                OldWmTxtPos = 0;
                return;
            }
            // The text is split at "\r\n"; only the first two lines count for sizing.
            string wmLine1 = Misc.ParseString(WMText, "\r\n", 0);
            string wmLine2 = Misc.ParseString(WMText, "\r\n", 1);
            bool regenText = false;
            if (WmTxtFont == null)
            {
                regenText = true;
            }

            if (WmFontSize == 0)
            {
                regenText = true;
            }

            if (OldWmTxtPos != TextPos)
            {
                regenText = true;
            }
            if (OldWmText != WMText)
            {
                regenText = true;
            }
            if (OldW != w)
            {
                regenText = true;
            }
            if (OldH != h)
            {
                regenText = true;
            }

            // Rebuilding grows the font one point at a time, so the first call or a change in
            // text, position or size costs several measurements.
            if (regenText == true)
            {
                WmFontSize = w / 30;
                int textLineHeight = 0;
                int textLineWidth = 0;
                TxtH = 0;
                TxtW = 0;
                while (true)
                {
                    if (WmTxtFont != null)
                    {
                        WmTxtFont.Dispose();
                    }
                    WmTxtFont = new Font("Arial", WmFontSize, FontStyle.Regular);
                    SizeF textSize = g.MeasureString(wmLine1, WmTxtFont);
                    SizeF textSize2 = g.MeasureString(wmLine2, WmTxtFont);
                    textLineHeight = (int)textSize.Height;
                    textLineWidth = (int)textSize.Width;
                    if (textLineHeight > TxtH)
                    {
                        TxtH = textLineHeight;
                    }
                    if (textLineWidth > TxtW)
                    {
                        TxtW = textLineWidth;
                    }
                    textLineHeight = (int)textSize2.Height;
                    textLineWidth = (int)textSize2.Width;
                    if (textLineHeight > TxtH)
                    {
                        TxtH = textLineHeight;
                    }
                    if (textLineWidth > TxtW)
                    {
                        TxtW = textLineWidth;
                    }
                    // The first size at which either line passes 60% ends the search, so the font
                    // slightly exceeds that bound.
                    if (TxtH > h * 0.6f || TxtW > w * 0.6f)
                    {
                        break;
                    }
                    WmFontSize++;
                }
                // Two lines double the text height used for placement.
                if (string.IsNullOrEmpty(wmLine2) == false)
                {
                    TxtH = TxtH + TxtH;
                }
                OldWmText = WMText;
                OldWmTxtPos = TextPos;
                OldW = w;
                OldH = h;
            }

            int TxtY = 4;
            switch (TextPos)
            {
                case 2:
                    TxtY = (h / 2) - (TxtH / 2);
                    break;

                case 3:
                    TxtY = h - TxtH - 6;
                    break;

                case 4:
                    int offsetX = w / 2;
                    int offsetY = h / 2;
                    // The shift is computed from half the width and height before rotating by 330
                    // degrees; the whole height is then used as the text box.
                    float mxx = offsetX * 0.1345185f + offsetY * -0.5009409f;
                    float myy = -(offsetX * -0.5009409f) - offsetY * -0.1345185f;
                    g.TranslateTransform(mxx, myy);
                    g.RotateTransform(330);
                    TxtY = 0;
                    TxtH = h;
                    break;
            }

            StringFormat wmStringFormat = new StringFormat();
            wmStringFormat.Alignment = StringAlignment.Center;
            wmStringFormat.LineAlignment = StringAlignment.Center;
            Rectangle rect = new Rectangle(0, TxtY, w, TxtH);
            Brush brush = new SolidBrush(Color.FromArgb(Opacity, 255, 255, 255));
            g.DrawString(WMText, WmTxtFont, brush, rect, wmStringFormat);

            wmStringFormat.Dispose();
            brush.Dispose();
        }

        #region SizingStufff

        /// <summary>
        /// Disposes the designer components, then the base control.
        /// </summary>
        protected override void Dispose(
            bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion SizingStufff

        #region BMDFormStuff

        /// <summary>
        /// Designer fields; RecordPanel is both the SDL window and the PictureBox fallback for
        /// preview.
        /// </summary>
        private IContainer components;
        internal PictureBox RecordPanel;
        internal GroupBox RecGroup;
        internal Label Status;
        private Label StatusLabel;
        private Label EncodingTime;
        private Label DurationLabel;
        public Label CurFileSize;
        private Label FileSizeLabel;
        internal Button StartRecord;
        internal Button StopRec;
        private System.Windows.Forms.Timer SaveStartTcTimer;
        private System.Windows.Forms.Timer StartRecTimer;
        public Panel HideButtons;
        internal CheckBox GangRecord;
        internal Button PauseRecording;
        internal Label LtcReaderPanel;
        internal Panel RecBackPanel;

        /// <summary>
        /// Designer layout; RecorderLoad and FixSize later move StopRec and HideButtons over
        /// StartRecord and size the panels.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Recorder));
            this.RecGroup = new System.Windows.Forms.GroupBox();
            this.PauseRecording = new System.Windows.Forms.Button();
            this.Status = new System.Windows.Forms.Label();
            this.EncodingTime = new System.Windows.Forms.Label();
            this.StatusLabel = new System.Windows.Forms.Label();
            this.DurationLabel = new System.Windows.Forms.Label();
            this.StartRecord = new System.Windows.Forms.Button();
            this.StopRec = new System.Windows.Forms.Button();
            this.CurFileSize = new System.Windows.Forms.Label();
            this.FileSizeLabel = new System.Windows.Forms.Label();
            this.RecBackPanel = new System.Windows.Forms.Panel();
            this.RecordPanel = new System.Windows.Forms.PictureBox();
            this.SaveStartTcTimer = new System.Windows.Forms.Timer(this.components);
            this.StartRecTimer = new System.Windows.Forms.Timer(this.components);
            this.HideButtons = new System.Windows.Forms.Panel();
            this.GangRecord = new System.Windows.Forms.CheckBox();
            this.LtcReaderPanel = new System.Windows.Forms.Label();
            this.RecGroup.SuspendLayout();
            this.RecBackPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.RecordPanel)).BeginInit();
            this.SuspendLayout();
            // 
            // RecGroup
            // 
            this.RecGroup.BackColor = System.Drawing.Color.Transparent;
            this.RecGroup.Controls.Add(this.PauseRecording);
            this.RecGroup.Controls.Add(this.Status);
            this.RecGroup.Controls.Add(this.EncodingTime);
            this.RecGroup.Controls.Add(this.StatusLabel);
            this.RecGroup.Controls.Add(this.DurationLabel);
            this.RecGroup.Controls.Add(this.StartRecord);
            this.RecGroup.Controls.Add(this.StopRec);
            this.RecGroup.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.RecGroup.ForeColor = System.Drawing.Color.White;
            this.RecGroup.Location = new System.Drawing.Point(16, 0);
            this.RecGroup.Name = "RecGroup";
            this.RecGroup.Size = new System.Drawing.Size(420, 68);
            this.RecGroup.TabIndex = 152;
            this.RecGroup.TabStop = false;
            // 
            // PauseRecording
            // 
            this.PauseRecording.Font = new System.Drawing.Font("Webdings", 26.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.PauseRecording.ForeColor = System.Drawing.Color.Black;
            this.PauseRecording.Location = new System.Drawing.Point(80, 20);
            this.PauseRecording.Name = "PauseRecording";
            this.PauseRecording.Size = new System.Drawing.Size(64, 40);
            this.PauseRecording.TabIndex = 102;
            this.PauseRecording.TabStop = false;
            this.PauseRecording.Text = ";";
            this.PauseRecording.UseVisualStyleBackColor = true;
            this.PauseRecording.Click += new System.EventHandler(this.PauseRecordingClick);
            this.PauseRecording.Paint += new System.Windows.Forms.PaintEventHandler(this.ButtonPaint);
            this.PauseRecording.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ButtonMouseDown);
            this.PauseRecording.MouseEnter += new System.EventHandler(this.ButtonMouseEnter);
            this.PauseRecording.MouseLeave += new System.EventHandler(this.ButtonMouseLeave);
            this.PauseRecording.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ButtonMouseUp);
            // 
            // Status
            // 
            this.Status.BackColor = System.Drawing.Color.Black;
            this.Status.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Status.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.Status.ForeColor = System.Drawing.Color.White;
            this.Status.Location = new System.Drawing.Point(205, 29);
            this.Status.Name = "Status";
            this.Status.Size = new System.Drawing.Size(70, 22);
            this.Status.TabIndex = 63;
            this.Status.Text = "Off";
            this.Status.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.Status.Paint += new System.Windows.Forms.PaintEventHandler(this.StatusPaint);
            // 
            // EncodingTime
            // 
            this.EncodingTime.BackColor = System.Drawing.Color.Black;
            this.EncodingTime.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.EncodingTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.EncodingTime.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(175)))), ((int)(((byte)(238)))));
            this.EncodingTime.Location = new System.Drawing.Point(328, 29);
            this.EncodingTime.Name = "EncodingTime";
            this.EncodingTime.Size = new System.Drawing.Size(76, 22);
            this.EncodingTime.TabIndex = 65;
            this.EncodingTime.Text = "00:00:00";
            this.EncodingTime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.EncodingTime.Paint += new System.Windows.Forms.PaintEventHandler(this.EncodingTimePaint);
            // 
            // StatusLabel
            // 
            this.StatusLabel.BackColor = System.Drawing.Color.Transparent;
            this.StatusLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StatusLabel.ForeColor = System.Drawing.Color.White;
            this.StatusLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.StatusLabel.Location = new System.Drawing.Point(152, 29);
            this.StatusLabel.Name = "StatusLabel";
            this.StatusLabel.Size = new System.Drawing.Size(52, 22);
            this.StatusLabel.TabIndex = 62;
            this.StatusLabel.Text = "Status";
            this.StatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // DurationLabel
            // 
            this.DurationLabel.BackColor = System.Drawing.Color.Transparent;
            this.DurationLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DurationLabel.ForeColor = System.Drawing.Color.White;
            this.DurationLabel.Location = new System.Drawing.Point(288, 29);
            this.DurationLabel.Name = "DurationLabel";
            this.DurationLabel.Size = new System.Drawing.Size(40, 22);
            this.DurationLabel.TabIndex = 64;
            this.DurationLabel.Text = "Dur";
            this.DurationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // StartRecord
            // 
            this.StartRecord.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.StartRecord.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.StartRecord.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold);
            this.StartRecord.ForeColor = System.Drawing.Color.Black;
            this.StartRecord.Image = ((System.Drawing.Image)(resources.GetObject("StartRecord.Image")));
            this.StartRecord.Location = new System.Drawing.Point(8, 16);
            this.StartRecord.Name = "StartRecord";
            this.StartRecord.Size = new System.Drawing.Size(68, 44);
            this.StartRecord.TabIndex = 153;
            this.StartRecord.UseVisualStyleBackColor = false;
            this.StartRecord.Click += new System.EventHandler(this.StartRecordClick);
            // 
            // StopRec
            // 
            this.StopRec.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.StopRec.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold);
            this.StopRec.ForeColor = System.Drawing.Color.Black;
            this.StopRec.Image = ((System.Drawing.Image)(resources.GetObject("StopRec.Image")));
            this.StopRec.Location = new System.Drawing.Point(144, 48);
            this.StopRec.Name = "StopRec";
            this.StopRec.Size = new System.Drawing.Size(82, 52);
            this.StopRec.TabIndex = 154;
            this.StopRec.UseVisualStyleBackColor = false;
            this.StopRec.Click += new System.EventHandler(this.StopRecClick);
            // 
            // CurFileSize
            // 
            this.CurFileSize.BackColor = System.Drawing.Color.Black;
            this.CurFileSize.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.CurFileSize.Font = new System.Drawing.Font("Arial", 9F);
            this.CurFileSize.ForeColor = System.Drawing.Color.White;
            this.CurFileSize.Location = new System.Drawing.Point(460, 42);
            this.CurFileSize.Name = "CurFileSize";
            this.CurFileSize.Size = new System.Drawing.Size(115, 22);
            this.CurFileSize.TabIndex = 101;
            this.CurFileSize.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.CurFileSize.Visible = false;
            this.CurFileSize.Paint += new System.Windows.Forms.PaintEventHandler(this.CurFileSizePaint);
            // 
            // FileSizeLabel
            // 
            this.FileSizeLabel.BackColor = System.Drawing.Color.Transparent;
            this.FileSizeLabel.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.FileSizeLabel.ForeColor = System.Drawing.Color.White;
            this.FileSizeLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.FileSizeLabel.Location = new System.Drawing.Point(460, 20);
            this.FileSizeLabel.Name = "FileSizeLabel";
            this.FileSizeLabel.Size = new System.Drawing.Size(115, 16);
            this.FileSizeLabel.TabIndex = 100;
            this.FileSizeLabel.Text = "File Size";
            this.FileSizeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.FileSizeLabel.Visible = false;
            // 
            // RecBackPanel
            // 
            this.RecBackPanel.BackColor = System.Drawing.Color.Black;
            this.RecBackPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.RecBackPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.RecBackPanel.Controls.Add(this.RecordPanel);
            this.RecBackPanel.Controls.Add(this.FileSizeLabel);
            this.RecBackPanel.Controls.Add(this.CurFileSize);
            this.RecBackPanel.Location = new System.Drawing.Point(14, 68);
            this.RecBackPanel.Name = "RecBackPanel";
            this.RecBackPanel.Size = new System.Drawing.Size(640, 360);
            this.RecBackPanel.TabIndex = 155;
            // 
            // RecordPanel
            // 
            this.RecordPanel.BackColor = System.Drawing.Color.Black;
            this.RecordPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.RecordPanel.InitialImage = null;
            this.RecordPanel.Location = new System.Drawing.Point(8, 6);
            this.RecordPanel.Name = "RecordPanel";
            this.RecordPanel.Size = new System.Drawing.Size(616, 338);
            this.RecordPanel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.RecordPanel.TabIndex = 1;
            this.RecordPanel.TabStop = false;
            // 
            // SaveStartTcTimer
            // 
            this.SaveStartTcTimer.Interval = 500;
            this.SaveStartTcTimer.Tick += new System.EventHandler(this.SaveStartTcTimerTick);
            // 
            // StartRecTimer
            // 
            this.StartRecTimer.Interval = 500;
            this.StartRecTimer.Tick += new System.EventHandler(this.StartRecTimerTick);
            // 
            // HideButtons
            // 
            this.HideButtons.Location = new System.Drawing.Point(488, 8);
            this.HideButtons.Name = "HideButtons";
            this.HideButtons.Size = new System.Drawing.Size(30, 20);
            this.HideButtons.TabIndex = 156;
            this.HideButtons.Visible = false;
            // 
            // GangRecord
            // 
            this.GangRecord.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.GangRecord.ForeColor = System.Drawing.Color.White;
            this.GangRecord.Location = new System.Drawing.Point(556, 6);
            this.GangRecord.Name = "GangRecord";
            this.GangRecord.Size = new System.Drawing.Size(124, 24);
            this.GangRecord.TabIndex = 177;
            this.GangRecord.Text = "Gang Start/Stop";
            this.GangRecord.UseVisualStyleBackColor = true;
            this.GangRecord.Visible = false;
            // 
            // LtcReaderPanel
            // 
            this.LtcReaderPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.LtcReaderPanel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.LtcReaderPanel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LtcReaderPanel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(123)))), ((int)(((byte)(85)))), ((int)(((byte)(255)))));
            this.LtcReaderPanel.Location = new System.Drawing.Point(536, 32);
            this.LtcReaderPanel.Name = "LtcReaderPanel";
            this.LtcReaderPanel.Size = new System.Drawing.Size(122, 28);
            this.LtcReaderPanel.TabIndex = 179;
            this.LtcReaderPanel.Text = "00:00:00:00";
            this.LtcReaderPanel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.LtcReaderPanel.Visible = false;
            this.LtcReaderPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.LtcReaderPanelPaint);
            // 
            // Recorder
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.Controls.Add(this.LtcReaderPanel);
            this.Controls.Add(this.GangRecord);
            this.Controls.Add(this.HideButtons);
            this.Controls.Add(this.RecGroup);
            this.Controls.Add(this.RecBackPanel);
            this.Name = "Recorder";
            this.Size = new System.Drawing.Size(690, 430);
            this.Load += new System.EventHandler(this.RecorderLoad);
            this.Resize += new System.EventHandler(this.RecorderResize);
            this.RecGroup.ResumeLayout(false);
            this.RecBackPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.RecordPanel)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion BMDFormStuff
    }
}
