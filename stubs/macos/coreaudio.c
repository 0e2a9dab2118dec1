/* Stand-in for the CoreAudio calls the code makes (AudioObjectGetPropertyData,
 * AudioObjectAddPropertyListener), part of the one macOS stand-in library: the default input device
 * and its mute state come from a plain file named by RBX_STUB_AUDIO (default /tmp/rbx-stub/audio)
 * holding "<default input device id> <mute 0|1>". No file means no default input device (id 0).
 * A listener thread rereads the file every 50 ms and calls the listeners registered for the
 * default input device ('dIn ' on the system object) or a device's mute ('mute') when it changes. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <pthread.h>
#include <stdbool.h>
#include <unistd.h>

typedef uint32_t AudioObjectID;
typedef struct { uint32_t mSelector, mScope, mElement; } AudioObjectPropertyAddress;
typedef int32_t (*AudioObjectPropertyListenerProc)(AudioObjectID, uint32_t, const AudioObjectPropertyAddress *, void *);

#define SYSTEM_OBJECT 1u
#define SEL_DEFAULT_INPUT 0x64496E20u /* 'dIn ' */
#define SEL_MUTE 0x6D757465u          /* 'mute' */
#define ERR_UNKNOWN_PROPERTY 0x77686F3F /* 'who?' */
#define ERR_BAD_OBJECT 0x216F626A       /* '!obj' */
#define ERR_BAD_SIZE 0x2173697A         /* '!siz' */

typedef struct listener {
    AudioObjectID object;
    AudioObjectPropertyAddress address;
    AudioObjectPropertyListenerProc proc;
    void *data;
    struct listener *next;
} listener;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static listener *listeners;
static int watching;

/* false while the file is there but holds no device yet (being rewritten); no file is no device */
static bool read_state(uint32_t *device, uint32_t *mute)
{
    const char *path = getenv("RBX_STUB_AUDIO");
    FILE *f = fopen(path && *path ? path : "/tmp/rbx-stub/audio", "r");
    unsigned d = 0, m = 0;
    bool read = true;
    if (f) {
        if (fscanf(f, "%u %u", &d, &m) < 1) { d = 0; read = false; }
        fclose(f);
    }
    *device = d;
    *mute = m ? 1 : 0;
    return read;
}

int32_t AudioObjectGetPropertyData(AudioObjectID object, const AudioObjectPropertyAddress *address,
                                   uint32_t qualifier_size, const void *qualifier, uint32_t *size, void *out)
{
    (void)qualifier_size; (void)qualifier;
    uint32_t device, mute;
    if (!address || !size || !out) return ERR_UNKNOWN_PROPERTY;
    if (*size < sizeof(uint32_t)) return ERR_BAD_SIZE;
    read_state(&device, &mute);
    if (object == SYSTEM_OBJECT && address->mSelector == SEL_DEFAULT_INPUT) {
        *(uint32_t *)out = device;
    } else if (address->mSelector == SEL_MUTE) {
        if (device == 0 || object != device) return ERR_BAD_OBJECT;
        *(uint32_t *)out = mute;
    } else {
        return ERR_UNKNOWN_PROPERTY;
    }
    *size = sizeof(uint32_t);
    return 0;
}

static void notify(uint32_t selector, AudioObjectID object)
{
    pthread_mutex_lock(&lock);
    listener *l = listeners;
    pthread_mutex_unlock(&lock);
    for (; l; l = l->next)
        if (l->address.mSelector == selector && l->object == object)
            l->proc(object, 1, &l->address, l->data);
}

static void *watch(void *arg)
{
    (void)arg;
    uint32_t device, mute, last_device, last_mute;
    read_state(&last_device, &last_mute);
    for (;;) {
        usleep(50 * 1000);
        if (!read_state(&device, &mute)) continue;
        if (device != last_device) notify(SEL_DEFAULT_INPUT, SYSTEM_OBJECT);
        else if (mute != last_mute && device != 0) notify(SEL_MUTE, device);
        last_device = device;
        last_mute = mute;
    }
    return NULL;
}

int32_t AudioObjectAddPropertyListener(AudioObjectID object, const AudioObjectPropertyAddress *address,
                                       AudioObjectPropertyListenerProc proc, void *data)
{
    if (!address || !proc) return ERR_UNKNOWN_PROPERTY;
    listener *l = calloc(1, sizeof *l);
    l->object = object;
    l->address = *address;
    l->proc = proc;
    l->data = data;
    pthread_mutex_lock(&lock);
    l->next = listeners;   /* listeners are only ever prepended, so a reader can walk the list unlocked */
    listeners = l;
    int start = !watching;
    watching = 1;
    pthread_mutex_unlock(&lock);
    if (start) {
        pthread_t t;
        pthread_create(&t, NULL, watch, NULL);
        pthread_detach(t);
    }
    return 0;
}
