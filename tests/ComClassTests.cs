/*
 * Unit tests that create each coclass through its interface, check that the object is the matching
 * Class type, and read values back after setting them: formats through the pointer GetFormat
 * fills, the audio sample size, and each stream's view window. Other tests check that an advised
 * sink gets buffers only until Unadvise, and that a failing call surfaces as an ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using WMPREVIEWLib;
using Xunit;

public class ComClassTests
{
    /// <summary>
    /// Keeps every callback in arrival order, so a test can compare the exact sequence, and an
    /// empty list shows that nothing arrived.
    /// </summary>
    class RecordingSink : _ISourceEvent
    {
        public readonly List<string> Calls = new List<string>();

        public void OnReceiveBuffer(ref byte pBuffer) { Calls.Add("buffer " + pBuffer); }
        public void OnRun() { Calls.Add("run"); }
        public void OnPause() { Calls.Add("pause"); }
        public void OnStop() { Calls.Add("stop"); }
    }

    // GetFormat stores a pointer to a fresh copy at the address it is given; the caller frees both.
    static IntPtr ReadFormat(Action<IntPtr> getFormat)
    {
        // The slot is pointer-sized and only holds the address GetFormat writes; it is freed here,
        // and the copy it points to is left for the caller.
        IntPtr slot = Marshal.AllocCoTaskMem(IntPtr.Size);
        getFormat(slot);
        IntPtr format = Marshal.ReadIntPtr(slot);
        Marshal.FreeCoTaskMem(slot);
        return format;
    }

    [Fact]
    public void AudioSourceGivesBackItsFormatAndSampleSizeAndTakesBuffers()
    {
        AudioSrc audio = new AudioSrc();
        // Checks that new on the interface name yields the AudioSrcClass coclass.
        Assert.IsType<AudioSrcClass>(audio);
        // cbSize is set here, unlike in the example, so the equality check below also covers the
        // last field, the one at offset 16.
        var wave = new waveformat_extended_tag { wFormatTag = 1, nChannels = 2, nSamplesPerSec = 44100, nAvgBytesPerSec = 176400, nBlockAlign = 4, wBitsPerSample = 16, cbSize = 22 };
        audio.SetFormat(ref wave);
        IntPtr copy = ReadFormat(audio.GetFormat);
        var back = (waveformat_extended_tag)Marshal.PtrToStructure(copy, typeof(waveformat_extended_tag));
        Marshal.FreeCoTaskMem(copy);
        // Assert.Equal on the struct compares it field by field, so every field of the copy must
        // match what was set.
        Assert.Equal(wave, back);

        audio.SetSampleSize(4096);
        int size = 0;
        audio.GetSampleSize(ref size);
        Assert.Equal(4096, size);

        byte[] samples = { 1, 2, 3, 4 };
        audio.ReceiveBuffer(ref samples[0], samples.Length, 0.25);
    }

    [Fact]
    public void VideoSourceGivesBackItsFormatAndTakesBuffersAndSamples()
    {
        VideoSrc video = new VideoSrc();
        Assert.IsType<VideoSrcClass>(video);
        int format = 0x32595559;
        video.SetFormat(ref format);
        IntPtr copy = ReadFormat(video.GetFormat);
        Assert.Equal(format, Marshal.ReadInt32(copy));
        Marshal.FreeCoTaskMem(copy);

        byte[] frame = { 9, 0 };
        video.ReceiveBuffer(ref frame[0], (uint)frame.Length, 1, 1);
        video.ReceiveSample(new object());
    }

    [Fact]
    public void AdvisedSinkGetsBuffersUntilUnadvised()
    {
        IAudioSrc audio = new AudioSrc();
        IVideoSrc video = new VideoSrc();
        var audioSink = new RecordingSink();
        var videoSink = new RecordingSink();
        uint audioCookie, videoCookie;
        audio.Advise(audioSink, out audioCookie);
        video.Advise(videoSink, out videoCookie);
        // A zero cookie would not count as a registration, so each Advise must hand back a nonzero
        // one.
        Assert.NotEqual(0u, audioCookie);
        Assert.NotEqual(0u, videoCookie);

        byte[] buffer = { 5, 6 };
        audio.ReceiveBuffer(ref buffer[0], buffer.Length, 0);
        // The first byte is changed to 7 before the video call, so each record shows which source
        // delivered it: audio saw 5 and video saw 7.
        buffer[0] = 7;
        video.ReceiveBuffer(ref buffer[0], (uint)buffer.Length, 0, 0);
        audio.Unadvise(audioCookie);
        video.Unadvise(videoCookie);
        // These come after Unadvise and must add nothing, which leaves exactly one entry in each
        // list.
        audio.ReceiveBuffer(ref buffer[0], buffer.Length, 0);
        video.ReceiveBuffer(ref buffer[0], (uint)buffer.Length, 0, 0);

        Assert.Equal(new[] { "buffer 5" }, audioSink.Calls);
        Assert.Equal(new[] { "buffer 7" }, videoSink.Calls);
    }

    [Fact]
    public void DataViewKeepsEachStreamsWindowAndRunsItsViews()
    {
        WMEncDataView view = new WMEncDataView();
        Assert.IsType<WMEncDataViewClass>(view);
        view.SetViewProperties(1, 0x100);
        view.SetViewProperties(2, 0x200);
        // Each stream keeps its own window, so setting stream 2 does not overwrite stream 1.
        Assert.Equal(0x100, view.GetViewProperties(1));
        Assert.Equal(0x200, view.GetViewProperties(2));
        view.StartView(1);
        view.StopView(1);
        view.StartAllViews();
        view.StopAllViews();
    }

    [Fact]
    public void FailingHResultIsRaisedAsAnException()
    {
        WMEncDataView view = new WMEncDataView();
        view.SetViewProperties(1, 0x100);
        // Stream 3 was never set, so both reading it and starting it fail, and each failure
        // surfaces as an ArgumentException.
        Assert.Throws<ArgumentException>(() => view.GetViewProperties(3));
        Assert.Throws<ArgumentException>(() => view.StartView(3));
    }

    [Fact]
    public void PrepreviewTakesItsCaptureParent()
    {
        WMEncPrepreview prepreview = new WMEncPrepreview();
        Assert.IsType<WMEncPrepreviewClass>(prepreview);
        prepreview.SetCaptureParent(0x300);
    }
}
