/*
 * Checks that waveformat_extended_tag marshals to 20 bytes, with its seven fields at offsets 0
 * through 16; the last 2-byte field ends at 18, and 2 bytes of padding bring the size to 20.
 */
using System.Runtime.InteropServices;
using WMPREVIEWLib;
using Xunit;

public class StructLayoutTests
{
    [Fact]
    public void WaveFormatIsTwentyBytesWithItsSevenFieldOffsets()
    {
        Assert.Equal(20, Marshal.SizeOf(typeof(waveformat_extended_tag)));
        string[] fields = { "wFormatTag", "nChannels", "nSamplesPerSec", "nAvgBytesPerSec", "nBlockAlign", "wBitsPerSample", "cbSize" };
        int[] offsets = { 0, 2, 4, 8, 12, 14, 16 };
        for (int i = 0; i < fields.Length; i++)
        {
            Assert.Equal(offsets[i], (int)Marshal.OffsetOf(typeof(waveformat_extended_tag), fields[i]));
        }
    }
}
