/* Stand-in for CoreGraphics event making and posting (CGEventCreate*, CGEventSet*, CGEventGet*,
 * CGEventKeyboardSetUnicodeString, CGEventPost) and for IOKit's IOHIDPostEvent/NXOpenEventStatus (media and
 * brightness keys), part of the one macOS stand-in library. Events are cg_event objects (cf.h). Every posted
 * event is appended as one line to the output log (rbx_output), e.g.
 *   key down code=8 flags=0x100000 user=0x60E0C248
 *   mouse left down x=960 y=540 clicks=2 user=0x60E0C248
 *   mouse move x=970 y=540 user=0x60E0C248          (moves and drags also move the cursor)
 *   scroll dy=-10 dx=0 user=0x60E0C248              (CG sign: dy > 0 up, dx > 0 left)
 *   key down code=0 flags=0x0 text="hi" user=...     (unicode text)
 *   gesture magnify phase=2 value=0.1 user=...       (rotate, smartzoom alike)
 *   flags changed flags=0x0 user=...
 *   special key=7 down                               (NX_KEYTYPE_*, via IOHIDPostEvent)
 */
#include "cf.h"
#include <stdarg.h>
#include <stdbool.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <fcntl.h>
#include <unistd.h>
#include <pthread.h>

enum { F_CLICK_STATE = 1, F_BUTTON = 3, F_KEYCODE = 9, F_WHEEL1 = 11, F_WHEEL2 = 12, F_WHEEL3 = 13,
       F_USER_DATA = 42, F_GESTURE_PHASE = 132 };

int (*cg_event_posted)(cg_event *e);

/* ---- output log ---- */
void rbx_output(const char *fmt, ...)
{
    char line[1024], path[1024];
    va_list ap;
    va_start(ap, fmt);
    int n = vsnprintf(line, sizeof line - 1, fmt, ap);
    va_end(ap);
    if (n < 0) return;
    if (n > (int)sizeof line - 2) n = sizeof line - 2;
    line[n++] = '\n';
    const char *out = getenv("RBX_STUB_OUTPUT");
    if (!out || !*out) {
        const char *tmp = getenv("TMPDIR");
        snprintf(path, sizeof path, "%s/rbx-stub-output.log", tmp && *tmp ? tmp : "/tmp");
        out = path;
    }
    int fd = open(out, O_WRONLY | O_CREAT | O_APPEND, 0666);
    if (fd < 0) return;
    ssize_t w = write(fd, line, n);   /* one write per line, so lines of concurrent posts do not mix */
    (void)w;
    close(fd);
}

/* ---- cursor ---- */
static pthread_mutex_t cursor_lock = PTHREAD_MUTEX_INITIALIZER;
static bool cursor_set;
static CGPoint cursor;

static void cursor_init(void)
{
    /* the first screen of RBX_STUB_SCREENS ("x,y,width,height;..."), as the AppKit stand-in reads it */
    double x = 0, y = 0, w = 1920, h = 1080;
    const char *s = getenv("RBX_STUB_SCREENS");
    if (s) sscanf(s, "%lf,%lf,%lf,%lf", &x, &y, &w, &h);
    cursor.x = x + w / 2;
    cursor.y = y + h / 2;
    cursor_set = true;
}

CGPoint cg_cursor_get(void)
{
    pthread_mutex_lock(&cursor_lock);
    if (!cursor_set) cursor_init();
    CGPoint p = cursor;
    pthread_mutex_unlock(&cursor_lock);
    return p;
}

void cg_cursor_set(CGPoint p)
{
    pthread_mutex_lock(&cursor_lock);
    cursor = p;
    cursor_set = true;
    pthread_mutex_unlock(&cursor_lock);
}

/* ---- events ---- */
cg_event *cg_event_new(uint32_t type, CGPoint location)
{
    cg_event *e = cf_new(sizeof(cg_event), CF_TYPE_EVENT, NULL);
    e->type = type;
    e->ifield[CG_FIELD_TYPE] = type;
    e->dfield[CG_FIELD_TYPE] = type;
    e->location = location;
    return e;
}

static cg_event *as_event(void *p)
{
    cg_event *e = p;
    return (e && e->base.magic == CF_MAGIC && e->base.type_id == CF_TYPE_EVENT) ? e : NULL;
}

void *CGEventCreate(void *source)
{
    (void)source;
    return cg_event_new(0, cg_cursor_get());
}

void *CGEventCreateKeyboardEvent(void *source, uint16_t keycode, bool down)
{
    (void)source;
    cg_event *e = cg_event_new(down ? 10 : 11, cg_cursor_get());
    e->ifield[F_KEYCODE] = keycode;
    e->dfield[F_KEYCODE] = keycode;
    return e;
}

void *CGEventCreateMouseEvent(void *source, uint32_t type, CGPoint pos, uint32_t button)
{
    (void)source;
    cg_event *e = cg_event_new(type, pos);
    e->ifield[F_BUTTON] = button;
    e->dfield[F_BUTTON] = button;
    e->ifield[F_CLICK_STATE] = e->dfield[F_CLICK_STATE] = 1;
    return e;
}

void *CGEventCreateScrollWheelEvent2(void *source, uint32_t units, uint32_t count, int32_t w1, int32_t w2,
                                     int32_t w3)
{
    (void)source; (void)units;
    cg_event *e = cg_event_new(22, cg_cursor_get());
    int32_t w[3] = { w1, count > 1 ? w2 : 0, count > 2 ? w3 : 0 };
    for (int i = 0; i < 3; i++) {
        e->ifield[F_WHEEL1 + i] = w[i];
        e->dfield[F_WHEEL1 + i] = w[i];
    }
    return e;
}

void CGEventSetType(void *p, uint32_t type)
{
    cg_event *e = as_event(p);
    if (!e) return;
    e->type = type;
    e->ifield[CG_FIELD_TYPE] = type;
    e->dfield[CG_FIELD_TYPE] = type;
}

uint32_t CGEventGetType(void *p)
{
    cg_event *e = as_event(p);
    return e ? e->type : 0;
}

void CGEventSetFlags(void *p, uint64_t flags)
{
    cg_event *e = as_event(p);
    if (e) e->flags = flags;
}

uint64_t CGEventGetFlags(void *p)
{
    cg_event *e = as_event(p);
    return e ? e->flags : 0;
}

CGPoint CGEventGetLocation(void *p)
{
    cg_event *e = as_event(p);
    CGPoint none = { 0, 0 };
    return e ? e->location : none;
}

void CGEventSetIntegerValueField(void *p, uint32_t field, int64_t value)
{
    cg_event *e = as_event(p);
    if (!e || field >= CG_EVENT_FIELDS) return;
    e->ifield[field] = value;
    e->dfield[field] = (double)value;
    if (field == CG_FIELD_TYPE) e->type = (uint32_t)value;
}

void CGEventSetDoubleValueField(void *p, uint32_t field, double value)
{
    cg_event *e = as_event(p);
    if (!e || field >= CG_EVENT_FIELDS) return;
    e->dfield[field] = value;
    e->ifield[field] = (int64_t)value;
    if (field == CG_FIELD_TYPE) e->type = (uint32_t)value;
}

int64_t CGEventGetIntegerValueField(void *p, uint32_t field)
{
    cg_event *e = as_event(p);
    return (e && field < CG_EVENT_FIELDS) ? e->ifield[field] : 0;
}

double CGEventGetDoubleValueField(void *p, uint32_t field)
{
    cg_event *e = as_event(p);
    return (e && field < CG_EVENT_FIELDS) ? e->dfield[field] : 0;
}

void CGEventKeyboardSetUnicodeString(void *p, unsigned long len, const uint16_t *chars)
{
    cg_event *e = as_event(p);
    if (!e) return;
    if (len > CG_EVENT_TEXT_MAX) len = CG_EVENT_TEXT_MAX;
    memcpy(e->text, chars, len * sizeof(uint16_t));
    e->text_len = len;
}

/* UTF-16 text of the event as UTF-8 (surrogate pairs joined) */
static void text_utf8(const cg_event *e, char *out, size_t size)
{
    size_t o = 0;
    for (size_t i = 0; i < e->text_len && o + 5 < size; i++) {
        uint32_t c = e->text[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < e->text_len)
            c = 0x10000 + ((c - 0xD800) << 10) + (e->text[++i] - 0xDC00);
        if (c < 0x80) out[o++] = (char)c;
        else if (c < 0x800) { out[o++] = 0xC0 | c >> 6; out[o++] = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { out[o++] = 0xE0 | c >> 12; out[o++] = 0x80 | ((c >> 6) & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
        else { out[o++] = 0xF0 | c >> 18; out[o++] = 0x80 | ((c >> 12) & 0x3F); out[o++] = 0x80 | ((c >> 6) & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
    }
    out[o] = 0;
}

static const char *button_name(int64_t b)
{
    return b == 0 ? "left" : b == 1 ? "right" : b == 2 ? "middle" : b == 3 ? "back" : b == 4 ? "forward" : "other";
}

void CGEventPost(uint32_t tap, void *p)
{
    (void)tap;
    cg_event *e = as_event(p);
    if (!e) return;
    if (cg_event_posted && cg_event_posted(e)) return;   /* swallowed by an event tap (logged there) */
    char user[32];
    snprintf(user, sizeof user, "user=0x%llX", (unsigned long long)e->ifield[F_USER_DATA]);
    long x = (long)e->location.x, y = (long)e->location.y;
    switch (e->type) {
    case 10: case 11: {
        char text[CG_EVENT_TEXT_MAX * 4 + 1];
        text_utf8(e, text, sizeof text);
        if (e->text_len)
            rbx_output("key %s code=%lld flags=0x%llX text=\"%s\" %s", e->type == 10 ? "down" : "up",
                       (long long)e->ifield[F_KEYCODE], (unsigned long long)e->flags, text, user);
        else
            rbx_output("key %s code=%lld flags=0x%llX %s", e->type == 10 ? "down" : "up",
                       (long long)e->ifield[F_KEYCODE], (unsigned long long)e->flags, user);
        break;
    }
    case 12:
        rbx_output("flags changed flags=0x%llX %s", (unsigned long long)e->flags, user);
        break;
    case 1: case 2: case 3: case 4: case 25: case 26: {
        int64_t button = e->type <= 2 ? 0 : e->type <= 4 ? 1 : e->ifield[F_BUTTON];
        bool down = e->type == 1 || e->type == 3 || e->type == 25;
        rbx_output("mouse %s %s x=%ld y=%ld clicks=%lld %s", button_name(button), down ? "down" : "up", x, y,
                   (long long)e->ifield[F_CLICK_STATE], user);
        break;
    }
    case 5: case 6: case 7: case 27:
        cg_cursor_set(e->location);
        if (e->type == 5)
            rbx_output("mouse move x=%ld y=%ld %s", x, y, user);
        else
            rbx_output("mouse drag %s x=%ld y=%ld %s",
                       button_name(e->type == 6 ? 0 : e->type == 7 ? 1 : e->ifield[F_BUTTON]), x, y, user);
        break;
    case 22:
        rbx_output("scroll dy=%lld dx=%lld %s", (long long)e->ifield[F_WHEEL1], (long long)e->ifield[F_WHEEL2], user);
        break;
    case 30: case 18:   /* kCGSEventMagnify (value field 113), kCGSEventRotate (value field 114) */
        rbx_output("gesture %s phase=%lld value=%g %s", e->type == 30 ? "magnify" : "rotate",
                   (long long)e->ifield[F_GESTURE_PHASE], e->dfield[e->type == 30 ? 113 : 114], user);
        break;
    case 32:
        rbx_output("gesture smartzoom %s", user);
        break;
    default:
        rbx_output("event type=%u flags=0x%llX x=%ld y=%ld %s", e->type, (unsigned long long)e->flags, x, y, user);
    }
}

/* ---- IOKit system-defined events (media and brightness keys) ---- */
uint32_t NXOpenEventStatus(void)
{
    return 0x4e58;   /* any non-zero connection; IOHIDPostEvent accepts every one */
}

typedef struct { int16_t x, y; } IOGPoint;

int IOHIDPostEvent(uint32_t connect, uint32_t type, IOGPoint loc, const void *data, uint32_t version,
                   uint32_t flags, uint32_t options)
{
    (void)connect; (void)loc; (void)version; (void)flags; (void)options;
    const int16_t *head = data;
    int32_t misc0;
    memcpy(&misc0, (const char *)data + 4, sizeof misc0);
    if (type == 14 && head[1] == 8) {   /* NX_SYSDEFINED, NX_SUBTYPE_AUX_CONTROL_BUTTONS */
        int state = (misc0 >> 8) & 0xFF;
        rbx_output("special key=%d %s", (misc0 >> 16) & 0xFFFF, state == 10 ? "down" : state == 11 ? "up" : "other");
    } else {
        rbx_output("hid event type=%u subtype=%d data=0x%X", type, head[1], (unsigned)misc0);
    }
    return 0;
}
