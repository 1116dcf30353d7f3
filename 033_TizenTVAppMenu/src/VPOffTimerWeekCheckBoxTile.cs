/*
 * Shows a row of seven toggleable day tiles for an off-timer and packs the selected days into one
 * integer bitmask that it sends as a data event. CreateView builds the tiles from the check-box
 * item list in the tile's UI JSON, taking each tile's starting state from the item's fourth tuple
 * element, and UpdateView reapplies those states. A touch on a tile, or OnSelected on the focused
 * tile, flips one day and then calls UpdateCheckWeekDay, which adds up the bit values of every
 * selected day. Left and Right keys move focuseIndex within 0..6, and each focus change speaks a
 * voice guide built from the focused index and its checked state.
 */
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Application.Utility;
using Tizen.TV.Application.Window;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Padding = Tizen.TV.FLUX.Component.Padding;

namespace Tizen.TV.App.Menu
{
    internal class VPOffTimerWeekCheckBoxTile : SettingViewPluginTileBase
    {
        /// <summary>
        /// One tile per day, indexed 0..6; the same index is used into weekDayNums, dataList and
        /// the voice-guide day names.
        /// </summary>
        private TextTileSingleLine[] imagesWeek = new TextTileSingleLine[7];
        /// <summary>
        /// Item list from the UI JSON. Item1 is the key sent with the mask and Item4 is the initial
        /// selection, and CreateView and UpdateView read indexes 0..6, so the list needs at least
        /// seven entries.
        /// </summary>
        private List<(string,string,string,bool,bool)> dataList = new List<(string, string,string,bool,bool)>();
        /// <summary>
        /// Bit value added for each selected day index; index i adds 1 shifted left by i, so the
        /// seven bits never overlap.
        /// </summary>
        private int[] weekDayNums = {
                0x1,
                0x2,
                0x4,
                0x8,
                0x10,
                0x20,
                0x40
            };
        private Layout tileLayout;
        /// <summary>
        /// Index of the focused day tile. OnKey keeps it within 0..6 and OnUnfocused resets it to
        /// 0.
        /// </summary>
        private int focuseIndex = 0;
        private Component controlComponent;

        protected override void CreateView()
        {
            controlComponent = new Component()
            {
                UnitSize = new UnitSize(TileViewModel.UIJson.Width, TileViewModel.UIJson.Height)
            };

            controlComponent.InputEnabler["Touch"] = true;
            controlComponent.InputEnabler["Tap"] = true;

            MyFluxView.Add(controlComponent);

            tileLayout = new Layout(LayoutTypes.Horizontal)
            {
                UnitSize = new UnitSize(TileViewModel.UIJson.Width, TileViewModel.UIJson.Height),
                UnitCornerRadius = 2,
                BackgroundColor = Tizen.NUI.Color.Transparent,
            };

            tileLayout.LayoutParam.ItemGap = 2;
            tileLayout.LayoutParam.Align = Aligns.CenterVertical;
            controlComponent.Add(tileLayout);

            // The UI JSON must be a CheckBoxTileUIJson with at least seven items; otherwise
            // dataList is null or too short and the dataList[i] read in the loop fails.
            dataList = (TileViewModel.UIJson as CheckBoxTileUIJson)?.itemList;
            for (int i = 0; i < 7; i++)
            {
                // The label is the first character of the day's short text, so that text must be
                // non-empty; GetWeekText returns an empty string only outside 0..6, which this
                // loop never passes.
                imagesWeek[i] = new TextTileSingleLine("C_TextTileSingleLine_01", true)
                {
                    UnitSize = new UnitSize(6, 6),
                    MainText = GetWeekText(i).ToArray()[0].ToString(),
                    Selected = dataList[i].Item4,
                    MainTextHorizontalAlignment = Tizen.NUI.HorizontalAlignment.Center,
                    UnitCornerRadiusSizeType = UnitCornerRadiusSizeTypes.Short,
                    InfoAreaPadding = new Tizen.TV.FLUX.Component.Padding()
                    {
                        Left = 0,
                        Right = 0,
                        Top = 0,
                        Bottom = 0,
                    },
                };
                // A touch toggles the touched tile directly, without moving focuseIndex to it.
                imagesWeek[i].TouchEvent += OnWeekTouchEvent;
                imagesWeek[i].UpdateLayout();
                tileLayout.Add(imagesWeek[i]);
            }

            tileLayout.UpdateLayout();
        }

        public override void UpdateLayout()
        {
            for (int i = 0; i < 7; i++)
            {
                imagesWeek[i].UpdateLayout();
            }
            tileLayout.UpdateLayout();
            base.UpdateLayout();
        }

        /// <summary>
        /// Acts only when the primary button is released on the first touch point, and returns true
        /// to consume the event; presses, moves and other buttons return false so the event passes
        /// on.
        /// </summary>
        protected virtual bool OnWeekTouchEvent(object source, Tizen.NUI.BaseComponents.View.TouchEventArgs e)
        {
            if (e.Touch.GetMouseButton(0) == Tizen.NUI.MouseButton.Primary &&
                e.Touch.GetState(0) == Tizen.NUI.PointStateType.Up)
            {
                if (source is TextTileSingleLine data)
                {
                    data.Selected = !data.Selected;
                    UpdateCheckWeekDay();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Remote or keyboard selection flips the tile under focuseIndex, sends the new mask, and
        /// then speaks only the resulting checked state.
        /// </summary>
        public override void OnSelected()
        {
            imagesWeek[focuseIndex].Selected = !imagesWeek[focuseIndex].Selected;
            UpdateCheckWeekDay();
            OffTimerVoiceGuide("OnSelected");
        }

        /// <summary>
        /// "OnSelected" yields just the checked or unchecked word. "OnFocused" and "OnKey" yield
        /// the checkbox label, the full day name for focuseIndex and the state. Any other value
        /// yields only the trailing ", ", which every result ends with.
        /// </summary>
        public string GetOffTimerCheckboxVoiceGuide(string KeyOrSelected)
        {
            string msg = string.Empty;
            if (KeyOrSelected == "OnSelected")
            {
                msg += imagesWeek[focuseIndex].Selected ? GetOfftimerText("Checked") : GetOfftimerText("Unchecked");
            }
            else if (KeyOrSelected == "OnFocused" || KeyOrSelected == "OnKey")
            {
                msg += GetOfftimerText("Checkbox");
                msg += ", ";
                msg += GetOfftimerText(focuseIndex.ToString());
                msg += ", ";
                msg += imagesWeek[focuseIndex].Selected ? GetOfftimerText("Checked") : GetOfftimerText("Unchecked");
            }
            msg += ", ";
            return msg;
        }

        private void OffTimerVoiceGuide(string KeyOrSelected)
        {
            string msg = GetOffTimerCheckboxVoiceGuide(KeyOrSelected);
            TTSWrapper.Instance.Play(msg);
        }

        public string GetFirstFocusedVoiceGuide()
        {
            // weekDayNums.Length is 7, so the count spoken before the focused-day guide is seven.
            return CommonUtil.GetTotalNumberStr(weekDayNums.Length) + GetOffTimerCheckboxVoiceGuide("OnFocused");
        }

        /// <summary>
        /// Maps a tile index 0..6 to its short day text; only the first character of the result is
        /// shown on the tile.
        /// </summary>
        private static string GetWeekText(int weekNum)
        {
            switch (weekNum)
            {
                case 0:
                    return TextResourceHelper.GetText(TextType.SUN);
                case 1:
                    return TextResourceHelper.GetText(TextType.MON);
                case 2:
                    return TextResourceHelper.GetText(TextType.THU);
                case 3:
                    return TextResourceHelper.GetText(TextType.WED);
                case 4:
                    return TextResourceHelper.GetText(TextType.TUR);
                case 5:
                    return TextResourceHelper.GetText(TextType.FRI);
                case 6:
                    return TextResourceHelper.GetText(TextType.SAT);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Day names are keyed by the index as a string, "0" to "6", next to the status words; an
        /// unknown key gives an empty string.
        /// </summary>
        private static string GetOfftimerText(string offtimerText)
        {
            switch (offtimerText)
            {
                case "0":
                    return TextResourceHelper.GetText(TextType.Sunday);
                case "1":
                    return TextResourceHelper.GetText(TextType.Monday);
                case "2":
                    return TextResourceHelper.GetText(TextType.Tuesday);
                case "3":
                    return TextResourceHelper.GetText(TextType.Wednesday);
                case "4":
                    return TextResourceHelper.GetText(TextType.Thursday);
                case "5":
                    return TextResourceHelper.GetText(TextType.Friday);
                case "6":
                    return TextResourceHelper.GetText(TextType.Saturday);

                case "Checked":
                    return TextResourceHelper.GetText(TextType.Checked);
                case "Unchecked":
                    return TextResourceHelper.GetText(TextType.Unchecked);
                case "Checkbox":
                    return TextResourceHelper.GetText(TextType.Checkbox);
                case "Selected":
                    return TextResourceHelper.GetText(TextType.Selected);
                case "Notselected":
                    return TextResourceHelper.GetText(TextType.Notselected);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Sums the bits of the selected tiles. Example: tiles 0 and 2 selected give 0x1 + 0x4 = 5,
        /// and no selection gives 0. The mask goes out under the key of the item at focuseIndex.
        /// </summary>
        private void UpdateCheckWeekDay()
        {
            int data = 0;
            for (int i = 0; i < imagesWeek.Length; i++)
            {
                if (imagesWeek[i].Selected)
                {
                    data += weekDayNums[i];
                }
            }
                Singleton<DataEventHandler>.GetInstance().SendDataEvent(
                    DataEvent.SetSubListValue,
                    new object[]
                    {
                        dataList[focuseIndex].Item1,
                        data,
                        false,
                        TileViewModel.ParentMenuID
                    }
                );
        }


        protected override void UpdateView()
        {
            // Re-reads the item list and overwrites each tile's state, so the model's values
            // replace any local toggles.
            dataList = (TileViewModel.UIJson as CheckBoxTileUIJson)?.itemList;
            for (int i = 0; i < imagesWeek.Length; i++)
            {
                imagesWeek[i].Selected = dataList[i].Item4;
            }
            tileLayout.UpdateLayout();
        }

        public override bool OnKey(Tizen.NUI.Key key)
        {
            string keyPressedName = key.KeyPressedName;
            CommonUtil.FlipKeyName(ref keyPressedName);
            // Moves stop at 0 and 6. Left on the first tile or Right on the last returns false, so
            // the key falls through to the caller. Moves inside the row are consumed and announce
            // the newly focused day.
            if (keyPressedName == "Left" && focuseIndex > 0)
            {
                imagesWeek[focuseIndex].KillFocus();
                focuseIndex--;
                imagesWeek[focuseIndex].SetFocus();
                OffTimerVoiceGuide("OnKey");
                return true;
            }
            else if (keyPressedName == "Right" && focuseIndex < 6)
            {
                imagesWeek[focuseIndex].KillFocus();
                focuseIndex++;
                imagesWeek[focuseIndex].SetFocus();
                OffTimerVoiceGuide("OnKey");
                return true;
            }
            return false;
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            // The base handling runs first, then the guide is spoken, then the remembered day tile
            // takes focus.
            base.OnFocused(notifyEvent);
            OffTimerVoiceGuide("OnFocused");
            imagesWeek[focuseIndex].SetFocus();
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            base.OnUnfocused(selected, notifyEvent);
            imagesWeek[focuseIndex].KillFocus();
            // Resets to the first day, so the next focus always starts at index 0.
            focuseIndex = 0;
        }


        protected override void DestroyView()
        {
            for (int i = 0; i < imagesWeek.Length; i++)
            {
                // The touch handler is detached before each tile is disposed.
                imagesWeek[i].TouchEvent -= OnWeekTouchEvent;
                EraseUtil.DisposeAndEraseComponent(ref imagesWeek[i]);
            }
            EraseUtil.DisposeAndEraseLayout(ref tileLayout);
            EraseUtil.DisposeAndEraseComponent(ref controlComponent);
            dataList = null;
            // After this, UpdateCheckWeekDay and GetFirstFocusedVoiceGuide can no longer run,
            // because both read weekDayNums.
            weekDayNums = null;
        }

        protected override void Enable()
        {
            tileLayout.Opacity = 1.0f;
        }

        protected override void Disable()
        {
            // Disabling here only dims the row to 20% opacity.
            tileLayout.Opacity = 0.2f;
        }

        /// <summary>
        /// Hover settings are ignored by this tile.
        /// </summary>
        public override bool EnableHover
        {
            set
            {
            }
        }
    }
}
