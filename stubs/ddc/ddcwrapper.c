/*
 * Stand-in for lib/ddc/libDDCWrapper.dylib, the display maker's native DDC/CI wrapper used by
 * Zalmenia.MacDDC.Lib (DDCWrapper.cs): Init, RegisterLogCallback, GetDisplayList, GetDisplayName, GetEDID,
 * DDCCommunicationWrite, DDCCommunicationRead.
 *
 * It stands for the monitors described in a plain file, read once on first use: the path in
 * $ZALMENIA_DDC_MONITORS, else the file given at build time (stubs/ddc/monitors.txt). Format: one
 * "[monitor]" line opens each monitor, then "key = value" lines ('#' starts a comment line):
 *   id = 1                   display id (CoreGraphics)
 *   name = AOC Q27G2         the OS display name
 *   edid = 00FFFFFF...       the EDID as hex, or else the fields it is built from:
 *   pnp = AOC  product = 2790 (hex)  serial = 123456  model = Q27G2 (0xFC)  edid_sn = ... (0xFF)
 *   firmware = V1.02         answered to the firmware-version query
 *   sn = AOCQ27G2001234      factory serial, answered to the serial query
 *   caps = (prot(monitor)…)  capabilities string, answered in fragments by offset
 *   vcp 10 = 50 100          VCP code (hex) = current maximum
 *   ext F0 01 02 = 1 3       vendor code (pre2 acode ext, hex) = current maximum
 * Every request frame is checked (length byte 0x80|n, n data bytes, XOR checksum seeded with
 * 0x6E^0x51); reads are answered from the monitor's state as 0x6E, 0x80|n, data, XOR checksum
 * seeded with 0x50; writes (opcode 0x03) change that state. Nothing is written back to the file.
 */
#include <ctype.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#ifndef DEFAULT_MONITORS
#define DEFAULT_MONITORS "monitors.txt"
#endif

typedef struct { uint32_t displayID; intptr_t service; int32_t serviceLocation; uint8_t discouraged;
                 uint8_t dummy; int32_t matchScore; uint16_t address; } Arm64Service;
typedef struct { uint32_t interService; uint32_t displayID; Arm64Service armService; } DisplayService;

typedef void (*LogCallback)(int type, const char *message);
enum { LOG_INFO, LOG_ERROR, LOG_DEBUG };

#define MAX_MON 16
#define MAX_VCP 64
typedef struct { uint8_t code[3]; int ncode; uint16_t cur, max; } Vcp;
typedef struct {
    uint32_t id;
    char name[128], firmware[64], sn[64], caps[1024];
    char pnp[4], model[14], edid_sn[14];
    unsigned product, serial;
    uint8_t edid[512]; int edid_len;
    Vcp vcp[MAX_VCP]; int nvcp;
} Monitor;

static Monitor mons[MAX_MON];
static DisplayService services[MAX_MON];
static int nmons = -1;
static LogCallback logcb;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static void logf_(int type, const char *fmt, ...) __attribute__((format(printf, 2, 3)));
#include <stdarg.h>
static void logf_(int type, const char *fmt, ...)
{
    char buf[512];
    va_list ap;
    va_start(ap, fmt);
    vsnprintf(buf, sizeof buf, fmt, ap);
    va_end(ap);
    if (logcb) logcb(type, buf);
}

static char *trim(char *s)
{
    while (isspace((unsigned char)*s)) s++;
    char *e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1])) *--e = 0;
    return s;
}

/* 18-byte display descriptor with text: 00 00 00 tag 00, up to 13 bytes ended by 0A, padded with spaces */
static void descriptor(uint8_t *d, uint8_t tag, const char *text)
{
    memset(d, 0, 18);
    d[3] = tag;
    if (!text) return;
    size_t n = strlen(text);
    for (size_t i = 0; i < 13; i++) d[5 + i] = i < n ? (uint8_t)text[i] : i == n ? 0x0A : 0x20;
}

static void build_edid(Monitor *m)
{
    uint8_t *e = m->edid;
    static const uint8_t header[8] = {0, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0};
    memset(e, 0, 128);
    memcpy(e, header, 8);
    unsigned id = ((m->pnp[0] - '@') & 31) << 10 | ((m->pnp[1] - '@') & 31) << 5 | ((m->pnp[2] - '@') & 31);
    e[8] = id >> 8; e[9] = id & 0xFF;
    e[10] = m->product & 0xFF; e[11] = m->product >> 8;
    for (int i = 0; i < 4; i++) e[12 + i] = (m->serial >> (8 * i)) & 0xFF;
    e[16] = 1; e[17] = 2024 - 1990; e[18] = 1; e[19] = 4;
    e[20] = 0x80; e[21] = 60; e[22] = 34; e[23] = 120; e[24] = 0x0A;
    for (int i = 38; i < 54; i++) e[i] = 0x01;
    int at = 54;
    if (m->model[0]) { descriptor(e + at, 0xFC, m->model); at += 18; }
    if (m->edid_sn[0]) { descriptor(e + at, 0xFF, m->edid_sn); at += 18; }
    for (; at < 126; at += 18) descriptor(e + at, 0x10, NULL);
    uint8_t sum = 0;
    for (int i = 0; i < 127; i++) sum += e[i];
    e[127] = (uint8_t)(0x100 - sum);
    m->edid_len = 128;
}

static void load(void)
{
    if (nmons >= 0) return;
    nmons = 0;
    const char *path = getenv("ZALMENIA_DDC_MONITORS");
    if (!path || !*path) path = DEFAULT_MONITORS;
    FILE *f = fopen(path, "r");
    if (!f) { logf_(LOG_ERROR, "ddc stand-in: cannot open %s", path); return; }
    char line[2048];
    Monitor *m = NULL;
    while (fgets(line, sizeof line, f)) {
        char *s = trim(line);
        if (!*s || *s == '#') continue;
        if (!strcmp(s, "[monitor]")) {
            if (nmons == MAX_MON) break;
            m = &mons[nmons++];
            memset(m, 0, sizeof *m);
            m->id = nmons;
            continue;
        }
        char *eq = strchr(s, '=');
        if (!m || !eq) continue;
        *eq = 0;
        char *key = trim(s), *val = trim(eq + 1);
        if (!strcmp(key, "id")) m->id = strtoul(val, NULL, 0);
        else if (!strcmp(key, "name")) snprintf(m->name, sizeof m->name, "%s", val);
        else if (!strcmp(key, "firmware")) snprintf(m->firmware, sizeof m->firmware, "%s", val);
        else if (!strcmp(key, "sn")) snprintf(m->sn, sizeof m->sn, "%s", val);
        else if (!strcmp(key, "caps")) snprintf(m->caps, sizeof m->caps, "%s", val);
        else if (!strcmp(key, "pnp")) snprintf(m->pnp, sizeof m->pnp, "%s", val);
        else if (!strcmp(key, "model")) snprintf(m->model, sizeof m->model, "%s", val);
        else if (!strcmp(key, "edid_sn")) snprintf(m->edid_sn, sizeof m->edid_sn, "%s", val);
        else if (!strcmp(key, "product")) m->product = strtoul(val, NULL, 16);
        else if (!strcmp(key, "serial")) m->serial = strtoul(val, NULL, 10);
        else if (!strcmp(key, "edid")) {
            m->edid_len = 0;
            for (char *p = val; p[0] && p[1] && m->edid_len < (int)sizeof m->edid; ) {
                if (isspace((unsigned char)*p)) { p++; continue; }
                char hex[3] = {p[0], p[1], 0};
                m->edid[m->edid_len++] = (uint8_t)strtoul(hex, NULL, 16);
                p += 2;
            }
        } else if ((!strncmp(key, "vcp ", 4) || !strncmp(key, "ext ", 4)) && m->nvcp < MAX_VCP) {
            Vcp *v = &m->vcp[m->nvcp++];
            char *p = key + 4;
            v->ncode = 0;
            while (*p && v->ncode < 3) v->code[v->ncode++] = (uint8_t)strtoul(p, &p, 16), p = trim(p);
            unsigned cur = 0, max = 0;
            sscanf(val, "%u %u", &cur, &max);
            v->cur = cur; v->max = max;
        }
    }
    fclose(f);
    for (int i = 0; i < nmons; i++) {
        if (!mons[i].edid_len && mons[i].pnp[0]) build_edid(&mons[i]);
        memset(&services[i], 0, sizeof services[i]);
        services[i].interService = i + 1;
        services[i].displayID = mons[i].id;
        services[i].armService.displayID = mons[i].id;
        services[i].armService.address = 0x37;
    }
    logf_(LOG_INFO, "ddc stand-in: %d monitor(s) from %s", nmons, path);
}

static Monitor *find(const DisplayService *svc)
{
    load();
    for (int i = 0; i < nmons; i++)
        if (svc && mons[i].id == svc->displayID) return &mons[i];
    return NULL;
}

static Vcp *find_vcp(Monitor *m, const uint8_t *code, int ncode)
{
    for (int i = 0; i < m->nvcp; i++)
        if (m->vcp[i].ncode == ncode && !memcmp(m->vcp[i].code, code, ncode)) return &m->vcp[i];
    return NULL;
}

/* Checks the host frame: 0x80|n, n data bytes, checksum; returns n or -1 */
static int check_frame(const uint8_t *p, int len)
{
    if (!p || len < 2 || !(p[0] & 0x80)) return -1;
    int n = p[0] & 0x7F;
    if (len != n + 2) return -1;
    uint8_t chk = (0x37 << 1) ^ 0x51;
    for (int i = 0; i <= n + 1; i++) chk ^= p[i];
    return chk == 0 ? n : -1;
}

/* Writes the monitor's reply frame 0x6E, 0x80|n, data, checksum into reply (at most cap bytes) */
static void answer(uint8_t *reply, int cap, const uint8_t *data, int n)
{
    uint8_t frame[300];
    frame[0] = 0x6E;
    frame[1] = 0x80 | n;
    memcpy(frame + 2, data, n);
    uint8_t chk = 0x50;
    for (int i = 0; i < n + 2; i++) chk ^= frame[i];
    frame[n + 2] = chk;
    memcpy(reply, frame, n + 3 < cap ? n + 3 : cap);
}

void Init(void)
{
    pthread_mutex_lock(&lock);
    load();
    pthread_mutex_unlock(&lock);
}

void RegisterLogCallback(LogCallback cb) { logcb = cb; }

DisplayService *GetDisplayList(int *count)
{
    pthread_mutex_lock(&lock);
    load();
    *count = nmons;
    pthread_mutex_unlock(&lock);
    return nmons > 0 ? services : NULL;
}

const char *GetDisplayName(DisplayService *svc)
{
    Monitor *m = find(svc);
    return m ? m->name : NULL;
}

int GetEDID(DisplayService *svc, uint8_t *bytes, int len)
{
    Monitor *m = find(svc);
    if (!m) return 0;
    int n = m->edid_len < len ? m->edid_len : len;
    memcpy(bytes, m->edid, n);
    return n;
}

int DDCCommunicationWrite(DisplayService *svc, uint8_t *packet, int sendLength)
{
    pthread_mutex_lock(&lock);
    Monitor *m = find(svc);
    int n = check_frame(packet, sendLength), rc = 0;
    if (!m || n < 0 || packet[1] != 0x03 || (n != 4 && n != 6)) {
        logf_(LOG_ERROR, "DDCCommunicationWrite: bad frame or display");
    } else {
        Vcp *v = find_vcp(m, packet + 2, n - 3);
        if (v) v->cur = (uint16_t)(packet[n - 1] << 8 | packet[n]);
        rc = 1;
    }
    pthread_mutex_unlock(&lock);
    return rc;
}

int DDCCommunicationRead(DisplayService *svc, uint8_t *packet, int sendLength, uint8_t *reply, int replyLength)
{
    pthread_mutex_lock(&lock);
    Monitor *m = find(svc);
    int n = check_frame(packet, sendLength), rc = 1;
    uint8_t data[64];
    if (!m || n < 0) {
        logf_(LOG_ERROR, "DDCCommunicationRead: bad frame or display");
        rc = 0;
    } else if (packet[1] == 0xF3 && n == 3) {
        /* capabilities: E3, offset echoed, up to 32 bytes of the string from that offset */
        size_t off = packet[2] << 8 | packet[3], len = strlen(m->caps);
        size_t k = off < len ? len - off : 0;
        if (k > 32) k = 32;
        data[0] = 0xE3; data[1] = packet[2]; data[2] = packet[3];
        memcpy(data + 3, m->caps + (off < len ? off : len), k);
        answer(reply, replyLength, data, 3 + (int)k);
    } else if (packet[1] == 0x01 && n == 6 && packet[2] == 0xFE && packet[3] == 0xE1) {
        /* firmware version: the query echoed, 00, the version text */
        size_t k = strlen(m->firmware);
        if (k > 24) k = 24;
        memcpy(data, packet + 2, 3);
        data[3] = 0;
        memcpy(data + 4, m->firmware, k);
        answer(reply, replyLength, data, 4 + (int)k);
    } else if (packet[1] == 0x01 && n == 7 && packet[2] == 0xFE && packet[3] == 0xEF) {
        /* factory serial: the text alone, at most as many bytes as asked for (last data byte) */
        size_t k = strlen(m->sn);
        if (k > packet[7]) k = packet[7];
        if (k > 29) k = 29;
        if (k == 0) rc = 0;
        else { memcpy(data, m->sn, k); answer(reply, replyLength, data, (int)k); }
    } else if (packet[1] == 0x01 && (n == 2 || n == 4)) {
        /* VCP or vendor read: 02, result (00 or 01 unsupported), code, type, max, current */
        Vcp *v = find_vcp(m, packet + 2, n - 1);
        data[0] = 0x02;
        data[1] = v ? 0x00 : 0x01;
        data[2] = packet[n];
        data[3] = n == 2 ? 0x00 : packet[n - 1];
        data[4] = v ? v->max >> 8 : 0; data[5] = v ? v->max & 0xFF : 0;
        data[6] = v ? v->cur >> 8 : 0; data[7] = v ? v->cur & 0xFF : 0;
        answer(reply, replyLength, data, 8);
    } else {
        logf_(LOG_ERROR, "DDCCommunicationRead: unknown request %02X", packet[1]);
        rc = 0;
    }
    pthread_mutex_unlock(&lock);
    return rc;
}
