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
#endif
