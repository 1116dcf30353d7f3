/*
 * Base for one-dimensional scrollable layouts that adds drag-to-reorder. DoDragStart flags the
 * item and creates the DragContext once, and DoDragging and DoDragIdle then use it. Subclasses
 * supply item movement and edge detection by overriding MoveDraggingItem and CheckDragToSide,
 * which here do nothing and return false.
 */
namespace Tizen.TV.FLUX.Component.Extension {
  internal abstract class LinearScrollableLayout : ScrollableLayout {
    public LinearScrollableLayout(LayoutOrientation orientation) :
      base(orientation) {
    }

    public int ItemDividerUnitSize { get; set; }
    protected int ItemDividerSize => UnitToPixel(ItemDividerUnitSize);

    protected override void DoDragStart(RenderEvent req) {
      IsDraggingMode = true;
      var group = groupList[req.indexGroup];
      var item = group.Items[req.indexItem];
      item.IsDragging = true;
      if (DragItemInfo == null) {
        DragItemInfo = new DragContext(this);
      }

      DragItemInfo.DragStartPositionX = req.drag.startItemPosX;
      DragItemInfo.DragStartPositionY = req.drag.startItemPosY;
      DragItemInfo.Set(item);
    }

    protected override void DoDragging(RenderEvent req) {
      // The drag axis depends on whether the instance is the vertical subclass.
      float offset = this is LinearScrollableLayoutV ? req.drag.offsetY : req.drag.offsetX;
      bool bStillOnSide = CheckDragToSide(offset);

      // An active hold is ended once through a low-priority event callback. Otherwise the item is
      // moved at most every 200 ms on the nanosecond clock, while a redraw is still requested on
      // every call.
      if (DragItemInfo.IsDragHold) {
        EventManager.Send(new EventManager.FunctionCallback<EventManager.Priority>((EventManager.Priority param) => {
          DragHoldAction?.Invoke(false);
        }), EventManager.Priority.Immediate, EventManager.Priority.Low);
        DragItemInfo.IsDragHold = false;
      } else {
        ulong timeNow = SteadyClock.GetNanoseconds();
        if ((timeNow - DragItemInfo.LastPositionCheckTime) > 200000000UL) {
          MoveDraggingItem();
          DragItemInfo.LastPositionCheckTime = timeNow;
        }
        needUpdate = true;
      }
    }

    protected override void DoDragIdle() {
      if (DragItemInfo.Item == null) return;
      float offset = this is LinearScrollableLayoutV ? DragItemInfo.DraggedDistanceY : DragItemInfo.DraggedDistanceX;
      var isToSide = CheckDragToSide(offset);
      
      MoveDraggingItem();

      // The hold action fires only when the edge state changes, and it passes the new state.
      if ((DragItemInfo.IsDragHold == true && isToSide == false) || (DragItemInfo.IsDragHold == false && isToSide == true)) {
        EventManager.Send(new EventManager.FunctionCallback<EventManager.Priority>((EventManager.Priority param) => {
          DragHoldAction?.Invoke(isToSide);
        }), EventManager.Priority.Immediate, EventManager.Priority.Low);
      }

      DragItemInfo.IsDragHold = isToSide;
    }

    protected virtual void MoveDraggingItem() {
    }

    protected virtual bool CheckDragToSide(float offset) { return false; }
  }
}
