/*
 * Two helpers for a TV channel list UI. NumberInput gathers remote-control keys into a channel
 * number string and shows it on an INumberInputLayout. It reports the number through EventManager
 * either when Return is pressed or 3 seconds after the last accepted key. OptionListView puts a
 * ListOption popup in its own window layer, turns key, click and focus events into its Selected
 * and Focused events, and supplies TTS text for the items. Its Hide method tears the popup down
 * and may return focus to the parent. NumberInput posts its UI work to the SynchronizationContext
 * that was current when it was built, so it must be constructed on that UI thread.
 */
using System;

namespace Tizen.TV.App.ChannelList.Common
{
    public class NumberInput
    {
        /// <summary>
        /// Static, so it is shared by every NumberInput, and each constructor overwrites it with
        /// the context current at that moment.
        /// </summary>
        private static global::System.Threading.SynchronizationContext synchronizationContext;

        public bool IsEnabled { get ; set; }
        INumberInputLayout numberInputLayout = null;
        /// <summary>
        /// Fires 3000 ms after its last Start, on a thread-pool thread rather than the UI thread.
        /// ProcessKey restarts it for each key that reaches the append branch, so the timeout
        /// counts from the last such key.
        /// </summary>
        global::System.Timers.Timer timer = new global::System.Timers.Timer(3000);
        /// <summary>
        /// An empty string means nothing has been typed. TimerElapsed sends nothing while it is
        /// empty.
        /// </summary>
        string number = "";
        /// <summary>
        /// Only a default; the constructor replaces it with the value from TVSUtil.
        /// </summary>
        int maxLength = 4;
        bool supportMinor = false;
        char minorSeparator = '-';

        public NumberInput(INumberInputLayout _numberInputLayout)
        {
            Logger.Debug("---- start");
            // BeginInvokeOnMainThread posts to this captured context. Timer callbacks therefore
            // come back to the thread that created the instance.
            synchronizationContext = global::System.Threading.SynchronizationContext.Current;
            numberInputLayout = _numberInputLayout;
            timer.Elapsed += TimerElapsed;
            maxLength = TVSUtil.GetMaxChannelNumberLength();
            supportMinor = TVSUtil.CheckSupportMinor();
            if(supportMinor)
            {
                minorSeparator = TVSUtil.GetMinorSeparator();
            }
            IsEnabled = true;
            Logger.Debug("---- end");
        }
        /// <summary>
        /// Once numberInputLayout is null, later hides still get posted, but the null-conditional
        /// call in HideInputLayout does nothing.
        /// </summary>
        public void Dispose()
        {
            Logger.Debug("");
            if (timer != null)
            {
                timer.Elapsed -= TimerElapsed;
            }
            if (numberInputLayout != null)
            {
                numberInputLayout.CallDispose();
                numberInputLayout = null;
            }
        }

        /// <summary>
        /// Runs on the timer thread. When the instance is disabled it returns before Stop, so the
        /// timer keeps elapsing and repeats this check every 3 seconds.
        /// </summary>
        void TimerElapsed(global::System.Object source, global::System.Timers.ElapsedEventArgs e)
        {
            Logger.Debug("Timeout occured number=" + number);
            if (!IsEnabled)
            {
                Logger.Debug("NumberInput disabled");
                return;
            }
            timer.Stop();

            if (number == "")
            {
                Logger.Debug("number is empty. No Event send");
                return;
            }

            // The send and the clear run later on the captured context, so they use whatever
            // number holds when the callback runs. HideInputLayout posts a second callback, so the
            // layout is actually hidden after the event is sent.
            BeginInvokeOnMainThread(() =>
            {
                HideInputLayout();
                EventManager.Instance.SendEvent(Event.NumberEntered, number);
                number = "";
            });

        }

        /// <summary>
        /// True from an accepted key until Back, Return, a timeout with a non-empty number, or Stop
        /// halts the timer.
        /// </summary>
        public bool IsActive()
        {
            return timer.Enabled;
        }

        /// <summary>
        /// Example: "5" or " 7 " give true, while "minus" or "Return" give false because
        /// Int32.Parse throws FormatException.
        /// </summary>
        static bool IsNumeric(string str)
        {
            try
            {
                str = str.Trim();
                int value = Int32.Parse(str, global::System.Globalization.CultureInfo.InvariantCulture);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }
        /// <summary>
        /// The hide is posted even when called from the UI thread, so it always runs after the
        /// current work item finishes.
        /// </summary>
        void HideInputLayout() //In support=background And in=install, numberInputLayout can be null.
        {
            BeginInvokeOnMainThread(()=>{
                Logger.Debug("Hide from main thread");
                numberInputLayout?.HideLayout();
            });
        }

        /// <summary>
        /// Returns true when the key was consumed and false only for keys it does not handle, so
        /// the caller can route those elsewhere. Back and Return are tested before the digit
        /// checks, so they work whatever number holds.
        /// </summary>
        public bool ProcessKey(string key)
        {
            if (key == "XF86Back") //back
            {
                Logger.Debug("back");
                number = "";
                timer.Stop();
                HideInputLayout();
                return true;
            }

            else if (key == "Return") //ok
            {
                Logger.Debug("Return");
                // This path sends synchronously on the caller's thread, even when number is empty,
                // unlike the timeout path, which posts.
                EventManager.Instance.SendEvent(Event.NumberEntered, number);

                timer.Stop();
                HideInputLayout();
                number = "";
                return true;
            }

            else if (key == "0" && number.Length == 0)
            {
                // A zero typed as the first digit is swallowed without starting the timer, so a
                // number never begins with 0.
                Logger.Debug("Ignore leading 0");
                return true;
            }

            else if (supportMinor && key == "minus" && (number.Contains(minorSeparator) || number.Length == 0))
            {
                // The separator is refused as the first character and as a second one. With '-':
                // "12" plus minus gives "12-", and a further minus is ignored.
                Logger.Debug($"Ignore -. number.Contains(-)={number.Contains(minorSeparator)}, number.Length={number.Length}");
                return true;
            }
            else
            {
                // Restarts the 3-second countdown. This also happens for unsupported keys, which
                // then return false with the timer running.
                timer.Stop();
                timer.Start();

                if (IsNumeric(key))
                {
                    Logger.Debug("numeric");
                    number += key;
                }

                else if (supportMinor && key == "minus")
                {
                    Logger.Debug("minus");
                    number += minorSeparator;
                }

                else
                {
                    Logger.Debug("Not supported key");
                    return false;
                }

                // Trims the key just added back off. With maxLength 4 and no separator, "1234"
                // plus "5" gives "12345", which is cut back to "1234". With a separator, only the
                // part after it is limited: for "123-4567", pos is 3 and 8-3-1=4 is kept, but
                // adding "8" makes 5 digits and the 8 is removed.
                if (number.Length > maxLength)
                {
                    if(supportMinor && number.Contains(minorSeparator))
                    {
                        int pos = number.IndexOf(minorSeparator);
                        Logger.Debug($"pos of '-'={pos} number.Length={number.Length}");
                        if(number.Length - pos - 1 > maxLength)
                        {
                            Logger.Debug("Too long " + number);
                            number = number.Substring(0, number.Length-1); //remove last 1 char
                        }
                    }
                    else //not support minor, or there is no '-' in number
                    {
                        Logger.Debug($"Too long number.Length={number.Length} while maxLength={maxLength}");
                        number = number.Substring(0, number.Length-1); //remove last 1 char
                    }
                }

                // The layout is shown and its text set directly on the calling thread, while
                // hiding always goes through a posted callback.
                if (number.Length > 0 && numberInputLayout != null)
                {
                    Logger.Debug("number='" + number);
                    numberInputLayout.ShowLayout();
                    numberInputLayout.TextBox.Text = number;
                }

                Logger.Debug("number='" + number + "'");
                return true;
            }

        }

        /// <summary>
        /// Post is asynchronous and its state argument is unused; the action is simply captured in
        /// the lambda.
        /// </summary>
        void BeginInvokeOnMainThread(Action action)
        {
            synchronizationContext.Post(new global::System.Threading.SendOrPostCallback(o => action()), null);
        }
        public string GetNumber()
        {

            // Returns the digits typed so far, which may be a partial entry.
            Logger.Debug("number=" + number);
            return number;

        }

        /// <summary>
        /// Does not clear number, so a key pressed after Stop appends to the earlier digits.
        /// </summary>
        public void Stop()
        {
            HideInputLayout();
            timer.Stop();
        }
    }


    /// <summary>
    /// Each instance shows one popup. Hide disposes the list, root view and layer and nulls them,
    /// and nothing recreates the list afterward.
    /// </summary>
    public class OptionListView
    {
        /// <summary>
        /// Selected carries the chosen item index. Focused carries the new index reported by the
        /// list's RequestFocused events.
        /// </summary>
        public event EventHandler<uint> Selected;
        public event EventHandler<uint> Focused;

        public Tizen.TV.FLUX.Component.Component Parent { get => parent; }

        /// <summary>
        /// Only the first TTS text after construction gets the title and item count in front of it.
        /// Nothing sets this back to true later.
        /// </summary>
        bool TTSFirstEntry = true;
        string TTSFirstEntryString = "";

        /// <summary>
        /// Static, so every instance registers and removes its TTS callback under this same key.
        /// </summary>
        public static string TTSItemName{ get => "Item0-";}

        // Member variables
        Tizen.TV.FLUX.Component.ListOption listOption = null;
        Tizen.TV.FLUX.Component.Component parent = null;
        Tizen.TV.FLUX.FluxView rootLayout = null;
        Tizen.NUI.Layer dimView = null;

        /// <summary>
        /// Hide moves focus back to the parent unless moveFocusOnAccept is false and an item was
        /// chosen, which is the case when accepted is true.
        /// </summary>
        bool moveFocusOnAccept = true;
        bool accepted = false;


        /// <summary>
        /// Item2 of the tuple is the text spoken before the first item. afterFocusTo is cast to
        /// FluxView in CreateDimView, and rootLayout only exists after CreateDimView runs, so
        /// listOption is added after that call.
        /// </summary>
        public OptionListView((Tizen.TV.FLUX.Component.ListOption, string) listOptionTuple, Tizen.TV.FLUX.Component.Component afterFocusTo, bool moveFocusOnAccept = true)
        {
            listOption = listOptionTuple.Item1;
            listOption.DrawMode = Tizen.NUI.DrawModeType.OverlayChildren;
            parent = afterFocusTo;
            Logger.Debug($"parent='{parent}' with drawmode");
            this.moveFocusOnAccept = moveFocusOnAccept;

            listOption.KeyEvent += OnListOptionKeyEvent;
            listOption.ItemClickEvent += OnListOptionItemClickEvent;
            listOption.ListEvent += OnListEvent;
            listOption.Name = "ListOption";

            CreateDimView();
            rootLayout.Add(listOption);
            listOption.MaxWrapItemNum = 5;
            EventManager.Instance.SendEvent(Event.OptionListVisible, null);
            TTSManager.Instance.AddTTSCallback(TTSItemName, ttsFunction); //TTSItemName

            TTSFirstEntry = true;
            TTSFirstEntryString = listOptionTuple.Item2;
        }

        public void Dispose()
        {
            Logger.Debug("");
            Hide();
        }

        void UpdateSizeAndPosition()
        {
            Logger.Debug("");
            Utils.UpdateListOptionPosition(parent, listOption);
            listOption.UpdateLayout();
        }

        /// <summary>
        /// On the first call it returns the title, the formatted item count and then the tile's
        /// MainText, separated by commas. Later calls return only MainText. Any component that is
        /// not a TextTileSingleLine yields "".
        /// </summary>
        string ttsFunction(Tizen.TV.FLUX.Component.Component component, object data)
        {
            Logger.Debug("");
            if(!(component is Tizen.TV.FLUX.Component.TextTileSingleLine))
            {
                Logger.Fatal("component is not TextTileBase");
                return "";
            }

            string ret = "";

            if(TTSFirstEntry)
            {
                TTSFirstEntry = false;
                ret = TTSFirstEntryString + ",";
                ret += String.Format(ChannelListTextResources.TextResources.Resources.TV_SID_MIX_ITEMS, listOption.NumOfItem) + ",";
            }

            Tizen.TV.FLUX.Component.TextTileSingleLine textComponent = (Tizen.TV.FLUX.Component.TextTileSingleLine) component;

            ret += textComponent.MainText;

            return ret;
        }

        /// <summary>
        /// Builds the layer once. The layer is raised to the top and covers the whole window with
        /// rootLayout, whose touch handler closes the popup. Touch and hover are consumed at the
        /// layer.
        /// </summary>
        void CreateDimView()
        {
            Logger.Debug("");

            if (dimView != null)
            {
                //Do nothing
            }
            else
            {
                dimView = new Tizen.NUI.Layer()
                {
                    Name = "dimLayer"
                };

                dimView.RaiseToTop();
                Tizen.NUI.Window.Instance.AddLayer(dimView);

                rootLayout = new Tizen.TV.FLUX.FluxView()
                {
                    Name = "popupLayout",
                    SizeWidth = Tizen.NUI.Window.Instance.Size.Width,
                    SizeHeight = Tizen.NUI.Window.Instance.Size.Height
                };
                dimView.Add(rootLayout);
                rootLayout.TouchEvent += OnPopupLayoutTouchEvent;

                dimView.SetTouchConsumed(true);
                dimView.SetHoverConsumed(true);

                // The root view copies the parent's scaling settings, so the popup scales the same
                // way the parent does.
                rootLayout.IsScalable = (parent as Tizen.TV.FLUX.FluxView).IsScalable;
                rootLayout.InheritIsScalable = (parent as Tizen.TV.FLUX.FluxView).InheritIsScalable;
            }
        }

        #region Methods
        /// <summary>
        /// The popup is repositioned next to the parent after each new list, because its size
        /// depends on the data.
        /// </summary>
        public void SetDataList(global::System.Collections.Generic.List<Tizen.TV.FLUX.Component.ListOption.ItemData> list)
        {
            Logger.Debug($"set DataList = {list}");
            listOption.DataList = list;

            UpdateSizeAndPosition();
        }

        /// <summary>
        /// A negative index or one above NumOfItem is logged and replaced with 0 rather than
        /// rejected.
        /// </summary>
        public void SetFocusTo(int focused)
        {
            Logger.Debug($"set focus to {focused}");
            if (focused > listOption.NumOfItem || focused < 0)
            {
                Logger.Error($"{focused} is too big/small for {listOption.NumOfItem} items");
                focused = 0;
            }

            listOption.SetFocusTo(focused);
        }

        /// <summary>
        /// Only the upper bound is checked. An index above NumOfItem leaves the current selection
        /// unchanged.
        /// </summary>
        public void SetSelectedItemIndex(int focused)
        {
            Logger.Debug($"set focus to {focused}");
            if (focused > listOption.NumOfItem)
            {
                Logger.Error($"{focused} is too big (> {listOption.NumOfItem})");
                return;
            }
            listOption.SelectItemIndex = focused;
        }

        /// <summary>
        /// accepted is set before Hide so that Hide can skip the focus move. Selected is raised
        /// while the list still exists, and then the popup is destroyed.
        /// </summary>
        private void ChooseItem(int index)
        {
            Logger.Debug($"select index: {index}");
            accepted = true;
            Selected?.Invoke(this, (uint)index);
            Hide();
        }
        #endregion

        /// <summary>
        /// Arrow keys are reported as handled for both press and release, ahead of the state check.
        /// Back and Return act only on key down, and a Return whose sender is not a ListOption
        /// falls through and returns false.
        /// </summary>
        private bool OnListOptionKeyEvent(object sender, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            Logger.Debug($"{e.Key.KeyPressedName}, {e.Key.State}");

            if (e.Key.KeyPressedName == "Left" 
            ||e.Key.KeyPressedName == "Right"
            ||e.Key.KeyPressedName == "Up"
            ||e.Key.KeyPressedName == "Down")
            {
                Logger.Debug("Blocking arrow keys");
                return true;
            }
            else if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    Tizen.TV.FLUX.Component.ListOption x = sender as Tizen.TV.FLUX.Component.ListOption;
                    if (x != null)
                    {
                        Hide();
                    }
                    return true;
                }
                else if (e.Key.KeyPressedName == "Return")
                {
                    Logger.Debug("");
                    Tizen.TV.FLUX.Component.ListOption x = sender as Tizen.TV.FLUX.Component.ListOption;
                    if (x != null)
                    {
                        ChooseItem(x.SelectItemIndex);
                        return true;
                    }
                }
            }
            return false;
        }

        private void OnListOptionItemClickEvent(object sender, Tizen.TV.FLUX.Component.ListBase.ItemClickEventArgs arg)
        {
            Logger.Debug($"arg.ItemIndex = {arg.ItemIndex}, arg.Type={arg.Type}");
            
            // Other click types are ignored; only these two choose an item and close the popup.
            if(arg.Type == "Execute" || arg.Type == "Click")
            {
                Logger.Debug("");
                ChooseItem(arg.ItemIndex);
            }
        }

        private void OnListEvent(object sender, Tizen.TV.FLUX.Component.ListBase.ListEventArgs e)
        {
            Logger.Debug($"e.EventType={e.EventType}");
            if(e.EventType == Tizen.TV.FLUX.Component.ListBase.ListEventType.RequestFocused)
            {
                Logger.Debug($"data[0]={((object[])e.data)[0]}, data[1]={((object[])e.data)[1]}"); //data[0]= Type Focused, data[1]=Focused Item Index
                Logger.Debug($"param[2]={e.param[2]}, param[3]={e.param[3]}"); //param[2]= old idx param[3] new idx
                // A negative new index means no item, so Focused is not raised and the uint cast
                // never sees a negative value.
                if(e.param[3] >= 0)
                {
                    Focused?.Invoke(this, (uint)e.param[3]);
                }
            }
        }

        /// <summary>
        /// Each part is nulled after disposal, so a repeated call (from Dispose, Back, a tap or
        /// ChooseItem) skips the teardown. It still removes the TTS callback and sends
        /// OptionListHidden again. Children are removed from their containers before they are
        /// disposed.
        /// </summary>
        public void Hide()
        {
            Logger.Debug("");
            TTSManager.Instance.RemoveTSCallback(TTSItemName);
            if (listOption != null)
            {
                listOption.KeyEvent -= OnListOptionKeyEvent;
                listOption.ItemClickEvent -= OnListOptionItemClickEvent;
                listOption.ListEvent -= OnListEvent;
                rootLayout?.Remove(listOption);
                listOption.Dispose();
                listOption = null;
            }
            if (rootLayout != null)
            {
                rootLayout.TouchEvent -= OnPopupLayoutTouchEvent;
                dimView?.Remove(rootLayout);
                rootLayout.Dispose();
                rootLayout = null;
            }
            if (dimView != null)
            {
                Tizen.NUI.Window.Instance.RemoveLayer(dimView);
                dimView.Dispose();
                dimView = null;
            }

            Logger.Debug($"parent = '{parent}'");
            if (parent != null)
            {
                // Example: when moveFocusOnAccept is false and ChooseItem ran, focus stays where
                // the Selected handler left it. When the popup closes by Back or a tap, focus
                // always returns to the parent.
                if(moveFocusOnAccept || ! accepted)
                {
                    Logger.Debug("Moving focus");
                    Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(parent);
                }
                else
                {
                    Logger.Debug($"moveFocusOnAccept={moveFocusOnAccept}, accepted={accepted}");
                }
                parent = null;
            }
            EventManager.Instance.SendEvent(Event.OptionListHidden, null);
        }
        

        private bool OnPopupLayoutTouchEvent(object source, Tizen.NUI.BaseComponents.View.TouchEventArgs e)
        {
            Logger.Debug($"e.Touch.GetMouseButton(0)={e.Touch.GetMouseButton(0)}");
            // A primary-button release anywhere on the full-window root view closes the popup.
            // Every touch returns true, so it is reported as handled.
            if (e.Touch.GetMouseButton(0) == Tizen.NUI.MouseButton.Primary)
            {
                if (e.Touch.GetState(0) == Tizen.NUI.PointStateType.Up)
                {
                    Hide();
                }
            }
            return true;
        }
    }
}//End of namespace
