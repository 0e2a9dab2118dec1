/* Stand-in for the monitors Zalmenia.MacOTA.Lib reaches through USB hub bridges: each monitor's scaler
 * answers DDC/CI at slave 0x6E/0x6F (VCP get/set, capabilities, the vendor info reads) and its ISP protocol:
 * MStar/MTK (ISP slave 0x92/0x93 driving the SPI flash, debug slave 0xB2/0xB3), Realtek RTD (register file at
 * slave 0x94) or Novatek (T commands on 0x6E/0x6F, SRAM window 0xB0/0xB1). The SPI flash is a file; erase sets
 * 0xFF, programming can only clear bits, and the status register's block-protect bits refuse both.
 *
 * The monitors are described in a plain file, path $ZALMENIA_MONITORS (default /tmp/zalmenia-monitors.txt),
 * one device per line as key=value words ('#' starts a comment):
 *   monitor hub=via|rtk|genesys scaler=mtk|rtk|ntk vid=2109 pid=2817 [bcd=0100 class=09 protocol=02 location=..]
 *           model=.. bom=.. version=.. scalername=.. sn=.. bank=0 bootflag=0 mcuid=A500 caps=(..)
 *           flash=<file, relative to the monitors file> flashsize=1048576 flashid=EF4016[13] sr1=1C
 *           vcp=10:64:32,14:0C:05,FEE10A:FF:01   (code or 3-byte extended code : max : current, hex)
 *   usb vid=046D pid=0825 [bcd=.. class=.. protocol=..]          (a plain USB device, no scaler)
 * Text values use '_' for a space. */
#include "zmonitor.h"
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <fcntl.h>
#include <unistd.h>
#include <sys/stat.h>
#include <pthread.h>

#define ZM_MAX 16
#define ZM_VCP_MAX 32

struct zmon {
    int hub, scaler;
    uint16_t vid, pid, bcd;
    uint8_t usb_class, usb_protocol;
    uint32_t location;
    char model[32], bom[32], version[32], scalername[32], sn[32], caps[512], name[48];
    uint16_t bank, mcuid;
    uint32_t bootflag;
    char flashpath[512];
    uint32_t flashsize;
    uint8_t flashid[4];
    int fd;
    struct { uint32_t key; uint16_t max, cur; } vcp[ZM_VCP_MAX];
    int nvcp;
    /* DDC/CI and T-command replies, read back on 0x6F */
    uint8_t reply[80];
    int reply_len, reply_pos;
    /* SPI flash */
    uint8_t sr1, sr2, wel;
    /* MTK: ISP (0x92/0x93) and serial debug (0xB2/0xB3) */
    int mtk_isp, mtk_debug, cs, readmode, rd_idx;
    uint8_t spi[600];
    int spi_n;
    uint16_t dbg_ptr;
    /* RTD register file (0x94), F4/F5 index/data pair, program staging buffer */
    uint8_t rreg[256], f5[256], stage[256];
    int stage_n;
    /* NTK: SRAM (XDATA), window bank/pointer, data FIFO, extend address */
    uint8_t bank_hi, ptr, extend;
    uint8_t fifo[4096];
    int fifo_n;
    uint8_t mem[65536];   /* NTK XDATA or MTK debug registers */
};

static zmon g_mon[ZM_MAX];
static int g_count;
static char g_path[512];
static time_t g_mtime;
static off_t g_size;
static pthread_mutex_t g_lock = PTHREAD_MUTEX_INITIALIZER;

/* ---------------- file ---------------- */

static unsigned long hexval(const char *s) { return strtoul(s, NULL, 16); }

static void copy_text(char *dst, size_t size, const char *src)
{
    snprintf(dst, size, "%s", src);
    for (char *p = dst; *p; p++) if (*p == '_') *p = ' ';
}

static void parse_vcp(zmon *m, char *list)
{
    for (char *item = strtok(list, ","); item && m->nvcp < ZM_VCP_MAX; item = strtok(NULL, ",")) {
        unsigned long key = 0, max = 0, cur = 0;
        if (sscanf(item, "%lx:%lx:%lx", &key, &max, &cur) == 3) {
            m->vcp[m->nvcp].key = (uint32_t)key;
            m->vcp[m->nvcp].max = (uint16_t)max;
            m->vcp[m->nvcp].cur = (uint16_t)cur;
            m->nvcp++;
        }
    }
}

static void open_flash(zmon *m, const char *dir)
{
    char path[1024];
    if (m->flashpath[0] == '/') snprintf(path, sizeof path, "%s", m->flashpath);
    else snprintf(path, sizeof path, "%s/%s", dir, m->flashpath);
    m->fd = open(path, O_RDWR | O_CREAT, 0644);
    if (m->fd < 0) return;
    struct stat st;
    if (fstat(m->fd, &st) == 0 && (uint64_t)st.st_size < m->flashsize) {
        /* a new or short flash file is filled up as erased */
        uint8_t ff[4096];
        memset(ff, 0xFF, sizeof ff);
        for (off_t at = st.st_size; at < (off_t)m->flashsize; at += sizeof ff) {
            size_t n = (m->flashsize - at) < sizeof ff ? (size_t)(m->flashsize - at) : sizeof ff;
            if (pwrite(m->fd, ff, n, at) < 0) break;
        }
    }
}

static void parse_line(char *line, const char *dir)
{
    char *hash = strchr(line, '#');
    if (hash) *hash = 0;
    char *word = strtok(line, " \t\r\n");
    if (!word || g_count >= ZM_MAX) return;
    int is_monitor = strcmp(word, "monitor") == 0;
    if (!is_monitor && strcmp(word, "usb") != 0) return;
    zmon *m = &g_mon[g_count];
    memset(m, 0, sizeof *m);
    m->fd = -1;
    m->bcd = 0x0100;
    m->flashsize = 1u << 20;
    m->sr1 = 0x1C;
    m->mcuid = 0xA500;
    m->rreg[0x6F] = 0x10;
    char vcp[512] = "";
    while ((word = strtok(NULL, " \t\r\n"))) {
        char *eq = strchr(word, '=');
        if (!eq) continue;
        *eq = 0;
        const char *k = word, *v = eq + 1;
        if (!strcmp(k, "hub")) m->hub = !strcmp(v, "via") ? ZM_HUB_VIA : !strcmp(v, "rtk") ? ZM_HUB_RTK : !strcmp(v, "genesys") ? ZM_HUB_GENESYS : 0;
        else if (!strcmp(k, "scaler")) m->scaler = !strcmp(v, "mtk") ? ZM_SCALER_MTK : !strcmp(v, "rtk") ? ZM_SCALER_RTK : !strcmp(v, "ntk") ? ZM_SCALER_NTK : 0;
        else if (!strcmp(k, "vid")) m->vid = (uint16_t)hexval(v);
        else if (!strcmp(k, "pid")) m->pid = (uint16_t)hexval(v);
        else if (!strcmp(k, "bcd")) m->bcd = (uint16_t)hexval(v);
        else if (!strcmp(k, "class")) m->usb_class = (uint8_t)hexval(v);
        else if (!strcmp(k, "protocol")) m->usb_protocol = (uint8_t)hexval(v);
        else if (!strcmp(k, "location")) m->location = (uint32_t)hexval(v);
        else if (!strcmp(k, "model")) copy_text(m->model, sizeof m->model, v);
        else if (!strcmp(k, "bom")) copy_text(m->bom, sizeof m->bom, v);
        else if (!strcmp(k, "version")) copy_text(m->version, sizeof m->version, v);
        else if (!strcmp(k, "scalername")) copy_text(m->scalername, sizeof m->scalername, v);
        else if (!strcmp(k, "sn")) copy_text(m->sn, sizeof m->sn, v);
        else if (!strcmp(k, "caps")) copy_text(m->caps, sizeof m->caps, v);
        else if (!strcmp(k, "bank")) m->bank = (uint16_t)hexval(v);
        else if (!strcmp(k, "bootflag")) m->bootflag = (uint32_t)hexval(v);
        else if (!strcmp(k, "mcuid")) m->mcuid = (uint16_t)hexval(v);
        else if (!strcmp(k, "flash")) snprintf(m->flashpath, sizeof m->flashpath, "%s", v);
        else if (!strcmp(k, "flashsize")) m->flashsize = (uint32_t)strtoul(v, NULL, 0);
        else if (!strcmp(k, "sr1")) m->sr1 = (uint8_t)hexval(v);
        else if (!strcmp(k, "flashid")) {
            unsigned long id = hexval(v);
            int n = (int)(strlen(v) / 2);
            for (int i = 0; i < 4; i++) m->flashid[i] = i < n ? (uint8_t)(id >> (8 * (n - 1 - i))) : 0;
        } else if (!strcmp(k, "vcp")) snprintf(vcp, sizeof vcp, "%s", v);
    }
    if (!is_monitor) m->hub = ZM_HUB_NONE, m->scaler = ZM_SCALER_NONE;
    parse_vcp(m, vcp);
    /* VCP 0xC8 (display controller type) answers the scaler kind */
    if (m->scaler && m->nvcp < ZM_VCP_MAX) {
        m->vcp[m->nvcp].key = 0xC8;
        m->vcp[m->nvcp].max = 0xFF;
        m->vcp[m->nvcp].cur = (uint16_t)m->scaler;
        m->nvcp++;
    }
    if (m->flashpath[0]) open_flash(m, dir);
    snprintf(m->name, sizeof m->name, "%s", m->model[0] ? m->model : "usb");
    g_count++;
}

int zm_load(void)
{
    const char *path = getenv("ZALMENIA_MONITORS");
    if (!path || !*path) path = "/tmp/zalmenia-monitors.txt";
    struct stat st;
    pthread_mutex_lock(&g_lock);
    int have = stat(path, &st) == 0;
    if (!have) {
        for (int i = 0; i < g_count; i++) if (g_mon[i].fd >= 0) close(g_mon[i].fd);
        g_count = 0;
        g_path[0] = 0;
    } else if (strcmp(path, g_path) != 0 || st.st_mtime != g_mtime || st.st_size != g_size) {
        for (int i = 0; i < g_count; i++) if (g_mon[i].fd >= 0) close(g_mon[i].fd);
        g_count = 0;
        snprintf(g_path, sizeof g_path, "%s", path);
        g_mtime = st.st_mtime;
        g_size = st.st_size;
        char dir[512];
        snprintf(dir, sizeof dir, "%s", path);
        char *slash = strrchr(dir, '/');
        if (slash) *slash = 0; else strcpy(dir, ".");
        FILE *f = fopen(path, "r");
        char line[2048];
        while (f && fgets(line, sizeof line, f)) parse_line(line, dir);
        if (f) fclose(f);
    }
    int n = g_count;
    pthread_mutex_unlock(&g_lock);
    return n;
}

int zm_count(void) { return g_count; }
zmon *zm_get(int index) { return index >= 0 && index < g_count ? &g_mon[index] : NULL; }
int zm_hub(const zmon *m) { return m->hub; }
uint16_t zm_vid(const zmon *m) { return m->vid; }
uint16_t zm_pid(const zmon *m) { return m->pid; }
uint16_t zm_bcd(const zmon *m) { return m->bcd; }
uint8_t zm_class(const zmon *m) { return m->usb_class; }
uint8_t zm_protocol(const zmon *m) { return m->usb_protocol; }
uint32_t zm_location(const zmon *m) { return m->location; }
const char *zm_name(const zmon *m) { return m->name; }

/* ---------------- SPI flash ---------------- */

static int protected_(const zmon *m) { return (m->sr1 & 0x1C) != 0; }

static void flash_read(zmon *m, uint32_t addr, uint8_t *buf, int n)
{
    memset(buf, 0xFF, n);
    if (m->fd < 0) return;
    addr %= m->flashsize;
    if (addr + (uint32_t)n > m->flashsize) n = (int)(m->flashsize - addr);
    if (pread(m->fd, buf, n, addr) < 0) memset(buf, 0xFF, n);
}

/* programming can only turn 1 bits into 0 */
static void flash_program(zmon *m, uint32_t addr, const uint8_t *data, int n)
{
    if (m->fd < 0 || protected_(m)) return;
    uint8_t cur[4096];
    while (n > 0) {
        int k = n > (int)sizeof cur ? (int)sizeof cur : n;
        uint32_t a = addr % m->flashsize;
        if (a + (uint32_t)k > m->flashsize) k = (int)(m->flashsize - a);
        flash_read(m, a, cur, k);
        for (int i = 0; i < k; i++) cur[i] &= data[i];
        if (pwrite(m->fd, cur, k, a) < 0) return;
        addr += k; data += k; n -= k;
    }
}

static void flash_erase(zmon *m, uint32_t addr, uint32_t size)
{
    if (m->fd < 0 || protected_(m)) return;
    addr -= addr % size;
    uint8_t ff[4096];
    memset(ff, 0xFF, sizeof ff);
    for (uint32_t at = 0; at < size; at += sizeof ff) {
        uint32_t a = (addr + at) % m->flashsize;
        if (pwrite(m->fd, ff, sizeof ff < size ? sizeof ff : size, a) < 0) return;
    }
}

static uint32_t addr24(const uint8_t *p) { return (uint32_t)p[0] << 16 | (uint32_t)p[1] << 8 | p[2]; }

/* the idx-th byte the flash shifts out for the command bytes cmd[0..n) */
static uint8_t spi_out_byte(zmon *m, const uint8_t *cmd, int n, int idx)
{
    uint8_t b = 0xFF;
    switch (n > 0 ? cmd[0] : 0) {
    case 0x9F: return idx < 3 ? m->flashid[idx] : 0xFF;
    case 0xAB: return m->flashid[3];
    case 0x05: return m->sr1 | (m->wel ? 0x02 : 0);
    case 0x35: return m->sr2;
    case 0x15: return 0x00;
    case 0x03: if (n >= 4) flash_read(m, addr24(cmd + 1) + idx, &b, 1); return b;
    }
    return 0xFF;
}

/* runs a write-type command when chip select goes high */
static void spi_finish(zmon *m, const uint8_t *cmd, int n)
{
    if (n <= 0) return;
    switch (cmd[0]) {
    case 0x06: m->wel = 1; break;
    case 0x04: m->wel = 0; break;
    case 0x01:
        if (m->wel && n >= 2) { m->sr1 = cmd[1] & 0xFC; if (n >= 3) m->sr2 = cmd[2]; }
        m->wel = 0;
        break;
    case 0x31: if (m->wel && n >= 2) m->sr2 = cmd[1]; m->wel = 0; break;
    case 0x60: case 0xC7:
        if (m->wel) flash_erase(m, 0, m->flashsize);
        m->wel = 0;
        break;
    case 0x20: if (m->wel && n >= 4) flash_erase(m, addr24(cmd + 1), 0x1000); m->wel = 0; break;
    case 0x52: if (m->wel && n >= 4) flash_erase(m, addr24(cmd + 1), 0x8000); m->wel = 0; break;
    case 0xD8: if (m->wel && n >= 4) flash_erase(m, addr24(cmd + 1), 0x10000); m->wel = 0; break;
    case 0x02:
        if (m->wel && n > 4) {
            /* a page program wraps inside its 256-byte page */
            uint32_t a = addr24(cmd + 1);
            for (int i = 4; i < n; i++) {
                uint32_t at = (a & ~0xFFu) | ((a + (uint32_t)(i - 4)) & 0xFF);
                flash_program(m, at, &cmd[i], 1);
            }
        }
        m->wel = 0;
        break;
    }
}

/* ---------------- DDC/CI (0x6E / 0x6F) ---------------- */

static void set_reply(zmon *m, const uint8_t *payload, int n)
{
    m->reply[0] = 0x6E;
    m->reply[1] = (uint8_t)(0x80 | n);
    memcpy(m->reply + 2, payload, n);
    uint8_t chk = 0x50;
    for (int i = 0; i < n + 2; i++) chk ^= m->reply[i];
    m->reply[n + 2] = chk;
    m->reply_len = n + 3;
    m->reply_pos = 0;
}

static int find_vcp(zmon *m, uint32_t key)
{
    for (int i = 0; i < m->nvcp; i++) if (m->vcp[i].key == key) return i;
    return -1;
}

static void vendor_text(zmon *m, uint8_t b1, uint8_t b2, const uint8_t *value, int n)
{
    uint8_t p[40] = { 0x02, b1, b2, 0x00 };
    if (n > 25) n = 25;
    memcpy(p + 4, value, n);
    set_reply(m, p, 4 + n);
}

static void ddc_command(zmon *m, const uint8_t *d, int len)
{
    /* d = [0x51, 0x80|n, payload(n), checksum]; the checksum covers 0x6E and every byte before it */
    if (len < 3) return;
    int n = d[1] & 0x7F;
    if ((d[1] & 0x80) == 0 || len < n + 3) return;
    uint8_t chk = 0x6E;
    for (int i = 0; i < n + 2; i++) chk ^= d[i];
    m->reply_len = 0;
    if (chk != d[n + 2] || n == 0) return;
    const uint8_t *p = d + 2;
    if (p[0] == 0x01 && n == 2) {                       /* VCP get */
        int i = find_vcp(m, p[1]);
        uint8_t r[8] = { 0x02, (uint8_t)(i < 0), p[1], 0x00 };
        if (i >= 0) { r[4] = m->vcp[i].max >> 8; r[5] = (uint8_t)m->vcp[i].max; r[6] = m->vcp[i].cur >> 8; r[7] = (uint8_t)m->vcp[i].cur; }
        set_reply(m, r, 8);
    } else if (p[0] == 0x01 && n == 4) {                /* extended VCP get, 3-byte code */
        int i = find_vcp(m, addr24(p + 1));
        uint8_t r[9] = { 0x02, (uint8_t)(i < 0), p[1], p[2], p[3] };
        if (i >= 0) { r[5] = m->vcp[i].max >> 8; r[6] = (uint8_t)m->vcp[i].max; r[7] = m->vcp[i].cur >> 8; r[8] = (uint8_t)m->vcp[i].cur; }
        set_reply(m, r, 9);
    } else if (p[0] == 0x01 && n == 6 && p[1] == 0xFE) { /* vendor information reads */
        uint8_t v[8];
        if (p[2] == 0xE9 && p[3] == 0x0D) vendor_text(m, p[2], p[3], (const uint8_t *)m->model, (int)strlen(m->model));
        else if (p[2] == 0xE1 && p[3] == 0xE6 && p[4] == 0x1D) vendor_text(m, p[2], p[3], (const uint8_t *)m->bom, (int)strlen(m->bom));
        else if (p[2] == 0xE1 && p[3] == 0xE6 && p[4] == 0x06) vendor_text(m, p[2], p[3], (const uint8_t *)m->version, (int)strlen(m->version));
        else if (p[2] == 0xE1 && p[3] == 0xE8) vendor_text(m, p[2], p[3], (const uint8_t *)m->scalername, (int)strlen(m->scalername));
        else if (p[2] == 0xE1 && p[3] == 0xA1 && p[4] == 0x01 && p[5] == 0x00) {
            v[0] = 0; v[1] = m->bank >> 8; v[2] = (uint8_t)m->bank;
            vendor_text(m, p[2], p[3], v, 3);
        } else if (p[2] == 0xE1 && p[3] == 0xA1 && p[4] == 0x01 && p[5] == 0x01) {
            v[0] = 0; v[1] = m->bootflag >> 24; v[2] = m->bootflag >> 16; v[3] = m->bootflag >> 8; v[4] = (uint8_t)m->bootflag;
            vendor_text(m, p[2], p[3], v, 5);
        } else if (p[2] == 0xEF && p[3] == 0x13) set_reply(m, (const uint8_t *)m->sn, (int)strlen(m->sn));
    } else if (p[0] == 0x03 && (n == 4 || n == 6)) {    /* VCP set, standard or extended code */
        uint32_t key = n == 4 ? p[1] : addr24(p + 1);
        const uint8_t *val = n == 4 ? p + 2 : p + 4;
        int i = find_vcp(m, key);
        if (i >= 0) m->vcp[i].cur = (uint16_t)(val[0] << 8 | val[1]);
    } else if (p[0] == 0xF3 && n == 3) {                /* capabilities piece at an offset */
        int off = p[1] << 8 | p[2];
        int total = (int)strlen(m->caps);
        int k = off >= total ? 0 : total - off;
        if (k > 27) k = 27;
        uint8_t r[32] = { 0xE3, p[1], p[2] };
        memcpy(r + 3, m->caps + (off < total ? off : total), k);
        set_reply(m, r, 3 + k);
    }
}

/* ---------------- Novatek T commands (0x6E) and SRAM window (0xB0/0xB1) ---------------- */

static void t_reply(zmon *m, const uint8_t *r, int n)
{
    m->reply[0] = 0x6E;
    memcpy(m->reply + 1, r, n);
    m->reply_len = n + 1;
    m->reply_pos = 0;
}

static void t_ack(zmon *m, uint8_t cmd, int ok)
{
    uint8_t r[1] = { ok ? (uint8_t)~cmd : 0x00 };
    t_reply(m, r, 1);
}

static uint32_t ntk_addr(zmon *m, const uint8_t *a) { return (uint32_t)m->extend << 24 | addr24(a); }

static void t_command(zmon *m, const uint8_t *d, int len)
{
    /* d = [n, command, arguments(n-1), checksum over 0x6E and every byte before it] */
    int n = d[0];
    if (n == 0 || len < n + 2) return;
    uint8_t chk = 0x6E;
    for (int i = 0; i <= n; i++) chk ^= d[i];
    if (chk != d[n + 1]) return;
    uint8_t cmd = d[1];
    const uint8_t *a = d + 2;
    int na = n - 1;
    /* the T commands need no ISP entry: the enter-ISP multi-function only answers the MCU ID (a Realtek
     * bridge's flow never sends it), the exit one resets the scaler */
    if (cmd == 0x99 && na >= 1) {
        if (a[0] == 0x01) {
            uint8_t r[2] = { m->mcuid >> 8, (uint8_t)m->mcuid };
            t_reply(m, r, 2);
        } else {
            m->extend = 0;
            m->reply_len = 0;
        }
        return;
    }
    switch (cmd) {
    case 0x78: if (na >= 3) { m->mem[a[0] << 8 | a[1]] = a[2]; t_ack(m, cmd, 1); } break;
    case 0x87: if (na >= 2) { uint8_t r[2] = { 0x78, m->mem[a[0] << 8 | a[1]] }; t_reply(m, r, 2); } break;
    case 0x0F: if (na >= 2) { m->extend = a[0]; uint8_t r[2] = { 0xF0, 0 }; t_reply(m, r, 2); } break;
    case 0x36:
        if (na >= 2) {
            uint8_t page[512];
            flash_read(m, (uint32_t)(a[0] << 8 | a[1]) * 512, page, 512);
            uint16_t sum = 0;
            for (int i = 0; i < 512; i++) sum += page[i];
            uint8_t r[3] = { 0xC9, sum >> 8, (uint8_t)sum };
            t_reply(m, r, 3);
        }
        break;
    case 0x53:
        if (na >= 2) {
            /* SPI command: a[0] answer bytes into the SPI command buffer at 0xA700 */
            for (int i = 0; i < a[0]; i++) m->mem[0xA700 + i] = spi_out_byte(m, a + 1, na - 1, i);
            spi_finish(m, a + 1, na - 1);
            t_ack(m, cmd, 1);
        }
        break;
    case 0x2D: case 0x2E: case 0x2F:
        if (na >= 4) {
            int ok = !protected_(m);
            flash_erase(m, ntk_addr(m, a + 1), cmd == 0x2D ? 0x1000 : cmd == 0x2E ? 0x8000 : 0x10000);
            t_ack(m, cmd, ok);
        }
        break;
    case 0x5A:
        if (na >= 4) {
            int ok = !protected_(m);
            flash_program(m, ntk_addr(m, a), &a[3], 1);
            t_ack(m, cmd, ok);
        }
        break;
    case 0xB5:
        /* program the data FIFO to the address and length set in bank F2; status to F205 */
        if (na == 6 && a[0] == 0xF0 && a[1] == 0x0F && a[2] == 0x6E && a[3] == 0x91 && a[4] == 0x13 && a[5] == 0xEC) {
            uint32_t at = ntk_addr(m, &m->mem[0xF200]);
            int length = m->mem[0xF203] << 8 | m->mem[0xF204];
            int ok = !protected_(m) && length > 0 && length <= m->fifo_n;
            if (ok) flash_program(m, at, m->fifo, length);
            m->mem[0xF205] = ok ? 0x55 : 0x05;
        }
        break;
    }
}

static void sram_write(zmon *m, const uint8_t *d, int len)
{
    if (len < 1) return;
    if (len == 1) { m->ptr = d[0]; return; }
    if (d[0] == 0xFF) {
        m->bank_hi = d[1];
        if (m->bank_hi == 0xD0) m->fifo_n = 0;
        return;
    }
    if (m->bank_hi == 0xD0) {
        for (int i = 1; i < len && m->fifo_n < (int)sizeof m->fifo; i++) m->fifo[m->fifo_n++] = d[i];
        return;
    }
    m->ptr = d[0];
    for (int i = 1; i < len; i++) m->mem[m->bank_hi << 8 | ((d[0] + i - 1) & 0xFF)] = d[i];
}

/* ---------------- MStar ISP (0x92/0x93) and serial debug (0xB2/0xB3) ---------------- */

static void mtk_cs_end(zmon *m)
{
    if (m->cs) spi_finish(m, m->spi, m->spi_n);
    m->cs = 0;
    m->readmode = 0;
    m->spi_n = 0;
}

static void mtk_isp_write(zmon *m, const uint8_t *d, int len)
{
    if (len >= 5 && !memcmp(d, "MSTAR", 5)) { m->mtk_isp = 1; return; }
    if (!m->mtk_isp || len < 1) return;
    switch (d[0]) {
    case 0x10:
        mtk_cs_end(m);
        m->cs = 1;
        for (int i = 1; i < len && m->spi_n < (int)sizeof m->spi; i++) m->spi[m->spi_n++] = d[i];
        break;
    case 0x11: m->readmode = 1; m->rd_idx = 0; break;
    case 0x12: mtk_cs_end(m); break;
    case 0x24: mtk_cs_end(m); m->mtk_isp = 0; break;
    }
}

static void mtk_debug_write(zmon *m, const uint8_t *d, int len)
{
    if (len >= 5 && !memcmp(d, "SERDB", 5)) { m->mtk_debug = 1; return; }
    if (!m->mtk_debug || len < 1) return;
    if (d[0] == 0x45) { m->mtk_debug = 0; return; }
    if (d[0] == 0x10 && len >= 3) {
        m->dbg_ptr = (uint16_t)(d[1] << 8 | d[2]);
        if (len >= 4) m->mem[m->dbg_ptr] = d[3];
    }
}

/* ---------------- Realtek RTD register file (0x94) ---------------- */

static uint8_t crc8(const uint8_t *buf, int n, uint8_t crc)
{
    for (int i = 0; i < n; i++) {
        crc ^= buf[i];
        for (int b = 0; b < 8; b++) crc = (uint8_t)(crc & 0x80 ? (crc << 1) ^ 0x07 : crc << 1);
    }
    return crc;
}

static void rtd_command(zmon *m, uint8_t cmd, uint8_t op)
{
    uint32_t at = (uint32_t)m->rreg[0x64] << 16 | (uint32_t)m->rreg[0x65] << 8 | m->rreg[0x66];
    if (cmd == 0x46 && op == 0x9F) memcpy(&m->rreg[0x67], m->flashid, 3);
    else if (cmd == 0x46 && op == 0x03) flash_read(m, at, &m->rreg[0x70], 1);
    else if (cmd == 0x5A && op == 0xAB) m->rreg[0x67] = m->flashid[3];
    else if (cmd == 0x68 && op == 0x01) m->sr1 = m->rreg[0x64] & 0xFC;
    else if (cmd == 0xB8 && op == 0xD8) flash_erase(m, (uint32_t)m->rreg[0x64] << 16, 0x10000);
    else if (cmd == 0xB8 && op == 0x20) flash_erase(m, (uint32_t)m->rreg[0x64] << 16 | (uint32_t)(m->rreg[0x65] & 0xF0) << 8, 0x1000);
}

static void rtd_reg_write(zmon *m, uint8_t r, uint8_t v)
{
    switch (r) {
    case 0x6F:
        if (v & 0x20) {
            /* program the staged chunk, length reg 0x71 + 1, at 0x64/0x65/0x66 */
            uint32_t at = (uint32_t)m->rreg[0x64] << 16 | (uint32_t)m->rreg[0x65] << 8 | m->rreg[0x66];
            int n = m->rreg[0x71] + 1;
            if (n <= m->stage_n) flash_program(m, at, m->stage, n);
        }
        if (v & 0x04) {
            /* CRC8 over [0x64..0x66] to [0x72..0x74] inclusive into 0x75 */
            uint32_t from = (uint32_t)m->rreg[0x64] << 16 | (uint32_t)m->rreg[0x65] << 8 | m->rreg[0x66];
            uint32_t to = (uint32_t)m->rreg[0x72] << 16 | (uint32_t)m->rreg[0x73] << 8 | m->rreg[0x74];
            uint8_t crc = 0, buf[4096];
            for (uint32_t a = from; a <= to; a += sizeof buf) {
                int k = (to - a + 1) < sizeof buf ? (int)(to - a + 1) : (int)sizeof buf;
                flash_read(m, a, buf, k);
                crc = crc8(buf, k, crc);
            }
            m->rreg[0x75] = crc;
        }
        /* bit 7 = ISP on, bit 4 = ready; program (0x20) and CRC (0x04) finish at once */
        m->rreg[0x6F] = (uint8_t)((v & 0x80) | 0x10);
        break;
    case 0x60:
        m->rreg[0x60] = v;
        if (v & 0x01) { rtd_command(m, v & 0xFE, m->rreg[0x61]); m->rreg[0x60] = v & 0xFE; }
        break;
    case 0xF5: m->f5[m->rreg[0xF4]] = v; break;
    case 0xEE:
        m->rreg[0xEE] = v;
        if (v & 0x02) { m->rreg[0x6F] = 0x10; m->rreg[0xEE] = v & 0xFD; }   /* reset leaves ISP */
        break;
    default: m->rreg[r] = v; break;
    }
}

static void rtd_write(zmon *m, const uint8_t *d, int len)
{
    if (len < 1) return;
    if (d[0] == 0x70) {
        m->stage_n = len - 1 > (int)sizeof m->stage ? (int)sizeof m->stage : len - 1;
        memcpy(m->stage, d + 1, m->stage_n);
        return;
    }
    for (int i = 1; i < len; i++) rtd_reg_write(m, (uint8_t)(d[0] + i - 1), d[i]);
    if (len == 1) m->ptr = d[0];
}

static uint8_t rtd_reg_read(zmon *m, uint8_t r) { return r == 0xF5 ? m->f5[m->rreg[0xF4]] : m->rreg[r]; }

/* ---------------- bus ---------------- */

int zm_i2c_write(zmon *m, uint8_t slave, const uint8_t *data, int len)
{
    if (!m || !m->scaler) return -1;
    pthread_mutex_lock(&g_lock);
    switch (slave & 0xFE) {
    case 0x6E:
        if (len >= 1 && data[0] == 0x51) ddc_command(m, data, len);
        else if (m->scaler == ZM_SCALER_NTK && len >= 1 && data[0] < 0x80) t_command(m, data, len);
        break;
    case 0x92: if (m->scaler == ZM_SCALER_MTK) mtk_isp_write(m, data, len); break;
    case 0xB2: if (m->scaler == ZM_SCALER_MTK) mtk_debug_write(m, data, len); break;
    case 0x94: if (m->scaler == ZM_SCALER_RTK) rtd_write(m, data, len); break;
    case 0xB0: if (m->scaler == ZM_SCALER_NTK) sram_write(m, data, len); break;
    }
    pthread_mutex_unlock(&g_lock);
    return 0;
}

int zm_i2c_read(zmon *m, uint8_t slave, uint32_t reg, int reg_len, uint8_t *buf, int len, int start)
{
    if (!m || !m->scaler) return -1;
    pthread_mutex_lock(&g_lock);
    memset(buf, 0, len);
    switch (slave & 0xFE) {
    case 0x6E:
        if (start) m->reply_pos = 0;
        for (int i = 0; i < len && m->reply_pos < m->reply_len; i++) buf[i] = m->reply[m->reply_pos++];
        break;
    case 0x92:
        if (m->scaler == ZM_SCALER_MTK && m->mtk_isp && m->cs && m->readmode)
            for (int i = 0; i < len; i++) buf[i] = spi_out_byte(m, m->spi, m->spi_n, m->rd_idx++);
        break;
    case 0xB2:
        if (m->scaler == ZM_SCALER_MTK && m->mtk_debug) for (int i = 0; i < len; i++) buf[i] = m->mem[m->dbg_ptr];
        break;
    case 0x94:
        if (m->scaler == ZM_SCALER_RTK) {
            uint8_t r = reg_len > 0 ? (uint8_t)reg : m->ptr;
            for (int i = 0; i < len; i++) buf[i] = rtd_reg_read(m, (uint8_t)(r + i));
        }
        break;
    case 0xB0:
        if (m->scaler == ZM_SCALER_NTK)
            for (int i = 0; i < len; i++) buf[i] = m->mem[m->bank_hi << 8 | ((m->ptr + i) & 0xFF)];
        break;
    }
    pthread_mutex_unlock(&g_lock);
    return 0;
}
