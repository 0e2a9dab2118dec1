/* The stand-in monitors behind the USB hub bridges of Zalmenia.MacOTA.Lib (see zmonitor.c). Shared by the
 * IOKit USB stand-in (VIA hubs), lib/libiUSB2I2C.dylib (Realtek hubs) and lib/libGL_SDK.dylib (Genesys hubs);
 * each library builds its own copy, the flash images live in files. */
#ifndef RBX_ZMONITOR_H
#define RBX_ZMONITOR_H
#include <stdint.h>

#define ZM_HIDDEN __attribute__((visibility("hidden")))

enum { ZM_HUB_NONE = 0, ZM_HUB_VIA = 1, ZM_HUB_RTK = 2, ZM_HUB_GENESYS = 3 };
enum { ZM_SCALER_NONE = 0, ZM_SCALER_MTK = 5, ZM_SCALER_RTK = 9, ZM_SCALER_NTK = 0x12 };

typedef struct zmon zmon;

/* (Re)reads the monitors file when its path or contents changed; returns the number of entries. */
ZM_HIDDEN int zm_load(void);
ZM_HIDDEN int zm_count(void);
ZM_HIDDEN zmon *zm_get(int index);
ZM_HIDDEN int zm_hub(const zmon *m);
ZM_HIDDEN uint16_t zm_vid(const zmon *m);
ZM_HIDDEN uint16_t zm_pid(const zmon *m);
ZM_HIDDEN uint16_t zm_bcd(const zmon *m);
ZM_HIDDEN uint8_t zm_class(const zmon *m);
ZM_HIDDEN uint8_t zm_protocol(const zmon *m);
ZM_HIDDEN uint32_t zm_location(const zmon *m);
ZM_HIDDEN const char *zm_name(const zmon *m);

/* One complete I2C write to the 8-bit slave address (read bit ignored): data as it goes on the bus. */
ZM_HIDDEN int zm_i2c_write(zmon *m, uint8_t slave, const uint8_t *data, int len);
/* One I2C read of len bytes. reg/reg_len: register address sent first (0 = plain read). start = 0 continues
 * a read transaction left open (the DDC reply stream goes on where the last read ended). */
ZM_HIDDEN int zm_i2c_read(zmon *m, uint8_t slave, uint32_t reg, int reg_len, uint8_t *buf, int len, int start);
#endif
