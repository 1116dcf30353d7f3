namespace Tizen.TV.Service.Magicinfo.EpEventManagerInterface
{
    /// <summary>
    /// Order fixes the numbers the native event type is read as: UNKNOWN is 0 and
    /// DISPLAY_NAME_CHANGED is 4.
    /// </summary>
    public enum man_ep_storage_event_e
    {
        EP_STORAGE_UNKNOWN_EVENT,
        EP_STORAGE_USB_DISCONNECTED, /**< \~English USB disconnection event \~Korean USB 연결 해제 이벤트 */
        EP_STORAGE_USB_CONNECTED, /**< \~English USB connection event \~Korean USB 연결 이벤트 */
        EP_STORAGE_SELECTED_USB_CHANGED, /**< \~English USB partition selection changing event \~Korean USB 파티션 선택 변경 이벤트 */
        EP_STORAGE_DISPLAY_NAME_CHANGED
    }
}
