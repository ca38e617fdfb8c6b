/*
 * Declares managed bindings for a group of COM audio and video source, data-view and pre-preview
 * objects, and lets .NET code subscribe to the source objects' callbacks as ordinary events.
 * Method calls on the coclass types go straight to the COM object through runtime-implemented
 * extern members. Event subscriptions pass through _ISourceEvent_Event to an
 * _ISourceEvent_EventProvider built around the source object. The provider finds the object's
 * connection point for _ISourceEvent and advises one _ISourceEvent_SinkHelper per added handler.
 * Each sink forwards the COM callbacks to its stored delegate, and removing the last handler
 * unadvises and releases the connection point, so a later add starts over.
 */
namespace WMPREVIEWLib
{

    using System.Runtime.InteropServices;

    using System.Runtime.CompilerServices;

    using System;

    /// <summary>
    /// With ClassInterfaceType.None, COM sees the sink only through _ISourceEvent, which is the
    /// interface the connection point expects to receive in Advise.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class _ISourceEvent_SinkHelper : _ISourceEvent
    {

        /// <summary>
        /// A sink holds at most one non-null delegate, the one for the event it was advised for.
        /// The other three stay null, so their callbacks arrive and do nothing.
        /// </summary>
        public WMPREVIEWLib._ISourceEvent_OnStopEventHandler m_OnStopDelegate;

        public WMPREVIEWLib._ISourceEvent_OnPauseEventHandler m_OnPauseDelegate;

        public WMPREVIEWLib._ISourceEvent_OnRunEventHandler m_OnRunDelegate;

        public WMPREVIEWLib._ISourceEvent_OnReceiveBufferEventHandler m_OnReceiveBufferDelegate;

        /// <summary>
        /// Cookie returned by the connection point's Advise. Unadvise needs it to disconnect
        /// exactly this sink, and it stays 0 until the provider stores it.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Called by the source object through the connection point. It forwards only if this sink
        /// was created for OnStop; otherwise the field is null and the call is dropped.
        /// </summary>
        public void OnStop()
        {
            if ((m_OnStopDelegate != null))
            {
                m_OnStopDelegate();
            }
        }

        public void OnPause()
        {
            if ((m_OnPauseDelegate != null))
            {
                m_OnPauseDelegate();
            }
        }

        public void OnRun()
        {
            if ((m_OnRunDelegate != null))
            {
                m_OnRunDelegate();
            }
        }

        /// <summary>
        /// The single byte is passed by reference and the same reference goes to the handler, so
        /// the handler reads from whatever location COM supplied. No length travels with it.
        /// </summary>
        public void OnReceiveBuffer(ref byte pBuffer)
        {
            if ((m_OnReceiveBufferDelegate != null))
            {
                m_OnReceiveBufferDelegate(ref pBuffer);
            }
        }

        /// <summary>
        /// Only the provider in this assembly creates sinks. Every delegate starts null, so a
        /// callback that arrives after Advise but before the provider assigns the delegate is
        /// ignored.
        /// </summary>
        internal _ISourceEvent_SinkHelper()
        {
            m_dwCookie = 0;
            m_OnStopDelegate = null;
            m_OnPauseDelegate = null;
            m_OnRunDelegate = null;
            m_OnReceiveBufferDelegate = null;
        }
    }

    internal sealed partial class _ISourceEvent_EventProvider : _ISourceEvent_Event, System.IDisposable
    {

        /// <summary>
        /// The COM source object viewed as a connection point container. It is set once in the
        /// constructor and read only by Init.
        /// </summary>
        private System.Runtime.InteropServices.UCOMIConnectionPointContainer m_ConnectionPointContainer;

        /// <summary>
        /// Sinks currently advised, for all four events together, in the order they were added. It
        /// is null before the first add and again after the last remove.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;

        /// <summary>
        /// Null means "not connected"; each add checks it to decide whether Init must run first.
        /// </summary>
        private System.Runtime.InteropServices.UCOMIConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Runs lazily on the first add and again after the last remove has torn everything down,
        /// which is why it recreates the list as well as the connection point.
        /// </summary>
        private void Init()
        {
            // The interface ID comes from the GuidAttribute on _ISourceEvent, so the lookup
            // targets exactly that callback interface.
            System.Guid tmp_EventGuid = typeof(_ISourceEvent).GUID;
            // If the object has no such connection point, the failure surfaces as an exception out
            // of the add accessor, before any list or sink is created.
            m_ConnectionPointContainer.FindConnectionPoint(ref tmp_EventGuid, out m_ConnectionPoint);
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Custom accessors map each .NET subscription onto its own COM connection rather than
        /// combining delegates into one multicast delegate.
        /// </summary>
        public event WMPREVIEWLib._ISourceEvent_OnStopEventHandler OnStop
        {
            add
            {
                // The lock is on the provider itself and all four events use it, because they
                // share the sink list and the connection point.
                lock (this)
                {
                    if ((m_ConnectionPoint == null))
                    {
                        Init();
                    }
                    _ISourceEvent_SinkHelper tmp_SinkHelper = new _ISourceEvent_SinkHelper();
                    int tmp_Cookie;
                    // From this call on, the COM object may call the sink. If Advise throws, the
                    // sink never reaches the list, so nothing needs undoing.
                    m_ConnectionPoint.Advise(tmp_SinkHelper, out tmp_Cookie);
                    tmp_SinkHelper.m_dwCookie = tmp_Cookie;
                    tmp_SinkHelper.m_OnStopDelegate = value;
                    // Adding the same delegate twice creates two sinks and two connections, so the
                    // handler then runs twice per callback.
                    m_aEventSinkHelpers.Add(tmp_SinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    // A null list means nothing is subscribed; a count of 0 skips the loop, and
                    // removing an unknown handler is a no-op.
                    int tmp_Count = ((m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count);
                    for (
                    int tmp_Index = 0;
                    (tmp_Index < tmp_Count);
                    tmp_Index = (tmp_Index + 1))
                    {
                        _ISourceEvent_SinkHelper tmp_SinkHelper = ((_ISourceEvent_SinkHelper)(m_aEventSinkHelpers[tmp_Index]));
                        // Delegate.Equals compares target and method, so an equal delegate made
                        // separately still matches. Only the first match is removed: after two
                        // adds of the same handler, one remove leaves one sink.
                        if (((tmp_SinkHelper.m_OnStopDelegate != null) 
                                    && tmp_SinkHelper.m_OnStopDelegate.Equals(value)))
                        {
                            // The entry is removed before Unadvise, and the loop breaks straight
                            // after, so the shifted indices and the stale tmp_Count are never used
                            // again.
                            m_aEventSinkHelpers.RemoveAt(tmp_Index);
                            m_ConnectionPoint.Unadvise(tmp_SinkHelper.m_dwCookie);
                            // tmp_Count was read before RemoveAt, so 1 means the list is now
                            // empty. The list covers all four events: with one OnStop and one
                            // OnRun handler the count is 2, so removing OnStop keeps the
                            // connection.
                            if ((tmp_Count == 1))
                            {
                                // Releasing the wrapper's reference and nulling both fields
                                // returns the provider to its initial state, so the next add runs
                                // Init again.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same add and remove scheme as OnStop, with the handler stored in m_OnPauseDelegate and
        /// matched there on removal. It shares the list, lock and connection point with the other
        /// events.
        /// </summary>
        public event WMPREVIEWLib._ISourceEvent_OnPauseEventHandler OnPause
        {
            add
            {
                lock (this)
                {
                    if ((m_ConnectionPoint == null))
                    {
                        Init();
                    }
                    _ISourceEvent_SinkHelper tmp_SinkHelper = new _ISourceEvent_SinkHelper();
                    int tmp_Cookie;
                    m_ConnectionPoint.Advise(tmp_SinkHelper, out tmp_Cookie);
                    tmp_SinkHelper.m_dwCookie = tmp_Cookie;
                    tmp_SinkHelper.m_OnPauseDelegate = value;
                    m_aEventSinkHelpers.Add(tmp_SinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    int tmp_Count = ((m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count);
                    for (
                    int tmp_Index = 0;
                    (tmp_Index < tmp_Count);
                    tmp_Index = (tmp_Index + 1))
                    {
                        _ISourceEvent_SinkHelper tmp_SinkHelper = ((_ISourceEvent_SinkHelper)(m_aEventSinkHelpers[tmp_Index]));
                        if (((tmp_SinkHelper.m_OnPauseDelegate != null) 
                                    && tmp_SinkHelper.m_OnPauseDelegate.Equals(value)))
                        {
                            m_aEventSinkHelpers.RemoveAt(tmp_Index);
                            m_ConnectionPoint.Unadvise(tmp_SinkHelper.m_dwCookie);
                            if ((tmp_Count == 1))
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same scheme again for OnRun. Because sinks are matched only on their own event's field,
        /// removing an OnRun handler never detaches a pause or stop handler that uses the same
        /// delegate.
        /// </summary>
        public event WMPREVIEWLib._ISourceEvent_OnRunEventHandler OnRun
        {
            add
            {
                lock (this)
                {
                    if ((m_ConnectionPoint == null))
                    {
                        Init();
                    }
                    _ISourceEvent_SinkHelper tmp_SinkHelper = new _ISourceEvent_SinkHelper();
                    int tmp_Cookie;
                    m_ConnectionPoint.Advise(tmp_SinkHelper, out tmp_Cookie);
                    tmp_SinkHelper.m_dwCookie = tmp_Cookie;
                    tmp_SinkHelper.m_OnRunDelegate = value;
                    m_aEventSinkHelpers.Add(tmp_SinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    int tmp_Count = ((m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count);
                    for (
                    int tmp_Index = 0;
                    (tmp_Index < tmp_Count);
                    tmp_Index = (tmp_Index + 1))
                    {
                        _ISourceEvent_SinkHelper tmp_SinkHelper = ((_ISourceEvent_SinkHelper)(m_aEventSinkHelpers[tmp_Index]));
                        if (((tmp_SinkHelper.m_OnRunDelegate != null) 
                                    && tmp_SinkHelper.m_OnRunDelegate.Equals(value)))
                        {
                            m_aEventSinkHelpers.RemoveAt(tmp_Index);
                            m_ConnectionPoint.Unadvise(tmp_SinkHelper.m_dwCookie);
                            if ((tmp_Count == 1))
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same scheme for OnReceiveBuffer. Its sink forwards the by-reference byte argument as it
        /// receives it.
        /// </summary>
        public event WMPREVIEWLib._ISourceEvent_OnReceiveBufferEventHandler OnReceiveBuffer
        {
            add
            {
                lock (this)
                {
                    if ((m_ConnectionPoint == null))
                    {
                        Init();
                    }
                    _ISourceEvent_SinkHelper tmp_SinkHelper = new _ISourceEvent_SinkHelper();
                    int tmp_Cookie;
                    m_ConnectionPoint.Advise(tmp_SinkHelper, out tmp_Cookie);
                    tmp_SinkHelper.m_dwCookie = tmp_Cookie;
                    // Only this field is set, so this sink reacts to buffer callbacks and ignores
                    // run, pause and stop.
                    tmp_SinkHelper.m_OnReceiveBufferDelegate = value;
                    m_aEventSinkHelpers.Add(tmp_SinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    int tmp_Count = ((m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count);
                    for (
                    int tmp_Index = 0;
                    (tmp_Index < tmp_Count);
                    tmp_Index = (tmp_Index + 1))
                    {
                        _ISourceEvent_SinkHelper tmp_SinkHelper = ((_ISourceEvent_SinkHelper)(m_aEventSinkHelpers[tmp_Index]));
                        if (((tmp_SinkHelper.m_OnReceiveBufferDelegate != null) 
                                    && tmp_SinkHelper.m_OnReceiveBufferDelegate.Equals(value)))
                        {
                            m_aEventSinkHelpers.RemoveAt(tmp_Index);
                            m_ConnectionPoint.Unadvise(tmp_SinkHelper.m_dwCookie);
                            if ((tmp_Count == 1))
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The container is the COM source object. Casting a COM object to a ComImport interface
        /// queries it, so an object without connection points throws InvalidCastException here. No
        /// connection is made until the first handler is added.
        /// </summary>
        public _ISourceEvent_EventProvider(object container)
        {
            m_ConnectionPointContainer = ((System.Runtime.InteropServices.UCOMIConnectionPointContainer)(container));
        }

        /// <summary>
        /// Runs Finalize directly and then tells the GC not to run it again for this object.
        /// </summary>
        public void Dispose()
        {
            this.Finalize();
            System.GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// CoClassAttribute lets code write new AudioSrc(), which creates AudioSrcClass. Sharing
    /// IAudioSrc's GUID, it joins that interface's methods with the source events.
    /// </summary>
    [ComImport()]
    [GuidAttribute("9B65DBE9-6AA6-11D2-8B55-00C04F797443")]
    [CoClassAttribute(typeof(AudioSrcClass))]
    public interface AudioSrc : IAudioSrc, _ISourceEvent_Event
    {
    }

    /// <summary>
    /// FCanCreate plus the class GUID let the runtime activate the COM object. ComSourceInterfaces
    /// names _ISourceEvent as its source interface in a list ended by two null characters.
    /// </summary>
    [ComImport()]
    [GuidAttribute("18F39114-6AA8-11D2-8B55-00C04F797443")]
    [ComSourceInterfacesAttribute("WMPREVIEWLib._ISourceEvent\0\0")]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FCanCreate)]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class AudioSrcClass : IAudioSrc, AudioSrc, _ISourceEvent_Event
    {

        /// <summary>
        /// These extern members have no managed body; the runtime forwards each call to the COM
        /// object through the matching IAudioSrc slot.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual void SetFormat(ref waveformat_extended_tag pFormat);

        /// <summary>
        /// A raw IntPtr gets no marshaling, so the caller supplies the address the object writes
        /// through and handles that memory itself.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual void GetFormat(System.IntPtr ppFormat);

        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual void SetSampleSize(int lSampleSize);

        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual void GetSampleSize(ref int pSampleSize);

        /// <summary>
        /// Only one byte is passed by reference and lDataSize carries the length, so the referenced
        /// byte must begin at least lDataSize readable bytes.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual void ReceiveBuffer([In()] ref byte pBuffer, [In()] int lDataSize, [In()] double dTimeStamp);

        /// <summary>
        /// These Advise and Unadvise methods belong to the object's own interface and use uint
        /// cookies. They are separate from the connection point the event provider uses, which
        /// hands out int cookies.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual void Advise([In()] [MarshalAs(UnmanagedType.IUnknown)] object pUnk, out uint pdwCookie);

        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual void Unadvise([In()] uint dwCookie);

        /// <summary>
        /// The runtime routes add and remove for these extern events to
        /// _ISourceEvent_EventProvider, as named by ComEventInterface on _ISourceEvent_Event.
        /// </summary>
        [method: MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual event _ISourceEvent_OnReceiveBufferEventHandler OnReceiveBuffer;

        [method: MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual event _ISourceEvent_OnRunEventHandler OnRun;

        [method: MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual event _ISourceEvent_OnPauseEventHandler OnPause;

        [method: MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual event _ISourceEvent_OnStopEventHandler OnStop;
    }

    /// <summary>
    /// An IUnknown-based interface is called by vtable slot, so the order of these members must
    /// match the COM interface exactly. ComConversionLoss flags that some signatures carry less
    /// type detail than the native ones, as GetFormat's IntPtr shows.
    /// </summary>
    [ComImport()]
    [GuidAttribute("9B65DBE9-6AA6-11D2-8B55-00C04F797443")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    [ComConversionLossAttribute()]
    public interface IAudioSrc
    {


        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetFormat(ref waveformat_extended_tag pFormat);

        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void GetFormat(System.IntPtr ppFormat);

        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetSampleSize(int lSampleSize);

        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void GetSampleSize(ref int pSampleSize);

        /// <summary>
        /// Failure results from these calls are turned into exceptions, because none of them
        /// preserves the signature.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ReceiveBuffer([In()] ref byte pBuffer, [In()] int lDataSize, [In()] double dTimeStamp);

        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void Advise([In()] [MarshalAs(UnmanagedType.IUnknown)] object pUnk, out uint pdwCookie);

        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void Unadvise([In()] uint dwCookie);
    }

    /// <summary>
    /// Fields follow the WAVEFORMATEX order, and sequential layout keeps that order in memory. For
    /// 16-bit stereo at 44100 Hz, nBlockAlign is 2 × 16 / 8 = 4 and nAvgBytesPerSec is 44100 × 4 =
    /// 176400.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct waveformat_extended_tag
    {

        public ushort wFormatTag;

        public ushort nChannels;

        public uint nSamplesPerSec;

        public uint nAvgBytesPerSec;

        /// <summary>
        /// Bytes in one sample frame across all channels, so buffer sizes should be multiples of
        /// it.
        /// </summary>
        public ushort nBlockAlign;

        public ushort wBitsPerSample;

        /// <summary>
        /// Count of extra format bytes that follow the structure; it is 0 for plain PCM.
        /// </summary>
        public ushort cbSize;
    }

    /// <summary>
    /// Slot order here fixes the COM vtable layout, and VideoSrc reuses this GUID to pair the
    /// interface with its coclass.
    /// </summary>
    [ComImport()]
    [GuidAttribute("3E126FC1-8300-11D2-8B5E-00C04F797443")]
    [ComConversionLossAttribute()]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVideoSrc
    {

        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetFormat([In()] ref int pFormat);

        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void GetFormat([Out()] System.IntPtr ppFormat);

        /// <summary>
        /// dwLength gives the number of bytes starting at the referenced byte. The two flags are
        /// plain 32-bit ints rather than marshaled booleans.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ReceiveBuffer([In()] ref byte pBuffer, [In()] uint dwLength, [In()] int fSyncPoint, [In()] int fEndOfStream);

        /// <summary>
        /// The sample is passed to COM as a bare IUnknown pointer, so the object decides which
        /// interface it queries from it.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ReceiveSample([In()] [MarshalAs(UnmanagedType.IUnknown)] object pUnkSample);

        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void Advise([In()] [MarshalAs(UnmanagedType.IUnknown)] object pUnk, out uint pdwCookie);

        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void Unadvise([In()] uint dwCookie);
    }

    /// <summary>
    /// Window handles are typed int here, so a caller converts an IntPtr handle with ToInt32, which
    /// throws if the handle does not fit.
    /// </summary>
    [ComImport()]
    [GuidAttribute("6E292D34-8123-4E4E-B813-46EEE33517DB")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IWMEncDataViewVB
    {

        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetViewProperties([In()] int lStreamCookie, [In()] int hWnd);

        /// <summary>
        /// Without PreserveSig, the runtime maps the native out value to this int return and throws
        /// on a failure result.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int GetViewProperties([In()] int lStreamCookie);

        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void StartView([In()] int lStreamCookie);

        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void StopView([In()] int lStreamCookie);

        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void StartAllViews();

        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void StopAllViews();
    }

    [ComImport()]
    [GuidAttribute("72F9AA1F-024B-403C-B921-AFCCE241D4D4")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IWMEncPrePreview
    {

        /// <summary>
        /// Takes the parent window handle as an int, with the same conversion rule as the data-view
        /// methods.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetCaptureParent([In()] int hWnd);
    }

    /// <summary>
    /// Lets new VideoSrc() create VideoSrcClass and exposes the same _ISourceEvent events as the
    /// audio source.
    /// </summary>
    [ComImport()]
    [GuidAttribute("3E126FC1-8300-11D2-8B5E-00C04F797443")]
    [CoClassAttribute(typeof(VideoSrcClass))]
    public interface VideoSrc : IVideoSrc, _ISourceEvent_Event
    {
    }

    /// <summary>
    /// Names the same source interface as AudioSrcClass, so video subscriptions go through the same
    /// provider and sink types.
    /// </summary>
    [ComImport()]
    [GuidAttribute("DC0DADF0-8E0D-11D2-8B62-00C04F797443")]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FCanCreate)]
    [ComSourceInterfacesAttribute("WMPREVIEWLib._ISourceEvent\0\0")]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class VideoSrcClass : IVideoSrc, VideoSrc, _ISourceEvent_Event
    {

        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual void SetFormat([In()] ref int pFormat);

        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual void GetFormat([Out()] System.IntPtr ppFormat);

        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual void ReceiveBuffer([In()] ref byte pBuffer, [In()] uint dwLength, [In()] int fSyncPoint, [In()] int fEndOfStream);

        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual void ReceiveSample([In()] [MarshalAs(UnmanagedType.IUnknown)] object pUnkSample);

        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual void Advise([In()] [MarshalAs(UnmanagedType.IUnknown)] object pUnk, out uint pdwCookie);

        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual void Unadvise([In()] uint dwCookie);

        [method: MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual event _ISourceEvent_OnReceiveBufferEventHandler OnReceiveBuffer;

        [method: MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual event _ISourceEvent_OnRunEventHandler OnRun;

        [method: MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual event _ISourceEvent_OnPauseEventHandler OnPause;

        [method: MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual event _ISourceEvent_OnStopEventHandler OnStop;
    }

    /// <summary>
    /// Pairs IWMEncDataViewVB with its coclass. No event interface is attached, so there is nothing
    /// to subscribe to.
    /// </summary>
    [ComImport()]
    [GuidAttribute("6E292D34-8123-4E4E-B813-46EEE33517DB")]
    [CoClassAttribute(typeof(WMEncDataViewClass))]
    public interface WMEncDataView : IWMEncDataViewVB
    {
    }

    /// <summary>
    /// Creatable COM class with no ComSourceInterfaces, so no event provider is ever built for it.
    /// </summary>
    [ComImport()]
    [GuidAttribute("C3043B13-E649-436A-9CE7-8DA8CB0BF7C8")]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FCanCreate)]
    public class WMEncDataViewClass : IWMEncDataViewVB, WMEncDataView
    {

        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual void SetViewProperties([In()] int lStreamCookie, [In()] int hWnd);

        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual int GetViewProperties([In()] int lStreamCookie);

        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual void StartView([In()] int lStreamCookie);

        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual void StopView([In()] int lStreamCookie);

        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual void StartAllViews();

        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual void StopAllViews();
    }

    /// <summary>
    /// Pairs IWMEncPrePreview with WMEncPrepreviewClass so new WMEncPrepreview() activates that
    /// class.
    /// </summary>
    [ComImport()]
    [GuidAttribute("72F9AA1F-024B-403C-B921-AFCCE241D4D4")]
    [CoClassAttribute(typeof(WMEncPrepreviewClass))]
    public interface WMEncPrepreview : IWMEncPrePreview
    {
    }

    /// <summary>
    /// Its only member forwards to the COM object's single slot.
    /// </summary>
    [ComImport()]
    [GuidAttribute("33156164-81D6-11D3-8006-00C04FA30A73")]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FCanCreate)]
    public class WMEncPrepreviewClass : IWMEncPrePreview, WMEncPrepreview
    {

        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual void SetCaptureParent([In()] int hWnd);
    }

    /// <summary>
    /// This is the callback interface that sinks implement and connection points call. COM uses the
    /// slot order declared here, not the order of the sink's methods.
    /// </summary>
    [ComImport()]
    [GuidAttribute("1C90BDE1-6AAD-11D2-8B55-00C04F797443")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface _ISourceEvent
    {

        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void OnReceiveBuffer([In()] ref byte pBuffer);

        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void OnRun();

        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void OnPause();

        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void OnStop();
    }
    
    /// <summary>
    /// The runtime reads ComEventInterface to create the event provider, with the source object as
    /// its one argument, when a handler is first added to one of these events.
    /// </summary>
    [ComEventInterfaceAttribute(typeof(_ISourceEvent), typeof(_ISourceEvent_EventProvider))]
    [ComVisibleAttribute(false)]
    public interface _ISourceEvent_Event
    {

        /// <summary>
        /// Each event matches an _ISourceEvent method by name; its delegate type has the same
        /// parameters.
        /// </summary>
        event _ISourceEvent_OnReceiveBufferEventHandler OnReceiveBuffer;

        event _ISourceEvent_OnRunEventHandler OnRun;

        event _ISourceEvent_OnPauseEventHandler OnPause;

        event _ISourceEvent_OnStopEventHandler OnStop;
    }

    /// <summary>
    /// Managed-only delegate types; COM never sees them, only the sink that wraps them.
    /// </summary>
    [ComVisibleAttribute(false)]
    public delegate void _ISourceEvent_OnReceiveBufferEventHandler([In()] ref byte pBuffer);

    [ComVisibleAttribute(false)]
    public delegate void _ISourceEvent_OnRunEventHandler();

    [ComVisibleAttribute(false)]
    public delegate void _ISourceEvent_OnPauseEventHandler();

    [ComVisibleAttribute(false)]
    public delegate void _ISourceEvent_OnStopEventHandler();
}
