/* Stand-in for the TV's voice-assistant helper of the settings menu, libBixby-menu-util.so.0.1.0 (the functions
 * part 033 calls through Tizen.TV.App.Menu.Interop.SettingsCSharpAPI): the assistant link is set up, and the
 * menu's visibility reported to it is kept. */
#include "standin.h"

static int initialized;
static int menu_visible;

void CSharpBixbyInit(void) { initialized = 1; }

/* The managed side marshals bool as a 4-byte BOOL. */
void CSharpSetMenuVisible(int visible) { menu_visible = visible ? 1 : 0; }

/* Whether the menu was last reported visible (for the device side). */
int standin_bixby_menu_visible(void) { return initialized && menu_visible; }
