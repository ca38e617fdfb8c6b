/*
 * Tests the event provider that EventsOf builds for a source, firing events through ReceiveBuffer
 * and through EncoderSetState, where 0 runs, 1 pauses and 2 stops. They check that each event
 * reaches its own source's handlers, that duplicate adds and removes behave like a list, and that
 * the last remove or a Dispose detaches everything until the next add. xUnit builds a fresh
 * instance for each test, so every test starts with a new audio source, provider and call list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using WMPREVIEWLib;
using Xunit;

public class SourceEventTests : IDisposable
{
    // Plays the encoder that feeds a source: 0 runs it, 1 pauses it, 2 stops it (stubs/ole32.c).
    [DllImport("ole32")]
    static extern int EncoderSetState([MarshalAs(UnmanagedType.IUnknown)] object source, int state);

    // What .NET Framework's runtime does on source.OnRun += handler, which Mono does not.
    static _ISourceEvent_Event EventsOf(object source)
    {
        var attribute = (ComEventInterfaceAttribute)Attribute.GetCustomAttribute(typeof(_ISourceEvent_Event), typeof(ComEventInterfaceAttribute));
        return (_ISourceEvent_Event)Activator.CreateInstance(attribute.EventProvider,
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { source }, null);
    }

    /// <summary>
    /// Every handler appends here, so the asserts compare one ordered list across events and
    /// sources.
    /// </summary>
    readonly List<string> calls = new List<string>();
    readonly IAudioSrc audio = new AudioSrc();
    readonly _ISourceEvent_Event events;

    public SourceEventTests()
    {
        // The provider is built before any handler is added, so no test begins with anything
        // advised.
        events = EventsOf(audio);
    }

    // A sink still advised when the test domain unloads can crash Mono's test host.
    public void Dispose()
    {
        ((IDisposable)events).Dispose();
    }

    void Stop()
    {
        // State 2 stops the encoder, which raises OnStop on the audio source.
        EncoderSetState(audio, 2);
    }

    [Fact]
    public void EachEventReachesItsOwnHandler()
    {
        IVideoSrc video = new VideoSrc();
        _ISourceEvent_Event videoEvents = EventsOf(video);
        // Each tuple pairs a source's name with that source's provider; name is declared inside
        // the loop, so each lambda keeps its own label.
        foreach (var source in new[] { Tuple.Create("audio", (object)audio, events), Tuple.Create("video", (object)video, videoEvents) })
        {
            string name = source.Item1;
            source.Item3.OnReceiveBuffer += (ref byte first) => calls.Add(name + " buffer " + first);
            source.Item3.OnRun += () => calls.Add(name + " run");
            source.Item3.OnPause += () => calls.Add(name + " pause");
            source.Item3.OnStop += () => calls.Add(name + " stop");
        }
        byte[] buffer = { 3, 4 };
        audio.ReceiveBuffer(ref buffer[0], buffer.Length, 0);
        EncoderSetState(audio, 0);
        // The first byte becomes 5 so the video entry can be told apart from the audio entry with
        // 3.
        buffer[0] = 5;
        video.ReceiveBuffer(ref buffer[0], (uint)buffer.Length, 0, 0);
        EncoderSetState(video, 1);
        EncoderSetState(video, 2);

        ((IDisposable)videoEvents).Dispose();
        // Each source fires only its own handlers: audio gives buffer and run, video gives pause
        // and stop, and nothing crosses between them.
        Assert.Equal(new[] { "audio buffer 3", "audio run", "video buffer 5", "video pause", "video stop" }, calls);
    }

    [Fact]
    public void EachAddAdvisesOnceAndEachRemoveDetachesOnlyTheFirstEqualHandler()
    {
        _ISourceEvent_OnStopEventHandler first = () => calls.Add("first");
        _ISourceEvent_OnStopEventHandler second = () => calls.Add("second");
        events.OnStop += first;
        events.OnStop += second;
        // Adding the same delegate twice registers it twice, so it runs twice, in the order the
        // handlers were added.
        events.OnStop += first;
        Stop();
        Assert.Equal(new[] { "first", "second", "first" }, calls);

        calls.Clear();
        // A remove detaches only the earliest copy of first, which leaves second and then first.
        events.OnStop -= first;
        Stop();
        Assert.Equal(new[] { "second", "first" }, calls);

        calls.Clear();
        events.OnStop -= first;
        Stop();
        Assert.Equal(new[] { "second" }, calls);
    }

    [Fact]
    public void LastRemoveAndDisposeDetachEveryHandlerAndTheNextAddAdvisesAgain()
    {
        _ISourceEvent_OnStopEventHandler handler = () => calls.Add("stop");
        // A remove before any add does nothing and raises no error; after one add and two removes,
        // nothing fires.
        events.OnStop -= handler;
        events.OnStop += handler;
        events.OnStop -= handler;
        events.OnStop -= handler;
        Stop();
        Assert.Empty(calls);

        events.OnStop += handler;
        events.OnPause += () => calls.Add("pause");
        ((IDisposable)events).Dispose();
        EncoderSetState(audio, 1);
        Stop();
        Assert.Empty(calls);

        // After a Dispose, the next add advises again, so stop is recorded once.
        events.OnStop += handler;
        Stop();
        Assert.Equal(new[] { "stop" }, calls);
    }
}
