/* Stand-in for the TV's native settings engine libsettings-datafw.so (the CSharp* API the settings menu,
 * part 033, calls through Tizen.TV.App.Menu.Interop.SettingsCSharpAPI): it holds the menu tree and the value of
 * every setting. The tree is read from settings-datafw.ini beside this library, lines
 *   <id>.<field>=<text>    fields: parent, name, style, uistyle, value, list (value:Name;value:Name;...),
 *                          help, pin (1), visible (0), enable (0), icon, args (key,value;...),
 *                          action (reset: setting this item runs the factory reset)
 *                          range (min,max,step: a slider's range)
 *   tr.<msgid>=<text>      translations
 * Items are listed under their parent in file order; the balance item's value is the sound library's (libavoc,
 * linked); an unknown id's valid id is the root. A value set (CSharpSetItemValue, date, time) is the value later
 * read back; lists are returned in the engine's forms ("a,b,c," and "a==A//b==B//"). The factory reset puts every
 * value back to the one read from the file (values set later without one are dropped) and prints
 * "settings-datafw: factory reset (<item>): N values back to their defaults" on standard error. */
#define _GNU_SOURCE
#include <stdbool.h>
#include <stdio.h>
#include <pthread.h>
#include "standin.h"
#include "standin_seed.h"

#define MAX_ENTRIES 4096
#define BUF 512 /* the callers' StringBuilder capacity */
/* The managed side marshals bool as a 4-byte BOOL. */
typedef int BOOL;

typedef struct { char *key; char *value; char *seeded; } entry;
static entry entries[MAX_ENTRIES];
static int entry_count;
static int loaded;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static void seed_one(const char *key, const char *value)
{
    if (entry_count < MAX_ENTRIES) {
        entries[entry_count].key = strdup(key);
        entries[entry_count].value = strdup(value);
        entries[entry_count].seeded = loaded == 1 ? strdup(value) : NULL;
        entry_count++;
    }
}

static void ensure_loaded(void)
{
    if (!loaded) {
        loaded = 1;
        standin_seed_read("settings-datafw.ini", (void *)ensure_loaded, seed_one);
        loaded = 2;
    }
}

static entry *find_entry(const char *id, const char *field)
{
    char key[600];
    if (!id) return NULL;
    snprintf(key, sizeof key, "%s.%s", id, field);
    for (int i = 0; i < entry_count; i++)
        if (strcmp(entries[i].key, key) == 0) return &entries[i];
    return NULL;
}

/* The field's text, or NULL. */
static const char *field(const char *id, const char *name)
{
    ensure_loaded();
    entry *e = find_entry(id, name);
    return e ? e->value : NULL;
}

static void set_field(const char *id, const char *name, const char *value)
{
    ensure_loaded();
    entry *e = find_entry(id, name);
    if (e) {
        free(e->value); /* free(NULL) for a value the reset dropped */
        e->value = strdup(value ? value : "");
    } else {
        char key[600];
        snprintf(key, sizeof key, "%s.%s", id, name);
        seed_one(key, value ? value : "");
    }
}

static bool copy_out(char *out, const char *text)
{
    if (out) {
        snprintf(out, BUF, "%s", text ? text : "");
    }
    return text != NULL;
}

static bool known(const char *id) { return field(id, "parent") || field(id, "name"); }

static bool flag(const char *id, const char *name, bool dflt)
{
    const char *v = field(id, name);
    return v ? atoi(v) != 0 : dflt;
}

/* Finds "value:Name" in the item's list; copies the name. */
static bool list_name(const char *id, const char *value, char *out)
{
    const char *list = field(id, "list");
    if (!list || !value) return false;
    char *copy = strdup(list), *save = NULL;
    bool found = false;
    for (char *tok = strtok_r(copy, ";", &save); tok; tok = strtok_r(NULL, ";", &save)) {
        char *colon = strchr(tok, ':');
        if (colon) *colon = 0;
        if (strcmp(tok, value) == 0) {
            copy_out(out, colon ? colon + 1 : tok);
            found = true;
            break;
        }
    }
    free(copy);
    return found;
}

/* Children of an item, in file order, as "a,b,c,". */
char *CSharpGetSubItemsListByString(const char *id)
{
    pthread_mutex_lock(&lock);
    ensure_loaded();
    size_t cap = 64, len = 0;
    char *out = calloc(1, cap);
    for (int i = 0; i < entry_count; i++) {
        size_t klen = strlen(entries[i].key);
        if (klen > 7 && strcmp(entries[i].key + klen - 7, ".parent") == 0 && strcmp(entries[i].value, id ? id : "") == 0) {
            size_t need = len + (klen - 7) + 2;
            if (need > cap) { cap = need * 2; out = realloc(out, cap); }
            memcpy(out + len, entries[i].key, klen - 7);
            len += klen - 7;
            out[len++] = ',';
            out[len] = 0;
        }
    }
    pthread_mutex_unlock(&lock);
    return out;
}

BOOL CSharpGetItemSettingsUIStyle(const char *id, char *out) { return copy_out(out, field(id, "uistyle")); }
BOOL CSharpGetItemSettingsUIName(const char *id, char *out) { return copy_out(out, field(id, "name")); }
BOOL CSharpGetParentItemID(const char *id, char *out) { return copy_out(out, field(id, "parent")); }
char *CSharpGetItemSettingsUIArgsList(const char *id) { return standin_strdup(field(id, "args") ? field(id, "args") : ""); }

/* The path from below the root to the item, "a;b;item;". */
char *CSharpGetMenuItemPath(const char *id)
{
    const char *chain[32];
    int n = 0;
    /* From the root ("mainmenu") down to the item: "mainmenu;picture;picturemode;". */
    for (const char *cur = id; cur && known(cur) && n < 32; cur = field(cur, "parent"))
        chain[n++] = cur;
    size_t len = 1;
    for (int i = 0; i < n; i++) len += strlen(chain[i]) + 1;
    char *out = calloc(1, len);
    for (int i = n - 1; i >= 0; i--) { strcat(out, chain[i]); strcat(out, ";"); }
    return out;
}

BOOL CSharpGetItemStyle(const char *id, char *out) { return copy_out(out, field(id, "style")); }

int avoc_get_balance(unsigned int *value, int save_type);

BOOL CSharpGetItemValue(const char *id, char *name_out, char *value_out)
{
    const char *value = field(id, "value");
    char balance[16];
    unsigned int centred;
    /* The balance is the sound library's (libavoc, 0..20, centre 10), given -10..10 as the menu sets it. */
    if (id && strcmp(id, "balance") == 0 && avoc_get_balance(&centred, 0) == 0) {
        snprintf(balance, sizeof balance, "%d", (int)centred - 10);
        value = balance;
    }
    if (!value) { copy_out(name_out, ""); copy_out(value_out, ""); return false; }
    copy_out(value_out, value);
    if (!list_name(id, value, name_out)) copy_out(name_out, value);
    return true;
}

BOOL CSharpGetItemValueTTS(const char *id, char *name_out, char *value_out) { return CSharpGetItemValue(id, name_out, value_out); }
BOOL CSharpGetItemKPIValue(const char *id, char *out) { return copy_out(out, field(id, "value")); }
BOOL CSharpGetSubListItemVisible(const char *id, const char *value) { return true; }

/* The option values of a list item, "v1,v2,". */
char *CSharpGetItemDataList(const char *id)
{
    const char *list = field(id, "list");
    char *out = calloc(1, (list ? strlen(list) : 0) + 2);
    if (list) {
        char *copy = strdup(list), *save = NULL;
        for (char *tok = strtok_r(copy, ";", &save); tok; tok = strtok_r(NULL, ";", &save)) {
            char *colon = strchr(tok, ':');
            if (colon) *colon = 0;
            strcat(out, tok);
            strcat(out, ",");
        }
        free(copy);
    }
    return out;
}

/* The options as "value==Name//..." */
char *CSharpGetItemDataListByString(const char *id)
{
    const char *list = field(id, "list");
    if (!list) return standin_strdup("");
    char *out = calloc(1, strlen(list) * 2 + 8);
    char *copy = strdup(list), *save = NULL;
    for (char *tok = strtok_r(copy, ";", &save); tok; tok = strtok_r(NULL, ";", &save)) {
        char *colon = strchr(tok, ':');
        if (colon) { *colon = 0; strcat(out, tok); strcat(out, "=="); strcat(out, colon + 1); }
        else strcat(out, tok);
        strcat(out, "//");
    }
    free(copy);
    return out;
}

BOOL CSharpGetItemDisplayName(const char *id, char *out) { return copy_out(out, field(id, "name")); }

int CSharpGetItemIdentLevel(const char *id)
{
    int level = 0;
    for (const char *cur = field(id, "parent"); cur && level < 32; cur = field(cur, "parent")) level++;
    return level;
}

BOOL CSharpGetItemFlagDynamicVisible(const char *id) { return false; }
BOOL CSharpGetItemVisible(const char *id) { return known(id) && flag(id, "visible", true); }
BOOL CSharpGetItemExitFlag(const char *id) { return false; }
BOOL CSharpGetItemEnable(const char *id, BOOL skip) { return flag(id, "enable", true); }
BOOL CSharpGetItemEnableLocal(const char *id, BOOL skip) { return flag(id, "enable", true); }

BOOL CSharpGetItemPathVisible(const char *id)
{
    for (const char *cur = id; cur && known(cur); cur = field(cur, "parent"))
        if (!flag(cur, "visible", true)) return false;
    return true;
}

BOOL CSharpGetItemPathEnable(const char *id)
{
    for (const char *cur = id; cur && known(cur); cur = field(cur, "parent"))
        if (!flag(cur, "enable", true)) return false;
    return true;
}

BOOL CSharpGetSubListItemEnable(const char *id, const char *value) { return true; }
BOOL CSharpFindListItemDisplayNameByValue(const char *id, const char *value, char *out) { return list_name(id, value, out); }
BOOL CSharpFindListItemIconNormalByValue(const char *id, const char *value, char *out) { return copy_out(out, NULL); }
BOOL CSharpFindListItemIconFocusedByValue(const char *id, const char *value, char *out) { return copy_out(out, NULL); }
BOOL CSharpFindListItemIconSelectedByValue(const char *id, const char *value, char *out) { return copy_out(out, NULL); }
BOOL CSharpFindListItemIconDimmedByValue(const char *id, const char *value, char *out) { return copy_out(out, NULL); }
BOOL CSharpGetItemHelpImagePath(const char *id, char *out) { return copy_out(out, NULL); }
BOOL CSharpGetItemHelpText(const char *id, char *out) { return copy_out(out, field(id, "help")); }
BOOL CSharpGetItemDescriptionImagePath(const char *id, char *out) { return copy_out(out, NULL); }
BOOL CSharpGetItemDescriptionText(const char *id, char *out) { return copy_out(out, field(id, "help")); }
BOOL CSharpGetItemHelpStyle(const char *id, char *out) { return copy_out(out, NULL); }
BOOL CSharpGetItemHelpUgName(const char *id, char *out) { return copy_out(out, NULL); }
char *CSharpGetItemHelpUgArgs(const char *id) { return standin_strdup(""); }
char *CSharpGetItemHelpCustomListData(const char *id) { return standin_strdup(""); }
BOOL CSharpUpdateDynamicSliderData(const char *id) { return true; }

BOOL CSharpGetItemSliderData(const char *id, double *value)
{
    const char *v = field(id, "value");
    *value = v ? atof(v) : 0;
    return v != NULL;
}

/* A slider's range, from its "range=min,max,step" (for the settings service stand-in, stubs/Tizen.TV.Service). */
BOOL CSharpGetItemMinMaxStepValue(const char *id, double *min, double *max, double *step)
{
    const char *v = field(id, "range");
    *min = *max = *step = 0;
    return v && sscanf(v, "%lf,%lf,%lf", min, max, step) == 3;
}

/* The factory reset: every ".value" back to the file's value; one set later without a file value is dropped. */
static void factory_reset(const char *id)
{
    int restored = 0;
    size_t suffix = strlen(".value");
    for (int i = 0; i < entry_count; i++) {
        size_t len = strlen(entries[i].key);
        if (len < suffix || strcmp(entries[i].key + len - suffix, ".value") != 0) continue;
        if (entries[i].value && entries[i].seeded && strcmp(entries[i].value, entries[i].seeded) == 0) continue;
        free(entries[i].value);
        entries[i].value = entries[i].seeded ? strdup(entries[i].seeded) : NULL;
        restored++;
    }
    fprintf(stderr, "settings-datafw: factory reset (%s): %d values back to their defaults\n", id, restored);
}

BOOL CSharpSetItemValue(const char *id, const char *value, BOOL preview)
{
    if (!id || !value) return false;
    pthread_mutex_lock(&lock);
    const char *action = field(id, "action");
    if (action && strcmp(action, "reset") == 0) {
        factory_reset(id);
    } else {
        set_field(id, "value", value);
    }
    pthread_mutex_unlock(&lock);
    return true;
}

BOOL CSharpGetTranslationStr(const char *msgid, char *out)
{
    const char *text = NULL;
    char key[600];
    ensure_loaded();
    if (!text && msgid) {
        snprintf(key, sizeof key, "tr.%s", msgid);
        for (int i = 0; i < entry_count; i++)
            if (strcmp(entries[i].key, key) == 0) text = entries[i].value;
    }
    copy_out(out, text ? text : msgid);
    return msgid != NULL;
}

/* Puts the words into the format: "%1$s".."%4$s" by number, then "%s"/"%d" in order. */
BOOL CSharpCombinateStrings(char *out, int out_len, const char *in, const char *a, const char *b, const char *c, const char *d)
{
    const char *words[4] = { a, b, c, d };
    int next = 0;
    size_t len = 0, cap = out_len > 0 ? (size_t)out_len : BUF;
    if (!out || !in) return false;
    for (const char *p = in; *p && len + 1 < cap; p++) {
        const char *word = NULL;
        if (p[0] == '%' && p[1] >= '1' && p[1] <= '4' && p[2] == '$' && (p[3] == 's' || p[3] == 'd')) {
            word = words[p[1] - '1'];
            p += 3;
        } else if (p[0] == '%' && (p[1] == 's' || p[1] == 'd')) {
            word = next < 4 ? words[next++] : NULL;
            p += 1;
        } else {
            out[len++] = *p;
            continue;
        }
        for (const char *w = word ? word : ""; *w && len + 1 < cap; w++) out[len++] = *w;
    }
    out[len] = 0;
    return true;
}

BOOL CSharpGetItemTitleIconPath(const char *id, char *out) { return copy_out(out, field(id, "icon")); }
BOOL CSharpGetItemTitleSecondIconPath(const char *id, char *out) { return copy_out(out, NULL); }
BOOL CSharpGetResourceFile(const char *id, char *out) { return copy_out(out, NULL); }

BOOL CSharpGetItemDisableText(const char *id, char *out, BOOL *toast)
{
    *toast = false;
    return copy_out(out, NULL);
}

BOOL CSharpGetItemPinFlag(const char *id) { return flag(id, "pin", false); }

BOOL CSharpGetMenuItemPathPinFlag(const char *id)
{
    for (const char *cur = id; cur && known(cur); cur = field(cur, "parent"))
        if (flag(cur, "pin", false)) return true;
    return false;
}

BOOL CSharpGetItemCheckSSOFlag(const char *id) { return false; }

BOOL CSharpGetDisablePopupInfo(const char *id, char *text, char *title, char *first, char *second, int *count, char *first_value, char *second_value)
{
    *count = 0;
    copy_out(text, ""); copy_out(title, ""); copy_out(first, ""); copy_out(second, "");
    copy_out(first_value, ""); copy_out(second_value, "");
    return false;
}

char *CSharpGetGroupIDListInParent(const char *id) { return standin_strdup(""); }

BOOL CSharpGetCategoryListData(const char *id, char *ids, char *names)
{
    copy_out(ids, ""); copy_out(names, "");
    return false;
}

BOOL CSharpFindListItemIconStyleByValue(const char *id, const char *value, int *style) { *style = 0; return false; }
/* The tree's list entries carry no after action: a value in the item's list is found, with "nothing" (0). */
BOOL CSharpFindListItemAfterActionTypeByValue(const char *id, const char *value, int *type) { *type = 0; return list_name(id, value, NULL); }

/* A known item is valid as it is; for any other id the tree's root is the valid one. */
BOOL CSharpGetValidId(const char *id, char *out) { return copy_out(out, known(id) ? id : "mainmenu"); }
void CSharpUpdateDisabledItemList(void) { }
BOOL CSharpGetItemPreView(const char *id) { return false; }

void CSharpGetDate(const char *id, int *month, int *day, int *year)
{
    const char *v = field(id, "date");
    *month = 1; *day = 1; *year = 2024;
    if (v) sscanf(v, "%d-%d-%d", year, month, day);
}

void CSharpSetDate(const char *id, int month, int day, int year)
{
    char v[32];
    snprintf(v, sizeof v, "%d-%d-%d", year, month, day);
    pthread_mutex_lock(&lock);
    set_field(id, "date", v);
    pthread_mutex_unlock(&lock);
}

/* The time is kept as 24-hour hour:minute; 12-hour callers get and give hour 1-12 with am (0) / pm (1). */
void CSharpGetTime(const char *id, BOOL h24, int *hour, int *min, int *ampm)
{
    const char *v = field(id, "time");
    int h = 0, m = 0;
    if (v) sscanf(v, "%d:%d", &h, &m);
    *min = m;
    *ampm = h >= 12 ? 1 : 0;
    *hour = h24 ? h : (h % 12 == 0 ? 12 : h % 12);
}

void CSharpSetTime(const char *id, BOOL h24, int hour, int min, int ampm)
{
    char v[16];
    int h = h24 ? hour : (hour % 12) + (ampm ? 12 : 0);
    snprintf(v, sizeof v, "%d:%d", h, min);
    pthread_mutex_lock(&lock);
    set_field(id, "time", v);
    pthread_mutex_unlock(&lock);
}

void CSharpGetItemTimeOutSeconds(const char *id, int *timer)
{
    const char *v = field(id, "timeout");
    *timer = v ? atoi(v) : 0;
}

BOOL CSharpGetProviderInfo(const char *id, int type, char *out) { return copy_out(out, NULL); }

BOOL CSharpGetMessageBoxInfoByPlugIn(const char *id, char *text, char *first, char *second, int *count)
{
    *count = 0;
    copy_out(text, ""); copy_out(first, ""); copy_out(second, "");
    return false;
}

BOOL CSharpGetDisableMessage(const char *id, char *out) { return copy_out(out, NULL); }
BOOL CSharpGetItemHotKeyName(const char *id, char *out) { return copy_out(out, NULL); }
void CSharpSendPluginKeyEvent(const char *id, const char *key) { }
