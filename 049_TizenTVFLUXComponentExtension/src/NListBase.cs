/*
 * Events queued in queueR2M are drained into listM2M and applied to this list on each ProcessEvent
 * call. Matching bind/unbind pairs for the same uid cancel each other first. The remaining events
 * are handled in order until the list is empty or 300 ms have passed. Anything left waits in
 * listM2M for the next call, except unbinds, which are applied at once. The other methods are
 * helpers: scroll-shadow state, edit-mode moves and touch exit, scroll requests, wheel-to-key
 * conversion, drag timer cleanup and index lookup by component ID or uid.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component.Extension
{
	public partial class NList : Component, IGraphicZoomGeometryUpdater
	{
		[EditorBrowsable( EditorBrowsableState.Never )]
		public void ProcessEvent()
		{
			if( this != null && listM2M != null && MAIN != null )
			{
				MainEvent ev, evMove;
				// begin marks the start of the whole call and is the reference for the 300 ms
				// budget checked after each handled event.
				ulong begin = SteadyClock.GetNanoseconds();
				while( queueR2M.TryDequeue(out ev) )
				{
					listM2M.Add( ev );
				}

				if( listM2M.Count == 0 )
				{
					FluxExLogger.DebugP( "[NLIST-PROCESS] >>>>>>>>>>>>> listM2M count is 0 return" );
					return;
				}

				FluxExLogger.DebugP( "[NLIST-PROCESS] >>>>>>>>>>>>> Process Event is called listM2M.Count: %d1", listM2M.Count );

				// Scanning from the end lets pairs be removed without disturbing indices still to
				// be visited, since only positions at or after i shift. Example: [BIND uid5 inc1,
				// X, UNBIND uid5 inc3] at i=0 finds j=2, removes index 2 and then 0, and leaves
				// [X].
				for( int i = listM2M.Count - 1; i >= 0; i-- )
				{
					MainEvent msg = listM2M[i];
					for( int j = i + 1; j < listM2M.Count; j++ )
					{
						MainEvent tmp = listM2M[j];

						if( tmp.uid != msg.uid )
							continue;

						if( msg.type == MainEvent.EType.BIND_COMPONENT && tmp.type == MainEvent.EType.UNBIND_COMPONENT )
						{
							if( msg.inc < tmp.inc )
							{
								FluxExLogger.DebugP( "[NLIST-PROCESS] Bind/ Unbind  UID:%d1", tmp.uid );
								// j is removed before i because j > i, so removing i first would
								// shift the element at j down by one.
								listM2M.RemoveAt( j );
								listM2M.RemoveAt( i );
								break;
							}
						}
						else if( msg.type == MainEvent.EType.UNBIND_COMPONENT && tmp.type == MainEvent.EType.BIND_COMPONENT )
						{
							// An unbind listed earlier but with a higher inc than a later bind
							// means the bind is the older request, so the pair still cancels.
							if( msg.inc > tmp.inc )
							{
								FluxExLogger.DebugP( "[NLIST-PROCESS] Bind/ Unbind  UID:%d1", tmp.uid );
								listM2M.RemoveAt( j );
								listM2M.RemoveAt( i );
								break;
							}
						}
					}
				}

				// Each pass takes the head of listM2M. An event is removed before it is checked,
				// so one with a foreign renderUID is dropped for good rather than kept.
				while( true )
				{
					ulong msg_start_time = SteadyClock.GetNanoseconds();

					if( listM2M.Count == 0 )
					{
						FluxExLogger.DebugP( "[NLIST-PROCESS] >>>>>>>>>>>>> listM2M count is 0 return 222" );
						break;
					}

					ev = listM2M[0];
					listM2M.RemoveAt( 0 );

					if( ev.renderUID != MAIN.renderUID )
						continue;

					switch( ev.type )
					{
						case MainEvent.EType.BIND_COMPONENT:
							{
								FluxExLogger.DebugP( "[NLIST-PROCESS] >>>>>>>>>>>>> BindComponentUID is called" );
								// Binding or unbinding a uid clears any pendingBindRequest entry
								// for it, unless the event is for a clone item.
								RemoveIfPendingBindRequest( ev );
								BindComponentUID( ev );
								break;
							}
						case MainEvent.EType.UNBIND_COMPONENT:
							{
								RemoveIfPendingBindRequest( ev );
								UnbindComponentUID( ev.uid, ev.isRemove, ev.isCloneItem );
								if( ev.isRemove )
								{
									FluxExLogger.DebugP( "isDirty = true" );
									scrollableView.FocusChanged = true;
									scrollableView.isDirty = true;
								}
								break;
							}
						case MainEvent.EType.BIND_GROUPNAME:
							{
								NListGroupItem gCustom = GetGroupItem( ev.groupIndex );
								FluxExLogger.InfoP( "Request BIND_GROUPNAME GroupTitle GroupIndex:(%d1)", ev.groupIndex );

								// When flagBool is set, a title is always created. Otherwise the
								// bind is refused if the group already holds a title, and gCustom
								// is only used on that path.
								if( ev.flagBool )
								{
									CreateGroupTitle( ev.groupIndex, ev.flagBool );
								}
								else
								{
									if( gCustom.groupTitle != null )
									{
										FluxExLogger.InfoP( "Bind GroupTitle GroupIndex:(%d1) Failed. already binded", ev.groupIndex );
										break;
									}
									FluxExLogger.InfoP( "Bind GroupTitle GroupIndex:(%d1)", ev.groupIndex );

									BindGroupTitle( ev.groupIndex );
								}
								break;
							}
						case MainEvent.EType.UNBIND_GROUPNAME:
							{
								NListGroupItem gCustom = GetGroupItem( ev.groupIndex );
								if( ev.flagBool )
								{
									UnbindCloneGroupTitle( gCustom, ev.groupIndex );
								}
								else
								{
									UnbindGroupTitle( gCustom );
								}
								break;
							}
						case MainEvent.EType.BIND_GROUPDIVIDER:
							{
								// Dividers are skipped entirely when the view has no gap between
								// groups.
								if( scrollableView.groupGapPixel == 0 )
								{
									break;
								}

								int index = FindIndexByUID( ev.uid );
								if( index < 0 )
								{
									FluxExLogger.ErrorP( "[%s1][%d1][%d2] [BindGroupDivider] UID is Invalid. UID:%d3, groupIndex:%d4", this.ID, scrollableView.ID, ev.uid, ev.groupIndex, 9999999L, this.Name );
								}
								else
								{
									FluxExLogger.InfoP( "[%s1][%d1][%d2] [BindGroupDivider] UID:%d3, groupIndex:%d4", this.ID, scrollableView.ID, ev.uid, ev.groupIndex, 9999999L, this.Name );
									BindGroupDivider( ev.uid, ev.groupIndex, MAIN.NItems.ElementAtOrDefault( index ) );
									UpdateRendering( 1000 );
								}
								break;
							}
						case MainEvent.EType.LANDING_FINISH:
							{
								// A landing in dragging mode while edit mode is on restarts the
								// drag idle timer.
								if( ev.scroll.isDraggingMode && EditModeEnabled )
								{
									dragIdleCheckTimer?.Start();
								}

								if( landingFinished != null )
								{
									landingFinished( ev.groupIndex, ev.itemIndex );
								}
								break;
							}
						case MainEvent.EType.PAGE_SIZE_CHANGED:
							{
								if( EnableMouseArrow )
								{
									UpdateMouseArrow();
								}
								break;
							}
						case MainEvent.EType.RQ_MOVE:
							{
								ProcessMoveEventFromRender( ev );
								break;
							}
						case MainEvent.EType.VISIBILITY_CHANGED:
							{
								UpdateMouseArrow();
								UpdateScrollShadowVisibility();
								break;
							}
						case MainEvent.EType.EDIT_MODE_ITEM_MOVED:
							{
								if( editModeEnabled && ListEvent != null )
								{
									ListEvent( this, new ListEventArgs()
									{
										EventType = ListEventType.ItemMoved,
										param = new int[] { ev.editModeGroupIndex, ev.editModeFromItemIndex, ev.editModeToItemIndex, -1 },
										data = new object[2] { null, null }
									} );
								}
								break;
							}
						case MainEvent.EType.SCROLL:
							{
								OnScrollRequested( ev );
								break;
							}
					}

					ulong msg_end_time = SteadyClock.GetNanoseconds();
					if( flagCheckProcessEventTime )
					{
						// Nanoseconds become whole milliseconds by integer division, e.g.
						// 2,500,000 ns logs as 2 ms.
						ulong msg_time_diff = msg_end_time - msg_start_time;
						FluxExLogger.InfoP( "[%d1] CHECK Process R2M event - type:%s1, (%d2)ms ", this.ID, (long)(msg_time_diff / (1000 * 1000)), 9999999L, 9999999L, 9999999L, FluxExLogger.EnumToString( ev.type ) );
					}

					ulong during_time = msg_end_time - begin;
					// 300 * 1,000,000 ns is 300 ms, measured from begin. At least one event is
					// processed before this can stop the loop.
					if( during_time > (300 * (1000 * 1000)) )
					{
						FluxExLogger.DebugP( "[NLIST-PROCESS] >>>>>>>>>>>>> CCLogger.GetTimeMS() - begin is over 300 ms return !" );
						break;
					}
				}

				// Events left over from the budget cut still get their unbinds applied now, so an
				// unbind is never postponed. Binds and other leftovers wait for the next call. The
				// clone flag is passed through here, as in the main loop.
				for( int i = listM2M.Count - 1; i >= 0; i-- )
				{
					ev = listM2M[i];
					if( ev.type == MainEvent.EType.UNBIND_COMPONENT )
					{
						FluxExLogger.DebugP( "[NLIST-PROCESS] >>>>>>>>>>>>> UnbindComponentUID is called!" );
						UnbindComponentUID( ev.uid, ev.isRemove, ev.isCloneItem );
						if( ev.isRemove )
						{
							scrollableView.FocusChanged = true;
							scrollableView.isDirty = true;
						}
						listM2M.RemoveAt( i );
					}
				}
			}
			else
			{
				FluxExLogger.ErrorP( "[NLIST-PROCESS] ProcessEvent Failed" );
			}
		}

		private void UpdateScrollShadowVisibility()
		{
			if( ScrollShadowEnabled && ScrollShadow1 != null && ScrollShadow2 != null )
			{
				bool atStart, atEnd;
				// With at most one item, or without fixed focus when everything fits in the
				// container, both shadows are hidden.
				if( MAIN.NItems.Count <= 1 ||
					( !scrollableView.FixedFocus && scrollableView.ContainerPixelWidth >= scrollableView.TotalPageWidth ) )
				{
					// One cannot scroll
					atStart = atEnd = false;
				}
				else
				{
					// In looping mode the end shadow always shows. The start shadow shows once the
					// view has moved off index 0.
					if( scrollableView.flagLooping )
					{
						atStart = ( scrollableView.firstIndex != 0 || scrollableView.FirstCompletelyVisibleIndex != 0 );
						atEnd = true;
					}
					else
					{
						// Example: 10 items with 3..6 fully visible shows both shadows. With 0..4
						// visible, only the end shadow shows.
						atStart = scrollableView.FirstCompletelyVisibleIndex > 0;
						atEnd = scrollableView.LastCompletelyVisibleIndex < totalItemCount - 1;
					}
				}

				// For right-to-left direction the two flags swap, so ScrollShadow1 stays on the
				// visual left.
				if( this.UIDirection == UIDirection.Right )
				{
					bool tmp = atStart;
					atStart = atEnd;
					atEnd = tmp;
				}

				if( atStart )
					ScrollShadow1.Show();
				else
					ScrollShadow1.Hide();

				if( atEnd )
					ScrollShadow2.Show();
				else
					ScrollShadow2.Hide();
			}
		}

		private void ProcessMoveEventFromRender( MainEvent ev )
		{
			if( !EditModeEnabled )
			{
				FluxExLogger.ErrorP( "RQ_MOVE rejected!! EditMode is not enabled" );
				return;
			}

			int from = ev.move.from;
			int to = ev.move.to;
			NListItem item = MAIN.NItems.ElementAtOrDefault( from );
			// The item at the source index must still carry the event's uid. A move built against
			// a list that has since changed is rejected.
			if( item == null || item.uid != ev.uid )
			{
				FluxExLogger.ErrorP( "RQ_MOVE rejected!! UID is not equal" );
				return;
			}

			int toGroupIndex, toGroupItemIndex;
			// Flat indices are converted to group and in-group indices before being reported to
			// the listener and bridge.
			ConvertMultigroupIndex( to, out toGroupIndex, out toGroupItemIndex );

			int fromGroupIndex, fromGroupItemIndex;
			ConvertMultigroupIndex( from, out fromGroupIndex, out fromGroupItemIndex );

			if( to != -1 && from != -1 )
			{
				NotifiedMoveData( fromGroupIndex, fromGroupItemIndex, toGroupItemIndex );
				ownBridge.OnItemMoved( toGroupIndex, fromGroupItemIndex, toGroupItemIndex );
				// Focus follows the moved item to its new flat index.
				UpdateFocus( to, false, false, false, false );
				if( editModeArrowController != null )
				{
					this.EditModeArrowController.UpdateVisiblity( to );
				}
			}
		}

		private void OnScrollRequested( MainEvent ev )
		{
			int scrollAmount = ev.scroll.scrollAmountX;
			int requestedFocusIndex = ev.scroll.requestedFocusIndex;
			FluxExLogger.InfoP( "%s1][%d1] OnScrollRequested scrollAmount:%d2 requestedFocusIndex:%d3", this.ID,
				scrollAmount, requestedFocusIndex, 9999999L, 9999999L, this.Name );

			// The request records the item count when it was made. Any difference means its amount
			// and focus index refer to an older state.
			if( totalItemCount != ev.scroll.currentItemCount )
			{
				FluxExLogger.ErrorP( "[%s1][%d1] Failed to scroll. request is invalid for the current state. num of Items not equal(%d2->%d3)",
					this.ID, ev.scroll.currentItemCount, totalItemCount, 9999999L, 9999999L, this.Name );
				return;
			}

			if( !scrollableView.CanScroll( scrollAmount ) )
			{
				FluxExLogger.ErrorP( "[%s1][%d1] Cannot scroll more", this.ID, 9999999L, 9999999L, 9999999L, 9999999L, this.Name );
				return;
			}

			if( requestedFocusIndex != -1 )
			{
				if( ev.scroll.setFocusFirst )
				{
					// Focus is changed immediately, and scrolled without motion to prevent the background
					// from being exposed a little during the scroll motion.
					UpdateFocus( requestedFocusIndex, false, scrollableView.FlagFocus == true, false, true );
				}
				// The third argument is true when motion is disabled, so the scroll jumps instead
				// of animating.
				scrollableView.Scroll( scrollAmount, 0, !ev.scroll.motionEnabled, default );
				if( !ev.scroll.setFocusFirst )
				{
					UpdateFocus( requestedFocusIndex, false, scrollableView.FlagFocus == true, false, true );
				}
			}
			else
			{
				scrollableView.Scroll( scrollAmount, 0, !ev.scroll.motionEnabled, default );
			}
		}

		private void RemoveIfPendingBindRequest( MainEvent ev )
		{
			// Clone events are ignored here so that they never drop the pending request of the
			// real item sharing their uid.
			if( ev.isCloneItem )
				return;

			if( pendingBindRequest.Count > 0 )
			{
				if( pendingBindRequest.ContainsKey( ev.uid ) )
				{
					pendingBindRequest.Remove( ev.uid );
				}
			}
		}

		/// <summary>
		/// The touch is never consumed, because every path returns false. The only effect is
		/// leaving edit mode on a primary-button press outside the focused component and the edit
		/// arrows.
		/// </summary>
		private bool OnWindowInterceptTouchEvent( object source, Window.TouchEventArgs e )
		{
			if( !editModeEnabled )
				return false;

			if( e.Touch.GetMouseButton( 0 ) != MouseButton.Primary )
				return false;

			if( editModeArrowController == null )
				return false;

			if( e.Touch.GetState( 0 ) == PointStateType.Down )
			{
				// A press that hits no view counts as an outside touch and also exits edit mode.
				View view = e.Touch.GetHitView( 0 );
				if( view != null )
				{
					// Do not recognize the below case as outside touch
					if( view == editModeArrowController.EditModeArrowLeft ||
						view == editModeArrowController.EditModeArrowRight )
					{
						return false;
					}

					Component comp = MAIN.NItems.ElementAtOrDefault( scrollableView.CurrentFocusIndex )?.comp;
					if( view == comp )
					{
						return false;
					}
				}

				ExitEditModePrivate( true, false );
				// TouchEditExit is raised only if ExitEditModePrivate actually left edit mode.
				if( !editModeEnabled )
				{
					FluxExLogger.FatalP( "edit-mode save & exit" );
					if( ListEvent != null )
					{
						ListEvent( this, new ListEventArgs()
						{
							EventType = ListEventType.TouchEditExit,
							param = new int[] { 0, 0, 0, 0 }
						} );
					}
				}
			}
			return false;
		}

		private bool OnWheelEvent( object source, View.WheelEventArgs e )
		{
			// A wheel event that maps to no horizontal gesture is left unhandled. Otherwise it is
			// replayed as a synthetic key-down through OnKey.
			string gesture = GestureDetector.Instance.ConvertWheelEventToHorizontal( e );
			if( gesture == null )
				return false;

			Key key = new Key();
			key.KeyPressedName = gesture;
			key.State = Key.StateType.Down;

			return this.OnKey( key );
		}

		private void ClearDragTimers()
		{
			// The Tick handler is detached before the timer is disposed and the field cleared.
			// After this call, dragIdleCheckTimer?.Start() in ProcessEvent does nothing.
			if( dragIdleCheckTimer != null )
			{
				StopDragTimers();

				dragIdleCheckTimer.Tick -= OnDragIdleCheckTimerTick;
				dragIdleCheckTimer.Dispose();
				dragIdleCheckTimer = null;
			}
		}

		private void StopDragTimers()
		{
			// Stopping keeps the timer and its handler so it can be restarted later.
			if( dragIdleCheckTimer != null )
			{
				dragIdleCheckTimer.Stop();
			}
		}

		private void OnRenderDelayTimerTick( object sender, EventArgs e )
		{
			UpdateRendering( 4000 );
		}

		// if new item is added,  new index is return  -1 is return when there is nothing
		// NListItem Item state must be update in other thread
		private int FindIndexByComponentID( uint id )
		{
			// In automatic looping, the clone's component ID resolves to the index of the real
			// item that shares the clone's uid.
			if( ListLoopMode == LoopMode.AUTO && scrollableView.flagLooping == true )
			{
				if( MAIN.NCloneItem.comp != null )
				{
					if( MAIN.NCloneItem.comp.ID == id )
					{
						int find_item_id = FindIndexByUID( MAIN.NCloneItem.uid );
						FluxExLogger.InfoP( "Converting Clone ComponentID to Real Component ID. result:%d1", find_item_id );
						return find_item_id;
					}
				}
			}

			// Linear scan in which the first match wins. Null items and items without a component
			// are skipped.
			for( int index = 0; index < MAIN.NItems.Count; index++ )
			{
				var item = MAIN.NItems[index];
				if( item != null && item.comp != null && item.comp.ID == id )
				{
					FluxExLogger.DebugP( "RET: INDEX:%d1", index );
					return index;
				}
			}

			FluxExLogger.ErrorP( "Index Error!! [%s1][%d1][%d2] Items.Count:%d3  HasBridge?:%d4 param UID:%d5",
				this.ID, ( scrollableView == null ) ? -1L : scrollableView.ID, MAIN.NItems.Count,
				( ownBridge == null ) ? 0 : 1, id, this.Name );
			return -1;
		}

		private int FindIndexByUID( int uid )
		{
			// Linear scan by uid in which the first match wins. A miss is logged and returns -1,
			// which callers such as the divider bind treat as invalid.
			for( int index = 0; index < MAIN.NItems.Count; index++ )
			{
				var item = MAIN.NItems[index];
				if( item != null && item.uid == uid )
				{
					FluxExLogger.DebugP( "RET: INDEX:%d1", index );
					return index;
				}
			}

			FluxExLogger.ErrorP( "Index Error!! [%s1][%d1][%d2] Items.Count:%d3  HasBridge?:%d4 param UID:%d5",
				this.ID, ( scrollableView == null ) ? -1L : scrollableView.ID, MAIN.NItems.Count,
				( ownBridge == null ) ? 0 : 1, uid, this.Name );
			return -1;
		}
	}
}
