/*
 * Defines the enums, structs and callback delegate types that the interpreter API passes to and
 * receives from the native bridge library. Enum members without explicit values take consecutive
 * integers from zero, so the order of the members is the number the native side receives.
 */
using System;

namespace Tizen.TV.AIInterpreter
{
    public enum AIS_EVENT_TYPE
    {
        AIS_EVENT_NONE,
        AIS_EVENT_INITIALIZED,
        AIS_EVENT_PREPARED,
        AIS_EVENT_PREPARE_ERROR,
        AIS_EVENT_PREPARE_ERROR_LANGUAGE_NOTSUPPORTED,
        AIS_EVENT_PREPARE_ERROR_DOWNLOADFAIL,
        AIS_EVENT_READY,
        AIS_EVENT_RUNNING,
        AIS_EVENT_LANGAUGE_CHNAGED
    }

    public enum AIS_MODE_TYPE
    {
        AIS_MODE_NONE,
        AIS_MODE_INTERPRET_VIEW,
        AIS_MODE_INTERPRET
    }

    public enum AIS_LANGUAGE_TYPE
    {
        AIS_LANGUAGE_NONE,
        AIS_LANGUAGE_ENGLISH,
        AIS_LANGUAGE_KOREAN,
        AIS_LANGUAGE_SPANISH,
        AIS_LANGUAGE_MAX
    }

    public enum AIS_DATA_SOURCE_TYPE
    {
        AIS_DATA_CC,
        AIS_DATA_TTX,
        AIS_DATA_TTML,
        AIS_DATA_SUBTITLE
    }

    /// <summary>
    /// Passed by value to the native feed call. As a struct with default sequential layout, its
    /// fields are marshaled in declared order, so reordering or inserting fields changes what the
    /// native side reads.
    /// </summary>
    public struct AISDataStream
    {
        public AIS_DATA_SOURCE_TYPE eDataType;
        public int channelId;
        public int startTime;
        public int endTime;
        public string data;
        public int length;
    }

    public enum AIS_UI_CONTROL_EVENT_TYPE
    {
        AIS_UI_EVENT_NONE = 0,
        AIS_UI_EVENT_CREATE,
        AIS_UI_EVENT_SHOW,
        AIS_UI_EVENT_HIDE,
        AIS_UI_EVENT_PREPARE,
        AIS_UI_EVENT_READY,
        AIS_UI_EVENT_MODEL_DOWNLOADING,
        AIS_UI_EVENT_MODEL_DOWNLOAD_ERROR,
        AIS_UI_EVENT_MODEL_DOWNLOAD_COMPLETE,
        AIS_UI_EVENT_MODEL_LANGUAGE_CHANGE,
        AIS_UI_EVENT_DESTROY
    }
    public struct AISUIDataStream
    {
        public int name;
        public IntPtr data;
        public int length;
    }

    /// <summary>
    /// These signatures match the callbacks handed to the native registration functions. Changing a
    /// parameter type changes how native arguments are marshaled into the managed handler.
    /// </summary>
    public delegate void AIS_OnEventCallback(AIS_EVENT_TYPE eEvent, IntPtr pUserData);
    public delegate void AIS_OnUIControlEventCallback(AIS_UI_CONTROL_EVENT_TYPE eEvent, string message, IntPtr pUserData);
    public delegate void AIS_OnUIDataCallback(AISUIDataStream data, IntPtr pUserData);
}
