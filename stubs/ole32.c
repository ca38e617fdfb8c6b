/*
 * Stand-in for the preview COM server and for COM activation, not the real thing.
 * Mono creates a [ComImport] class by calling CoCreateInstance in a library named ole32;
 * this file, built as stubs/libole32.so, answers for the four classes of src/WMPREVIEWLib.cs
 * with plain COM objects written in C. An object is a struct whose first field is its vtable;
 * each vtable holds the interface's methods in declaration order after IUnknown's three.
 */
#include <stddef.h>
#include <stdlib.h>
#include <string.h>

typedef int HRESULT;
typedef struct { unsigned int d1; unsigned short d2, d3; unsigned char d4[8]; } GUID;
typedef HRESULT (*Method)();

#define S_OK 0
#define E_NOTIMPL ((HRESULT)0x80004001)
#define E_NOINTERFACE ((HRESULT)0x80004002)
#define E_POINTER ((HRESULT)0x80004003)
#define E_UNEXPECTED ((HRESULT)0x8000FFFF)
#define E_INVALIDARG ((HRESULT)0x80070057)
#define REGDB_E_CLASSNOTREG ((HRESULT)0x80040154)
#define CONNECT_E_NOCONNECTION ((HRESULT)0x80040200)

#define SUFFIX {0x8B, 0x55, 0x00, 0xC0, 0x4F, 0x79, 0x74, 0x43}
static const GUID IID_IUnknown = {0x00000000, 0x0000, 0x0000, {0xC0, 0, 0, 0, 0, 0, 0, 0x46}};
static const GUID IID_ISourceEvent = {0x1C90BDE1, 0x6AAD, 0x11D2, SUFFIX};
static const GUID IID_IConnectionPointContainer = {0xB196B284, 0xBAB4, 0x101A, {0xB6, 0x9C, 0x00, 0xAA, 0x00, 0x34, 0x1D, 0x07}};
static const GUID IID_IConnectionPoint = {0xB196B286, 0xBAB4, 0x101A, {0xB6, 0x9C, 0x00, 0xAA, 0x00, 0x34, 0x1D, 0x07}};
static const GUID CLSID_AudioSrc = {0x18F39114, 0x6AA8, 0x11D2, SUFFIX};
static const GUID IID_IAudioSrc = {0x9B65DBE9, 0x6AA6, 0x11D2, SUFFIX};
static const GUID CLSID_VideoSrc = {0xDC0DADF0, 0x8E0D, 0x11D2, {0x8B, 0x62, 0x00, 0xC0, 0x4F, 0x79, 0x74, 0x43}};
static const GUID IID_IVideoSrc = {0x3E126FC1, 0x8300, 0x11D2, {0x8B, 0x5E, 0x00, 0xC0, 0x4F, 0x79, 0x74, 0x43}};
static const GUID CLSID_DataView = {0xC3043B13, 0xE649, 0x436A, {0x9C, 0xE7, 0x8D, 0xA8, 0xCB, 0x0B, 0xF7, 0xC8}};
static const GUID IID_IDataView = {0x6E292D34, 0x8123, 0x4E4E, {0xB8, 0x13, 0x46, 0xEE, 0xE3, 0x35, 0x17, 0xDB}};
static const GUID CLSID_Prepreview = {0x33156164, 0x81D6, 0x11D3, {0x80, 0x06, 0x00, 0xC0, 0x4F, 0xA3, 0x0A, 0x73}};
static const GUID IID_IPrepreview = {0x72F9AA1F, 0x024B, 0x403C, {0xB9, 0x21, 0xAF, 0xCC, 0xE2, 0x41, 0xD4, 0xD4}};

/* A COM interface pointer seen from C: a pointer to its vtable. */
typedef struct { Method *vtbl; } Unknown;
#define CALL(p, slot, ...) ((p)->vtbl[slot])((p), ##__VA_ARGS__)
enum { QUERY, ADDREF, RELEASE, ON_RECEIVE_BUFFER, ON_RUN, ON_PAUSE, ON_STOP };

typedef struct Sink { struct Sink *next; unsigned int cookie; Unknown *events; } Sink;
typedef struct View { struct View *next; int stream, hWnd, running; } View;

/* A source also holds its connection point container, which shares the object's identity, and
 * its one connection point, an object of its own that shares the source's reference count. */
typedef struct {
    Method *vtbl;
    Method *containerVtbl;
    Method *pointVtbl;
    const GUID *iid;
    int source;
    long refs;
    Sink *sinks;
    unsigned int lastCookie;
    void *format;
    size_t formatSize;
    int sampleSize;
    View *views;
    int captureParent;
} Object;

static int same(const GUID *a, const GUID *b) { return memcmp(a, b, sizeof(GUID)) == 0; }

static HRESULT QueryInterface(Object *self, const GUID *iid, void **ppv)
{
    if (same(iid, &IID_IUnknown) || same(iid, self->iid))
        *ppv = self;
    else if (self->source && same(iid, &IID_IConnectionPointContainer))
        *ppv = &self->containerVtbl;
    else {
        *ppv = NULL;
        return E_NOINTERFACE;
    }
    self->refs++;
    return S_OK;
}

static long AddRef(Object *self) { return ++self->refs; }

static long Release(Object *self)
{
    long refs = --self->refs;
    if (refs == 0) {
        while (self->sinks) {
            Sink *next = self->sinks->next;
            CALL(self->sinks->events, RELEASE);
            free(self->sinks);
            self->sinks = next;
        }
        while (self->views) {
            View *next = self->views->next;
            free(self->views);
            self->views = next;
        }
        free(self->format);
        free(self);
    }
    return refs;
}

/* Both sources: the sinks advised on them, each an _ISourceEvent of the caller's. */
static HRESULT Advise(Object *self, Unknown *unknown, unsigned int *cookie)
{
    Unknown *events;
    HRESULT hr = CALL(unknown, QUERY, &IID_ISourceEvent, (void **)&events);
    if (hr < 0)
        return hr;
    Sink **last = &self->sinks;
    while (*last)
        last = &(*last)->next;
    *last = malloc(sizeof(Sink));
    (*last)->next = NULL;
    (*last)->cookie = *cookie = ++self->lastCookie;
    (*last)->events = events;
    return S_OK;
}

static HRESULT Unadvise(Object *self, unsigned int cookie)
{
    for (Sink **at = &self->sinks; *at; at = &(*at)->next) {
        if ((*at)->cookie == cookie) {
            Sink *sink = *at;
            *at = sink->next;
            CALL(sink->events, RELEASE);
            free(sink);
            return S_OK;
        }
    }
    return CONNECT_E_NOCONNECTION;
}

static void Notify(Object *self, int slot, unsigned char *buffer)
{
    for (Sink *sink = self->sinks; sink; sink = sink->next)
        CALL(sink->events, slot, buffer);
}

/* IConnectionPointContainer and IConnectionPoint, on the same sinks as the source's own Advise. */
#define FROM_CONTAINER(p) ((Object *)((char *)(p) - offsetof(Object, containerVtbl)))
#define FROM_POINT(p) ((Object *)((char *)(p) - offsetof(Object, pointVtbl)))

static HRESULT NotImplemented() { return E_NOTIMPL; }

static HRESULT ContainerQueryInterface(void *self, const GUID *iid, void **ppv) { return QueryInterface(FROM_CONTAINER(self), iid, ppv); }
static long ContainerAddRef(void *self) { return AddRef(FROM_CONTAINER(self)); }
static long ContainerRelease(void *self) { return Release(FROM_CONTAINER(self)); }

static HRESULT FindConnectionPoint(void *self, const GUID *iid, void **ppPoint)
{
    if (!same(iid, &IID_ISourceEvent)) {
        *ppPoint = NULL;
        return CONNECT_E_NOCONNECTION;
    }
    *ppPoint = &FROM_CONTAINER(self)->pointVtbl;
    ContainerAddRef(self);
    return S_OK;
}

static HRESULT PointQueryInterface(void *self, const GUID *iid, void **ppv)
{
    if (!same(iid, &IID_IUnknown) && !same(iid, &IID_IConnectionPoint)) {
        *ppv = NULL;
        return E_NOINTERFACE;
    }
    *ppv = self;
    AddRef(FROM_POINT(self));
    return S_OK;
}

static long PointAddRef(void *self) { return AddRef(FROM_POINT(self)); }
static long PointRelease(void *self) { return Release(FROM_POINT(self)); }
static HRESULT PointAdvise(void *self, Unknown *unknown, unsigned int *cookie) { return Advise(FROM_POINT(self), unknown, cookie); }
static HRESULT PointUnadvise(void *self, unsigned int cookie) { return Unadvise(FROM_POINT(self), cookie); }

/* The encoder that feeds a source runs, pauses and stops it; the example and the tests play that
 * part through this function: state 0 calls OnRun, 1 OnPause and 2 OnStop on every sink. */
HRESULT EncoderSetState(Object *source, int state)
{
    if (state < 0 || state > 2)
        return E_INVALIDARG;
    Notify(source, ON_RUN + state, NULL);
    return S_OK;
}

static HRESULT SetFormat(Object *self, const void *format, size_t size)
{
    free(self->format);
    self->format = malloc(size);
    memcpy(self->format, format, size);
    self->formatSize = size;
    return S_OK;
}

/* The caller frees the copy with Marshal.FreeCoTaskMem. */
static HRESULT GetFormat(Object *self, void **ppFormat)
{
    if (!self->format)
        return E_UNEXPECTED;
    *ppFormat = malloc(self->formatSize);
    memcpy(*ppFormat, self->format, self->formatSize);
    return S_OK;
}

/* IAudioSrc; the format is waveformat_extended_tag, 20 bytes. */
static HRESULT AudioSetFormat(Object *self, const void *format) { return SetFormat(self, format, 20); }

static HRESULT SetSampleSize(Object *self, int size)
{
    self->sampleSize = size;
    return S_OK;
}

static HRESULT GetSampleSize(Object *self, int *size)
{
    *size = self->sampleSize;
    return S_OK;
}

static HRESULT AudioReceiveBuffer(Object *self, unsigned char *buffer, int size, double timeStamp)
{
    if (size <= 0)
        return E_INVALIDARG;
    Notify(self, ON_RECEIVE_BUFFER, buffer);
    return S_OK;
}

/* IVideoSrc; the format is one int. */
static HRESULT VideoSetFormat(Object *self, const int *format) { return SetFormat(self, format, sizeof(int)); }

static HRESULT VideoReceiveBuffer(Object *self, unsigned char *buffer, unsigned int length, int syncPoint, int endOfStream)
{
    if (length == 0)
        return E_INVALIDARG;
    Notify(self, ON_RECEIVE_BUFFER, buffer);
    return S_OK;
}

static HRESULT ReceiveSample(Object *self, Unknown *sample)
{
    if (!sample)
        return E_POINTER;
    CALL(sample, ADDREF);
    CALL(sample, RELEASE);
    return S_OK;
}

/* IWMEncDataViewVB: a view per stream cookie, known once its properties are set. */
static View *FindView(Object *self, int stream)
{
    View *view = self->views;
    while (view && view->stream != stream)
        view = view->next;
    return view;
}

static HRESULT SetViewProperties(Object *self, int stream, int hWnd)
{
    View *view = FindView(self, stream);
    if (!view) {
        view = calloc(1, sizeof(View));
        view->stream = stream;
        view->next = self->views;
        self->views = view;
    }
    view->hWnd = hWnd;
    return S_OK;
}

static HRESULT GetViewProperties(Object *self, int stream, int *hWnd)
{
    View *view = FindView(self, stream);
    if (!view)
        return E_INVALIDARG;
    *hWnd = view->hWnd;
    return S_OK;
}

static HRESULT MarkView(Object *self, int stream, int running)
{
    View *view = FindView(self, stream);
    if (!view)
        return E_INVALIDARG;
    view->running = running;
    return S_OK;
}

static HRESULT StartView(Object *self, int stream) { return MarkView(self, stream, 1); }
static HRESULT StopView(Object *self, int stream) { return MarkView(self, stream, 0); }

static HRESULT MarkAllViews(Object *self, int running)
{
    for (View *view = self->views; view; view = view->next)
        view->running = running;
    return S_OK;
}

static HRESULT StartAllViews(Object *self) { return MarkAllViews(self, 1); }
static HRESULT StopAllViews(Object *self) { return MarkAllViews(self, 0); }

/* IWMEncPrePreview */
static HRESULT SetCaptureParent(Object *self, int hWnd)
{
    if (hWnd == 0)
        return E_INVALIDARG;
    self->captureParent = hWnd;
    return S_OK;
}

#define IUNKNOWN (Method)QueryInterface, (Method)AddRef, (Method)Release
static Method audioVtbl[] = {IUNKNOWN, (Method)AudioSetFormat, (Method)GetFormat, (Method)SetSampleSize,
    (Method)GetSampleSize, (Method)AudioReceiveBuffer, (Method)Advise, (Method)Unadvise};
static Method videoVtbl[] = {IUNKNOWN, (Method)VideoSetFormat, (Method)GetFormat, (Method)VideoReceiveBuffer,
    (Method)ReceiveSample, (Method)Advise, (Method)Unadvise};
static Method dataViewVtbl[] = {IUNKNOWN, (Method)SetViewProperties, (Method)GetViewProperties, (Method)StartView,
    (Method)StopView, (Method)StartAllViews, (Method)StopAllViews};
static Method prepreviewVtbl[] = {IUNKNOWN, (Method)SetCaptureParent};
static Method containerVtbl[] = {(Method)ContainerQueryInterface, (Method)ContainerAddRef, (Method)ContainerRelease,
    NotImplemented, (Method)FindConnectionPoint};
static Method pointVtbl[] = {(Method)PointQueryInterface, (Method)PointAddRef, (Method)PointRelease,
    NotImplemented, NotImplemented, (Method)PointAdvise, (Method)PointUnadvise, NotImplemented};

static const struct { const GUID *clsid, *iid; Method *vtbl; int source; } classes[] = {
    {&CLSID_AudioSrc, &IID_IAudioSrc, audioVtbl, 1},
    {&CLSID_VideoSrc, &IID_IVideoSrc, videoVtbl, 1},
    {&CLSID_DataView, &IID_IDataView, dataViewVtbl, 0},
    {&CLSID_Prepreview, &IID_IPrepreview, prepreviewVtbl, 0},
};

HRESULT CoCreateInstance(const GUID *clsid, void *outer, unsigned int context, const GUID *iid, void **ppv)
{
    for (size_t i = 0; i < sizeof(classes) / sizeof(classes[0]); i++) {
        if (same(clsid, classes[i].clsid)) {
            Object *self = calloc(1, sizeof(Object));
            self->vtbl = classes[i].vtbl;
            self->containerVtbl = containerVtbl;
            self->pointVtbl = pointVtbl;
            self->iid = classes[i].iid;
            self->source = classes[i].source;
            self->refs = 1;
            HRESULT hr = QueryInterface(self, iid, ppv);
            Release(self);
            return hr;
        }
    }
    *ppv = NULL;
    return REGDB_E_CLASSNOTREG;
}
