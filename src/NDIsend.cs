/*
 * Publishes one recording channel as an NDI sender: a thumbnail video feed with clip metadata,
 * stereo audio, and a control channel for remote clients. The constructor initializes the library,
 * creates a sender named after the channel, and starts a background thread that polls for incoming
 * metadata. That thread turns commands such as record, stop, pause, delete, setup and storage
 * changes into UI actions through Invoke, and sends its replies back over the same sender.
 * AddVideoFrame2Queue and SendAudio do nothing until Init is true, and they skip all work while no
 * client is connected. ShutDown waits for the thread to end before it destroys the sender and the
 * library.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using NewTek;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;

namespace Screener
{
    public sealed class NDISend
    {
        /// <summary>
        /// Set only in the constructor. It stays IntPtr.Zero when library init, the CPU check or
        /// sender creation fails, and in those cases Init stays false.
        /// </summary>
        private readonly IntPtr sendInstancePtr = IntPtr.Zero;
        public int MyChan = 0;
        /// <summary>
        /// True only after the sender was created. Every send path checks it, and ShutDown clears
        /// it, so a second ShutDown call, for example from the finalizer, returns at once.
        /// </summary>
        public bool Init = false;
        public bool Progressive = false;
        private Thread hRecMetaData;
        /// <summary>
        /// Reused for every outgoing metadata reply; its p_data is freed right after each send.
        /// </summary>
        private NDIlib.metadata_frame_t metaDataFrame;
        private NDIlib.audio_frame_v2_t audioFrame;
        /// <summary>
        /// Ring of 30 frame descriptors. vFrameIndex moves forward one slot per sent frame and
        /// wraps back to 0 after slot 29.
        /// </summary>
        private readonly NDIlib.video_frame_v2_t[] vFrame;
        private int vFrameIndex = 0;
        private int NumNdiClients = 0;
        /// <summary>
        /// Read by the metadata thread on each loop pass; setting it ends that thread.
        /// </summary>
        public volatile bool ShutMeDown = false;
        /// <summary>
        /// Holds the latest scaled copy of the input. It is disposed and replaced on each frame and
        /// disposed again on ShutDown.
        /// </summary>
        private Bitmap SRemoteBmp;
        public string ltc = "00:00:00:00";
        public string Duration = "00:00:00:00";
        private int width = 960;
        private int height = 540;
        private float fps = 29.97f;

        [DllImport("kernel32.dll", EntryPoint = "CopyMemory")]
        static extern void CopyMemory(IntPtr dest, IntPtr src, uint count);

        public NDISend(int channum, int w, int h, float tfps)
        {
            // Check to see if the NDIlib library has initialized correctly
            //  (almost all calls will fail if it did not initialize).
            if (!NDIlib.initialize())
            { 
                // Returning here leaves Init false and vFrame null; every public send method
                // checks Init first, so the object stays inert.
                return;
            }

            // Check if CPU is recommended for running NDIlib
            if (!NDIlib.is_supported_CPU())
            {
                NDIlib.destroy();
                return;
            }

            width = w;
            height = h;
            fps = tfps;

            // Make a video frame that will be used to send video with
            vFrame = new NDIlib.video_frame_v2_t[30];

            MyChan = channum;
            IntPtr pSource_name;
            // Channels below gMaxChans use their configured name; any other channel number gets a
            // fixed generic player name.
            if (MyChan < Misc.gMaxChans)
            {
                pSource_name = Misc.StringToUtf8(Misc.gChanName[MyChan]);
            }
            else
            {
                pSource_name = Misc.StringToUtf8("Screener Player");
            }
            IntPtr pGroup_name = Misc.StringToUtf8("Screener");

            NDIlib.send_create_t NDI_send_create_desc = new NDIlib.send_create_t
            {
                p_ndi_name = pSource_name,
                p_groups = pGroup_name,
                clock_video = true,
                clock_audio = false
            };

            // Create the NDI sending instance
            this.sendInstancePtr = NDIlib.send_create(ref NDI_send_create_desc);

            // send_create has been called by now, so the UTF-8 name and group strings are freed
            // straight away.
            Marshal.FreeHGlobal(pSource_name);
            if (pGroup_name != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(pGroup_name);
            }

            if (this.sendInstancePtr == IntPtr.Zero)
            { 
                return;
            }

            this.Init = true;

            // Background thread at lowest priority, so it does not keep the process alive on exit.
            hRecMetaData = new Thread(CheckMetaDataFromRcv);
            hRecMetaData.IsBackground = true;
            hRecMetaData.Priority = ThreadPriority.Lowest;
            hRecMetaData.Start();
        }

        public void ShutDown()
        {
            if (!this.Init)
            {
                return;
            }
            this.Init = false;
            this.ShutMeDown = true;
            // The metadata thread uses the sender until it sees ShutMeDown, so the sender is destroyed
            // only after that thread has ended. DoEvents serves the thread's Invoke calls meanwhile.
            while (hRecMetaData != null && hRecMetaData.IsAlive)
            {
                Thread.Sleep(10);
                System.Windows.Forms.Application.DoEvents();
            }

            if (this.sendInstancePtr != IntPtr.Zero)
            {
                NDIlib.send_destroy(this.sendInstancePtr);
            }

            // The library is torn down after the sender, balancing the initialize call in the
            // constructor.
            NDIlib.destroy();
            if (SRemoteBmp != null)
            {
                SRemoteBmp.Dispose();
            }
        }

        /// <summary>
        /// Falls back on ShutDown; because ShutDown checks Init, this does nothing after an
        /// explicit shutdown.
        /// </summary>
        ~NDISend()
        {
            this.ShutDown();
        }
   
        public void AddVideoFrame2Queue(Bitmap bmp) 
        {
            if (!this.Init){return;}
            // Frames are dropped while the setup dialog is open, that is while setup is non-null.
            if (Misc.gParent.setup != null) { return; }

            // Connections are checked with a 2 ms wait, so with no receivers the frame is dropped
            // before any scaling or copying.
            NumNdiClients = NDIlib.send_get_no_connections(sendInstancePtr, 2);
            if (NumNdiClients == 0) { return; }

            NDIlib.frame_format_type_e ScanType = NDIlib.frame_format_type_e.frame_format_type_interleaved;
            if (Progressive)
            {
                ScanType = NDIlib.frame_format_type_e.frame_format_type_progressive;
            }

            vFrameIndex++;
            if (vFrameIndex > vFrame.Length - 1)
            {
                vFrameIndex = 0;
            }

            if (SRemoteBmp != null)
            {
                SRemoteBmp.Dispose();
            }

            // Whatever the input size, the picture sent is a 240×135 copy.
            SRemoteBmp = Misc.ResizeImageFast(bmp, 240, 135);

            vFrame[vFrameIndex].xres = SRemoteBmp.Width;
            vFrame[vFrameIndex].yres = SRemoteBmp.Height;
            vFrame[vFrameIndex].FourCC = NDIlib.FourCC_type_e.FourCC_type_BGRX;
            // The rate is the rounded fps ×1000 over 1000 or 1001. For example, fps 29.97 with a
            // rounded value of 30 gives 30000/1001, while fps 25 gives 25000/1000.
            int roundFps = Misc.GetRoundedFps(fps);
            vFrame[vFrameIndex].frame_rate_N = roundFps * 1000;
            // An output height of 720 doubles the numerator, so 30000/1001 becomes 60000/1001.
            if (height == 720) { vFrame[vFrameIndex].frame_rate_N = vFrame[vFrameIndex].frame_rate_N * 2; }
            int frame_rate_D = 1001;
            if (fps == (int)fps) { frame_rate_D = 1000; }
            vFrame[vFrameIndex].frame_rate_D = frame_rate_D;
            vFrame[vFrameIndex].picture_aspect_ratio = (float)16 / 9;
            vFrame[vFrameIndex].frame_format_type = ScanType;
            vFrame[vFrameIndex].timecode = NDIlib.send_timecode_synthesize;

            // lock the bitmap data
            Rectangle rectForVideo = new Rectangle(0, 0, SRemoteBmp.Width, SRemoteBmp.Height);
            // Locked as 32-bit premultiplied ARGB at four bytes a pixel. That is why the stride is
            // xres×4, which is 960 bytes for a 240-pixel row.
            System.Drawing.Imaging.BitmapData bmpDataVideo = SRemoteBmp.LockBits(rectForVideo, System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            vFrame[vFrameIndex].p_data = bmpDataVideo.Scan0;
            vFrame[vFrameIndex].line_stride_in_bytes = vFrame[vFrameIndex].xres * 4;
            bool Paused = Misc.gParent.Rec[MyChan].PauseRec;
            // Each frame carries the clip name, LTC, current duration and pause state as XML-style
            // tags for remote clients.
            string xmlClipInfo = "<ClipName>" + Misc.gCurrentFileName[MyChan] + "</ClipName><LTC>" + Misc.gParent.Rec[MyChan].myLtc + "</LTC><Duration>" + Misc.gParent.Rec[MyChan].CurDur + "</Duration><Paused>" + Paused.ToString() + "</Paused>";
            vFrame[vFrameIndex].p_metadata = Misc.StringToUtf8(xmlClipInfo);
            // The frame points into both the metadata string and the locked bitmap, so both are
            // released only after send_send_video_v2 returns.
            NDIlib.send_send_video_v2(sendInstancePtr, ref vFrame[vFrameIndex]);
            Marshal.FreeHGlobal(vFrame[vFrameIndex].p_metadata);


            SRemoteBmp.UnlockBits(bmpDataVideo);
        }

        public void SendAudio(IntPtr aBuffer, int SampleCount)
        {
            if (!Init) { return; }

            // Connections are checked with a 5 ms wait; with no receivers the buffer is dropped.
            NumNdiClients = NDIlib.send_get_no_connections(sendInstancePtr, 5);
            if (NumNdiClients == 0) { return; }

            NDIlib.audio_frame_interleaved_16s_t audioFrameInfo = new NDIlib.audio_frame_interleaved_16s_t();

            // The input is read as interleaved 16-bit stereo at 48 kHz.
            // util_audio_from_interleaved_16s_v2 converts it into the planar layout of audioFrame.
            audioFrame.sample_rate = 48000;
            audioFrame.no_channels = 2;
            audioFrame.no_samples = SampleCount;
            audioFrame.timecode = NDIlib.send_timecode_synthesize;
            // In the planar layout each channel holds 4-byte samples, so one channel spans
            // 4×SampleCount bytes; 1600 samples give a 6400-byte stride.
            audioFrame.channel_stride_in_bytes = 4 * SampleCount;
            // The buffer is allocated on every call and freed after the send; for 1600 samples it
            // is 2×1600×4×2 = 25600 bytes.
            int AudioBuffSize = audioFrame.no_channels * SampleCount * 4 * 2;
            audioFrame.p_data = Marshal.AllocHGlobal(AudioBuffSize);

            audioFrameInfo.no_channels = audioFrame.no_channels;
            audioFrameInfo.no_samples = audioFrame.no_samples;
            audioFrameInfo.p_data = (IntPtr)aBuffer.ToInt32();
            audioFrameInfo.sample_rate = audioFrame.sample_rate;
            audioFrameInfo.timecode = NDIlib.send_timecode_synthesize;
            NDIlib.util_audio_from_interleaved_16s_v2(ref audioFrameInfo, ref audioFrame);
            NDIlib.send_send_audio_v2(this.sendInstancePtr, ref audioFrame);
            Marshal.FreeHGlobal(audioFrame.p_data);
            

        }


        /// <summary>
        /// Runs until the global shutdown flag or ShutMeDown is set. It sleeps 100 ms while setup
        /// is open and 50 ms while no client is connected; otherwise it waits up to 100 ms for a
        /// frame. Commands are matched by substring, so one message can trigger several of the
        /// handlers below, in the order they appear.
        /// </summary>
        private void CheckMetaDataFromRcv()
        {
            IntPtr pData = IntPtr.Zero;

            while (!Misc.gShutDown)
            {
                if (ShutMeDown) { break; }
                if (Misc.gParent.setup != null) 
                {
                    Thread.Sleep(100);
                    continue;
                }

                NumNdiClients = NDIlib.send_get_no_connections(sendInstancePtr, 2);
                if (NumNdiClients == 0)
                {
                    Thread.Sleep(50);
                    continue;
                }
                NDIlib.metadata_frame_t metaFrame = new NDIlib.metadata_frame_t();

                NDIlib.frame_type_e metaFrameType = NDIlib.send_capture(this.sendInstancePtr, ref metaFrame, 100);
                if (metaFrameType == NDIlib.frame_type_e.frame_type_metadata)
                {
                    string metaData = Misc.Utf82String(metaFrame.p_data, metaFrame.length);

                    string Response = "";
                    //turn off gangrecord if there was a meta message received.
                    if (!string.IsNullOrEmpty(metaData))
                    {
                        // Invoke blocks this thread until the UI thread runs the delegate, which
                        // is why ShutDown pumps messages while it waits for this thread.
                        Misc.gParent.Invoke((MethodInvoker)delegate
                        {
                            Misc.gParent.Rec[0].GangRecord.Checked = false;
                        });
                        System.Windows.Forms.Application.DoEvents();
                    }

                    // Empty-tag commands act as a button click on this channel's recorder
                    // controls.
                    if (metaData.Contains("<Record></Record>"))
                    {
                        Misc.gParent.Invoke((MethodInvoker)delegate
                        {
                            Misc.gParent.Rec[MyChan].StartRecord.PerformClick();
                        });
                    }

                    if (metaData.Contains("<Stop></Stop>"))
                    {
                        Misc.gParent.Invoke((MethodInvoker)delegate
                        {
                            Misc.gParent.Rec[MyChan].StopRec.PerformClick();
                        });
                    }

                    // Pause is applied only while this channel is recording. The panel turns
                    // yellow when paused and red when recording resumes.
                    if (metaData.Contains("<Pause>"))
                    {
                        bool Pause = false;
                        if (Misc.ParseXmlTag("<Pause>", metaData) == "True") { Pause = true; }
                        if (Misc.gRecording[MyChan])
                        {
                            Misc.gParent.Rec[MyChan].PauseRec = Pause;
                            Misc.InvalidateCtrl(Misc.gParent.ClipListDG);

                            Color c = Color.Red;
                            if (Pause) { c = Color.Yellow; }
                            Misc.SetBackColor(Misc.gParent.Rec[MyChan].RecBackPanel, c);
                            Misc.InvalidateCtrl(Misc.gParent.Rec[MyChan].Status);
                        }
                    }

                    if (metaData.Contains("<RefreshDir></RefreshDir>"))
                    {
                        Misc.gParent.Invoke((MethodInvoker)delegate
                        {
                            Misc.gParent.RefreshClipList();
                        });
                    }


                    if (metaData.Contains("<DeleteClip>"))
                    {
                        string xmlClip = Misc.ParseXmlTag("<DeleteClip>", metaData);
                        // The clip path is taken relative to gStorageRoot and must resolve
                        // strictly inside it, so parts such as ".." cannot reach a file outside.
                        if (!string.IsNullOrEmpty(xmlClip) && IsInsideFolder(Misc.gStorageRoot, Misc.gStorageRoot + xmlClip))
                        {
                            Misc.DeleteClipsFromRemote(Misc.gStorageRoot + xmlClip);
                        }
                    }

                    // An empty <Setup> asks for the current settings: they are saved, read back
                    // from Screener.xml, converted to JSON and returned wrapped in <Settings>. A
                    // non-empty one carries new settings, and the text returned by
                    // UpdateSettingsFromNdi is sent back. gHoldThreads stays raised for the whole
                    // exchange.
                    if (metaData.Contains("<Setup>"))
                    {
                        Misc.gHoldThreads = true;
                        Response = Misc.ParseXmlTag("<Setup>", metaData);
                        if (string.IsNullOrEmpty(Response))
                        {
                            Misc.gParent.Invoke((MethodInvoker)delegate
                            {
                                Misc.gParent.Rec[0].GangRecord.Checked = false;
                            });
                            
                            System.Windows.Forms.Application.DoEvents();
                            Misc.gParent.SaveSettingsTask(true);
                            Response = Files.ReadTextFile("Screener.xml");
                            if (!string.IsNullOrEmpty(Response))
                            {
                                Response = Response.Replace("\r\n", "");
                                Response = Misc.Xml2Json(Response);
                                Response = "<Settings>" + Response + "</Settings>";
                                pData = Misc.StringToUtf8(Response);
                                // The length counts the UTF-8 bytes plus the terminating zero.
                                metaDataFrame.length = Encoding.UTF8.GetByteCount(Response) + 1;
                                metaDataFrame.p_data = pData;
                                metaDataFrame.timecode = NDIlib.send_timecode_synthesize;
                                NDIlib.send_send_metadata(sendInstancePtr, ref metaDataFrame);
                                Marshal.FreeHGlobal(pData);
                            }
                        }
                        else
                        {
                            Misc.gParent.Invoke((MethodInvoker)delegate
                            {
                                Misc.gParent.Rec[0].GangRecord.Checked = false;
                            });
                            string Res = Settings.UpdateSettingsFromNdi(Response);
                            if (!string.IsNullOrEmpty(Res))
                            {
                                pData = Misc.StringToUtf8(Res);
                                metaDataFrame.length = Res.Length + 1;
                                metaDataFrame.p_data = pData;
                                metaDataFrame.timecode = NDIlib.send_timecode_synthesize;
                                NDIlib.send_send_metadata(sendInstancePtr, ref metaDataFrame);
                                Marshal.FreeHGlobal(pData);
                            }
                        }
                        Misc.gHoldThreads = false;
                    }

                    // A <Msg>StoragePath</Msg> request makes sure the storage folder exists,
                    // ignoring errors. It then replies with the folder path and the local user
                    // name.
                    Response = Misc.ParseXmlTag("<Msg>", metaData);
                    if (!string.IsNullOrEmpty(Response))
                    {
                        if (Response == "StoragePath")
                        {
                            Misc.gHoldThreads = true;
                            try
                            {
                                Directory.CreateDirectory(Misc.gStorageRoot);
                            }
                            catch { }
                            Response = "<StoragePath>" + Misc.gStorageRoot + "</StoragePath>";
                            Response = Response + "<UserName>" + System.Environment.UserName + "</UserName>";
                            pData = Misc.StringToUtf8(Response);
                            metaDataFrame.length = Encoding.UTF8.GetByteCount(Response) + 1;
                            metaDataFrame.p_data = pData;
                            metaDataFrame.timecode = NDIlib.send_timecode_synthesize;
                            NDIlib.send_send_metadata(sendInstancePtr, ref metaDataFrame);
                            Marshal.FreeHGlobal(pData);
                            Misc.gHoldThreads = false;
                        }
                    }

                    Response = Misc.ParseXmlTag("<NewStorageFolder>", metaData);
                    // A remote client may only move the clips to a folder inside the storage folder.
                    if (!string.IsNullOrEmpty(Response) && IsInsideFolder(Misc.gStorageRoot, Response))
                    {
                        Misc.gStorageRoot = Response;
                        Misc.FixStorageRoot();
                        Misc.gParent.RefreshClipList();
                        // After the move, every channel's sender announces the new path to its own
                        // clients.
                        for (int i = 0; i < Misc.gMaxChans; i++)
                        {
                            if (Misc.gParent.Rec[i] != null)
                            {
                                Misc.gParent.Rec[i].NdiSender?.UpdateStorage4Remote();
                            }
                        }
                    }



                    // Hands the received frame back to the library; only frames of metadata type
                    // reach this point.
                    NDIlib.send_free_metadata(sendInstancePtr, ref metaFrame);
                }
            }

        }

        /// <summary>
        /// Resolves both paths and returns true only when path lies strictly below root, compared
        /// case-insensitively; an empty root means the current directory. Root itself returns
        /// false. The added trailing separator stops a sibling such as "C:\ClipsOld" from matching
        /// root "C:\Clips", and any path that fails to resolve also returns false.
        /// </summary>
        private static bool IsInsideFolder(string root, string path)
        {
            try
            {
                string basePath = Path.GetFullPath(string.IsNullOrEmpty(root) ? "." : root);
                if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    basePath += Path.DirectorySeparatorChar;
                }
                string fullPath = Path.GetFullPath(path);
                return fullPath.Length > basePath.Length && fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Shows the clip list serialized as JSON in a message box, and does nothing when the list
        /// is empty.
        /// </summary>
        public void SendClipList2Client() 
        {
            if (ClipList.Clips.Count == 0) { return; }
            MessageBox.Show(new JavaScriptSerializer().Serialize(ClipList.Clips));
        }

        /// <summary>
        /// Makes sure the storage folder exists, ignoring errors, and sends the path in a
        /// &lt;StoragePath&gt; tag to this sender's clients.
        /// </summary>
        public void UpdateStorage4Remote()
        {
            try
            {
                Directory.CreateDirectory(Misc.gStorageRoot);
            }
            catch { }
            string xml = "<StoragePath>" + Misc.gStorageRoot + "</StoragePath>";
            IntPtr pData = Misc.StringToUtf8(xml);
            metaDataFrame.length = Encoding.UTF8.GetByteCount(xml) + 1;
            metaDataFrame.p_data = pData;
            metaDataFrame.timecode = NDIlib.send_timecode_synthesize;
            NDIlib.send_send_metadata(sendInstancePtr, ref metaDataFrame);
            Marshal.FreeHGlobal(pData);
        }


    }
}
