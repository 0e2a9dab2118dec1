/* Stand-in for lib/libiUSB2I2C.dylib, the Realtek USB-to-I2C (HID) bridge library Zalmenia.MacOTA.Lib
 * loads: Init, ListAvailableDevices, OpenDevice, ReadHIDI2C, WriteHIDI2C. The devices are the monitors of the
 * monitors file (../macos/zmonitor.c) behind an RTK hub; OpenDevice selects one by location id and the I2C
 * calls go to its scaler. C# bool returns are 4-byte BOOLs: int here. */
#include "../macos/zmonitor.h"
#include <stdint.h>
#include <string.h>

static zmon *g_open;

int Init(void)
{
    zm_load();
    g_open = NULL;
    return 1;
}

/* every RTK-hub monitor as one HID device (type 1); arrays of at least 32 entries, any may be NULL */
int ListAvailableDevices(int *types, uint32_t *locations, uint32_t *pids, uint32_t *vids)
{
    int n = 0;
    zm_load();
    for (int i = 0; i < zm_count() && n < 32; i++) {
        zmon *m = zm_get(i);
        if (zm_hub(m) != ZM_HUB_RTK) continue;
        if (types) types[n] = 1;
        if (locations) locations[n] = zm_location(m);
        if (pids) pids[n] = zm_pid(m);
        if (vids) vids[n] = zm_vid(m);
        n++;
    }
    return n;
}

int OpenDevice(int type, uint32_t location)
{
    for (int i = 0; i < zm_count(); i++) {
        zmon *m = zm_get(i);
        if (zm_hub(m) == ZM_HUB_RTK && type == 1 && zm_location(m) == location) { g_open = m; return 1; }
    }
    return 0;
}

/* the register address (reg_len bytes, high byte first) is sent before the data */
int WriteHIDI2C(uint32_t reg, uint8_t reg_len, const uint8_t *buf, uint8_t len, uint8_t slave, uint8_t speed)
{
    (void)speed;
    if (!g_open || reg_len > 4) return 0;
    uint8_t data[260];
    int n = 0;
    for (int i = reg_len - 1; i >= 0; i--) data[n++] = (uint8_t)(reg >> (8 * i));
    if (buf && len) memcpy(data + n, buf, len);
    return zm_i2c_write(g_open, slave, data, n + len) == 0;
}

int ReadHIDI2C(uint32_t reg, uint8_t reg_len, uint8_t *buf, uint8_t len, uint8_t slave, uint8_t speed)
{
    (void)speed;
    if (!g_open || !buf) return 0;
    return zm_i2c_read(g_open, slave, reg, reg_len, buf, len, 1) == 0;
}
