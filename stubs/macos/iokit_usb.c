/* Stand-in for the IOKit USB device enumeration and device requests Zalmenia.MacOTA.Lib makes
 * (IOServiceMatching, IOServiceGetMatchingServices, IOIteratorNext, IOObjectRelease,
 * IOCreatePlugInInterfaceForService with the IOCFPlugInInterface / IOUSBDeviceInterface vtables,
 * CFUUIDGetConstantUUIDWithBytes, CFUUIDGetUUIDBytes, IOPMAssertionCreateWithName/Release), part of the one
 * macOS stand-in library. The USB devices are the entries of the monitors file (zmonitor.c); a device request
 * on a VIA hub is its vendor I2C bridge: 0x40/B2 (whole write), B7 (start), B8 (middle), B9 (end, stop) with
 * data[0] the slave address on the first part; 0xC0/A3 (whole read), A7, A8, A9 with wIndex the slave. */
#include "cf.h"
#include "zmonitor.h"
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>
#include <pthread.h>

#define kIOReturnSuccess 0
#define kIOReturnError 0xE00002BC
#define kIOReturnNoDevice 0xE00002C0
#define kIOReturnUnsupported 0xE00002C7
#define kIOReturnNotOpen 0xE00002CD

enum { IO_TYPE_MATCHING = CF_TYPE_OTHER + 20, IO_TYPE_ITERATOR, IO_TYPE_USB_SERVICE, IO_TYPE_PLUGIN };

typedef struct { uint8_t b[16]; } CFUUIDBytes;

/* ---- CFUUID: one constant object per distinct 16 bytes ---- */
typedef struct { cf_obj base; CFUUIDBytes bytes; } cf_uuid;
static cf_uuid *g_uuids[32];
static int g_nuuids;
static pthread_mutex_t g_io_lock = PTHREAD_MUTEX_INITIALIZER;

void *CFUUIDGetConstantUUIDWithBytes(void *alloc, uint8_t b0, uint8_t b1, uint8_t b2, uint8_t b3, uint8_t b4,
                                     uint8_t b5, uint8_t b6, uint8_t b7, uint8_t b8, uint8_t b9, uint8_t b10,
                                     uint8_t b11, uint8_t b12, uint8_t b13, uint8_t b14, uint8_t b15)
{
    (void)alloc;
    CFUUIDBytes want = { { b0, b1, b2, b3, b4, b5, b6, b7, b8, b9, b10, b11, b12, b13, b14, b15 } };
    pthread_mutex_lock(&g_io_lock);
    cf_uuid *found = NULL;
    for (int i = 0; i < g_nuuids && !found; i++)
        if (!memcmp(&g_uuids[i]->bytes, &want, sizeof want)) found = g_uuids[i];
    if (!found && g_nuuids < 32) {
        found = cf_new(sizeof(cf_uuid), CF_TYPE_UUID, NULL);
        found->base.refcount = 1 << 30;       /* constant: never freed */
        found->bytes = want;
        g_uuids[g_nuuids++] = found;
    }
    pthread_mutex_unlock(&g_io_lock);
    return found;
}

CFUUIDBytes CFUUIDGetUUIDBytes(void *uuid)
{
    CFUUIDBytes none = { { 0 } };
    cf_obj *o = uuid;
    return (o && o->magic == CF_MAGIC && o->type_id == CF_TYPE_UUID) ? ((cf_uuid *)o)->bytes : none;
}

static const CFUUIDBytes kUserClientType = { { 0x9D, 0xC7, 0xB7, 0x80, 0x9E, 0xC0, 0x11, 0xD4, 0xA5, 0x4F, 0x00, 0x0A, 0x27, 0x05, 0x28, 0x61 } };
static const CFUUIDBytes kCFPlugInInterface = { { 0xC2, 0x44, 0xE8, 0x58, 0x10, 0x9C, 0x11, 0xD4, 0x91, 0xD4, 0x00, 0x50, 0xE4, 0xC6, 0x42, 0x6F } };
static const CFUUIDBytes kUSBDeviceInterface = { { 0x5C, 0x81, 0x87, 0xD0, 0x9E, 0xF3, 0x11, 0xD4, 0x8B, 0x45, 0x00, 0x0A, 0x27, 0x05, 0x28, 0x61 } };

static int uuid_is(void *uuid, const CFUUIDBytes *want)
{
    CFUUIDBytes got = CFUUIDGetUUIDBytes(uuid);
    return !memcmp(&got, want, sizeof got);
}

/* ---- io objects: matching dictionaries, iterators, services; all cf_obj, released by IOObjectRelease ---- */
typedef struct { cf_obj base; char class_name[64]; } io_matching;
typedef struct { cf_obj base; void **items; int count, pos; } io_iterator;
typedef struct { cf_obj base; int index; } io_usb_service;

static void iterator_destroy(cf_obj *o)
{
    io_iterator *it = (io_iterator *)o;
    for (int i = it->pos; i < it->count; i++) CFRelease(it->items[i]);
    free(it->items);
}

void *IOServiceMatching(const char *name)
{
    io_matching *m = cf_new(sizeof(io_matching), IO_TYPE_MATCHING, NULL);
    snprintf(m->class_name, sizeof m->class_name, "%s", name ? name : "");
    return m;
}

/* consumes matching; IOUSBDevice lists one service per device of the monitors file */
int IOServiceGetMatchingServices(void *port, void *matching, void **existing)
{
    (void)port;
    cf_obj *o = matching;
    if (!existing || !o || o->magic != CF_MAGIC || o->type_id != IO_TYPE_MATCHING) return (int)kIOReturnError;
    io_iterator *it = cf_new(sizeof(io_iterator), IO_TYPE_ITERATOR, iterator_destroy);
    if (!strcmp(((io_matching *)o)->class_name, "IOUSBDevice")) {
        int n = zm_load();
        it->items = calloc(n > 0 ? n : 1, sizeof(void *));
        for (int i = 0; i < n; i++) {
            io_usb_service *s = cf_new(sizeof(io_usb_service), IO_TYPE_USB_SERVICE, NULL);
            s->index = i;
            it->items[it->count++] = s;
        }
    }
    CFRelease(matching);
    *existing = it;
    return kIOReturnSuccess;
}

/* next object of any iterator made here (ownership passes to the caller); NULL at the end */
void *IOIteratorNext(void *iterator)
{
    cf_obj *o = iterator;
    if (!o || o->magic != CF_MAGIC || o->type_id != IO_TYPE_ITERATOR) return NULL;
    io_iterator *it = (io_iterator *)o;
    return it->pos < it->count ? it->items[it->pos++] : NULL;
}

int IOObjectRelease(void *object)
{
    cf_obj *o = object;
    if (!o || o->magic != CF_MAGIC) return (int)kIOReturnError;
    CFRelease(object);
    return kIOReturnSuccess;
}

/* ---- the USB device interface: one per device, kept for the life of the process ---- */
typedef struct usb_dev {
    void **vtbl;                /* what IOUSBDeviceInterface ** points at */
    int index, refcount, open;
    uint8_t pending[4096];      /* I2C write transaction left open by B7/B8 */
    int pending_len, pending_open;
    char name[48];
} usb_dev;

static usb_dev g_devs[64];

static usb_dev *dev_of(void *self)
{
    usb_dev *d = self;
    return (d >= g_devs && d < g_devs + 64) ? d : NULL;
}

static zmon *monitor_of(usb_dev *d)
{
    zmon *m = zm_get(d->index);
    return (m && !strcmp(zm_name(m), d->name)) ? m : NULL;
}

static int dev_query(void *self, CFUUIDBytes iid, void **ppv)
{
    usb_dev *d = dev_of(self);
    if (!d || !ppv) return (int)kIOReturnError;
    if (memcmp(&iid, &kUSBDeviceInterface, sizeof iid)) { *ppv = NULL; return (int)0x80000004; } /* E_NOINTERFACE */
    d->refcount++;
    *ppv = d;
    return 0;
}
static uint32_t dev_addref(void *self) { usb_dev *d = dev_of(self); return d ? (uint32_t)++d->refcount : 0; }
static uint32_t dev_release(void *self) { usb_dev *d = dev_of(self); return d && d->refcount > 0 ? (uint32_t)--d->refcount : 0; }
static int dev_open(void *self) { usb_dev *d = dev_of(self); if (!d) return (int)kIOReturnNoDevice; d->open = 1; return 0; }
static int dev_close(void *self) { usb_dev *d = dev_of(self); if (!d || !d->open) return (int)kIOReturnNotOpen; d->open = 0; return 0; }
static int dev_reset(void *self) { usb_dev *d = dev_of(self); if (!d) return (int)kIOReturnNoDevice; d->pending_len = d->pending_open = 0; return 0; }

#define DEV_GETTER(fn, type, expr) \
    static int fn(void *self, type *value) { usb_dev *d = dev_of(self); zmon *m = d ? monitor_of(d) : NULL; \
        if (!m || !value) { return (int)kIOReturnNoDevice; } *value = (expr); return 0; }
DEV_GETTER(dev_class, uint8_t, zm_class(m))
DEV_GETTER(dev_protocol, uint8_t, zm_protocol(m))
DEV_GETTER(dev_vendor, uint16_t, zm_vid(m))
DEV_GETTER(dev_product, uint16_t, zm_pid(m))
DEV_GETTER(dev_release_number, uint16_t, zm_bcd(m))

typedef struct {
    uint8_t bmRequestType, bRequest;
    uint16_t wValue, wIndex, wLength;
    void *pData;
    uint32_t wLenDone;
} IOUSBDevRequest;

static void flush_pending(usb_dev *d, zmon *m)
{
    if (d->pending_open && d->pending_len > 0) zm_i2c_write(m, d->pending[0], d->pending + 1, d->pending_len - 1);
    d->pending_len = d->pending_open = 0;
}

static void append_pending(usb_dev *d, const uint8_t *data, int n)
{
    for (int i = 0; i < n && d->pending_len < (int)sizeof d->pending; i++) d->pending[d->pending_len++] = data[i];
}

/* the VIA hub's vendor I2C bridge */
static int dev_request(void *self, IOUSBDevRequest *req)
{
    usb_dev *d = dev_of(self);
    zmon *m = d ? monitor_of(d) : NULL;
    if (!m || !req) return (int)kIOReturnNoDevice;
    if (zm_hub(m) != ZM_HUB_VIA) return (int)kIOReturnUnsupported;
    uint8_t *data = req->pData;
    int n = req->wLength;
    req->wLenDone = 0;
    if (req->bmRequestType == 0x40) {
        switch (req->bRequest) {
        case 0xB2:
            flush_pending(d, m);
            if (n > 0) zm_i2c_write(m, data[0], data + 1, n - 1);
            break;
        case 0xB7:
            flush_pending(d, m);
            d->pending_open = 1;
            append_pending(d, data, n);
            break;
        case 0xB8: append_pending(d, data, n); break;
        case 0xB9: append_pending(d, data, n); flush_pending(d, m); break;
        default: return (int)kIOReturnUnsupported;
        }
    } else if (req->bmRequestType == 0xC0) {
        switch (req->bRequest) {
        case 0xA3: case 0xA7:
            flush_pending(d, m);
            zm_i2c_read(m, (uint8_t)req->wIndex, 0, 0, data, n, 1);
            break;
        case 0xA8: case 0xA9:
            zm_i2c_read(m, (uint8_t)req->wIndex, 0, 0, data, n, 0);
            break;
        default: return (int)kIOReturnUnsupported;
        }
    } else {
        return (int)kIOReturnUnsupported;
    }
    req->wLenDone = (uint32_t)n;
    return kIOReturnSuccess;
}

static int unsupported(void *self) { (void)self; return (int)kIOReturnUnsupported; }

/* IOUSBDeviceInterface slots, by position (IOKitAPI.IOUSBDeviceInterface) */
static void *g_dev_vtbl[45];

/* ---- the plug-in interface handed out by IOCreatePlugInInterfaceForService ---- */
typedef struct {
    cf_obj base;
    void **vtbl;                /* IOCFPlugInInterface ** points here */
    int index;
} io_plugin;

static io_plugin *plugin_of(void *self)
{
    /* self points at the vtbl field */
    io_plugin *p = (io_plugin *)((char *)self - offsetof(io_plugin, vtbl));
    return (p->base.magic == CF_MAGIC && p->base.type_id == IO_TYPE_PLUGIN) ? p : NULL;
}

static int plugin_query(void *self, CFUUIDBytes iid, void **ppv)
{
    io_plugin *p = plugin_of(self);
    if (!p || !ppv) return (int)kIOReturnError;
    *ppv = NULL;
    if (memcmp(&iid, &kUSBDeviceInterface, sizeof iid)) return (int)0x80000004;
    zmon *m = zm_get(p->index);
    if (!m || p->index >= 64) return (int)kIOReturnNoDevice;
    pthread_mutex_lock(&g_io_lock);
    usb_dev *d = &g_devs[p->index];
    if (!d->vtbl || strcmp(d->name, zm_name(m))) {
        memset(d, 0, sizeof *d);
        d->vtbl = g_dev_vtbl;
        d->index = p->index;
        snprintf(d->name, sizeof d->name, "%s", zm_name(m));
    }
    d->refcount++;
    pthread_mutex_unlock(&g_io_lock);
    *ppv = d;
    return 0;
}
static uint32_t plugin_addref(void *self) { io_plugin *p = plugin_of(self); if (!p) return 0; CFRetain(p); return (uint32_t)p->base.refcount; }
static uint32_t plugin_release(void *self) { io_plugin *p = plugin_of(self); if (!p) return 0; int left = p->base.refcount - 1; CFRelease(p); return (uint32_t)left; }

/* Reserved, QueryInterface, AddRef, Release, Version|Revision, Probe, Start, Stop */
static void *g_plugin_vtbl[9];

static void init_vtables(void)
{
    g_plugin_vtbl[1] = (void *)plugin_query;
    g_plugin_vtbl[2] = (void *)plugin_addref;
    g_plugin_vtbl[3] = (void *)plugin_release;
    g_plugin_vtbl[4] = (void *)(uintptr_t)0x00010001;
    for (int i = 0; i < 45; i++) g_dev_vtbl[i] = (void *)unsupported;
    g_dev_vtbl[0] = NULL;
    g_dev_vtbl[1] = (void *)dev_query;
    g_dev_vtbl[2] = (void *)dev_addref;
    g_dev_vtbl[3] = (void *)dev_release;
    g_dev_vtbl[8] = (void *)dev_open;
    g_dev_vtbl[9] = (void *)dev_close;
    g_dev_vtbl[10] = (void *)dev_class;
    g_dev_vtbl[12] = (void *)dev_protocol;
    g_dev_vtbl[13] = (void *)dev_vendor;
    g_dev_vtbl[14] = (void *)dev_product;
    g_dev_vtbl[15] = (void *)dev_release_number;
    g_dev_vtbl[25] = (void *)dev_reset;
    g_dev_vtbl[26] = (void *)dev_request;
}

int IOCreatePlugInInterfaceForService(void *service, void *pluginType, void *interfaceType, void ***theInterface, int32_t *theScore)
{
    static pthread_once_t once = PTHREAD_ONCE_INIT;
    pthread_once(&once, init_vtables);
    cf_obj *o = service;
    if (!theInterface) return (int)kIOReturnError;
    *theInterface = NULL;
    if (theScore) *theScore = 0;
    if (!o || o->magic != CF_MAGIC || o->type_id != IO_TYPE_USB_SERVICE) return (int)kIOReturnNoDevice;
    if (!uuid_is(pluginType, &kUserClientType) || !uuid_is(interfaceType, &kCFPlugInInterface)) return (int)kIOReturnUnsupported;
    io_plugin *p = cf_new(sizeof(io_plugin), IO_TYPE_PLUGIN, NULL);
    p->vtbl = g_plugin_vtbl;
    p->index = ((io_usb_service *)o)->index;
    *theInterface = (void **)&p->vtbl;
    return kIOReturnSuccess;
}

/* ---- power assertions: ids handed out in order, kept until released ---- */
static uint32_t g_assertions[64];
static uint32_t g_next_assertion = 1;

uint32_t IOPMAssertionCreateWithName(void *type, uint32_t level, void *name, uint32_t *id)
{
    if (!id || !cf_string_text(type) || !cf_string_text(name)) return kIOReturnError;
    if (level != 0 && level != 255) return kIOReturnError;
    pthread_mutex_lock(&g_io_lock);
    uint32_t ret = kIOReturnError;
    for (int i = 0; i < 64; i++) if (!g_assertions[i]) { g_assertions[i] = *id = g_next_assertion++; ret = kIOReturnSuccess; break; }
    pthread_mutex_unlock(&g_io_lock);
    return ret;
}

uint32_t IOPMAssertionRelease(uint32_t id)
{
    uint32_t ret = kIOReturnError;
    pthread_mutex_lock(&g_io_lock);
    for (int i = 0; i < 64; i++) if (id && g_assertions[i] == id) { g_assertions[i] = 0; ret = kIOReturnSuccess; }
    pthread_mutex_unlock(&g_io_lock);
    return ret;
}
