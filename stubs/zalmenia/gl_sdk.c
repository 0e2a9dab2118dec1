/* Stand-in for lib/libGL_SDK.dylib, the Genesys USB hub SDK Zalmenia.MacOTA.Lib loads: InitializeSDK,
 * DetectUsbHub, GetUsbHubList, SendControlPipe, UninitializeSDK. The hubs are the monitors of the monitors file
 * (../macos/zmonitor.c) behind a Genesys hub. Control requests: 0xC0/0xC1 bRequest 0xC1 drives GPIO pin 74
 * (the scaler's I2C path works only once it is high), 0x40/0x7C writes an I2C frame whose first byte is the
 * slave address, 0xC0/0x7F reads the DDC reply on 0x6F with one leading status byte. The scaler ISP requests:
 * 0x40/0x7B writes and 0xC0/0x7A reads the MTK slaves, wValue 0 the ISP slave 0x92/0x93, 1 or 3 the serial
 * debug slave 0xB2/0xB3; wValue 0x10, 0x20, ... are the parts of one flash page program, 0x80 set on the last,
 * which the hub sends to 0x92 after a write enable. 0x40/0xAB writes to the slave in wValue's low byte its high
 * byte (the register) then the data, 0xC0/0xAA reads from that register with one leading status byte. */
#include "../macos/zmonitor.h"
#include <stdint.h>
#include <string.h>

enum { ERROR_CODE_OK, ERROR_CODE_SDK_NOT_INIT, ERROR_CODE_FUNCTION_FAILED, ERROR_CODE_INVALID_PARAMETER,
       ERROR_CODE_FILE_NOT_EXIST, ERROR_CODE_INVALID_DEVICE };

typedef struct {
    uint8_t bLength, bDescriptorType;
    uint16_t bcdUSB;
    uint8_t bDeviceClass, bDeviceSubClass, bDeviceProtocol, bMaxPacketSize0;
    uint16_t idVendor, idProduct, bcdDevice;
    uint8_t iManufacturer, iProduct, iSerialNumber, bNumConfigurations;
} USBDeviceDescriptor;

typedef struct {
    USBDeviceDescriptor DeviceDesc;
    const char *szManufacturer, *szProduct, *szSerialNumber;
    uint64_t uLocationPort;
    uintptr_t pEntityObj;       /* index + 1 of the monitor */
} UsbDeviceInfo;

typedef struct { uint8_t bmRequest, bRequest; uint16_t wValue, wIndex, wLength; } UsbSetupPacket;

static int g_init;
static int g_pin74[32];
static uint8_t g_page[512];     /* the page program being collected from wValue 0x10, 0x20, ... */
static int g_page_n;

uint32_t InitializeSDK(void)
{
    zm_load();
    g_init = 1;
    memset(g_pin74, 0, sizeof g_pin74);
    return ERROR_CODE_OK;
}

void UninitializeSDK(void) { g_init = 0; }

static int genesys_index(int k)
{
    for (int i = 0, seen = 0; i < zm_count(); i++)
        if (zm_hub(zm_get(i)) == ZM_HUB_GENESYS && seen++ == k) return i;
    return -1;
}

int DetectUsbHub(uint64_t *size)
{
    if (!g_init) return ERROR_CODE_SDK_NOT_INIT;
    if (!size) return ERROR_CODE_INVALID_PARAMETER;
    uint64_t n = 0;
    while (genesys_index((int)n) >= 0) n++;
    *size = n;
    return ERROR_CODE_OK;
}

int GetUsbHubList(UsbDeviceInfo *list, uint64_t size)
{
    if (!g_init) return ERROR_CODE_SDK_NOT_INIT;
    if (!list) return ERROR_CODE_INVALID_PARAMETER;
    for (uint64_t k = 0; k < size; k++) {
        int i = genesys_index((int)k);
        if (i < 0) return ERROR_CODE_INVALID_PARAMETER;
        zmon *m = zm_get(i);
        memset(&list[k], 0, sizeof list[k]);
        list[k].DeviceDesc.bLength = 18;
        list[k].DeviceDesc.bDescriptorType = 1;
        list[k].DeviceDesc.bcdUSB = 0x0210;
        list[k].DeviceDesc.bDeviceClass = zm_class(m);
        list[k].DeviceDesc.bDeviceProtocol = zm_protocol(m);
        list[k].DeviceDesc.idVendor = zm_vid(m);
        list[k].DeviceDesc.idProduct = zm_pid(m);
        list[k].DeviceDesc.bcdDevice = zm_bcd(m);
        list[k].DeviceDesc.bNumConfigurations = 1;
        list[k].szManufacturer = "GenesysLogic";
        list[k].szProduct = zm_name(m);
        list[k].szSerialNumber = "";
        list[k].uLocationPort = zm_location(m);
        list[k].pEntityObj = (uintptr_t)i + 1;
    }
    return ERROR_CODE_OK;
}

int SendControlPipe(const UsbDeviceInfo *dev, UsbSetupPacket setup, uint8_t *data)
{
    if (!g_init) return ERROR_CODE_SDK_NOT_INIT;
    if (!dev || (setup.wLength && !data)) return ERROR_CODE_INVALID_PARAMETER;
    int i = (int)dev->pEntityObj - 1;
    zmon *m = zm_get(i);
    if (!m || zm_hub(m) != ZM_HUB_GENESYS || i >= 32) return ERROR_CODE_INVALID_DEVICE;
    int in = (setup.bmRequest & 0x80) != 0;
    if (setup.bRequest == 0xC1 && in) {
        /* wValue high byte = pin group 3 of pin 74, set high */
        g_pin74[i] = setup.wValue == 0x0300;
        if (setup.wLength) data[0] = (uint8_t)g_pin74[i];
        return ERROR_CODE_OK;
    }
    if (!g_pin74[i]) return ERROR_CODE_FUNCTION_FAILED;
    if (setup.bRequest == 0x7C && !in) {
        if (setup.wLength < 1) return ERROR_CODE_INVALID_PARAMETER;
        return zm_i2c_write(m, data[0], data + 1, setup.wLength - 1) == 0 ? ERROR_CODE_OK : ERROR_CODE_FUNCTION_FAILED;
    }
    if (setup.bRequest == 0x7F && in) {
        if (setup.wLength < 1) return ERROR_CODE_INVALID_PARAMETER;
        data[0] = 0x00;
        return zm_i2c_read(m, 0x6F, 0, 0, data + 1, setup.wLength - 1, 1) == 0 ? ERROR_CODE_OK : ERROR_CODE_FUNCTION_FAILED;
    }
    if (setup.bRequest == 0x7B && !in && setup.wValue < 0x10)
        return zm_i2c_write(m, setup.wValue ? 0xB2 : 0x92, data, setup.wLength) == 0 ? ERROR_CODE_OK : ERROR_CODE_FUNCTION_FAILED;
    if (setup.bRequest == 0x7B && !in) {
        if ((setup.wValue & 0x70) == 0x10) g_page_n = 0;
        if (g_page_n + setup.wLength > (int)sizeof g_page) return ERROR_CODE_INVALID_PARAMETER;
        memcpy(g_page + g_page_n, data, setup.wLength);
        g_page_n += setup.wLength;
        if (!(setup.wValue & 0x80)) return ERROR_CODE_OK;
        static const uint8_t wren[] = { 0x10, 0x06 }, stop[] = { 0x12 };
        zm_i2c_write(m, 0x92, wren, 2);
        zm_i2c_write(m, 0x92, g_page, g_page_n);
        return zm_i2c_write(m, 0x92, stop, 1) == 0 ? ERROR_CODE_OK : ERROR_CODE_FUNCTION_FAILED;
    }
    if (setup.bRequest == 0x7A && in)
        return zm_i2c_read(m, setup.wValue ? 0xB3 : 0x93, 0, 0, data, setup.wLength, 1) == 0 ? ERROR_CODE_OK : ERROR_CODE_FUNCTION_FAILED;
    if (setup.bRequest == 0xAB && !in) {
        uint8_t bus[257] = { (uint8_t)(setup.wValue >> 8) };
        if (setup.wLength >= sizeof bus) return ERROR_CODE_INVALID_PARAMETER;
        memcpy(bus + 1, data, setup.wLength);
        return zm_i2c_write(m, (uint8_t)setup.wValue, bus, setup.wLength + 1) == 0 ? ERROR_CODE_OK : ERROR_CODE_FUNCTION_FAILED;
    }
    if (setup.bRequest == 0xAA && in && setup.wLength >= 1) {
        data[0] = 0x00;
        return zm_i2c_read(m, (uint8_t)setup.wValue, setup.wValue >> 8, 1, data + 1, setup.wLength - 1, 1) == 0 ? ERROR_CODE_OK : ERROR_CODE_FUNCTION_FAILED;
    }
    return ERROR_CODE_FUNCTION_FAILED;
}
