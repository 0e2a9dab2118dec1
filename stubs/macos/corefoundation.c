/* Stand-in for the CoreFoundation object basics the code calls (CFRelease, CFGetTypeID, CFString,
 * CFNumber), part of the one macOS stand-in library. Objects live in this process's memory. */
#include "cf.h"
#include <stdlib.h>
#include <string.h>
#include <stdbool.h>

void *cf_new(size_t size, uint32_t type_id, void (*destroy)(cf_obj *))
{
    cf_obj *o = calloc(1, size);
    o->magic = CF_MAGIC;
    o->type_id = type_id;
    o->refcount = 1;
    o->destroy = destroy;
    return o;
}

static cf_obj *as_obj(const void *p)
{
    cf_obj *o = (cf_obj *)p;
    return (o && o->magic == CF_MAGIC) ? o : NULL;
}

void *CFRetain(void *p)
{
    cf_obj *o = as_obj(p);
    if (o) __sync_add_and_fetch(&o->refcount, 1);
    return p;
}

void CFRelease(void *p)
{
    cf_obj *o = as_obj(p);
    if (!o || __sync_sub_and_fetch(&o->refcount, 1) > 0) return;
    if (o->destroy) o->destroy(o);
    o->magic = 0;
    free(o);
}

unsigned long CFGetTypeID(const void *p)
{
    cf_obj *o = as_obj(p);
    return o ? o->type_id : 0;
}

/* ---- CFString ---- */
typedef struct { cf_obj base; char *text; } cf_string;

static void string_destroy(cf_obj *o) { free(((cf_string *)o)->text); }

void *cf_string_make(const char *text)
{
    cf_string *s = cf_new(sizeof(cf_string), CF_TYPE_STRING, string_destroy);
    s->text = strdup(text ? text : "");
    return s;
}

const char *cf_string_text(const void *p)
{
    cf_obj *o = as_obj(p);
    return (o && o->type_id == CF_TYPE_STRING) ? ((cf_string *)o)->text : NULL;
}

unsigned long CFStringGetTypeID(void) { return CF_TYPE_STRING; }

void *CFStringCreateWithCString(void *alloc, const char *text, uint32_t encoding)
{
    (void)alloc; (void)encoding;
    return text ? cf_string_make(text) : NULL;
}

bool CFStringGetCString(const void *str, char *buffer, long size, uint32_t encoding)
{
    (void)encoding;
    const char *t = cf_string_text(str);
    if (!t || !buffer || (long)strlen(t) + 1 > size) return false;
    strcpy(buffer, t);
    return true;
}

/* ---- CFNumber: kept as a 64-bit integer and a double ---- */
typedef struct { cf_obj base; int64_t i; double d; } cf_number;

enum { kCFNumberSInt8Type = 1, kCFNumberSInt16Type = 2, kCFNumberSInt32Type = 3, kCFNumberSInt64Type = 4,
       kCFNumberFloat32Type = 5, kCFNumberFloat64Type = 6, kCFNumberCharType = 7, kCFNumberShortType = 8,
       kCFNumberIntType = 9, kCFNumberLongType = 10, kCFNumberLongLongType = 11, kCFNumberFloatType = 12,
       kCFNumberDoubleType = 13 };

static size_t number_size(long type)
{
    switch (type) {
    case kCFNumberSInt8Type: case kCFNumberCharType: return 1;
    case kCFNumberSInt16Type: case kCFNumberShortType: return 2;
    case kCFNumberSInt32Type: case kCFNumberIntType: case kCFNumberFloat32Type: case kCFNumberFloatType: return 4;
    default: return 8;
    }
}

static bool number_is_float(long type)
{
    return type == kCFNumberFloat32Type || type == kCFNumberFloat64Type || type == kCFNumberFloatType || type == kCFNumberDoubleType;
}

void *cf_number_make(int64_t value)
{
    cf_number *n = cf_new(sizeof(cf_number), CF_TYPE_NUMBER, NULL);
    n->i = value;
    n->d = (double)value;
    return n;
}

void *CFNumberCreate(void *alloc, long type, const void *value)
{
    (void)alloc;
    cf_number *n = cf_new(sizeof(cf_number), CF_TYPE_NUMBER, NULL);
    if (number_is_float(type)) {
        n->d = number_size(type) == 4 ? *(const float *)value : *(const double *)value;
        n->i = (int64_t)n->d;
    } else {
        switch (number_size(type)) {
        case 1: n->i = *(const int8_t *)value; break;
        case 2: n->i = *(const int16_t *)value; break;
        case 4: n->i = *(const int32_t *)value; break;
        default: n->i = *(const int64_t *)value; break;
        }
        n->d = (double)n->i;
    }
    return n;
}

bool CFNumberGetValue(const void *num, long type, void *out)
{
    cf_obj *o = as_obj(num);
    if (!o || o->type_id != CF_TYPE_NUMBER || !out) return false;
    cf_number *n = (cf_number *)o;
    if (number_is_float(type)) {
        if (number_size(type) == 4) *(float *)out = (float)n->d; else *(double *)out = n->d;
    } else {
        switch (number_size(type)) {
        case 1: *(int8_t *)out = (int8_t)n->i; break;
        case 2: *(int16_t *)out = (int16_t)n->i; break;
        case 4: *(int32_t *)out = (int32_t)n->i; break;
        default: *(int64_t *)out = n->i; break;
        }
    }
    return true;
}

unsigned long CFNumberGetTypeID(void) { return CF_TYPE_NUMBER; }
