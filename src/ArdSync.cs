/*
 * Connects to an Arduino-based LTC timecode reader through a native library and publishes the
 * timecode it reads. StartSync opens the port held in ComPort and checks the device's identifying
 * text. On a match it starts a background thread running GetArdLtc, which polls the device and
 * writes the timecode to Misc and the parent form. StopSync closes the port and releases that
 * thread, and since hComPort marks an open session, repeated StartSync calls reuse the handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace Screener;

public static class ArdSync
{
	/// <summary>
	/// Port number passed to the native start call; zero means no port is set, and StartSync then
	/// returns 0 without opening anything.
	/// </summary>
	public static long ComPort;

	/// <summary>
	/// Handle from the native start call; nonzero means a session is open, which StartSync and
	/// StopSync test to avoid opening twice or closing nothing.
	/// </summary>
	public static long hComPort;

	public static bool RefGood;

	public static Thread hGetLTC;

	[DllImport("ArduinoSync64.dll")]
	[return: MarshalAs(UnmanagedType.I8)]
	private static extern long StartArdSync(long cPort);

	[DllImport("ArduinoSync64.dll")]
	public static extern void StopArdSync();

	[DllImport("ArduinoSync64.dll")]
	[return: MarshalAs(UnmanagedType.SysInt)]
	public static extern IntPtr GetArdLtc64();

	[DllImport("ArduinoSync64.dll")]
	[return: MarshalAs(UnmanagedType.SysInt)]
	public static extern IntPtr GetArdLicense64();

	public static long StartSync()
	{
		if (ComPort == 0L)
		{
			return 0L;
		}
		if (hComPort != 0L)
		{
			return hComPort;
		}
		hComPort = StartArdSync(ComPort);
		string text = "";
		if (hComPort > 0)
		{
			IntPtr ptr = GetArdLicense64();
			if (ptr != IntPtr.Zero)
			{
				text = Marshal.PtrToStringUni(ptr);
			}
			// If the identifying text is not ready at once, it is read ten more times 50 ms apart,
			// about half a second in all.
			if (string.IsNullOrEmpty(text))
			{
				for (int i = 0; i < 10; i++)
				{
					Thread.Sleep(50);
					ptr = GetArdLicense64();
					if (ptr != IntPtr.Zero)
					{
						text = Marshal.PtrToStringUni(ptr);
					}
				}
			}
			if (!string.IsNullOrEmpty(text))
			{
				if (text.Contains("Lormeza LTC Reader, ©2019"))
				{
					Misc.UpdateActivity("Arduino Sync Initialized");
					hGetLTC = new Thread(GetArdLtc);
					hGetLTC.IsBackground = true;
					hGetLTC.Priority = ThreadPriority.Lowest;
					hGetLTC.Start();
					return hComPort;
				}
				// A device whose text lacks the expected signature is closed and the handle
				// cleared, so the caller gets 0 and a later call can try again.
				StopArdSync();
				hComPort = 0L;
				return 0L;
			}
		}
		else
		{
			// A zero or negative handle stays in hComPort and is returned as it is.
			Misc.UpdateActivity("Arduino Sync Failed to Initialize");
		}
		return hComPort;
	}

	public static void StopSync()
	{
		if (hComPort != 0L)
		{
			StopArdSync();
			hComPort = 0L;
			hGetLTC = null;
		}
	}

	private static void GetArdLtc()
	{
		string ltc = "";
		string lastLtc = "";
		int repeats = 0;
		IntPtr ltcPtr;
		// A StopSync, or a later StartSync with its own thread, ends this one.
		while (!Misc.gShutDown && hGetLTC == Thread.CurrentThread)
		{
			Thread.Sleep(15);
			ltcPtr = GetArdLtc64();
			if (ltcPtr != IntPtr.Zero)
			{
				ltc = Marshal.PtrToStringUni(ltcPtr);
			}
			// Only 11-character strings with a colon as third character pass, as in "01:23:45:12";
			// Strings.Mid counts from 1.
			if (string.IsNullOrEmpty(ltc) || ltc.Length != 11 || Strings.Mid(ltc, 3, 1) != ":")
			{
				continue;
			}
			// A null read keeps the previous timecode, so it also counts as a repeat. After five
			// identical reads (about 75 ms) the display is zeroed as stale.
			if (string.Compare(ltc, lastLtc) == 0)
			{
				repeats++;
				if (repeats > 4)
				{
					Misc.LtcReaderTc = "00:00:00:00";
				}
				continue;
			}
			Misc.LtcReaderTc = ltc;
			Misc.gParent.LtcReaderFrms = TcMath.Tc2Frames(ltc);
			if (Misc.gParent.Rec[0] != null)
			{
				Misc.SetText(Misc.gParent.Rec[0].LtcReaderPanel, Misc.LtcReaderTc);
			}
			lastLtc = ltc;
			repeats = 0;
		}
	}
}
