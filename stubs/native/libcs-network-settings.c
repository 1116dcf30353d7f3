/* Stand-in for the native network settings library behind part 030 (Network.Settings.CSApi):
 * Wi-Fi on/off, a fixed set of access points found by a scan, connecting with a passphrase (a wrong
 * key fails with E_WRONG_PASSWORD, a right one connects and saves the profile), saved profiles that
 * can be listed and deleted, per-link IP settings that read back what was set, and a cellular link
 * that connects and disconnects. Int results are 1 for success and 0 for failure; string lists are
 * NULL-terminated malloc'ed arrays released with Interop_ReleaseStringPtrList. */
#include "standin.h"
#include <stdbool.h>
#include <stdio.h>

enum { E_SUCCESS, E_FAIL, E_INVALID_PARAM, E_INVALID_MAC, E_NOT_CONNECTED, E_WRONG_PASSWORD, E_NOT_FOUND };
enum { CB_INITIALIZED, CB_SCAN_DONE, CB_CONNECTED, CB_DISCONNECTED };

typedef struct {
    bool favorite, connected, is5ghz, in_range;
    int secure_type, signal, priority, freq;
    char *ap_name, *bssid, *passphrase;
} wifi_data;

struct ap { const char *ssid, *bssid, *key; int secure, signal, freq; bool saved; char saved_key[64]; };
static struct ap aps[] = {
    { "HomeNet", "00:11:22:33:44:01", "homepass123", 4, 80, 2437, false, "" },
    { "HomeNet", "00:11:22:33:44:02", "homepass123", 4, 70, 5180, false, "" },
    { "CafeOpen", "00:11:22:33:44:03", "", 0, 40, 2412, false, "" },
    { "Office6E", "00:11:22:33:44:04", "officepass", 4, 60, 5955, false, "" },
};
#define NAPS (int)(sizeof(aps) / sizeof(aps[0]))

typedef void (*network_cb)(int status);
static network_cb lib_cb;
static int wifi_enabled = 1, scanned, last_error, scan_freq, optimizations, state_cb_set;
static struct ap *selected, *connected;
static char selected_key[64];

static struct ap *find_ap(const char *bssid)
{
    if (!bssid) return NULL;
    for (int i = 0; i < NAPS; i++) if (strcmp(aps[i].bssid, bssid) == 0) return &aps[i];
    return NULL;
}
static void notify(int status) { if (lib_cb) lib_cb(status); }

static char **list_new(void) { return calloc(16, sizeof(char *)); }
static void list_add(char **l, const char *s) { int n = 0; while (l[n]) n++; if (n < 15) l[n] = strdup(s ? s : ""); }

void Interop_ReleaseStringPtrList(char **list)
{
    if (!list) return;
    for (int i = 0; list[i]; i++) free(list[i]);
    free(list);
}

/* ---- library ---- */
void Interop_InitializeNetworkLib(network_cb cb) { lib_cb = cb; notify(CB_INITIALIZED); }
void Interop_DeinitializeNetworkLib(void) { lib_cb = NULL; }
int Interop_GetWiFiEnabled(void) { return wifi_enabled; }
void Interop_SetWiFiEnabled(int val) { wifi_enabled = val ? 1 : 0; if (!wifi_enabled && connected) { connected = NULL; notify(CB_DISCONNECTED); } }
int Interop_GetWifiConnectionState(void) { return connected ? 3 : 0; }
bool Interop_IsWifiMacValid(void) { return true; }
bool Interop_IsWiFi6EFreq(int freq) { return freq >= 5925 && freq <= 7125; }
int Interop_GetWiFiProtocol(void) { return 5; /* AX */ }

/* ---- Wi-Fi ---- */
int Interop_InitNetworkWifi(void) { return 1; }
int Interop_ScanWifi(void)
{
    if (!wifi_enabled) { last_error = E_FAIL; return 0; }
    scanned = 1;
    notify(CB_SCAN_DONE);
    return 1;
}
void Interop_StopScanWifi(void) { }
void Interop_SetScanChannelFreqWifi(int freq) { scan_freq = freq; }
bool Interop_IsScanResultAvailableWifi(void) { return scanned; }
bool Interop_IsScanInProgressWifi(void) { return false; }

char **Interop_GetWifiList(bool param)
{
    if (!scanned) return NULL;
    char **l = list_new();
    for (int i = 0; i < NAPS; i++)
        if (!scan_freq || aps[i].freq == scan_freq) list_add(l, aps[i].bssid);
    return l;
}

static void fill(struct ap *a, wifi_data *d)
{
    memset(d, 0, sizeof(*d));
    d->favorite = a->saved;
    d->connected = a == connected;
    d->is5ghz = a->freq >= 5000;
    d->in_range = true;
    d->secure_type = a->secure;
    d->signal = a->signal;
    d->freq = a->freq;
}

/* Strings: 0 = AP name, 1 = passphrase. */
char **Interop_GetWifiData(const char *bssid, wifi_data *d)
{
    struct ap *a = find_ap(bssid);
    if (!a) { memset(d, 0, sizeof(*d)); return NULL; }
    fill(a, d);
    char **l = list_new();
    list_add(l, a->ssid);
    list_add(l, a->saved ? a->saved_key : "");
    return l;
}

bool Interop_GetIsSecureAP(const char *bssid) { struct ap *a = find_ap(bssid); return a && a->secure != 0; }
bool Interop_GetIsPasswdRequired(const char *bssid) { struct ap *a = find_ap(bssid); return a && a->secure != 0 && !a->saved; }

int Interop_SetNetworkParametersWifi(const char *bssid, const char *pass)
{
    struct ap *a = find_ap(bssid);
    if (!a) { last_error = E_NOT_FOUND; return 0; }
    selected = a;
    snprintf(selected_key, sizeof selected_key, "%s", pass ? pass : "");
    return 1;
}
int Interop_SetNetworkParametersWifiManual(const char *ssid, const char *pass, int authtype)
{
    for (int i = 0; ssid && i < NAPS; i++)
        if (strcmp(aps[i].ssid, ssid) == 0 && aps[i].secure == authtype) return Interop_SetNetworkParametersWifi(aps[i].bssid, pass);
    last_error = E_NOT_FOUND;
    return 0;
}
bool Interop_IsValidSecurityKeyWifi(void)
{
    size_t n = strlen(selected_key);
    return selected && (selected->secure == 0 || (n >= 8 && n <= 63));
}

int Interop_ConnectWireless(void)
{
    if (!wifi_enabled) { last_error = E_FAIL; return 0; }
    if (!selected) { last_error = E_INVALID_PARAM; return 0; }
    if (selected->secure && strcmp(selected->key, selected_key) != 0) { last_error = E_WRONG_PASSWORD; return 0; }
    connected = selected;
    connected->saved = true;
    snprintf(connected->saved_key, sizeof connected->saved_key, "%s", selected_key);
    last_error = E_SUCCESS;
    notify(CB_CONNECTED);
    return 1;
}
static void connect_saved(void)
{
    if (selected && selected->saved) snprintf(selected_key, sizeof selected_key, "%s", selected->saved_key);
    Interop_ConnectWireless();
}
void Interop_ConnectInternalWifi(void) { connect_saved(); }
void Interop_ConnectEAPWifi(void) { connect_saved(); }
void Interop_ConnectManualWifi(void) { connect_saved(); }
void Interop_ConnectWPSWifi(void) { last_error = E_NOT_FOUND; }
void Interop_PushWPSButtonWifi(void) { last_error = E_NOT_FOUND; }
void Interop_CancelWPSButtonWifi(void) { last_error = E_SUCCESS; }
void Interop_ConnectWPSPinWifi(const char *pin) { last_error = (pin && strlen(pin) == 8) ? E_NOT_FOUND : E_INVALID_PARAM; }

static void disconnect(void) { if (connected) { connected = NULL; notify(CB_DISCONNECTED); } }
void Interop_DisconnectWifi(const char *bssid) { if (connected && bssid && strcmp(connected->bssid, bssid) == 0) disconnect(); }
void Interop_Disconnect_Wifi(void) { disconnect(); }
void Interop_CheckGatewayWifi(void) { last_error = connected ? E_SUCCESS : E_NOT_CONNECTED; }
int Interop_CheckInternetStatusWifi(void) { return connected ? 1 : 0; }
bool Interop_IsConnectedWifiApWifi(void) { return connected != NULL; }
bool Interop_IsOpenConnectedAPWifi(void) { return connected && connected->secure == 0; }
int Interop_GetSignalStrengthOfConnectedAPWifi(void) { return connected ? connected->signal : 0; }
bool Interop_IsApConnectedWifi(const char *bssid, int security, const bool *is_wep, int freq)
{
    return connected && bssid && strcmp(connected->bssid, bssid) == 0 && connected->freq == freq;
}
int Interop_GetLastErrorWifi(void) { return last_error; }
int Interop_Is5GhzSimilarAPExistWifi(void)
{
    if (!connected) return E_NOT_CONNECTED;
    for (int i = 0; i < NAPS; i++)
        if (&aps[i] != connected && aps[i].freq >= 5000 && aps[i].freq < 5925 && strcmp(aps[i].ssid, connected->ssid) == 0) return E_SUCCESS;
    return E_NOT_FOUND;
}
bool Interop_IsEasySetupConnectionWifi(void) { return false; }
bool Interop_IsMultiProfileSupportedWifi(void) { return true; }
bool Interop_IsAnyFavoriteApWifi(void) { for (int i = 0; i < NAPS; i++) if (aps[i].saved) return true; return false; }
void Interop_SetOptimizationsWifi(bool on) { optimizations = on; }
void Interop_SetConnectionStateCallbackWifi(void) { state_cb_set = 1; }
void Interop_UnSetConnectionStateCallbackWifi(void) { state_cb_set = 0; }

/* Strings: 0 = AP name, 1 = BSSID, 2 = passphrase. */
static char **ap_details(struct ap *a, wifi_data *d)
{
    if (!a) { memset(d, 0, sizeof(*d)); return NULL; }
    fill(a, d);
    char **l = list_new();
    list_add(l, a->ssid); list_add(l, a->bssid); list_add(l, a->saved_key);
    return l;
}
char **Interop_GetConnectedAPDetailsWifi(wifi_data *d) { return ap_details(connected, d); }
char **Interop_GetSavedAPData(const char *bssid, wifi_data *d) { struct ap *a = find_ap(bssid); return ap_details(a && a->saved ? a : NULL, d); }
char **Interop_GetSavedWiFiProfileWifi(void)
{
    char **l = list_new();
    for (int i = 0; i < NAPS; i++) if (aps[i].saved) list_add(l, aps[i].bssid);
    return l;
}
void Interop_DeleteWifiProfilesWifi(const char **bssids, int count)
{
    for (int i = 0; bssids && i < count; i++) {
        struct ap *a = find_ap(bssids[i]);
        if (!a) continue;
        if (a == connected) disconnect();
        a->saved = false; a->saved_key[0] = 0;
    }
}

/* Strings: 0 = ip, 1 = gateway, 2 = dns, 3 = netmask length. */
char **Interop_IPManualConfigDetailsWifi(const char *bssid)
{
    if (!find_ap(bssid)) return NULL;
    char **l = list_new();
    list_add(l, "192.0.2.20"); list_add(l, "192.0.2.1"); list_add(l, "192.0.2.1"); list_add(l, "24");
    return l;
}

/* ---- per-link IP settings ---- */
typedef struct {
    int ip_mode, dns_mode, ip_count;
    char *ip, *gateway, *subnet, *dns, *dns2, *mac, *ip1, *ip2, *ip3;
} config_info;
struct cfg { int ip_mode, dns_mode, ip_count; char s[9][64]; };
static struct cfg cfgs[6] = {
    { 0 },
    { 0, 0, 1, { "192.0.2.10", "192.0.2.1", "255.255.255.0", "192.0.2.1", "", "AA:BB:CC:DD:EE:01" } },
    { 0, 0, 1, { "192.0.2.11", "192.0.2.1", "255.255.255.0", "192.0.2.1", "", "AA:BB:CC:DD:EE:02" } },
    { 0 },
    { 2, 2, 2, { "2001:db8::11", "fe80::1", "64", "2001:db8::1", "", "AA:BB:CC:DD:EE:02", "fe80::11" } },
    { 2, 2, 1, { "2001:db8::10", "fe80::1", "64", "2001:db8::1", "", "AA:BB:CC:DD:EE:01" } },
};

void *Interop_GetNetworkConfigPtr(int type) { return (type >= 1 && type <= 5) ? &cfgs[type] : NULL; }

static char **get_config(struct cfg *c, config_info *info)
{
    memset(info, 0, sizeof(*info));
    if (!c) return NULL;
    info->ip_mode = c->ip_mode; info->dns_mode = c->dns_mode; info->ip_count = c->ip_count;
    char **l = list_new();
    for (int i = 0; i < 6 + (c->ip_count > 1 ? c->ip_count - 1 : 0) && i < 9; i++) list_add(l, c->s[i]);
    return l;
}
char **Interop_GetNetworkConfigInfoWIFI(struct cfg *c, config_info *info) { return get_config(c, info); }
char **Interop_GetNetworkConfigInfoWIRED(struct cfg *c, config_info *info) { return get_config(c, info); }
char **Interop_GetNetworkConfigInfoWiredIPV6(struct cfg *c, config_info *info) { return get_config(c, info); }
char **Interop_GetNetworkConfigInfoWirelessIPV6(struct cfg *c, config_info *info) { return get_config(c, info); }

void Interop_SetNetworkConfigInfoWIFI(struct cfg *c, const config_info *info)
{
    if (!c || !info) return;
    c->ip_mode = info->ip_mode; c->dns_mode = info->dns_mode;
    const char *v[6] = { info->ip, info->gateway, info->subnet, info->dns, info->dns2, info->mac };
    for (int i = 0; i < 6; i++) if (v[i]) snprintf(c->s[i], sizeof c->s[i], "%s", v[i]);
}
int Interop_GetIPModeWIFI(struct cfg *c) { return c ? c->ip_mode : 0; }
int Interop_GetIPModeWIRED(struct cfg *c) { return c ? c->ip_mode : 0; }
int Interop_GetIPModeWiredIPV6(struct cfg *c) { return c ? c->ip_mode : 0; }
int Interop_GetIPModeWirelessIPV6(struct cfg *c) { return c ? c->ip_mode : 0; }
bool Interop_IsIPV6SupportedWiredIPV6(struct cfg *c) { return c != NULL; }
bool Interop_IsIPV6SupportedWirelessIPV6(struct cfg *c) { return c != NULL; }
void Interop_SetWiFiParametersWIFI(struct cfg *c, const char *bssid, int security, int iface)
{
    struct ap *a = find_ap(bssid);
    if (a) selected = a;
}

/* ---- cellular ---- */
typedef struct { int strength; char *device, *vendor, *network, *type, *roaming, *imei; } cellular_info;
static int cell_connected, cell_error;
void Interop_ConnectCellular(void) { cell_connected = 1; cell_error = E_SUCCESS; }
void Interop_DisconnectCellular(void) { cell_connected = 0; cell_error = E_SUCCESS; }
void Interop_CheckNetworkStatusCellular(void) { cell_error = cell_connected ? E_SUCCESS : E_NOT_CONNECTED; }
void Interop_CheckInternetStatusCellular(void) { cell_error = cell_connected ? E_SUCCESS : E_NOT_CONNECTED; }
int Interop_GetLastErrorCellular(void) { return cell_error; }
void Interop_GetSimLockInfoCellular(int *info) { if (info) { info[0] = 3; info[1] = 0; info[2] = 0; info[3] = 0; } }
/* Strings: device, vendor, network, cell type, roaming, IMEI. */
char **Interop_GetNetworkConfigInfoCellular(void *h, cellular_info *info)
{
    memset(info, 0, sizeof(*info));
    info->strength = cell_connected ? 3 : 0;
    char **l = list_new();
    list_add(l, "usb-modem"); list_add(l, "Generic"); list_add(l, cell_connected ? "TestNet" : "");
    list_add(l, "LTE"); list_add(l, "home"); list_add(l, "000000000000000");
    return l;
}
