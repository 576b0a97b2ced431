/*
 * Checks TcMath's timecode handling: parsing to frame counts, writing frames back with a separator
 * that marks the rate, arithmetic and durations, and the helpers that change separators or convert
 * from milliseconds. Each case pins an exact expected string, so any change in rounding, wrapping
 * or drop-frame counting shows up.
 */
using Xunit;

namespace Screener.Tests
{
    /// <summary>TcMath keeps its separator in shared state, so these run with the other global users.</summary>
    [Collection("App")]
    public class TcMathTests
    {
        /// <summary>The separator at index 8 gives the rate: ":" 30, ";" 29.97 drop-frame, "." 25, "," 24, "'" 23.976.</summary>
        [Theory]
        [InlineData("01:00:00:00", 108000)]
        [InlineData("00:10:00;00", 17982)]
        [InlineData("00:01:00;02", 1800)]
        [InlineData("00:01:00.00", 1500)]
        [InlineData("00:01:00,00", 1440)]
        [InlineData("00:01:00'00", 1440)]
        public void FramesAndTimecodeRoundTrip(string tc, int frames)
        {
            // At 30, one hour is 3600 × 30 = 108000 frames, and ten drop-frame minutes are 18000
            // less 2 frames for each of nine minutes, giving 17982.
            Assert.Equal(frames, TcMath.Tc2Frames(tc));
            Assert.Equal(tc, TcMath.Frames2TcEx(frames, tc.Substring(8, 1)));
        }

        /// <summary>
        /// An empty string, a one-digit hour, a sign or a wrong separator all count as 0 frames
        /// rather than throwing.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("1:00:00:00")]
        [InlineData("-0:00:00:01")]
        [InlineData("00:00:01/00")]
        public void MalformedTimecodeCountsNoFrames(string tc)
        {
            Assert.Equal(0, TcMath.Tc2Frames(tc));
        }

        [Theory]
        [InlineData("add", "00:00:59;29", "00:00:00;01", "00:01:00;02")]
        [InlineData("add", "00:00:01:00", "00:00:01.00", "00:00:02:00")]
        [InlineData("add", "23:59:59:29", "00:00:00:01", "00:00:00:00")]
        [InlineData("sub", "00:00:01:00", "00:00:02:00", "00:00:00:00")]
        [InlineData("sub", "00:01:00;02", "00:00:00;01", "00:00:59;29")]
        [InlineData("dur", "10:00:00;00", "10:01:00;02", "00:01:00;02")]
        [InlineData("dur", "10:00:00.00", "10:00:01:05", "00:00:01.05")]
        [InlineData("dur", "10:00:00", "10:00:01:05", "")]
        [InlineData("fix", "00:00:61:00", "", "00:01:01:00")]
        public void ArithmeticKeepsTheFirstTimecodesRate(string op, string a, string b, string want)
        {
            string got = op == "add" ? TcMath.AddTc(a, b) : op == "sub" ? TcMath.SubTc(a, b) : op == "dur" ? TcMath.AdjustedDuration(a, b) : TcMath.FixTc(a);
            Assert.Equal(want, got);
        }

        [Fact]
        public void SeparatorsFollowTheRate()
        {
            Assert.Equal("10:00:00.00", TcMath.FixSep("10:00:00:00", 25));
            Assert.Equal("10:00:00;00", TcMath.FixSep("2024-01-01 10:00:00:00", 29));
            Assert.Equal("10:00:00'00", TcMath.FixSep2("10:00:00:00", "'"));
            Assert.Equal("01:02:03;04", TcMath.CopyTcSep("01:02:03:04", "00:00:00;00"));
            Assert.Equal("00:00:02:00", TcMath.AddTcEx("00:00:01;00", "00:00:01.00", 30));
            // Rate 50 counts as 25, so 24 + 1 frames carry into a whole second, written with the
            // 25 separator.
            Assert.Equal("00:00:01.00", TcMath.AddTcEx("00:00:00:24", "00:00:00:01", 50));
            Assert.Equal("00:01:00;02", TcMath.AddTcEx("00:00:59;29", "00:00:00:01", 59));
            // Rates above 30 count fields: 60 fields at 50 are 30 frames at 25.
            Assert.Equal("00:00:01.05", TcMath.Frames2TcEx2(60, 50, false));
            Assert.Equal("23:59:59:29", TcMath.Frames2TcEx(-1, ":"));
            Assert.Equal("00:00:01.00", TcMath.Ms2Tc(1000, 50, "."));
            // 1000 ms at 29.97 is 29.97 frames, kept as 29, and the empty separator argument still
            // gives the drop-frame ';'.
            Assert.Equal("00:00:00;29", TcMath.Ms2Tc(1000, 29.97f, ""));
            // 23.976 drops no frames: 1439 frames are past the first minute of 1438.56.
            Assert.Equal("00:01:00'00", TcMath.Frames2Tc2398(1439));
        }
    }
}
