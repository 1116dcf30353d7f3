/*
 * Serializes and parses the two parcel layouts of the custom IPC. A call parcel holds a method id,
 * a function id and an encoded bundle, and a listener parcel holds a method id, the delegate id,
 * the once flag and the listener id. The Parse methods expect the caller to have read the method
 * id already.
 */
namespace Tizen.TV.Service.CoBA.Common.CustomIPC
{
    using Tizen.Applications;
    using Tizen.Applications.RPCPort;

    internal sealed class ParcelUtil
    {
        internal static void MakeParcel(Parcel parcel, int methodID, string functionID, Bundle bundle)
        {
            parcel.WriteInt(methodID);
            parcel.WriteString(functionID);

            // A null bundle is replaced by a one-item marker bundle so the receiver can tell it
            // apart from an empty field. For example, null goes out as {no_param: no_param}, and
            // ParseParcel turns that back into null.
            if (bundle == null)
            {
                bundle = new Bundle();
                bundle.AddItem(CommonKey.KEY_NO_PARAM, CommonKey.KEY_NO_PARAM);
            }

            parcel.WriteString(bundle.Encode());
        }

        /// <summary>
        /// The field order here must match ParseParcel(Parcel, CallbackBase): delegate id, once
        /// flag, listener id.
        /// </summary>
        internal static void MakeParcel(int methodID, Parcel parcel, CallbackBase param)
        {
            parcel.WriteInt(methodID);
            parcel.WriteInt(param.delegateId);
            parcel.WriteBool(param.once);
            parcel.WriteString(param.ListenerId);
        }

        /// <summary>
        /// Reads the fields after the method id. The bundle comes back null both when the field is
        /// empty and when it is the no-param marker.
        /// </summary>
        internal static void ParseParcel(Parcel parcel, out string functionID, out Bundle bundle)
        {
            functionID = parcel.ReadString();
            string bundleStr = parcel.ReadString();
            if (string.IsNullOrEmpty(bundleStr))
            {
                FSLogger.DebugC("Empty string in parcel");
                bundle = null;
            }
            else
            {
                bundle = Bundle.Decode(bundleStr);
                string paramValue;
                bundle.TryGetItem(CommonKey.KEY_NO_PARAM, out paramValue);
                if (!string.IsNullOrEmpty(paramValue))
                {
                    FSLogger.DebugC("No param");
                    bundle = null;
                }
            }
        }

        /// <summary>
        /// Fills an existing callback from the parcel in the order MakeParcel wrote it. The method
        /// id has already been consumed by the caller.
        /// </summary>
        internal static void ParseParcel(Parcel parcel, CallbackBase param)
        {
            param.delegateId = parcel.ReadInt();
            param.once = parcel.ReadBool();
            param.ListenerId = parcel.ReadString();
        }
    }
}
