/*
 * Converts timecode strings of the form HH:MM:SS?FF into frame counts and back, with the character
 * at index 8 choosing the rate: ":" is 30, ";" is 29.97 drop-frame, "." is 25, and "," and "'" are
 * 24, with separate 23.976 routines. Arithmetic such as AddTc, SubTc and AdjustedDuration turns
 * both strings into frames, combines them, and formats the result with Frames2Tc. The static
 * FCodeSep is shared by every call: many methods overwrite it from their input, and Frames2Tc,
 * FormatTc and Frames2Seconds read it, so results depend on the last call that set it.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic;
using System.Management;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Microsoft.Win32;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.Security;
using System.Xml.Linq;
using System.Net.Mail;
using System.Net.NetworkInformation;

namespace Screener
{
	public static class TcMath
	{

		/// <summary>
		/// Plain accessors over the static fields at the end of the class; setting gFCodeSep
		/// changes the rate every later Frames2Tc call uses.
		/// </summary>
		public static string gMyTc {
			get {
				return MyTc;
			}
			set {
				MyTc = value;
			}
		}
		public static string gFCodeSep {
			get {
				return FCodeSep;
			}
			set {
				FCodeSep = value;
			}
		}

		public static int gTcFrames {
			get {
				return TcFrames;
			}
			set {
				TcFrames = value;
			}
		}

		public static int gOper {
			get {
				return Oper;
			}
			set {
				Oper = value;
			}
		}

		/// <summary>
		/// Needs at least eight digits as HHMMSSFF; "01020304" with FCodeSep ";" gives
		/// "01:02:03;04".
		/// </summary>
		private static string FormatTc(string digits)
		{
			string H;
			string M;
			string S;
			string F;
			H = digits.Substring(0, 2);
			M = digits.Substring(2, 2);
			S = digits.Substring(4, 2);
			F = digits.Substring(6, 2);
			return H + ":" + M + ":" + S + FCodeSep + F;
		}

		private static string FormatTcEx(string digits, string sep)
		{
			string H;
			string M;
			string S;
			string F;
			H = digits.Substring(0, 2);
			M = digits.Substring(2, 2);
			S = digits.Substring(4, 2);
			F = digits.Substring(6, 2);

			return H + ":" + M + ":" + S + sep + F;
		}

		/// <summary>
		/// Keeps digits only, so "01:02:03;04" becomes "01020304".
		/// </summary>
		private static string CleanOffChars(string Temp)
		{
			Temp = Regex.Replace(Temp, "[^0-9]", "");
			return Temp;
		}

		/// <summary>
		/// InTime's separator sets the rate, is stored in FCodeSep and is copied onto OutTime
		/// before Out minus In is formatted; unlike SubTc, a negative difference is not clamped.
		/// </summary>
		public static string AdjustedDuration(string InTime, string OutTime)
		{
			if (string.IsNullOrEmpty(InTime)) {
				return "";
			}
			if (string.IsNullOrEmpty(OutTime)) {
				return "";
			}

			if (InTime.Length != 11) {
				return "";
			}
			if (OutTime.Length != 11) {
				return "";
			}
			FCodeSep = InTime.Substring(8, 1);

			OutTime = OutTime.Substring(0, 8) + FCodeSep + OutTime.Substring(9, 2);
			return Frames2Tc(Tc2Frames(OutTime) - Tc2Frames(InTime));
		}

		/// <summary>
		/// Returns 0 for null, wrong length, a digit count other than eight or an unknown
		/// separator, so 0 also stands for invalid input; the separator is read before the digits
		/// are stripped.
		/// </summary>
		public static int Tc2Frames(string Temp)
		{
			if (string.IsNullOrEmpty(Temp)) {
				return 0;
			}
			if (Temp.Length != 11) {
				return 0;
			}
			var sep = Temp.Substring(8, 1);
			Temp = CleanOffChars(Temp);

			if (Temp.Length != 8) {
				return 0;
			}
			int h;
			int m;
			int s;
			int f;
			h = Convert.ToInt32(Temp.Substring(0, 2));
			m = Convert.ToInt32(Temp.Substring(2, 2));
			s = Convert.ToInt32(Temp.Substring(4, 2));
			f = Convert.ToInt32(Temp.Substring(6, 2));
			switch (sep) {
				case ":":
					return ((h * 108000) + (m * 1800) + (s * 30) + f);
				case ";":
					int frames;
					// Drop-frame hours hold 107892 frames, ten-minute blocks 17982 and other
					// minutes 1798; 00:11:00;02 gives 2 + 1798 + 17982 = 19782.
					frames = (h * 107892) + (s * 30) + f;
					// Reuses h as the tens of minutes, because the hour term was already added to
					// frames above.
					h = m / 10;
					m %= 10;
					return (frames + (m * 1798) + (h * 17982));
				case ".":
					return ((h * 90000) + (m * 1500) + (s * 25) + f);
				case ",":
					// Both "," and "'" count whole 24-frame seconds here; 23.976 counts go through
					// Tc2Frames2398.
					return ((h * 86400) + (m * 1440) + (s * 24) + f);
				case "'":
					return ((h * 86400) + (m * 1440) + (s * 24) + f);
				default:
					return 0;
			}
		}

		/// <summary>
		/// Weights each field by a 23.976-based span and truncates each product on its own, so
		/// 01:00:00'00 gives 86313; it also stores the input separator in FCodeSep.
		/// </summary>
		public static int Tc2Frames2398(string Temp)
		{
			int h;
			int m;
			int s;
			int f;
			if (string.IsNullOrEmpty(Temp)) {
				return 0;
			}
			if (Temp.Length != 11) {
				return 0;
			}
			FCodeSep = Temp.Substring(8, 1);
			Temp = CleanOffChars(Temp);
			h = Convert.ToInt32(Temp.Substring(0, 2));
			m = Convert.ToInt32(Temp.Substring(2, 2));
			s = Convert.ToInt32(Temp.Substring(4, 2));
			f = Convert.ToInt32(Temp.Substring(6, 2));
			return ((int)(h * 86313.6f) + (int)(m * 1438.56f) + (int)(s * 23.976f) + f);
		}

		/// <summary>
		/// Relabels both inputs to the separator for fps and formats with that separator, leaving
		/// FCodeSep alone; at 25, 00:00:01:00 plus 00:00:00:10 gives 35 frames, "00:00:01.10".
		/// </summary>
		public static string AddTcEx(string t1, string t2, int fps)
		{
			if (t1.Length != 11) {
				return t1;
			}
			if (t2.Length != 11) {
				return t1;
			}

			t1 = FixSep(t1, fps);
			t2 = FixSep(t2, fps);
			return Frames2TcEx(Tc2Frames(t1) + Tc2Frames(t2), Fps2Sep(fps));
		}

		/// <summary>
		/// t1's separator wins and goes into FCodeSep; t2 is relabeled, not rescaled, so its digits
		/// are reread at t1's rate.
		/// </summary>
		public static string AddTc(string t1, string t2)
		{
			if (t1.Length != 11) {
				return t1;
			}
			if (t2.Length != 11) {
				return t1;
			}
			FCodeSep = t1.Substring(8, 1);
			if (t1.Substring(8, 1) != t2.Substring(8, 1)) {
				t2 = FixSep2(t2, FCodeSep);
			}
			return Frames2Tc(Tc2Frames(t1) + Tc2Frames(t2));
		}

		/// <summary>
		/// A t2 later than t1 clamps to zero frames rather than going negative.
		/// </summary>
		public static string SubTc(string t1, string t2)
		{
			int frames;
			if (t1.Length != 11) {
				return t1;
			}
			if (t2.Length != 11) {
				return t1;
			}
			FCodeSep = t1.Substring(8, 1);
			t2 = t2.Substring(0, 8) + FCodeSep + t2.Substring(9, 2);
			frames = Tc2Frames(t1) - Tc2Frames(t2);
			if (frames < 0) {
				frames = 0;
			}
			return Frames2Tc(frames);
		}

		/// <summary>
		/// Halves a field count, dropping an odd field: 61 fields give 30 frames.
		/// </summary>
		public static string Fields2Tc(int fields)
		{
			fields /= 2;
			return Frames2Tc(fields);
		}

		/// <summary>
		/// Rates over 30 halve both rate and count, so 50 fields per second become 25 frames with
		/// "."; unlisted rates fall back to ";". The result separator stays in FCodeSep.
		/// </summary>
		public static string Frames2TcEx2(int x, int framerate, bool dropframe)
		{
			if (framerate > 30) {
				framerate /= 2;
				x /= 2;
			}

			switch (framerate) {
				case 29:
					FCodeSep = ";";
					break;
				case 30:
					FCodeSep = ":";
					break;
				case 25:
					FCodeSep = ".";
					break;
				case 24:
					FCodeSep = ",";
					break;
				case 23:
					FCodeSep = "'";
					break;
				default:
					FCodeSep = ";";
					break;
			}
			return Frames2Tc(x);
		}

		public static string Frames2Tc(int x)
		{
			return Frames2TcEx(x, FCodeSep);
		}

		/// <summary>
		/// Starts from drop-frame constants, which stay for ";" and any unlisted separator. An x of
		/// -1 becomes the last frame of a 24-hour day, and hours wrap past 23.
		/// </summary>
		public static string Frames2TcEx(int x, string sep)
		{

			int framesPerHour;
			int framesPerMinute;
			int framesPerSecond;
			int h;
			int m;
			int s;
			int f;

			framesPerHour = 107892;
			framesPerMinute = 1798;

			framesPerSecond = 30;

			switch (sep) {
				case ":":
					framesPerHour = 108000;
					framesPerMinute = 1800;
					framesPerSecond = 30;
					break;
				case ".":
					framesPerHour = 90000;
					framesPerMinute = 1500;
					framesPerSecond = 25;
					break;
				case ",":
					framesPerHour = 86400;
					framesPerMinute = 1440;
					framesPerSecond = 24;
					break;
				case "'":
					framesPerHour = 86400;
					framesPerMinute = 1440;
					framesPerSecond = 24;
					break;
			}

			if (x == -1) {
				x = (framesPerHour * 24);
				x -= 1;
			}

			h = x / framesPerHour;
			while (h > 23) {
				h -= 24;
			}
			x %= framesPerHour;

			m = 0;
			if (sep == ";") {
				int blockMinutes;
				// Whole ten-minute blocks are taken first; within a block the first minute holds
				// 1800 frames and the others 1798.
				blockMinutes = x / 17982;
				x %= 17982;
				blockMinutes *= 10;
				// For x of 1800, one minute is taken and 2 frames remain, giving frame 02 because
				// labels 00 and 01 are skipped.
				while (x > 1799) {
					m++;
					x -= framesPerMinute;
				}
				m += blockMinutes;
			} else {
				m = x / framesPerMinute;
				x %= framesPerMinute;
			}

			s = x / framesPerSecond;
			f = x % framesPerSecond;

			return FormatTcEx(string.Format("{0:00}", h) + string.Format("{0:00}", m) + string.Format("{0:00}", s) + string.Format("{0:00}", f), sep);

		}

		public static string Frames2Tc2398(int x)
		{

			int h;
			int m;
			int s;
			int f;
			float remainder;

			remainder = x;
			// 4143052.8 is 48 hours of 23.976 frames; remainder is reduced below that, but h uses
			// the unreduced x and its own loop.
			while (remainder >= 4143052.8f) {
				remainder -= 4143052.8f;
			}
			h = (int)(x / 86313.69f);
			while (h > 23) {
				h -= 24;
			}

			// 23.976 drops no frames: minutes and seconds are whole spans of 1438.56 and 23.976
			// frames, as Tc2Frames2398 counts them.
			remainder = remainder % 86313.69f;
			m = (int)(remainder / 1438.56f);
			remainder = remainder % 1438.56f;
			s = (int)(remainder / 23.976f);
			f = (int)(remainder % 23.976f);

			// FixSep with 23 swaps FormatTc's FCodeSep for "'".
			return FixSep(FormatTc(string.Format("{0:00}", h) + string.Format("{0:00}", m) + string.Format("{0:00}", s) + string.Format("{0:00}", f)), 23);
		}

		/// <summary>
		/// Adding zero round-trips through frames, so 00:00:00:30 at ":" becomes 00:00:01:00;
		/// FCodeSep is set from Temp.
		/// </summary>
		public static string FixTc(string Temp)
		{
			return AddTc(Temp, "00:00:00:00");
		}

		/// <summary>
		/// Left-pads with zeros and keeps the last eight characters: "123" becomes "00000123",
		/// "123456789" becomes "23456789".
		/// </summary>
		private static string PadTc2EightChars(string Temp)
		{
			Temp = "00000000" + Temp;
			var outlen = Temp.Length;
			var newTemp = Temp;
			if (outlen > 8) {
				newTemp = Temp.Remove(0, outlen - 8);
			}
			return newTemp;
		}

		/// <summary>
		/// Frames truncate ms divided by 1000/fps; over 30 fps the count is treated as fields and
		/// halved. 2000 ms at 25 gives 50 frames; sep is stored as given, not matched to fps.
		/// </summary>
		public static string Ms2Tc(long ms, float fps, string sep)
		{
			if(sep.Length == 0) {
				sep = ";";
			}
			FCodeSep = sep;
			string tc;
			float ms_frame = 1000 / fps;
			int frames = (int)(ms / ms_frame);
			if (fps > 30)
			{
				tc = Fields2Tc(frames);
			}
			else {
				tc = Frames2Tc(frames);
			}
			return tc;
		}

		/// <summary>
		/// Rate comes from FCodeSep, so 2997 frames after a ";" call give 100 seconds; an unknown
		/// separator gives 0.
		/// </summary>
		public static float Frames2Seconds(int x)
		{
			switch (FCodeSep)
			{
				case ":":
					return x / 30f;
				case ";":
					return (float)(x/29.97);
				case ".":
					return x / 25f;
				case ",":
					return x / 24f;
				case "'":
					return (float)(x/23.976);
				default:
					return 0;
			}
		}

		/// <summary>
		/// Keeps NewTc's digits and takes OldTc's separator without rescaling the frames.
		/// </summary>
		public static string CopyTcSep(string NewTc, string OldTc) {

			if(string.IsNullOrEmpty(OldTc)) {
				return NewTc;
			}
			if(OldTc.Length != 11) {
				return NewTc;
			}
			if (string.IsNullOrEmpty(NewTc)) {
				return "";
			}
			if (NewTc.Length != 11) {
				return NewTc;
			}
			return NewTc.Substring(0, 8) + OldTc.Substring(8, 1) + NewTc.Substring(9, 2);

		}

		/// <summary>
		/// Reverse of Fps2Sep; an unknown separator maps to 29.
		/// </summary>
		public static int FpsSep2Int(string sep)
		{
			switch (sep)
			{
				case ";":
					return 29;
				case ":":
					return 30;
				case ".":
					return 25;
				case ",":
					return 24;
				case "'":
					return 23;
				default:
					return 29;
			}
		}

		public static string Fps2Sep(int fps)
		{
			// Rates above 30 are field rates and count at half, as in Frames2TcEx2: 50 as 25, 60 as 30.
			if (fps > 30) {
				fps /= 2;
			}
			switch (fps)
			{
				case 29:
					return ";";
				case 30:
					return ":";
				case 25:
					return ".";
				case 24:
					return ",";
				case 23:
					return "'";
				default:
					return ";";
			}
		}

		/// <summary>
		/// Strings.Mid is 1-based, so position 9 is index 8. The match check runs before a longer
		/// string is cut to its last 11 characters, so it reads the ninth character of the full
		/// string.
		/// </summary>
		public static string FixSep(string tc, int fps)
		{
			string sep;


			if (string.IsNullOrEmpty(tc))
			{
				return "";
			}
			if (tc.Length < 11)
			{
				return tc;
			}

			sep = Fps2Sep(fps);
			if (Strings.Mid(tc, 9, 1) == sep)
			{
				return tc;
			}
			if (tc.Length > 11)
			{
				// take off any date
				tc = Strings.Right(tc, 11);
			}
			return Strings.Left(tc, 8) + sep + Strings.Right(tc, 2);
		}

		/// <summary>
		/// Unlike FixSep, trimming to the last 11 characters comes before the match check, and only
		/// the first character of sep is used.
		/// </summary>
		public static string FixSep2(string tc, string sep)
		{

			if (string.IsNullOrEmpty(tc))
			{
				return "";
			}

			if (string.IsNullOrEmpty(sep)) {
				return tc;
			}

			if (sep.Length < 1)
			{
				return tc;
			}

			if (tc.Length < 11)
			{
				return tc;
			}
			if (tc.Length > 11)
			{
				// take off any date
				tc = Strings.Right(tc, 11);
			}
			if (Strings.Mid(tc, 9, 1) == sep)
			{
				return tc;
			}
			sep = Strings.Left(sep, 1);
			return Strings.Left(tc, 8) + sep + Strings.Right(tc, 2);
		}

		/// <summary>
		/// Frame durations rounded to whole milliseconds, so 1000/24 ≈ 41.7 becomes 42; field rates
		/// are not halved here and fall to 33.
		/// </summary>
		public static int Fps2Ms(int fps)
		{
			switch (fps)
			{
				case 30: return 33;
				case 29: return 33;
				case 25: return 40;
				case 24: return 42;
				case 23: return 42;
				default: return 33;
			}
		}

		static string MyTc = "";
		/// <summary>
		/// ":" means 30 frames per second until a call stores another separator.
		/// </summary>
		static string FCodeSep = ":";
		static int TcFrames = 0;
		static int Oper = 1;

	}
}
