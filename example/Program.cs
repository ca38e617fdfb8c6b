// A caller of WMPREVIEWLib: creates each class through its coclass interface, does each job once
// and prints what comes back.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using WMPREVIEWLib;

/// <summary>
/// Handed to Advise; each callback writes the source's name and which event arrived, so the output
/// shows which source fired.
/// </summary>
class Sink : _ISourceEvent
{
    readonly string name;

    public Sink(string name) { this.name = name; }

    /// <summary>
    /// pBuffer is the first byte of the buffer, taken by reference, so only that byte is printed: 7
    /// for the samples in Main.
    /// </summary>
    public void OnReceiveBuffer(ref byte pBuffer) { Console.WriteLine(name + " sink: OnReceiveBuffer, first byte " + pBuffer); }
    public void OnRun() { Console.WriteLine(name + " sink: OnRun"); }
    public void OnPause() { Console.WriteLine(name + " sink: OnPause"); }
    public void OnStop() { Console.WriteLine(name + " sink: OnStop"); }
}

static class Program
{
    // Plays the encoder that feeds a source: 0 runs it, 1 pauses it, 2 stops it (stubs/ole32.c).
    [DllImport("ole32")]
    static extern int EncoderSetState([MarshalAs(UnmanagedType.IUnknown)] object source, int state);

    // What .NET Framework's runtime does on source.OnRun += handler, which Mono does not: create
    // the event provider named by [ComEventInterface], with the source as its one argument.
    static _ISourceEvent_Event EventsOf(object source)
    {
        var attribute = (ComEventInterfaceAttribute)Attribute.GetCustomAttribute(typeof(_ISourceEvent_Event), typeof(ComEventInterfaceAttribute));
        // The provider class is internal, so NonPublic is needed to reach its constructor, which
        // takes the source.
        return (_ISourceEvent_Event)Activator.CreateInstance(attribute.EventProvider,
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { source }, null);
    }

    /// <summary>
    /// Adds four handlers through a provider, then runs two rounds. Each round hands in a buffer
    /// and then runs, pauses and stops the encoder. Between the rounds it removes two handlers and
    /// disposes the provider, so the second round shows what is still attached.
    /// </summary>
    static void ShowEvents(string name, object source, Action<byte[]> receiveBuffer)
    {
        _ISourceEvent_Event events = EventsOf(source);
        // These two delegates are kept so that -= can find the same instances; the pause and stop
        // lambdas are not kept and can only be detached by Dispose.
        _ISourceEvent_OnReceiveBufferEventHandler onBuffer = (ref byte first) => Console.WriteLine(name + " handler: OnReceiveBuffer, first byte " + first);
        _ISourceEvent_OnRunEventHandler onRun = () => Console.WriteLine(name + " handler: OnRun");
        events.OnReceiveBuffer += onBuffer;
        events.OnRun += onRun;
        events.OnPause += () => Console.WriteLine(name + " handler: OnPause");
        events.OnStop += () => Console.WriteLine(name + " handler: OnStop");
        for (int round = 0; round < 2; round++)
        {
            // The first byte is 100 in round 0 and 101 in round 1, so the handler's output tells
            // the rounds apart.
            receiveBuffer(new byte[] { (byte)(100 + round), 0 });
            // States 0, 1 and 2 in this order run, pause and stop the encoder, one event each.
            for (int state = 0; state < 3; state++)
            {
                EncoderSetState(source, state);
            }
            if (round == 0)
            {
                // The Dispose that follows unadvises every helper still listed, which includes the
                // pause and stop handlers.
                events.OnReceiveBuffer -= onBuffer;
                events.OnRun -= onRun;
                ((IDisposable)events).Dispose();
                Console.WriteLine(name + ": two handlers removed, the provider disposed; played again:");
            }
        }
    }

    /// <summary>
    /// GetFormat writes into a pointer-sized slot the address of a copy of the format. The slot is
    /// freed here, and the caller must free the returned copy with FreeCoTaskMem after reading it,
    /// as Main does.
    /// </summary>
    static IntPtr ReadFormat(Action<IntPtr> getFormat)
    {
        IntPtr slot = Marshal.AllocCoTaskMem(IntPtr.Size);
        getFormat(slot);
        IntPtr format = Marshal.ReadIntPtr(slot);
        Marshal.FreeCoTaskMem(slot);
        return format;
    }

    static void Main()
    {
        AudioSrc audio = new AudioSrc();
        // These are PCM values (format tag 1): 2 channels of 16 bits make a 4-byte block, and
        // 44100 blocks per second make 176400 bytes per second; cbSize is left at 0.
        var wave = new waveformat_extended_tag { wFormatTag = 1, nChannels = 2, nSamplesPerSec = 44100, nAvgBytesPerSec = 176400, nBlockAlign = 4, wBitsPerSample = 16 };
        audio.SetFormat(ref wave);
        IntPtr copy = ReadFormat(audio.GetFormat);
        var back = (waveformat_extended_tag)Marshal.PtrToStructure(copy, typeof(waveformat_extended_tag));
        Marshal.FreeCoTaskMem(copy);
        Console.WriteLine("audio format: tag {0}, {1} channels, {2} Hz, {3} bytes/s, block {4}, {5} bits",
            back.wFormatTag, back.nChannels, back.nSamplesPerSec, back.nAvgBytesPerSec, back.nBlockAlign, back.wBitsPerSample);
        audio.SetSampleSize(4096);
        int size = 0;
        audio.GetSampleSize(ref size);
        Console.WriteLine("audio sample size: " + size);
        uint cookie;
        // The cookie from Advise is what Unadvise needs. Only the first ReceiveBuffer below
        // reaches the sink, and the one after Unadvise prints nothing from it.
        audio.Advise(new Sink("audio"), out cookie);
        byte[] samples = { 7, 8, 9, 10 };
        // Passing samples[0] by reference hands over the array's start along with its length; on
        // an empty array this index would throw.
        audio.ReceiveBuffer(ref samples[0], samples.Length, 0.5);
        audio.Unadvise(cookie);
        audio.ReceiveBuffer(ref samples[0], samples.Length, 1.0);
        ShowEvents("audio", audio, buffer => audio.ReceiveBuffer(ref buffer[0], buffer.Length, 2.0));

        VideoSrc video = new VideoSrc();
        int videoFormat = 0x32595559;
        video.SetFormat(ref videoFormat);
        copy = ReadFormat(video.GetFormat);
        // Reads back the 4-byte value from the copy; it prints in hex as 32595559.
        Console.WriteLine("video format: 0x" + Marshal.ReadInt32(copy).ToString("X"));
        Marshal.FreeCoTaskMem(copy);
        video.Advise(new Sink("video"), out cookie);
        byte[] frame = { 42, 0, 0 };
        video.ReceiveBuffer(ref frame[0], (uint)frame.Length, 1, 0);
        video.ReceiveSample(new object());
        Console.WriteLine("video sample handed in");
        video.Unadvise(cookie);
        ShowEvents("video", video, buffer => video.ReceiveBuffer(ref buffer[0], (uint)buffer.Length, 1, 0));

        WMEncDataView view = new WMEncDataView();
        view.SetViewProperties(1, 0x1234);
        // Stream 1's window comes back as set and prints as 1234.
        Console.WriteLine("view of stream 1: window 0x" + view.GetViewProperties(1).ToString("X"));
        view.StartView(1);
        view.StopView(1);
        view.StartAllViews();
        view.StopAllViews();
        try
        {
            // Stream 99 was never set, so this call fails, and only the type name of the exception
            // is printed.
            view.StartView(99);
        }
        catch (Exception e)
        {
            Console.WriteLine("view of unknown stream 99: " + e.GetType().Name);
        }

        WMEncPrepreview prepreview = new WMEncPrepreview();
        prepreview.SetCaptureParent(0x5678);
        Console.WriteLine("pre-preview capture parent set to 0x5678");
    }
}
