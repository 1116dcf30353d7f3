namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// Per-item list state: indices, layout rectangle, visibility and focus or group-title motions.
    /// </summary>
    internal class ScrollableItem
    {
        /// <summary>
        /// -1 means no index has been assigned.
        /// </summary>
        public int GroupIndex
        {
            get;
            set;
        } = -1;

        public int ItemIndex
        {
            get;
            set;
        } = -1;

        public int LinearIndex
        {
            get;
            set;
        } = -1;

        private bool isScalable = false;
        private readonly NListItemRect itemRect = new NListItemRect();

        public uint ComponentID;
        public bool requestBindComponent = false;

        public uint groupDividerID = 0;
        public int groupDividerWidth = 0;
        public int groupDividerHeight = 0;
        public int groupDividerWidthUnitOriginal = 0;
        public int groupDividerHeightUnitOriginal = 0;

        public uint GroupNameComponentID;

        public SRatio FocusMotion;
        public SRatio GroupNameMotion;
        public SRatio GroupTitleOpacityMotion;

        public bool ongoingMorphing = false;
        public bool IsDragging = false;

        internal VisibilityState visibilityState = VisibilityState.NotVisible;

        public ScrollableItem()
        {
            Initialize();
        }

        ~ScrollableItem()
        {
        }

        /// <summary>
        /// Copies indices, scalability and the rectangle's X, Y, size and opacity. Motions,
        /// component IDs and UID are not copied.
        /// </summary>
        public void DeepCopy(ScrollableItem other)
        {
            ItemRect.CopyFrom(other.ItemRect);

            GroupIndex = other.GroupIndex;
            ItemIndex = other.ItemIndex;
            LinearIndex = other.LinearIndex;
            IsScalable = other.IsScalable;

        }

        /// <summary>
        /// 현재 아이템의 실 위치, 크기 정보를 담고 있는 객체
        /// 아이템의 위치, 크기를 변경하고자 할 때 쓰인다.
        /// </summary>
        public NListItemRect ItemRect => itemRect;

        /// <summary>
        /// 해당 Item을 고유하게 식별하기 위해 임의로 지정된 숫자.
        /// NListItem의 내부에서 관리하는 value이며, 사용자는 이 값을 통해 item의 index 값을 query 할 수 없다.
        /// </summary>
        public int UID
        {
            get;
            set;
        }

        /// <summary>
        /// 서브 타입이 아닌 타입에 대한 해상도 scalable 여부
        /// </summary>
        public bool IsScalable
        {
            get => isScalable;
            set
            {
                // Kept in step with the rectangle so both convert units to pixels with the same
                // setting.
                isScalable = value;
                itemRect.IsScalable = isScalable;
            }
        }


        private void Initialize()
        {
            FocusMotion.SetDuration(0, CurveType.Normal);
        }

        public void DoScaleFactorChanged()
        {
        }

        private int UnitToPixel(int unit)
        {
            return DisplayMetrics.Instance.UnitToPixel(unit, isScalable);
        }
    }
}
