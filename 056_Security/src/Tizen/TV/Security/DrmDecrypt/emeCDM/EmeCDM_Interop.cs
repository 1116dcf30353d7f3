using System.ComponentModel;

namespace Tizen.TV.Security.DrmDecrypt.emeCDM
{
    /// <summary>
    /// Value set is result codes returned from CDM.
    /// </summary>
    public enum Status
    {
        /// <summary>
        /// Referred to as OK in the EME API documentation, the request succeeded.
        /// <summary>
        kSuccess = 0,

        /// <summary>
        /// needs device certificate.
        /// <summary>
        kNeedsDeviceCertificate = 1,

        /// <summary>
        ///  given session id is invalid.
        /// <summary>
        kSessionNotFound = 2,

        /// <summary>
        /// Decryption error.
        /// <summary>
        kDecryptError = 3,

        /// <summary>
        /// decryption key is not in CDM (e.g. no valid license).
        /// <summary>
        kNoKey = 4,

        /// <summary>
        /// Same as kInvalidAccess.
        /// <summary>
        kTypeError = 5,

        /// <summary>
        ///  cannot decrypt with clear keys.
        /// <summary>
        kInvalidAccess = 5,

        /// <summary>
        /// Not support a feature.
        /// <summary>
        kNotSupported = 6,
        /// <summary>
        /// kInvalidState has no summary, and kTypeError and kInvalidAccess share the value 5, so a
        /// status of 5 cannot tell the two apart.
        /// </summary>
        kInvalidState = 7,

        /// <summary>
        /// The app has exceeded the quota
        /// <summary>
        kQuotaExceeded = 8,

        /// <summary>
        /// provided a handle that cannot be converted.
        /// <summary>
        kInvalidHandle = 9,

        /// <summary>
        /// given an out of range parameter.
        /// maintained API compatiblity
        /// could indicate bad client behavior authentic CDM implementation shall prevent this.
        /// <summary>
        kRangeError = 10,

        /// <summary>
        /// supports a feature.
        /// <summary>
        kSupported = 11,

        /// <summary>
        /// Generic Unexpected error. Usually could not locate resources.
        /// <summary>
        kUnexpectedError = 99999
    }

    /// <summary>
    /// Value set is client application data type for initialization in EME CDM Levels.
    /// </summary>
    public enum CDM_MODEL
    {
        /// <summary>
        /// Default CDM Model. if you call the method of SetLocalLicenseFile,
        /// automatically the model is changed to LOCAL model.
        /// <summary>
        E_CDM_MODEL_DEFAULT = 0,

        /// <summary>
        /// Support Local license model.
        /// <summary>
        E_CDM_MODEL_LOCAL,

        /// <summary>
        /// Support Remote license model.
        /// <summary>
        E_CDM_MODEL_REMOTE,

        /// <summary>
        /// Not given a value, so it takes 3, one past E_CDM_MODEL_REMOTE; adding members before it
        /// shifts that number.
        /// </summary>
        E_CDM_MODEL_INVALID
    }

    /// <summary>
    /// Value set is client application data type Initialization
    /// </summary>
    public enum InitDataType
    {
        /// <summary>
        /// pss data type.
        /// <summary>
        kCenc = 0,

        /// <summary>
        /// key_id data type(default).
        /// <summary>
        kKeyIds,

        /// <summary>
        /// web data type.
        /// <summary>
        kWebM
    }

    /// <summary>
    /// Value set is client application data type for KeyStatus.
    /// NDA : It has not been applied at this time. User must not use it.
    /// </summary>
    public enum KeyStatus
    {
        /// <summary>
        /// The key is now usable to decrypt encrypted frames.
        /// The key remains usable until its expiration time. (if any)
        /// <summary>
        kUsable = 0,

        /// <summary>
        /// The key has passed its expiry time.
        /// <summary>
        kExpired,

        /// <summary>
        /// The key cannot be used because the output is restricted (screen mirroring, HDMI output, etc.)
        /// NDA : not supported
        /// <summary>
        kOutputRestricted = kOutputNotAllowed,

        /// <summary>
        /// The key cannot be used because the output display format is not high-bandwidth digital content protection such as
        /// voltage masking and 5V detection. Or in case kOutputNotAllowed value is '1', client can perform
        /// substitution with SD content using HDCP2.2(Restricted only HDMI output). This means that the user can watch through
        /// sublimation content.
        /// EXCEPTION) ONLY it's operated with kOutputRestricted 0 value
        /// NDA : It has not been applied at this time. User must not use it.
        /// <summary>
        kOutputNotAllowed = 2,

        /// <summary>
        /// The key status is not yet known and is being determined.
        /// <summary>
        kStatusPending,

        /// <summary>
        /// The key is not usable for decryption because an unrecoverable error occurred (possibly due to
        /// output protection). This may be reported by GetKeyStatus() or as part of the
        /// ContentDecryptionModule::Client::OnKeyStatusChanged() event.
        /// <summary>
        kInternalError,

        /// <summary>
        /// The appication is ready to release all keys in a session. Be careful about this value.
        /// in a Persistent License. Other session keys should be used normally, if exists.
        /// <summary>
        kReleased
    }

    /// <summary>
    /// Value set is client application data type for AutoPlay API
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// The message is a request for a new license.
        /// The Key System MAY send this message after a new session is created
        /// or for any other reason.
        /// <summary>
        kLicenseRequest = 0,

        /// <summary>
        /// The message is a request to renew an existing license.
        /// The Key System MAY send this message at anytime to request that the
        /// application initiate the license renewal process. The Key System
        /// SHOULD specify this message when a specific renewal server is needed
        /// for renewal (i.e. in case of a Personalization session).
        /// <summary>
        kLicenseRenewal,

        /// <summary>
        /// brief The message is a request to release a license.
        /// The Key System MAY send this message at anytime to request that the
        /// application initiate the license release process. The Key System
        /// SHOULD specify this message when a license release server is needed
        /// for releasing stored resources (i.e. in case of a Personalization session).
        /// <summary>
        kLicenseRelease,

        /// <summary>
        /// The message is a request for Individualization or Personalization.
        /// The Key System may send this message at anytime to request that the
        /// application intiate the individualization request. The Key System
        /// SHOULD specify this message when a specific individualization server is needed
        /// <summary>
        kIndividualizationRequest,

        /// <summary>
        /// Reserve number for check valid
        /// <summary>
        kLicenseAlreadyDone = 100
        // client_player can't use this enum value. Only the internal actually is used
    }

    /// <summary>
    /// Value set is client application data type for Session
    /// </summary>
    public enum SessionType
    {
        /// <summary>
        /// A temporary license.
        /// <summary>
        kTemporary = 0,

        /// <summary>
        /// license.
        /// <summary>
        kPersistentLicense = 1,

        /// <summary>
        /// license.
        /// <summary>
        kPersistent = 1,

        /// <summary>
        /// A persistent set of statements that record the
        /// outcome of processing a renewal or release request (Not implemented for 2.0).
        /// <summary>
        kPersistentUsageRecord = 2
    }
}
