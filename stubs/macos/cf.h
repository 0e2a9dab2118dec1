/* Shared by the files of the macOS stand-in (one shared object installed under every framework path the
 * code loads: CoreFoundation, IOKit, CoreGraphics, ApplicationServices). Every object handed to the
 * program starts with cf_obj, so CFRelease/CFRetain/CFGetTypeID work on all of them. */
#ifndef RBX_CF_H
#define RBX_CF_H
#include <stdint.h>
#include <stddef.h>

typedef struct cf_obj {
    uint32_t magic;             /* CF_MAGIC while alive */
    uint32_t type_id;           /* one of the CF_TYPE_* below */
    int32_t refcount;
    void (*destroy)(struct cf_obj *);
} cf_obj;

#define CF_MAGIC 0x43464f42u
enum { CF_TYPE_STRING = 7, CF_TYPE_NUMBER = 22, CF_TYPE_DICTIONARY = 18, CF_TYPE_SET = 17, CF_TYPE_UUID = 31,
       CF_TYPE_EVENT = 100, CF_TYPE_EVENT_SOURCE, CF_TYPE_HID_MANAGER, CF_TYPE_HID_DEVICE, CF_TYPE_RUNLOOP_SOURCE,
       CF_TYPE_OTHER = 200 };

/* allocates a zeroed object of size bytes with refcount 1 */
void *cf_new(size_t size, uint32_t type_id, void (*destroy)(cf_obj *));
void *CFRetain(void *obj);
void CFRelease(void *obj);

/* UTF-8 text of a CFString made here (NULL for anything else) */
const char *cf_string_text(const void *str);
void *cf_string_make(const char *text);
void *cf_number_make(int64_t value);

/* ---- CGEvent (coregraphics.c). An event tap can make events with cg_event_new and fill type, flags,
 * location and fields; CGEventGet* read any event the same way. ---- */
typedef struct { double x, y; } CGPoint;
#define CG_EVENT_FIELDS 256
#define CG_EVENT_TEXT_MAX 64
#define CG_FIELD_TYPE 55        /* kCGSEventTypeField: the event type seen as a field */
typedef struct cg_event {
    cf_obj base;
    uint32_t type;              /* CGEventType */
    uint64_t flags;             /* CGEventFlags */
    CGPoint location;
    int64_t ifield[CG_EVENT_FIELDS];   /* CGEventField values; set as integer or double, kept in both */
    double dfield[CG_EVENT_FIELDS];
    uint16_t text[CG_EVENT_TEXT_MAX];  /* CGEventKeyboardSetUnicodeString */
    size_t text_len;
} cg_event;

cg_event *cg_event_new(uint32_t type, CGPoint location);
/* the stand-in's cursor (starts at the centre of the first screen of RBX_STUB_SCREENS) */
CGPoint cg_cursor_get(void);
void cg_cursor_set(CGPoint p);
/* called (when set) for every event the program posts, before it is logged; a non-zero return means an
 * event tap swallowed it, and then it is not logged as posted */
extern int (*cg_event_posted)(cg_event *e);
/* appends one line to the output log: $RBX_STUB_OUTPUT, default $TMPDIR/rbx-stub-output.log (TMPDIR
 * default /tmp) */
void rbx_output(const char *fmt, ...);

/* ---- run loop (eventtap.c): work handed to the thread that runs a run loop. Embed rl_work first in a
 * struct; refs starts at 1 (the maker's), release frees the struct when the last holder lets go. ---- */
enum { CF_TYPE_RUNLOOP = 120, CF_TYPE_MACH_PORT, CF_TYPE_HID_VALUE, CF_TYPE_HID_ELEMENT };
typedef struct rl_work {
    void (*fn)(struct rl_work *);
    void (*release)(struct rl_work *);
    int refs;
    int done;
    struct rl_work *next;
} rl_work;
void *CFRunLoopGetCurrent(void);
/* runs w->fn on the thread of run loop rl (at once when that is this thread). With wait, returns 1 once it
 * ran, 0 after 2 s without; the maker still holds its ref and lets go with rl_work_unref. */
int cf_runloop_perform(void *rl, rl_work *w, int wait);
void rl_work_unref(rl_work *w);
/* starts the input reader thread of eventtap.c (once per process) */
void rbx_input_start(void);
/* "$ENV", else "$TMPDIR/name" (TMPDIR default /tmp), read at call time */
const char *rbx_stub_path(const char *env, const char *name, char *buf, size_t size);

/* ---- HID (hid.c) ---- */
/* the device of the device file an input line names: its index (0 = first device line) or vid:pid in hex;
 * of several matches, one with usage page 1 and a usage in prefer[0..1] first. NULL if none. Borrowed. */
void *hid_device_find(const char *spec, const uint32_t prefer[2]);
/* hands these input values of the device to the input value callbacks of every scheduled HID manager */
void hid_deliver_values(void *device, int count, const uint32_t *page, const uint32_t *usage, const int64_t *value);
#endif
