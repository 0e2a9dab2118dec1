/* Stand-in for the IOKit HID manager and device calls the code makes (IOHIDManagerCreate/SetDeviceMatching/
 * Open/CopyDevices/ScheduleWithRunLoop, its device matching, removal and input value callbacks,
 * IOHIDDeviceGetProperty/Open/Close, IOHIDValueGet*, IOHIDElementGet*) and for CoreFoundation's CFSet
 * (CFSetGetCount, CFSetGetValues), part of the one macOS stand-in library.
 *
 * The devices are the lines of a plain device file, $RBX_STUB_DEVICES (default $TMPDIR/rbx-stub-devices,
 * TMPDIR default /tmp), read at every call:
 *     # vid    pid    usagePage usage product            manufacturer serial  [key=value ...]
 *     0x3151   0x4011 1         2     "Stand-in Mouse"   "RenmeBex"   M0001
 *     0x3151   0x4015 1         6     "Stand-in Keyboard" RenmeBex    K0001   in=8 out=1
 * Numbers are hex (0x...) or decimal; words with spaces go in double quotes; "-" is an absent string.
 * Optional keys: in, out, feature (MaxInput/Output/FeatureReportSize), interface (HIDInterfaceID),
 * version (VersionNumber), location (LocationID); each defaults to 0. A null matching dictionary (the only
 * one the code passes) matches every device; a dictionary is not looked into.
 * A scheduled manager with device matching or removal callbacks gets them for the devices present when it is
 * scheduled and, from then on, whenever lines are added to or taken from the file (checked every 50 ms).
 * Input values come from the input file of eventtap.c (hid_deliver_values). */
#include "cf.h"
#include <ctype.h>
#include <pthread.h>
#include <stdbool.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

/* ---- CFSet ---- */
typedef struct { cf_obj base; long count; void **values; } cf_set;

static void set_destroy(cf_obj *o)
{
    cf_set *s = (cf_set *)o;
    for (long i = 0; i < s->count; i++) CFRelease(s->values[i]);
    free(s->values);
}

long CFSetGetCount(const void *p)
{
    const cf_set *s = p;
    return (s && s->base.magic == CF_MAGIC && s->base.type_id == CF_TYPE_SET) ? s->count : 0;
}

void CFSetGetValues(const void *p, const void **values)
{
    const cf_set *s = p;
    if (!s || s->base.magic != CF_MAGIC || s->base.type_id != CF_TYPE_SET || !values) return;
    memcpy(values, s->values, sizeof(void *) * s->count);
}

/* ---- devices ---- */
enum { P_VENDOR, P_PRODUCT_ID, P_PAGE, P_USAGE, P_IN, P_OUT, P_FEATURE, P_INTERFACE, P_VERSION, P_LOCATION,
       P_PRODUCT, P_MANUFACTURER, P_SERIAL, P_COUNT };
static const char *const prop_names[P_COUNT] = {
    "VendorID", "ProductID", "PrimaryUsagePage", "PrimaryUsage", "MaxInputReportSize", "MaxOutputReportSize",
    "MaxFeatureReportSize", "HIDInterfaceID", "VersionNumber", "LocationID", "Product", "Manufacturer",
    "SerialNumber" };

typedef struct hid_device {
    cf_obj base;
    char key[768];              /* the device's line, normalised: same line, same device object */
    long num[P_PRODUCT];        /* numeric properties */
    void *prop[P_COUNT];        /* the property objects handed out (borrowed by the caller) */
} hid_device;

static pthread_mutex_t dev_lock = PTHREAD_MUTEX_INITIALIZER;
static hid_device **known_devices;  /* every device object made; kept for the life of the process */
static int known_count;

const char *rbx_stub_path(const char *env, const char *name, char *buf, size_t size)
{
    const char *p = getenv(env);
    if (p && *p) return p;
    const char *tmp = getenv("TMPDIR");
    snprintf(buf, size, "%s/%s", tmp && *tmp ? tmp : "/tmp", name);
    return buf;
}

/* next word of a line: quoted, bare, or NULL at the end */
static char *next_word(char **s)
{
    char *p = *s;
    while (*p && isspace((unsigned char)*p)) p++;
    if (!*p || *p == '#') return NULL;
    char *w;
    if (*p == '"') {
        w = ++p;
        while (*p && *p != '"') p++;
    } else {
        w = p;
        while (*p && !isspace((unsigned char)*p)) p++;
    }
    if (*p) *p++ = 0;
    *s = p;
    return w;
}

static hid_device *device_for_line(const char *line)
{
    char buf[1024], key[768] = "";
    snprintf(buf, sizeof buf, "%s", line);
    char *s = buf, *w[7];
    for (int i = 0; i < 7; i++)
        if (!(w[i] = next_word(&s))) return NULL;
    long num[P_PRODUCT] = { 0 };
    for (int i = 0; i < 4; i++) num[i] = strtol(w[i], NULL, 0);
    for (char *kv; (kv = next_word(&s));) {
        char *eq = strchr(kv, '=');
        if (!eq) continue;
        *eq = 0;
        static const char *const keys[] = { "in", "out", "feature", "interface", "version", "location" };
        for (int i = 0; i < 6; i++)
            if (!strcmp(kv, keys[i])) num[P_IN + i] = strtol(eq + 1, NULL, 0);
    }
    for (int i = 0; i < P_PRODUCT; i++) {
        size_t n = strlen(key);
        snprintf(key + n, sizeof key - n, "%ld|", num[i]);
    }
    for (int i = 4; i < 7; i++) {
        size_t n = strlen(key);
        snprintf(key + n, sizeof key - n, "%s|", w[i]);
    }
    for (int i = 0; i < known_count; i++)
        if (!strcmp(known_devices[i]->key, key)) return known_devices[i];
    hid_device *d = cf_new(sizeof(hid_device), CF_TYPE_HID_DEVICE, NULL);
    strcpy(d->key, key);
    memcpy(d->num, num, sizeof num);
    for (int i = 0; i < P_PRODUCT; i++) d->prop[i] = cf_number_make(num[i]);
    for (int i = 0; i < 3; i++)
        d->prop[P_PRODUCT + i] = strcmp(w[4 + i], "-") ? cf_string_make(w[4 + i]) : NULL;
    known_devices = realloc(known_devices, sizeof(void *) * (known_count + 1));
    known_devices[known_count++] = d;
    return d;
}

/* the devices of the device file now, in file order (malloc'ed array; the objects are borrowed) */
static int load_devices(hid_device ***out)
{
    char pathbuf[1024], line[1024];
    FILE *f = fopen(rbx_stub_path("RBX_STUB_DEVICES", "rbx-stub-devices", pathbuf, sizeof pathbuf), "r");
    int count = 0;
    hid_device **list = NULL;
    if (f) {
        pthread_mutex_lock(&dev_lock);
        while (fgets(line, sizeof line, f)) {
            hid_device *d = device_for_line(line);
            if (!d) continue;
            list = realloc(list, sizeof(void *) * (count + 1));
            list[count++] = d;
        }
        pthread_mutex_unlock(&dev_lock);
        fclose(f);
    }
    *out = list;
    return count;
}

static hid_device *as_device(void *p)
{
    hid_device *d = p;
    return (d && d->base.magic == CF_MAGIC && d->base.type_id == CF_TYPE_HID_DEVICE) ? d : NULL;
}

void *IOHIDDeviceGetProperty(void *device, const void *key)
{
    hid_device *d = as_device(device);
    const char *name = cf_string_text(key);
    if (!d || !name) return NULL;
    for (int i = 0; i < P_COUNT; i++)
        if (!strcmp(name, prop_names[i])) return d->prop[i];
    return NULL;
}

int IOHIDDeviceOpen(void *device, uint32_t options)
{
    (void)options;
    return as_device(device) ? 0 : (int)0xE00002C2;   /* kIOReturnBadArgument */
}

int IOHIDDeviceClose(void *device, uint32_t options)
{
    return IOHIDDeviceOpen(device, options);
}

void *hid_device_find(const char *spec, const uint32_t prefer[2])
{
    hid_device **list, *found = NULL;
    int count = load_devices(&list);
    char *end;
    long index = strtol(spec, &end, 10);
    if (*spec && !*end) {
        if (index >= 0 && index < count) found = list[index];
    } else {
        long vid = strtol(spec, &end, 16), pid = *end == ':' ? strtol(end + 1, NULL, 16) : -1;
        for (int i = 0; i < count; i++) {
            hid_device *d = list[i];
            if (d->num[P_VENDOR] != vid || d->num[P_PRODUCT_ID] != pid) continue;
            bool preferred = d->num[P_PAGE] == 1 && (d->num[P_USAGE] == prefer[0] || d->num[P_USAGE] == prefer[1]);
            if (preferred) { found = d; break; }
            if (!found) found = d;
        }
    }
    free(list);
    return found;
}

/* ---- manager ---- */
typedef void (*device_callback)(void *context, int result, void *sender, void *device);
typedef void (*value_callback)(void *context, int result, void *sender, void *value);

typedef struct hid_manager {
    cf_obj base;
    device_callback matching, removal;
    void *matching_ctx, *removal_ctx;
    value_callback value;
    void *value_ctx;
    void *runloop;
    hid_device **present;       /* the devices last reported to the matching/removal callbacks */
    int present_count;
    struct hid_manager *next;
} hid_manager;

static pthread_mutex_t mgr_lock = PTHREAD_MUTEX_INITIALIZER;
static hid_manager *scheduled;  /* scheduled managers (each holds a reference while in this list) */

static hid_manager *as_manager(void *p)
{
    hid_manager *m = p;
    return (m && m->base.magic == CF_MAGIC && m->base.type_id == CF_TYPE_HID_MANAGER) ? m : NULL;
}

static void manager_destroy(cf_obj *o)
{
    free(((hid_manager *)o)->present);
}

void *IOHIDManagerCreate(void *allocator, uint32_t options)
{
    (void)allocator; (void)options;
    return cf_new(sizeof(hid_manager), CF_TYPE_HID_MANAGER, manager_destroy);
}

void IOHIDManagerSetDeviceMatching(void *manager, void *matching)
{
    (void)manager; (void)matching;
}

int IOHIDManagerOpen(void *manager, uint32_t options)
{
    (void)options;
    return as_manager(manager) ? 0 : (int)0xE00002C2;
}

int IOHIDManagerClose(void *manager, uint32_t options)
{
    return IOHIDManagerOpen(manager, options);
}

void *IOHIDManagerCopyDevices(void *manager)
{
    if (!as_manager(manager)) return NULL;
    hid_device **list;
    int count = load_devices(&list);
    if (!count) return NULL;     /* as IOKit: no set when nothing matches */
    cf_set *s = cf_new(sizeof(cf_set), CF_TYPE_SET, set_destroy);
    s->values = malloc(sizeof(void *) * count);
    for (int i = 0; i < count; i++) {
        bool dup = false;       /* a set holds each device once */
        for (long j = 0; j < s->count; j++) dup |= s->values[j] == list[i];
        if (!dup) s->values[s->count++] = CFRetain(list[i]);
    }
    free(list);
    return s;
}

void IOHIDManagerRegisterDeviceMatchingCallback(void *manager, device_callback cb, void *context)
{
    hid_manager *m = as_manager(manager);
    if (m) { m->matching = cb; m->matching_ctx = context; }
}

void IOHIDManagerRegisterDeviceRemovalCallback(void *manager, device_callback cb, void *context)
{
    hid_manager *m = as_manager(manager);
    if (m) { m->removal = cb; m->removal_ctx = context; }
}

void IOHIDManagerRegisterInputValueCallback(void *manager, value_callback cb, void *context)
{
    hid_manager *m = as_manager(manager);
    if (m) { m->value = cb; m->value_ctx = context; }
    if (m && m->runloop && cb) rbx_input_start();
}

/* one matching or removal callback, run on the manager's run loop */
typedef struct { rl_work w; hid_manager *m; hid_device *d; bool added; } device_work;

static void device_work_run(rl_work *w)
{
    device_work *dw = (device_work *)w;
    device_callback cb = dw->added ? dw->m->matching : dw->m->removal;
    if (cb) cb(dw->added ? dw->m->matching_ctx : dw->m->removal_ctx, 0, dw->m, dw->d);
}

static void device_work_release(rl_work *w)
{
    CFRelease(((device_work *)w)->m);
    free(w);
}

static void post_device(hid_manager *m, hid_device *d, bool added)
{
    device_work *dw = calloc(1, sizeof *dw);
    dw->w.fn = device_work_run;
    dw->w.release = device_work_release;
    dw->w.refs = 1;
    dw->m = CFRetain(m);
    dw->d = d;
    dw->added = added;
    cf_runloop_perform(m->runloop, &dw->w, 0);
    rl_work_unref(&dw->w);
}

static bool contains(hid_device **list, int count, hid_device *d)
{
    for (int i = 0; i < count; i++)
        if (list[i] == d) return true;
    return false;
}

/* compares the device file with what each scheduled manager was last told, and tells the difference */
static void check_devices(void)
{
    hid_device **now;
    int count = load_devices(&now);
    pthread_mutex_lock(&mgr_lock);
    for (hid_manager *m = scheduled; m; m = m->next) {
        if (!m->matching && !m->removal) continue;
        for (int i = 0; i < m->present_count; i++)
            if (!contains(now, count, m->present[i])) post_device(m, m->present[i], false);
        for (int i = 0; i < count; i++)
            if (!contains(m->present, m->present_count, now[i]) && !contains(now, i, now[i]))
                post_device(m, now[i], true);
        free(m->present);
        m->present = malloc(sizeof(void *) * (count ? count : 1));
        memcpy(m->present, now, sizeof(void *) * count);
        m->present_count = count;
    }
    pthread_mutex_unlock(&mgr_lock);
    free(now);
}

static void *watch_devices(void *arg)
{
    (void)arg;
    for (;;) {
        check_devices();
        usleep(50000);
    }
    return NULL;
}

static void start_watch(void)
{
    pthread_t t;
    pthread_create(&t, NULL, watch_devices, NULL);
    pthread_detach(t);
}

void IOHIDManagerScheduleWithRunLoop(void *manager, void *runloop, const void *mode)
{
    (void)mode;     /* the stand-in's run loops run every mode */
    hid_manager *m = as_manager(manager);
    if (!m || !runloop || m->runloop) return;
    m->runloop = runloop;
    pthread_mutex_lock(&mgr_lock);
    m->next = scheduled;
    scheduled = CFRetain(m);
    pthread_mutex_unlock(&mgr_lock);
    if (m->matching || m->removal) {
        static pthread_once_t once = PTHREAD_ONCE_INIT;
        check_devices();
        pthread_once(&once, start_watch);
    }
    if (m->value) rbx_input_start();
}

/* ---- input values ---- */
typedef struct { cf_obj base; hid_device *device; uint32_t page, usage; } hid_element;
typedef struct { cf_obj base; hid_element *element; int64_t value; } hid_value;

static void value_destroy(cf_obj *o)
{
    CFRelease(((hid_value *)o)->element);
}

void *IOHIDValueGetElement(void *value)
{
    hid_value *v = value;
    return (v && v->base.magic == CF_MAGIC && v->base.type_id == CF_TYPE_HID_VALUE) ? v->element : NULL;
}

long IOHIDValueGetIntegerValue(void *value)
{
    hid_value *v = value;
    return (v && v->base.magic == CF_MAGIC && v->base.type_id == CF_TYPE_HID_VALUE) ? (long)v->value : 0;
}

static hid_element *as_element(void *p)
{
    hid_element *e = p;
    return (e && e->base.magic == CF_MAGIC && e->base.type_id == CF_TYPE_HID_ELEMENT) ? e : NULL;
}

uint32_t IOHIDElementGetUsagePage(void *element)
{
    hid_element *e = as_element(element);
    return e ? e->page : 0;
}

uint32_t IOHIDElementGetUsage(void *element)
{
    hid_element *e = as_element(element);
    return e ? e->usage : 0;
}

void *IOHIDElementGetDevice(void *element)
{
    hid_element *e = as_element(element);
    return e ? e->device : NULL;
}

/* the values of one input report, handed to one manager's input value callback on its run loop */
typedef struct { rl_work w; hid_manager *m; int count; hid_value *values[8]; } value_work;

static void value_work_run(rl_work *w)
{
    value_work *vw = (value_work *)w;
    for (int i = 0; i < vw->count; i++)
        vw->m->value(vw->m->value_ctx, 0, vw->values[i]->element->device, vw->values[i]);
}

static void value_work_release(rl_work *w)
{
    value_work *vw = (value_work *)w;
    for (int i = 0; i < vw->count; i++) CFRelease(vw->values[i]);
    CFRelease(vw->m);
    free(vw);
}

void hid_deliver_values(void *device, int count, const uint32_t *page, const uint32_t *usage, const int64_t *value)
{
    hid_device *d = as_device(device);
    if (!d) return;
    if (count > 8) count = 8;
    pthread_mutex_lock(&mgr_lock);
    int n = 0;
    hid_manager *targets[32];
    for (hid_manager *m = scheduled; m && n < 32; m = m->next)
        if (m->value) targets[n++] = CFRetain(m);
    pthread_mutex_unlock(&mgr_lock);
    for (int t = 0; t < n; t++) {
        value_work *vw = calloc(1, sizeof *vw);
        vw->w.fn = value_work_run;
        vw->w.release = value_work_release;
        vw->w.refs = 1;
        vw->m = targets[t];
        for (int i = 0; i < count; i++) {
            hid_element *e = cf_new(sizeof(hid_element), CF_TYPE_HID_ELEMENT, NULL);
            e->device = d;
            e->page = page[i];
            e->usage = usage[i];
            hid_value *v = cf_new(sizeof(hid_value), CF_TYPE_HID_VALUE, value_destroy);
            v->element = e;
            v->value = value[i];
            vw->values[vw->count++] = v;
        }
        /* waited for, so the values reach the program before the event they belong to */
        cf_runloop_perform(targets[t]->runloop, &vw->w, 1);
        rl_work_unref(&vw->w);
    }
}
