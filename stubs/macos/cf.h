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
/* called (when set) for every event the program posts, before it is logged */
extern void (*cg_event_posted)(cg_event *e);
/* appends one line to the output log: $RBX_STUB_OUTPUT, default $TMPDIR/rbx-stub-output.log (TMPDIR
 * default /tmp) */
void rbx_output(const char *fmt, ...);
#endif
