/* Stand-in for the Windows DLLs that DesktopShare calls (user32, kernel32, advapi32, wtsapi32,
 * sas), which these machines don't have. Built with gcc by src/DesktopShare.csproj where the OS
 * is not Windows and mapped by src/DesktopShare.dll.config. It keeps a short table of display
 * modes, keeps what SendInput and SendSAS were given so that a test can read it back, and signs
 * in only the account named in DS_STUB_USER and DS_STUB_PASSWORD. */
#include <errno.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define CDS_UPDATEREGISTRY 0x01
#define CDS_TEST 0x02
#define DISPCHANGE_SUCCESSFUL 0
#define DISPCHANGE_BADMODE -2
#define ENUM_CURRENT_SETTINGS -1
#define ERROR_LOGON_FAILURE 1326

typedef struct {
    char dmDeviceName[32];
    unsigned short dmSpecVersion, dmDriverVersion, dmSize, dmDriverExtra;
    unsigned int dmFields;
    int dmPositionX, dmPositionY;
    unsigned int dmDisplayOrientation, dmDisplayFixedOutput;
    short dmColor, dmDuplex, dmYResolution, dmTTOption, dmCollate;
    char dmFormName[32];
    unsigned short dmLogPixels;
    unsigned int dmBitsPerPel, dmPelsWidth, dmPelsHeight, dmDisplayFlags, dmDisplayFrequency;
    unsigned int dmICMMethod, dmICMIntent, dmMediaType, dmDitherType, dmReserved1, dmReserved2;
    unsigned int dmPanningWidth, dmPanningHeight;
} DEVMODEA;

/* width, height, bits per pixel: a size can be listed once for each depth, as Windows does */
static const unsigned int modes[][3] = {
    {640, 480, 32}, {800, 600, 16}, {800, 600, 32}, {1024, 768, 16}, {1024, 768, 32}, {1280, 1024, 32}
};
#define MODE_COUNT ((int)(sizeof(modes) / sizeof(modes[0])))
static int current = 4;

static int find_mode(unsigned int width, unsigned int height)
{
    for (int i = 0; i < MODE_COUNT; i++)
        if (modes[i][0] == width && modes[i][1] == height)
            return i;
    return -1;
}

int EnumDisplaySettings(const char *device, int mode, DEVMODEA *dm)
{
    (void)device;
    if (mode == ENUM_CURRENT_SETTINGS)
        mode = current;
    if (mode < 0 || mode >= MODE_COUNT)
        return 0;
    dm->dmPelsWidth = modes[mode][0];
    dm->dmPelsHeight = modes[mode][1];
    dm->dmBitsPerPel = modes[mode][2];
    return 1;
}

int ChangeDisplaySettings(DEVMODEA *dm, int flags)
{
    int mode = find_mode(dm->dmPelsWidth, dm->dmPelsHeight);
    if (mode < 0)
        return DISPCHANGE_BADMODE;
    if (flags & CDS_UPDATEREGISTRY)
        current = mode;
    return DISPCHANGE_SUCCESSFUL;
}

/* the test reads the current mode back */
int StubCurrentMode(unsigned int *width, unsigned int *height)
{
    *width = modes[current][0];
    *height = modes[current][1];
    return current;
}

void *GetMessageExtraInfo(void)
{
    return (void *)0x5A5A;
}

/* the last INPUT given to SendInput (40 bytes on 64 bits), for the test to read back */
static unsigned char last_input[64];
static int input_calls;

unsigned int SendInput(unsigned int count, const void *inputs, int size)
{
    if (size > 0 && size <= (int)sizeof(last_input))
        memcpy(last_input, inputs, size);
    input_calls++;
    return count;
}

int StubLastInput(void *out, int size)
{
    if (size > 0 && size <= (int)sizeof(last_input))
        memcpy(out, last_input, size);
    return input_calls;
}

static int sas_calls, sas_as_user;

void SendSAS(int asUser)
{
    sas_as_user = asUser;
    sas_calls++;
}

int StubSasCalls(int *asUser)
{
    *asUser = sas_as_user;
    return sas_calls;
}

int WTSRegisterSessionNotification(void *hwnd, unsigned int flags)
{
    (void)hwnd; (void)flags;
    return 1;
}

int WTSUnRegisterSessionNotification(void *hwnd)
{
    (void)hwnd;
    return 1;
}

int LogonUser(const char *user, const char *domain, const char *password, int type, int provider, int *token)
{
    const char *stub_user = getenv("DS_STUB_USER");
    const char *stub_password = getenv("DS_STUB_PASSWORD");
    (void)domain; (void)type; (void)provider;
    *token = 0;
    if (stub_user && stub_password && user && password &&
        strcmp(user, stub_user) == 0 && strcmp(password, stub_password) == 0) {
        *token = 1;
        return 1;
    }
    errno = ERROR_LOGON_FAILURE; /* Mono hands errno to Marshal.GetLastWin32Error */
    return 0;
}

unsigned int FormatMessage(unsigned int flags, const void *source, unsigned int id, unsigned int language,
                           char *buffer, unsigned int size, void *arguments)
{
    (void)flags; (void)source; (void)language; (void)arguments;
    int n = snprintf(buffer, size, "Windows error %u", id);
    return n < 0 ? 0 : (unsigned int)n;
}
