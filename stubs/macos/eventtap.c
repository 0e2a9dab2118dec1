/* Stand-in for CoreFoundation's run loop (CFRunLoopGetCurrent, CFRunLoopRun, CFRunLoopRunInMode,
 * CFRunLoopStop, CFRunLoopAddSource, CFMachPortCreateRunLoopSource, kCFRunLoopDefaultMode/CommonModes) and
 * CoreGraphics' event taps (CGEventTapCreate, CGEventTapEnable, CGEventTapIsEnabled) and
 * CGWarpMouseCursorPosition, part of the one macOS stand-in library.
 *
 * A run loop runs, on the thread that runs it, the work other threads hand it: tap callbacks and HID
 * callbacks (hid.c). Every mode is one mode.
 *
 * User input comes from the input file or FIFO $RBX_STUB_INPUT (default $TMPDIR/rbx-stub-input, TMPDIR
 * default /tmp), read from its start by one reader thread (started when a tap is enabled or an input value
 * callback is scheduled) and followed as it grows; when the variable names another file, the reader goes
 * over to that file from its start. One event a line:
 *     key <dev> <macKeyCode> down|up      (modifier keys 0x36-0x3F give flags-changed events and set the
 *                                          flags of later events; caps lock 0x39 toggles on down)
 *     button <dev> left|right|middle|back|forward|<n> down|up
 *     move <dev> <dx> <dy>                 (cursor clamped to the screens of RBX_STUB_SCREENS)
 *     scroll <dev> <lines> [h]             (vertical: > 0 up; h: horizontal, > 0 right)
 * <dev> is the device's index in the device file (hid.c), its vid:pid in hex, or "-" for none. For each line
 * the device's HID input values go first to the input value callbacks of the scheduled HID managers (keys:
 * page 7, usage = the mac key code, modifiers 0xE0-0xE7; buttons: page 9; moves: page 1 usages 0x30/0x31;
 * scroll: page 1 usage 0x38 or page 0x0C usage 0x238), then the CGEvent goes through the enabled taps in
 * order, each on its run loop. A tap returning NULL swallows it. The outcome is appended to the output log
 * (rbx_output): "delivered <line>" or "swallowed <line>".
 * Events the program posts (CGEventPost, coregraphics.c) go through the taps the same way; one swallowed is
 * logged as "swallowed posted type=<t> code=<keycode> user=0x<user data>" instead of its posted line. */
#include "cf.h"
#include <errno.h>
#include <fcntl.h>
#include <pthread.h>
#include <stdbool.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

enum { F_CLICK_STATE = 1, F_BUTTON = 3, F_DELTA_X = 4, F_DELTA_Y = 5, F_KEYCODE = 9, F_WHEEL1 = 11,
       F_WHEEL2 = 12, F_USER_DATA = 42 };

/* ---- run loop ---- */
typedef struct cf_runloop {
    cf_obj base;
    pthread_mutex_t lock;
    pthread_cond_t cond;
    rl_work *head, *tail;
    bool stop;
} cf_runloop;

static __thread cf_runloop *current_loop;
static pthread_mutex_t work_lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t work_done = PTHREAD_COND_INITIALIZER;

void *kCFRunLoopDefaultMode;
void *kCFRunLoopCommonModes;

__attribute__((constructor)) static void make_modes(void)
{
    kCFRunLoopDefaultMode = cf_string_make("kCFRunLoopDefaultMode");
    kCFRunLoopCommonModes = cf_string_make("kCFRunLoopCommonModes");
}

void *CFRunLoopGetCurrent(void)
{
    if (!current_loop) {
        current_loop = cf_new(sizeof(cf_runloop), CF_TYPE_RUNLOOP, NULL);   /* kept for the thread's life */
        pthread_mutex_init(&current_loop->lock, NULL);
        pthread_cond_init(&current_loop->cond, NULL);
    }
    return current_loop;
}

static cf_runloop *as_loop(void *p)
{
    cf_runloop *l = p;
    return (l && l->base.magic == CF_MAGIC && l->base.type_id == CF_TYPE_RUNLOOP) ? l : NULL;
}

void rl_work_unref(rl_work *w)
{
    pthread_mutex_lock(&work_lock);
    int left = --w->refs;
    pthread_mutex_unlock(&work_lock);
    if (!left) w->release(w);
}

static void work_finish(rl_work *w)
{
    pthread_mutex_lock(&work_lock);
    w->done = 1;
    pthread_cond_broadcast(&work_done);
    pthread_mutex_unlock(&work_lock);
}

int cf_runloop_perform(void *rl, rl_work *w, int wait)
{
    cf_runloop *l = as_loop(rl);
    if (!l) return 0;
    if (l == current_loop) {
        w->fn(w);
        work_finish(w);
        return 1;
    }
    pthread_mutex_lock(&work_lock);
    w->refs++;                  /* the run loop's */
    pthread_mutex_unlock(&work_lock);
    pthread_mutex_lock(&l->lock);
    w->next = NULL;
    if (l->tail) l->tail->next = w; else l->head = w;
    l->tail = w;
    pthread_cond_signal(&l->cond);
    pthread_mutex_unlock(&l->lock);
    if (!wait) return 0;
    struct timespec until;
    clock_gettime(CLOCK_REALTIME, &until);
    until.tv_sec += 2;
    pthread_mutex_lock(&work_lock);
    while (!w->done && pthread_cond_timedwait(&work_done, &work_lock, &until) != ETIMEDOUT) {}
    int done = w->done;
    pthread_mutex_unlock(&work_lock);
    return done;
}

enum { kCFRunLoopRunFinished = 1, kCFRunLoopRunStopped = 2, kCFRunLoopRunTimedOut = 3,
       kCFRunLoopRunHandledSource = 4 };

static int run_loop(double seconds, bool once)
{
    cf_runloop *l = CFRunLoopGetCurrent();
    struct timespec until;
    clock_gettime(CLOCK_REALTIME, &until);
    bool forever = seconds > 1e9;
    if (!forever) {
        until.tv_sec += (time_t)seconds;
        until.tv_nsec += (long)((seconds - (time_t)seconds) * 1e9);
        if (until.tv_nsec >= 1000000000L) { until.tv_sec++; until.tv_nsec -= 1000000000L; }
    }
    for (;;) {
        pthread_mutex_lock(&l->lock);
        while (!l->head && !l->stop) {
            if (forever) pthread_cond_wait(&l->cond, &l->lock);
            else if (pthread_cond_timedwait(&l->cond, &l->lock, &until) == ETIMEDOUT) {
                pthread_mutex_unlock(&l->lock);
                return kCFRunLoopRunTimedOut;
            }
        }
        if (l->stop) {
            l->stop = false;
            pthread_mutex_unlock(&l->lock);
            return kCFRunLoopRunStopped;
        }
        rl_work *w = l->head;
        l->head = w->next;
        if (!l->head) l->tail = NULL;
        pthread_mutex_unlock(&l->lock);
        w->fn(w);
        work_finish(w);
        rl_work_unref(w);
        if (once) return kCFRunLoopRunHandledSource;
    }
}

void CFRunLoopRun(void)
{
    run_loop(2e9, false);
}

int CFRunLoopRunInMode(const void *mode, double seconds, bool returnAfterSourceHandled)
{
    (void)mode;
    return run_loop(seconds < 0 ? 0 : seconds, returnAfterSourceHandled);
}

void CFRunLoopStop(void *rl)
{
    cf_runloop *l = as_loop(rl);
    if (!l) return;
    pthread_mutex_lock(&l->lock);
    l->stop = true;
    pthread_cond_signal(&l->cond);
    pthread_mutex_unlock(&l->lock);
}

/* ---- event taps ---- */
typedef void *(*tap_callback)(void *proxy, uint32_t type, void *event, void *refcon);

typedef struct event_tap {
    cf_obj base;
    uint32_t options;           /* 1 = kCGEventTapOptionListenOnly */
    uint64_t mask;
    tap_callback callback;
    void *refcon;
    volatile bool enabled;
    void *runloop;
    struct event_tap *next;
} event_tap;

typedef struct { cf_obj base; event_tap *tap; } tap_source;

static pthread_mutex_t tap_lock = PTHREAD_MUTEX_INITIALIZER;
static event_tap *taps;         /* in pass order; each held by this list for the process's life */

static int posted(cg_event *e);

void *CGEventTapCreate(uint32_t tap, uint32_t place, uint32_t options, uint64_t mask, tap_callback callback,
                       void *refcon)
{
    (void)tap;
    if (!callback) return NULL;
    event_tap *t = cf_new(sizeof(event_tap), CF_TYPE_MACH_PORT, NULL);
    t->options = options;
    t->mask = mask;
    t->callback = callback;
    t->refcon = refcon;
    t->enabled = true;
    CFRetain(t);
    pthread_mutex_lock(&tap_lock);
    if (place == 0 || !taps) {  /* kCGHeadInsertEventTap */
        t->next = taps;
        taps = t;
    } else {
        event_tap *last = taps;
        while (last->next) last = last->next;
        last->next = t;
    }
    pthread_mutex_unlock(&tap_lock);
    cg_event_posted = posted;
    return t;
}

static event_tap *as_tap(void *p)
{
    event_tap *t = p;
    return (t && t->base.magic == CF_MAGIC && t->base.type_id == CF_TYPE_MACH_PORT) ? t : NULL;
}

static void source_destroy(cf_obj *o)
{
    CFRelease(((tap_source *)o)->tap);
}

void *CFMachPortCreateRunLoopSource(void *allocator, void *port, long order)
{
    (void)allocator; (void)order;
    event_tap *t = as_tap(port);
    if (!t) return NULL;
    tap_source *s = cf_new(sizeof(tap_source), CF_TYPE_RUNLOOP_SOURCE, source_destroy);
    s->tap = CFRetain(t);
    return s;
}

void CFRunLoopAddSource(void *rl, void *source, const void *mode)
{
    (void)mode;
    tap_source *s = source;
    if (!as_loop(rl) || !s || s->base.magic != CF_MAGIC || s->base.type_id != CF_TYPE_RUNLOOP_SOURCE) return;
    s->tap->runloop = rl;
}

void CGEventTapEnable(void *port, bool enable)
{
    event_tap *t = as_tap(port);
    if (!t) return;
    t->enabled = enable;
    if (enable) rbx_input_start();
}

bool CGEventTapIsEnabled(void *port)
{
    event_tap *t = as_tap(port);
    return t && t->enabled;
}

/* one tap callback, run on the tap's run loop */
typedef struct { rl_work w; event_tap *tap; cg_event *event; void *result; } tap_work;

static void tap_work_run(rl_work *w)
{
    tap_work *tw = (tap_work *)w;
    tw->result = tw->tap->callback(tw->tap, tw->event->type, tw->event, tw->tap->refcon);
}

static void tap_work_release(rl_work *w)
{
    CFRelease(((tap_work *)w)->event);
    free(w);
}

/* passes the event through the enabled taps in order; true when one swallowed it */
static bool run_taps(cg_event *e)
{
    event_tap *list[64];
    int n = 0;
    pthread_mutex_lock(&tap_lock);
    for (event_tap *t = taps; t && n < 64; t = t->next) list[n++] = t;
    pthread_mutex_unlock(&tap_lock);
    bool swallowed = false;
    for (int i = 0; i < n && !swallowed; i++) {
        event_tap *t = list[i];
        if (!t->enabled || !t->runloop || (e->type < 64 && !(t->mask & (1ull << e->type)))) continue;
        tap_work *tw = calloc(1, sizeof *tw);
        tw->w.fn = tap_work_run;
        tw->w.release = tap_work_release;
        tw->w.refs = 1;
        tw->tap = t;
        tw->event = CFRetain(e);
        if (cf_runloop_perform(t->runloop, &tw->w, 1) && !tw->result && !(t->options & 1)) swallowed = true;
        rl_work_unref(&tw->w);
    }
    return swallowed;
}

static int posted(cg_event *e)
{
    if (!run_taps(e)) return 0;
    rbx_output("swallowed posted type=%u code=%lld user=0x%llX", e->type, (long long)e->ifield[F_KEYCODE],
               (unsigned long long)e->ifield[F_USER_DATA]);
    return 1;
}

int CGWarpMouseCursorPosition(CGPoint p)
{
    cg_cursor_set(p);
    rbx_output("mouse warp x=%ld y=%ld", (long)p.x, (long)p.y);
    return 0;
}

/* ---- input ---- */
static uint64_t flags;          /* modifier flags now, from the modifier keys of the input */
static int held_modifiers[16];  /* how many keys hold each modifier bit (bits 16-23 + index) */
static unsigned held_buttons;   /* bit n: button n is down */

/* kVK code of a modifier key -> its CGEventFlags bit and its HID usage */
static bool modifier_of(long code, uint64_t *flag, uint32_t *usage)
{
    switch (code) {
    case 0x37: *flag = 0x100000; *usage = 0xE3; return true;   /* left command */
    case 0x36: *flag = 0x100000; *usage = 0xE7; return true;   /* right command */
    case 0x38: *flag = 0x20000; *usage = 0xE1; return true;    /* left shift */
    case 0x3C: *flag = 0x20000; *usage = 0xE5; return true;    /* right shift */
    case 0x3A: *flag = 0x80000; *usage = 0xE2; return true;    /* left option */
    case 0x3D: *flag = 0x80000; *usage = 0xE6; return true;    /* right option */
    case 0x3B: *flag = 0x40000; *usage = 0xE0; return true;    /* left control */
    case 0x3E: *flag = 0x40000; *usage = 0xE4; return true;    /* right control */
    case 0x3F: *flag = 0x800000; *usage = 0x03; return true;   /* fn (vendor page on real keyboards) */
    case 0x39: *flag = 0x10000; *usage = 0x39; return true;    /* caps lock */
    }
    return false;
}

static int flag_index(uint64_t flag)
{
    int i = 0;
    while (flag > 0x10000) { flag >>= 1; i++; }
    return i;
}

/* keeps p inside the bounds of the screens of RBX_STUB_SCREENS ("x,y,width,height;...") */
static CGPoint clamp_to_screens(CGPoint p)
{
    const char *env = getenv("RBX_STUB_SCREENS");
    char *spec = strdup(env && *env ? env : "0,0,1920,1080");
    double l = 0, t = 0, r = 1920, b = 1080;
    int count = 0;
    for (char *save = NULL, *part = strtok_r(spec, ";", &save); part; part = strtok_r(NULL, ";", &save)) {
        double x, y, w, h;
        if (sscanf(part, "%lf,%lf,%lf,%lf", &x, &y, &w, &h) != 4) continue;
        if (!count++) { l = x; t = y; r = x + w; b = y + h; continue; }
        if (x < l) l = x;
        if (y < t) t = y;
        if (x + w > r) r = x + w;
        if (y + h > b) b = y + h;
    }
    free(spec);
    if (p.x < l) p.x = l;
    if (p.x > r - 1) p.x = r - 1;
    if (p.y < t) p.y = t;
    if (p.y > b - 1) p.y = b - 1;
    return p;
}

static const uint32_t prefer_keyboard[2] = { 6, 7 }, prefer_mouse[2] = { 2, 1 };

/* one line of the input: HID values, then the event through the taps */
static void input_line(char *line)
{
    char what[16] = "", dev[64] = "", a[32] = "", b[32] = "";
    int n = sscanf(line, "%15s %63s %31s %31s", what, dev, a, b);
    if (n < 3) return;
    bool is_key = !strcmp(what, "key");
    void *device = strcmp(dev, "-") ? hid_device_find(dev, is_key ? prefer_keyboard : prefer_mouse) : NULL;
    uint32_t page[2], usage[2];
    int64_t value[2];
    int values = 0;
    cg_event *e = NULL;
    CGPoint cursor = cg_cursor_get();

    if (is_key && n == 4) {
        long code = strtol(a, NULL, 0);
        bool down = !strcmp(b, "down");
        uint64_t flag;
        uint32_t hid_usage = (uint32_t)code;
        if (modifier_of(code, &flag, &hid_usage)) {
            if (code == 0x39) {
                if (!down) return;     /* caps lock: one flags-changed event a press */
                flags ^= flag;
            } else {
                int *held = &held_modifiers[flag_index(flag)];
                *held += down ? 1 : (*held > 0 ? -1 : 0);
                if (*held) flags |= flag; else flags &= ~flag;
            }
            e = cg_event_new(12, cursor);
        } else {
            e = cg_event_new(down ? 10 : 11, cursor);
        }
        e->flags = flags;
        e->ifield[F_KEYCODE] = e->dfield[F_KEYCODE] = code;
        page[0] = 7; usage[0] = hid_usage; value[0] = down; values = 1;
    } else if (!strcmp(what, "button") && n == 4) {
        int button = !strcmp(a, "left") ? 0 : !strcmp(a, "right") ? 1 : !strcmp(a, "middle") ? 2
                   : !strcmp(a, "back") ? 3 : !strcmp(a, "forward") ? 4 : atoi(a);
        if (button < 0 || button > 31) return;
        bool down = !strcmp(b, "down");
        uint32_t type = button == 0 ? (down ? 1 : 2) : button == 1 ? (down ? 3 : 4) : (down ? 25 : 26);
        if (down) held_buttons |= 1u << button; else held_buttons &= ~(1u << button);
        e = cg_event_new(type, cursor);
        e->flags = flags;
        e->ifield[F_BUTTON] = e->dfield[F_BUTTON] = button;
        e->ifield[F_CLICK_STATE] = e->dfield[F_CLICK_STATE] = 1;
        page[0] = 9; usage[0] = button + 1; value[0] = down; values = 1;
    } else if (!strcmp(what, "move") && n == 4) {
        long dx = strtol(a, NULL, 0), dy = strtol(b, NULL, 0);
        CGPoint to = { cursor.x + dx, cursor.y + dy };
        to = clamp_to_screens(to);
        cg_cursor_set(to);     /* as on macOS, the cursor moves before the taps see the event */
        uint32_t type = held_buttons & 1 ? 6 : held_buttons & 2 ? 7 : held_buttons ? 27 : 5;
        e = cg_event_new(type, to);
        e->flags = flags;
        e->ifield[F_DELTA_X] = e->dfield[F_DELTA_X] = dx;
        e->ifield[F_DELTA_Y] = e->dfield[F_DELTA_Y] = dy;
        page[0] = 1; usage[0] = 0x30; value[0] = dx;
        page[1] = 1; usage[1] = 0x31; value[1] = dy;
        values = 2;
    } else if (!strcmp(what, "scroll")) {
        long lines = strtol(a, NULL, 0);
        bool horizontal = n == 4 && !strcmp(b, "h");
        e = cg_event_new(22, cursor);
        e->flags = flags;
        /* CG: wheel 1 > 0 scrolls up, wheel 2 > 0 scrolls left */
        e->ifield[horizontal ? F_WHEEL2 : F_WHEEL1] = horizontal ? -lines : lines;
        e->dfield[horizontal ? F_WHEEL2 : F_WHEEL1] = horizontal ? -lines : lines;
        page[0] = horizontal ? 0x0C : 1; usage[0] = horizontal ? 0x238 : 0x38; value[0] = lines; values = 1;
    } else {
        return;
    }
    if (device) hid_deliver_values(device, values, page, usage, value);
    bool swallowed = run_taps(e);
    CFRelease(e);
    rbx_output("%s %s", swallowed ? "swallowed" : "delivered", line);
}

static void *read_input(void *arg)
{
    (void)arg;
    char path[1024] = "", pathbuf[1024], pending[4096];
    size_t used = 0;
    int fd = -1;
    ino_t inode = 0;
    for (;;) {
        const char *want = rbx_stub_path("RBX_STUB_INPUT", "rbx-stub-input", pathbuf, sizeof pathbuf);
        if (strcmp(want, path)) {       /* another file named: start over with it */
            if (fd >= 0) close(fd);
            fd = -1;
            snprintf(path, sizeof path, "%s", want);
            used = 0;
        }
        struct stat st;
        if (fd >= 0 && stat(path, &st) == 0 && st.st_ino != inode) {   /* replaced: read the new one */
            close(fd);
            fd = -1;
            used = 0;
        }
        if (fd < 0) {
            fd = open(path, O_RDONLY | O_NONBLOCK);
            if (fd < 0) { usleep(20000); continue; }
            struct stat fst;
            fstat(fd, &fst);
            inode = fst.st_ino;
        }
        ssize_t got = read(fd, pending + used, sizeof pending - 1 - used);
        if (got <= 0) { usleep(20000); continue; }
        used += got;
        pending[used] = 0;
        char *start = pending, *nl;
        while ((nl = strchr(start, '\n'))) {
            *nl = 0;
            while (*start == ' ' || *start == '\t') start++;
            size_t len = strlen(start);
            while (len && (start[len - 1] == '\r' || start[len - 1] == ' ')) start[--len] = 0;
            if (*start && *start != '#') input_line(start);
            start = nl + 1;
        }
        used -= start - pending;
        memmove(pending, start, used);
        if (used == sizeof pending - 1) used = 0;   /* a line longer than the buffer: dropped */
    }
    return NULL;
}

static void start_reader(void)
{
    pthread_t t;
    pthread_create(&t, NULL, read_input, NULL);
    pthread_detach(t);
}

void rbx_input_start(void)
{
    static pthread_once_t once = PTHREAD_ONCE_INIT;
    pthread_once(&once, start_reader);
}
