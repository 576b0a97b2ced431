/*
 * Drives an external libvlc-based player process. StartLibVlc copies the 64- or 32-bit player exe
 * under a fixed name and launches it with the main window handle and a port. It then reparents the
 * player window into PlayerPanel, connects over TCP on localhost and starts a receive thread.
 * Commands go out as UTF-8 text through LibVlcSendCmd, and the receive thread parses tagged
 * replies to update the timecode, scrub bar and duration controls. LoadClip reads clip metadata,
 * may borrow a DeckLink channel as output (BMOutput) and sends a Load command, and EjectClip gives
 * that channel back. All state is static and shared between the UI-side calls and the receive
 * thread.
 */
#pragma warning disable 649, 169
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Diagnostics;

namespace Screener
{
  public static class VLcPlayer
  {
    /// <summary>
    /// Compared as ints with Misc.gPlayerResolution: off = 0, auto = 1, w1280 = 2, w1920 = 3.
    /// </summary>
    enum PlayerRes
    {
      off,
      auto,
      w1280,
      w1920,
    }

    /// <summary>
    /// Passed to the player as its -p argument and then used as the port for the localhost
    /// connection.
    /// </summary>
    const int gLibVlcSocket = 6056;
    /// <summary>
    /// Both the socket receive buffer and each Read use this size, so replies are parsed in chunks
    /// of at most 255 bytes.
    /// </summary>
    const int gCmdBufferSize = 255;
    const int gVidWidth720 = 1280;
    const int gVidHeight720 = 720;
    const int gVidWidth1080 = 1920;
    const int gVidHeight1080 = 1080;

    /// <summary>
    /// -1 means no DeckLink channel is playing out the clip; otherwise it is the index of the
    /// channel taken over by LoadClip.
    /// </summary>
    public static int BMOutput = -1;
    public static volatile bool Ejected = true;

    public static Thread hLibVlcRcvThread = null;
    static System.Net.Sockets.TcpClient LibVlcClient = null;
    static System.Net.Sockets.NetworkStream LibVlcStream = null;

    public static bool LibVlcInit = false;
    public static string LibVlcExe = "LibVlcScreenerPlayer";

    public static byte[] VlcAudArray = new byte[4096];
    public static byte[] VlcVidArray = new byte[1920 * 1080];

    public static string ClipName = "";
    public static string StartTc = "00:00:00:00";
    public static string Duration = "00:00:00:00";
    public static int VWidth = 1920;
    public static int VHeight = 1080;
    public static int clr = 0;
    public static bool Paused = false;
    public static int fps = 29;
    public static string CurrentTC = "00:00:00:00";

    /// <summary>
    /// Set by ShutDownLibVlc to end the receive loop. It is reset afterwards so a thread started by
    /// a later StartLibVlc can run.
    /// </summary>
    static volatile bool _exitThread = false;
    public static Process LibVlcProc = null;

    /// <summary>
    /// A ClipList entry matched by bare file name takes priority; only when no entry is found is
    /// the sidecar XML read. fps comes from the separator character at index 8 of an "HH:MM:SS;FF"
    /// timecode. Any exception there, for example from a start timecode shorter than nine
    /// characters, is swallowed, and fps keeps the value set just before.
    /// </summary>
    public static void GetClipInfo(string cname)
    {
      ClipName = cname;
      string clip = Path.GetFileName(cname);
      if (!string.IsNullOrEmpty(clip))
      {
        int index = ClipList.FindClip(clip);
        if (index != -1)
        {
          ClipType clp = ClipList.GetClip(index);
          StartTc = clp.StartTc;

          if (fps == 0)
          {
            fps = 29;
          }
          try
          {
            fps = TcMath.FpsSep2Int(StartTc[8].ToString());
          }
          catch
          {
          }
          Duration = clp.Duration;
          VWidth = clp.Width;
          VHeight = clp.Height;
          if (Paused)
          {
            StartTc = TcMath.SubTc(StartTc, StartTc);
          }
          return;
        }
      }
      GetClipXmlInfo(cname);
    }

    /// <summary>
    /// Reads clip metadata from a sidecar file named by replacing ".mp4" in ClipName, so "a.mp4"
    /// gives "a.xml". The default start timecode keeps index 8 present for the fps lookup.
    /// </summary>
    public static void GetClipXmlInfo(string cname)
    {
      StartTc = Misc.GetStartTc(ClipName);
      if (string.IsNullOrEmpty(StartTc))
      {
        StartTc = "00:00:00;00";
      }
      fps = TcMath.FpsSep2Int(StartTc[8].ToString());
      clr = 0;
      Paused = false;
      string xml_name = ClipName.Replace(".mp4", ".xml");
      string xml = Files.ReadTextFile(xml_name);
      if (string.IsNullOrEmpty(xml))
      {
        return;
      }
      string dur = Misc.ParseXmlTag("<Duration>", xml);
      if (!string.IsNullOrEmpty(dur))
      {
        Duration = dur;
      }
      dur = Misc.ParseXmlTag("<VidWidth>", xml);
      if (!string.IsNullOrEmpty(dur))
      {
        VWidth = Misc.ValInt(dur);
      }
      // Height is derived from width alone: 1280 gives 720, and any other width, including the
      // default 1920, gives 1080.
      switch (VWidth)
      {
        case 1280:
          VHeight = 720;
          break;
        default:
          VHeight = 1080;
          break;
      }
      clr = Misc.ValInt(Misc.ParseXmlTag("<Color>", xml));

      // xml now holds only the Paused tag's text. When that tag is missing, the method returns
      // before updating the timecode and duration controls.
      xml = Misc.ParseXmlTag("<Paused>", xml);
      if (string.IsNullOrEmpty(xml))
      {
        return;
      }
      if (xml.ToLower() == "true")
      {
        Paused = true;
        StartTc = "00:00:00;00";
      }

      Misc.SetText(Misc.gParent.CurrentTc, StartTc);

      if (!string.IsNullOrEmpty(Duration))
      {
        Misc.SetText(Misc.gParent.ClipDur, Duration);
      }
    }

    /// <summary>
    /// Sends eject and waits 500 ms. If the clip had taken over a DeckLink channel and restart is
    /// set, it restarts preview on that channel and stores whether preview started in gChanEnabled.
    /// Timecode state and labels are then reset to zero and fps to 29.
    /// </summary>
    public static void EjectClip(bool restart)
    {
      LibVlcSendCmd("eject");
      Ejected = true;
      Thread.Sleep(500);
      if (!Misc.gShutDown)
      {
        if (BMOutput > -1)
        {
          if (restart)
          {
            if (Misc.gChanEnabled[BMOutput])
            {
              Misc.gChanEnabled[BMOutput] = Misc.gParent.Rec[BMOutput].StartPreview();
              Thread.Sleep(33);
            }
          }
          BMOutput = -1;
        }
      }
      StartTc = "00:00:00;00";
      Duration = StartTc;
      clr = 0;
      Paused = false;
      fps = 29;
      Misc.SetText(Misc.gParent.CurrentTc, StartTc);
      Misc.SetText(Misc.gParent.ClipDur, Duration);
    }

    /// <summary>
    /// The exit flag is set before anything else so the receive loop stops. The wait on IsAlive has
    /// no timeout, but the loop checks the flag at least every 100 ms because it reads only when
    /// data is available. The process is finally killed by name.
    /// </summary>
    public static void ShutDownLibVlc()
    {
      if (!LibVlcInit)
      {
        return;
      }
      _exitThread = true;
      LibVlcSendCmd("Shutdown");
      if (hLibVlcRcvThread != null)
      {
        while (hLibVlcRcvThread.IsAlive)
        {
          Thread.Sleep(100);
        }
      }
      if (LibVlcStream != null)
      {
        LibVlcStream.Dispose();
      }
      if (LibVlcClient != null)
      {
        LibVlcClient.Close();
      }
      hLibVlcRcvThread = null;
      LibVlcInit = false;
      Thread.Sleep(100);
      Misc.KillProcess(LibVlcExe);
      _exitThread = false;
    }

    /// <summary>
    /// If a process with the player name is already running, it is only marked as started; no
    /// connection or receive thread is created in that case.
    /// </summary>
    public static void StartLibVlc()
    {
      if (Misc.IsProcRunning(LibVlcExe))
      {
        LibVlcInit = true;
        return;
      }
      Stopwatch sw = new Stopwatch();
      sw.Start();

      // 1 means a 64-bit VLC install was found and 2 a 32-bit one. The 64-bit path is checked
      // first.
      int vlc_install = 0;
      string vlc_loc = @"C:\Program Files\VideoLAN\VLC\libvlc.dll";
      string vlc_exe = "";
      if (File.Exists(vlc_loc))
      {
        vlc_install = 1;
        vlc_exe = "LibVlcPlayer64.exe";
      }
      if (vlc_install == 0)
      {
        vlc_loc = @"C:\Program Files (x86)\VideoLAN\VLC\libvlc.dll";
        if (File.Exists(vlc_loc))
        {
          vlc_install = 2;
          vlc_exe = "LibVlcPlayer.exe";
        }
      }
      if (vlc_install == 0)
      {
        LibVlcInit = false;
        return;
      }
      // Copying over any old file gives the process the fixed name LibVlcExe, which IsProcRunning
      // and KillProcess look up.
      File.Copy(vlc_exe, LibVlcExe + ".exe", true);

      LibVlcProc = new Process();
      LibVlcProc.StartInfo.FileName = LibVlcExe + ".exe";
      // The window handle is written in decimal, for example "-e 1180374 -p 6056".
      LibVlcProc.StartInfo.Arguments = "-e " + Misc.gParent.Handle.ToString() + " -p " + gLibVlcSocket.ToString();
      Misc.UpdateActivity(LibVlcProc.StartInfo.Arguments);
      LibVlcProc.StartInfo.UseShellExecute = false;
      LibVlcProc.StartInfo.CreateNoWindow = true;
      LibVlcProc.StartInfo.WindowStyle = ProcessWindowStyle.Minimized;

      Misc.UpdateActivity("launch " + LibVlcExe + " " + sw.ElapsedMilliseconds.ToString());
      bool bStarted = LibVlcProc.Start();
      Misc.UpdateActivity("launched " + LibVlcExe + " " + sw.ElapsedMilliseconds.ToString());
      if (!bStarted)
      {
        return;
      }
      Thread.Sleep(300);
      // Polls up to 100 times at 100 ms, so it waits about ten seconds after the first 300 ms for
      // the process to be seen by name.
      for (int tries = 0; tries < 100; tries++)
      {
        Thread.Sleep(100);
        if (Misc.IsProcRunning(LibVlcExe))
        {
          LibVlcInit = true;
          break;
        }
      }
      Misc.UpdateActivity("test launced" + LibVlcExe + " " + sw.ElapsedMilliseconds.ToString());
      if (!LibVlcInit)
      {
        return;
      }
      // Embeds the player's main window in PlayerPanel and sizes it to fill the panel.
      Misc.SetParent(LibVlcProc.MainWindowHandle, Misc.gParent.PlayerPanel.Handle);
      Misc.MoveWindow(LibVlcProc.MainWindowHandle, 0, 0, Misc.gParent.PlayerPanel.Width, Misc.gParent.PlayerPanel.Height, false);

      // The constructor connects at once and throws if the player is not yet listening, so the
      // connect is tried every 100 ms for about ten seconds, as the poll above.
      for (int tries = 0; tries < 100; tries++)
      {
        try
        {
          LibVlcClient = new System.Net.Sockets.TcpClient("127.0.0.1", gLibVlcSocket);
          break;
        }
        catch (System.Net.Sockets.SocketException)
        {
          LibVlcClient = null;
          Thread.Sleep(100);
        }
      }
      if (LibVlcClient == null)
      {
        return;
      }
      // Limits how long a Read may block.
      LibVlcClient.ReceiveTimeout = 300;    //milliseconds
      LibVlcClient.ReceiveBufferSize = gCmdBufferSize;
      LibVlcStream = LibVlcClient.GetStream();
      Misc.UpdateActivity("done launced" + LibVlcExe + " " + sw.ElapsedMilliseconds.ToString());

      // Only one receive thread exists at a time. ShutDownLibVlc sets the handle to null so a
      // restart creates a new one, and the thread is a background thread so it does not keep the
      // application alive.
      if (hLibVlcRcvThread == null)
      {
        hLibVlcRcvThread = new Thread(VlcRecieveThread);
        hLibVlcRcvThread.IsBackground = true;
        hLibVlcRcvThread.Name = "LibRcvThread";
        hLibVlcRcvThread.Priority = ThreadPriority.BelowNormal;
        hLibVlcRcvThread.Start();
      }
    }

    /// <summary>
    /// Polls the socket, sleeping 100 ms while there is no connection and 10 ms while no data is
    /// waiting. Each chunk is checked for every tag on its own, so one reply can update the
    /// timecode, scrub bar and duration together.
    /// </summary>
    public static void VlcRecieveThread()
    {
      string vlc_reply = "";
      string ltc = "";
      string pcs = "";
      string duration = "";

      while (!_exitThread)
      {
        if (LibVlcClient == null)
        {
          Thread.Sleep(100);
          continue;
        }

        if (LibVlcStream == null)
        {
          Thread.Sleep(100);
          continue;
        }

        if (!LibVlcStream.DataAvailable)
        {
          Thread.Sleep(10);
          continue;
        }
        byte[] bufferrcv = new byte[gCmdBufferSize];
        int bytesrcv = LibVlcStream.Read(bufferrcv, 0, bufferrcv.Length);
        if (bytesrcv == 0)
        {
          Thread.Sleep(15);
          continue;
        }

        vlc_reply = Misc.Bytes2String(bufferrcv);
        if (string.IsNullOrEmpty(vlc_reply))
        {
          continue;
        }
        // check for current TC
        ltc = Misc.ParseXmlTag("<LTC>", vlc_reply);
        if (!string.IsNullOrEmpty(ltc))
        {
          // Only an 11-character "HH:MM:SS:FF" value is used; it is combined with the clip's
          // StartTc through TcMath.AddTc before being shown.
          if (ltc.Length == 11)
          {
            CurrentTC = TcMath.AddTc(ltc, StartTc);
            Misc.SetText(Misc.gParent.CurrentTc, CurrentTC);
          }
        }

        //check for percent complete
        pcs = Misc.ParseXmlTag("<PC>", vlc_reply);
        if (!string.IsNullOrEmpty(pcs))
        {
          Misc.SetText(Misc.gParent.LScrubBar, pcs);
        }

        // Duration is taken only from replies that also carry an Info tag.
        if (vlc_reply.IndexOf("<Info>") > -1)
        {
          duration = Misc.ParseXmlTag("<Duration>", vlc_reply);
          if (!string.IsNullOrEmpty(duration))
          {
            Misc.SetText(Misc.gParent.ClipDur, duration);
          }
        }
      }
    }

    /// <summary>
    /// Every guard drops the command without notice, and a failed write is swallowed. A player
    /// process that has gone away also clears LibVlcProc.
    /// </summary>
    public static void LibVlcSendCmd(string cmd)
    {
      if (!LibVlcInit)
      {
        return;
      }
      if (LibVlcClient == null || LibVlcStream == null)
      {
        return;
      }
      if (string.IsNullOrEmpty(cmd))
      {
        return;
      }
      if (!Misc.IsProcRunning(LibVlcExe))
      {
        LibVlcProc = null;
        return;
      }

      byte[] imsg = Encoding.UTF8.GetBytes(cmd);
      try
      {
        LibVlcStream.Write(imsg, 0, imsg.Length);
      }
      catch
      {
      }
    }

    public static void PlayerStop()
    {
      LibVlcSendCmd("stop");
    }

    public static void PlayerPlay()
    {
      LibVlcSendCmd("play");
      Thread.Sleep(100);
    }

    /// <summary>
    /// Order matters here: the output channel is reset, the player is started and clip info is
    /// read, then a DeckLink output is picked and the Load command sent. A clip narrower than 1280
    /// switches any setting other than off to auto, and that change stays in the global setting.
    /// </summary>
    public static void LoadClip(string filename)
    {
      BMOutput = -1;
      StartLibVlc();

      GetClipInfo(filename);
      if (Misc.gPlayerResolution != (int)PlayerRes.off)
      {
        if (VWidth < gVidWidth720)
        {
          Misc.gPlayerResolution = (int)PlayerRes.auto;
        }
      }

      // Picks the first enabled channel that is not recording and has channel type DeckLink as output,
      // shutting down its recorder first; with resolution off no channel is picked.
      for (int i = 0; i < Misc.gMaxChans; i++)
      {
        // With off, continue skips every channel, so BMOutput stays -1. With auto the clip's own
        // width and height are kept.
        switch (Misc.gPlayerResolution)
        {
          case (int)PlayerRes.off:
            continue;
          case (int)PlayerRes.w1280:
            VWidth = gVidWidth720;
            VHeight = gVidHeight720;
            break;
          case (int)PlayerRes.w1920:
            VWidth = gVidWidth1080;
            VHeight = gVidHeight1080;
            break;
        }

        if (Misc.gChanEnabled[i])
        {
          if (!Misc.gRecording[i])
          {
            if (Misc.ChanType[i] == (int)Misc.ChanTypes.DeckLink)
            {
              if (Misc.gParent.Rec[i] != null)
              {
                // The channel's recorder is shut down and given 200 ms before the player is told
                // to use that channel.
                Misc.gParent.Rec[i].ShutDown();
                Thread.Sleep(200);
              }

              BMOutput = i;
              break;
            }
          }
        }
      }
      Misc.SetText(Misc.gParent.CurrentTc, StartTc);
      Misc.SetText(Misc.gParent.ClipDur, Duration);
      Misc.SetText(Misc.gParent.PlayerPanel, filename);
      Misc.SetText(Misc.gParent.PlayerTitle, filename);
      Misc.SetText(Misc.gParent.LScrubBar, "000");

      // Without a DeckLink output the player gets a fixed 960 × 360 size. The full command can
      // look like "<Load>a.mp4</Load><width>1920</width><height>1080</height><DlChan>2</DlChan>".
      string vstr = "<width>960</width><height>360</height>";
      if (BMOutput > -1)
      {
        vstr = "<width>" + VWidth + "</width><height>" + VHeight + "</height>";
        if (Misc.gPlayerResolution == (int)PlayerRes.auto)
        {
          vstr = "<Resolution>Auto</Resolution>";
        }
      }

      string Dlstr = "<DlChan>" + BMOutput.ToString() + "</DlChan>";
      LibVlcSendCmd("<Load>" + ClipName + "</Load>" + vstr + Dlstr);

      // Waits 400 ms after sending Load before the clip is marked as loaded and the subclip and
      // scrub controls are enabled.
      Thread.Sleep(400);
      Ejected = false;
      Misc.SetCtlVisible(Misc.gParent.SubClipGroup, true);
      Misc.SetCtlEnabled(Misc.gParent.LScrubBar, true);
    }
  }
}
