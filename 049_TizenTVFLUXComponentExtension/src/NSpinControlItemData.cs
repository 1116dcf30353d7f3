namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// NSpinControl의 Item에 대한 Data를 담고 있는 클래스 입니다.
    /// </summary>
    public class NSpinControlItemData
    {
        /**
         * @brief Item의 Text 값 입니다.
         *
         * @since_tizen 6
         */
        public string TextString { get; set; }

        /**
         * @brief Item의 선택 상태 입니다.
         *
         * @since_tizen 6
         */
        public bool Selected { get; set; } = false;

        /**
         * @brief Item의 비활성화 입니다.
         *
         * @since_tizen 6
         */
        public bool Disabled { get; set; } = false;
    }
}
