/*
 * Gathers the key name strings for remote control and keyboard keys: navigation, select and back,
 * media, colour, channel and volume keys, digits, keypad keys and accessibility keys. Every member
 * is a const string, so each value is copied into any assembly that uses it when that assembly is
 * compiled. Other assemblies therefore see a changed value only after they are rebuilt.
 */
using Tizen.NUI;

namespace Tizen.TV.App.Menu
{
  // 按键字符串
  // https://developer.tizen.org/ko/development/api-references/web-application?redirect_from=docs#!/api-reference/2.3.1/tizen_extension_api/tizen.html#KeyValues

  internal class KeyName
  {
    ///<summary>返回Cancel</summary>
    public const string Cancel = "Cancel";
    ///<summary>确认 OK</summary>
    public const string Select = "Select";

    ///<summary>上左下右 Key</summary>
    public const string Up = "Up";
    /// <summary>
    /// Up, Down, Left and Right differ from the keypad names KP_Up, KP_Down, KP_Left and KP_Right
    /// further down, so equality with one never matches the other.
    /// </summary>
    public const string Down = "Down";
    public const string Left = "Left";
    public const string Right = "Right";

    /// <summary>
    /// Ordinary string equality treats Return, Select and XF86Back as three different names.
    /// </summary>
    public const string Return = "Return";
    ///<summary>返回</summary>
    public const string XF86Back = "XF86Back";
    ///<summary>Menu</summary>
    public const string XF86Home = "XF86Home";
    ///<summary>Exit</summary>
    public const string XF86Exit = "XF86Exit";
    /// <summary>Stop</summary>
    public const string XF86AudioStop = "XF86AudioStop";
    /// <summary>Play</summary>
    public const string XF86AudioPlay = "XF86AudioPlay";
    ///<summary>在播放器界面暂停</summary>
    public const string XF86AudioPause = "XF86AudioPause";
    ///<summary>资源</summary>
    public const string XF86PlayBack = "XF86PlayBack";
    /// <summary>
    /// Differs from XF86PlayBack only by the Game suffix, so a StartsWith(XF86PlayBack) test
    /// matches both names while equality matches only one.
    /// </summary>
    public const string XF86PlayBackGame = "XF86PlayBackGame";
    /// <summary>红色</summary>
    public const string XF86Red = "XF86Red";
    /// <summary>绿色</summary>
    public const string XF86Green = "XF86Green";
    ///<summary>easy set</summary>
    public const string XF86EManual = "XF86EManual";

    /// <summary>Channel :Channel Up Down</summary>
    public const string XF86LowerChannel = "XF86LowerChannel";
    /// <summary>
    /// Channel down and channel up are two separate names rather than one key with a direction.
    /// </summary>
    public const string XF86RaiseChannel = "XF86RaiseChannel";

    /// <summary>AudioVolume+-</summary>
    public const string XF86AudioLowerVolume = "XF86AudioLowerVolume";
    /// <summary>
    /// Volume down and up follow the same Lower/Raise naming as the channel pair above.
    /// </summary>
    public const string XF86AudioRaiseVolume = "XF86AudioRaiseVolume";
    /// <summary>src</summary>
    public const string XF86Info = "XF86Info";
    /// <summary>Bar打开快捷菜单espns menu</summary>
    public const string XF86SysMenu = "XF86SysMenu";
    /// <summary>信号灯，打开快捷菜单</summary>
    public const string XF86SimpleMenu = "XF86SimpleMenu";
    /// <summary>lightsensor</summary>
    public const string XF86Display = "XF86Display";

    ///<summary>EPG</summary>
    public const string XF86ChannelGuide = "XF86ChannelGuide";
    ///<summary>port</summary>
    public const string XF86ChannelList = "XF86ChannelList";
    ///<summary>前一台</summary>
    public const string XF86PreviousChannel = "XF86PreviousChannel";

    ///<summary>声音输出</summary>
    public const string XF86Ambient = "XF86Ambient";
    /// <summary>字幕</summary>
    public const string XF86Caption = "XF86Caption";

    /// <summary>Netfile</summary>
    public const string XF86Netflix = "XF86Netflix";
    /// <summary>美版遥控 apple</summary>
    public const string XF86LaunchApp1 = "XF86LaunchApp1";
    /// <summary>泛欧遥控适配 redtube</summary>
    public const string XF86LaunchApp2 = "XF86LaunchApp2";
    /// <summary>Amazon</summary>
    public const string XF86Amazon = "XF86Amazon";

    public const string XF86WWW = "XF86WWW";

    /// <summary>画质模式</summary>
    public const string XF86PictureMode = "XF86PictureMode";
    /// <summary>画面尺寸</summary>
    public const string XF86PictureSize = "XF86PictureSize";
    /// <summary>搜索</summary>
    public const string XF86Search = "XF86Search";
    /// <summary>BasicButton BasicButton也做快捷菜单，打开快捷菜单槽位</summary>
    public const string XF86ExtraApp = "XF86ExtraApp";

    public const string XF86BTVoice = "XF86BTVoice";

    public const string XF86Color = "XF86Color";

    public const string XF86More = "XF86More";

    public const string XF86PowerOff = "XF86PowerOff";

    /// <summary>
    /// Brightness down and up are separate names, like the volume and channel pairs.
    /// </summary>
    public const string XF86PanelBrightnessDown = "XF86PanelBrightnessDown";
    public const string XF86PanelBrightnessUp = "XF86PanelBrightnessUp";
    public const string XF86Subtitle = "XF86Subtitle";
    public const string XF86AudioDescription = "XF86AudioDescription";


    // 数字键
    public const string Number_0 = "0";
    /// <summary>
    /// Each Number_n value is the one-character string of its digit, so name[0] - '0' gives the
    /// digit: Number_7 gives 55 - 48 = 7.
    /// </summary>
    public const string Number_1 = "1";
    public const string Number_2 = "2";
    public const string Number_3 = "3";
    public const string Number_4 = "4";
    public const string Number_5 = "5";
    public const string Number_6 = "6";
    public const string Number_7 = "7";
    public const string Number_8 = "8";
    public const string Number_9 = "9";

    // NUI Key
    public const string KP_UP = "KP_Up";
    /// <summary>
    /// The constant name is KP_DOWN but the value is KP_Down; comparisons use the value, and they
    /// are case-sensitive.
    /// </summary>
    public const string KP_DOWN = "KP_Down";
    public const string KP_Left = "KP_Left";
    public const string KP_Right = "KP_Right";
    /// <summary>
    /// KP_Enter is separate from Select, so ordinary equality does not treat the two as one key.
    /// </summary>
    public const string KP_Enter = "KP_Enter";

    // Google Assistant
    // EasyAssistance
    public const string XF86WheelLeftKey = "XF86WheelLeftKey";
    /// <summary>
    /// Wheel left and wheel right are two separate names.
    /// </summary>
    public const string XF86WheelRightKey = "XF86WheelRightKey";
    public const string XF86VoiceGuide = "XF86VoiceGuide";
    // Accessibility(辅助功能)
    //【手语字幕】
    //遥控器上按【×2】（两次连续按）开关手语字幕
    public const string XF86CCDivision = "XF86CCDivision";
    //XF86SignLanguageZoom
    //View file(102434)
    //The Code name should be changed
    // From
    //  XF86SignLanguageZoom
    //  TO
    //  XF86SignLanguageZoom can not be used because we are using same key value from CEC

    public const string XF86SignLanguageZoom = " XF86SignLanguageZoom";
    /// <summary>
    /// The caption preset, size, on/off and colour keys each have their own name; none of them
    /// equals XF86Caption or XF86Subtitle.
    /// </summary>
    public const string XF86CCPreset = "XF86CCPreset";
    public const string XF86CCSize = "XF86CCSize";
    public const string XF86VGBackground = "XF86VGBackground";
    public const string XF86VoiceGender = "XF86VoiceGender";
    public const string XF86VoicePitch = "XF86VoicePitch";
    public const string XF86VoiceSpeed = "XF86VoiceSpeed";
    /// <summary>
    /// These two values have Key after XF86, unlike the names around them, so they must be written
    /// exactly as given here to match.
    /// </summary>
    public const string XF86KeyHighContrast = "XF86KeyHighContrast";
    public const string XF86KeyEnlarge = "XF86KeyEnlarge";
    public const string XF86CCOnOff = "XF86CCOnOff";
    public const string XF86VisualImpaired = "XF86VisualImpaired";
    public const string XF86CCColor = "XF86CCColor";
  }
}
