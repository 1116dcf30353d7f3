/*
 * Shows a popup that lists the properties of one media item, or of one DMR music track, as rows of
 * label and value, and speaks the same properties through text-to-speech. RenderView takes a
 * BasePopupPara from the navigation parameter and hooks the back key. RenderContentView builds an
 * empty row container, lets Judge or JudgeDmrMusic turn the item into display strings held in
 * fields, and then calls one Create method chosen by media type. Each Create method adds rows with
 * setEachItemInfor or SetPvrItemInfor, resolves the folder location from the global path stack,
 * and plays a spoken summary built from the same fields. Those fields are shared state, so the
 * Judge step must finish before any Create method reads them, and customerLayout must exist before
 * any row is added.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;



/* 
 * Popup view that shows the information of a content item.
 * 
 * */

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Popup with a single OK button whose custom area gets one row per property. The string fields
    /// below hold display text that later steps read. A field that the Judge step does not set for
    /// a given media type keeps its earlier value, which is null on a fresh instance.
    /// </summary>
    internal class MCInfoPopupView : MCBasePopupView
    {
        /**
        * The customer layout holding the info items
        */
        private Layout customerLayout;

        /**
        * The String title
        */
        private string title;

        /**
        * The String format
        */
        private string format;

        /**
        * The File location
        */
        private string location;

        /**
        * The String artist
        */
        private string artist;

        /**
        * The String album
        */
        private string album;

        /**
        * The String genre
        */
        private string genre;

        /**
        * The item created date
        */
        private string create;

        /**
        * The Size of the file
        */
        private string size;

        /**
        * The Resolution of the file
        */
        private string resolution;

        /**
        * The String duration
        */
        private string duration;

        /**
        * The  Channel of the file
        */
        private string channel;

        /**
        * The String  ttsStrSize
        */
        private string ttsStrSize;

        /**
        * The String  strData
        */
        private string strData;

        /**
        * The enum hdValue
        */
        private MCCommonDefine.VideoHDValue hdValue;

        /**
        * The MCBasePopupView popupParam
        */
        private BasePopupPara popupParam = null;
        /**
        * The String hdIconPath
        */
        private string hdIconPath = "";

        /**
        * The String voiceText
        */
        private string voiceText = "";

        /**
        * The itemBg
        */
        private Layout itemBg;

        /**
        * The program synopsis layout
        */
        private Layout synopsis;

        /**
        * The program guidance item
        */
        private Layout contentTextContainer;

        /**
        * The program synopsis text item
        */
        private TextArea SynopsisText;

        /**
        * The content base model item
        */
        private MCContentBaseModel itemBase = null;

        /**
        * The content model item
        */
        private MCContentModel item = null;
        /// <summary>
        /// Only logs. The parameter, the layout and the rows are all set up later, starting from
        /// RenderView.
        /// </summary>
        public MCInfoPopupView()
        {
            MCLogger.E("construct");

        }
        /// <summary>
        /// When a viewInfo is given, its parameter must be a BasePopupPara, or the method returns
        /// before the base view is rendered and no key handler is attached. With a null viewInfo,
        /// popupParam keeps whatever it held, null on a fresh instance, and the base view still
        /// renders; RenderContentView then stops after adding its empty layout.
        /// </summary>
        public override void RenderView(ViewInfo viewInfo = null)
        {
            MCLogger.E("");
            // only render the ui when parameter is not null
            if (viewInfo != null)
            {
                MCLogger.E("viewInfo is not null");
                // The as cast yields null rather than throwing when the parameter is of another
                // type, and the check below turns that into an early return.
                popupParam = viewInfo.navigateViewInfo.Parameter as BasePopupPara;
                if(popupParam == null ) {
                    MCLogger.E("null popupParam, return");
                    return;
                }

            }
            // base class view
            base.RenderView(viewInfo);

            // add extra event listener on base background layout
            if (baseBgLayout != null)
            {
                // Attached after base.RenderView so it goes on the background layout the base
                // class prepared. Each call adds one subscription and DestroyView removes one, so
                // render and destroy calls must stay paired.
                baseBgLayout.KeyEvent += OnKeyEvent;
            }
        }
        /// <summary>
        /// Unsubscribes the back-key handler before the base teardown and disposes SynopsisText,
        /// which only exists once a digital recording with a non-empty synopsis has been shown. The
        /// base DestroyView is called without the viewInfo received here.
        /// </summary>
        public override void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E("");

            if (baseBgLayout != null)
            {
                baseBgLayout.KeyEvent -= OnKeyEvent;
            }

            // destroy own components
            MCUtility.GetInstance().ComponentDispose(SynopsisText);

            // base class view
            base.DestroyView();

        }
        /// <summary>
        /// Index 0 is the only button, because RenderButtonView sets ButtonCount to 1 before
        /// calling this.
        /// </summary>
        protected override void SetFocusRule()
        {
            MCLogger.E("set focus on button");
            if (basePopup != null)
            {
                MCLogger.E("set focus button index to 0");
                basePopup.FocusedButtonIndex = 0;
            }
        }
        /// <summary>
        /// Handles keys on the background layout. A Back key press navigates back and is consumed.
        /// Releasing any other key restarts the timer with 60000 and is also consumed. The
        /// remaining cases, the Back release and presses of other keys, return false and pass on;
        /// for example pressing and releasing a direction key returns false on the press and true
        /// on the release.
        /// </summary>
        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            MCLogger.E("key name: " + e.Key.KeyPressedName + "Key.State " + e.Key.State);
            if (e.Key.State == Key.StateType.Down)
            {
                MCLogger.E("keyName = " + e.Key.KeyPressedName);
                if (e.Key.KeyPressedName.Equals("XF86Back")) //exit
                {
                    MCRouter.GetInstance().Back();
                    return true;
                }
            }
            else if(e.Key.State == Key.StateType.Up)
            {
                if (e.Key.KeyPressedName != "XF86Back")
                {
                    StartTimer(60000); // for reset back key timer
                    return true;
                }
            }
            return false;
        }

        /**
        * This method handles the click event of popup view
        */
        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            MCLogger.E("ButtonClicked");
            // Only a click made with a hardware key on button 0 leaves the popup; other event
            // types and button indices are ignored here.
            if (e.EventType == PopupBase.EventTypes.ClickOnHardKey)
            {
                if (e.ButtonIndex == 0)
                {
                    MCRouter.GetInstance().Back(); //Pop the View on Hardkey Event
                }
            }
        }
        /**
        * This method handles the render event of customized content view to be used for the view
        * by calling the required methods.
        */
        protected override void RenderContentView()
        {
            MCLogger.E("");

            // hide default message
            (basePopup.GetElement("Message") as View).Hide();

            // create a customer layout
            this.customerLayout = new Layout(LayoutTypes.Linear)
            {
                Name = "InfoPopupLayout",
            };

            // Width follows the popup and height grows with the children, so the number of rows
            // each Create method adds decides how tall the popup gets.
            this.customerLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            this.customerLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            this.customerLayout.BackgroundColor = Color.Transparent;
            this.customerLayout.LayoutParam.Align = Aligns.VerticalBegin;
            this.customerLayout.LayoutParam.Padding.Left = 0;
            this.customerLayout.LayoutParam.Padding.Right = 0;

            // remove gaps between items, cause the item height has set already
            this.customerLayout.LayoutParam.ItemGap = 0;
            // The container is attached before the parameter checks, so after any early return
            // below the popup still holds an empty row list, and every row method can rely on
            // customerLayout existing.
            this.basePopup.AddToCustom(this.customerLayout);

            // popupParam can be null here when RenderView received no viewInfo, because then it
            // skipped reading the parameter.
            if (popupParam == null)
            {
                MCLogger.E("null popupParam, return");
                return;
            }
            // DMR popups carry a JsonObject that JudgeDmrMusic reads. Every other popup type must
            // carry an MCContentBaseModel whose ItemData holds the fields Judge reads.
            if(popupParam.Type != MCCommonDefine.PopupType.DmrInforPopup)
            {
                itemBase = popupParam.Param as MCContentBaseModel;
                if (itemBase == null)
                {
                    MCLogger.E("null content base model, return");
                    return;
                }
                item = itemBase.ItemData;
                if (item == null)
                {
                    MCLogger.E("null content model, return");
                    return;
                }
                // item.Date is seconds since the Unix epoch. The seconds are added first and the
                // result is moved to local time, with the offset of that date.
                double ddate = (double)item.Date;
                // The new DateTime has Kind Unspecified, which ToLocalTime treats as UTC. A Date
                // of 3600, for example, adds one hour to the epoch before the shift to the local
                // zone.
                DateTime dateTime = new DateTime(1970, 1, 1);
                dateTime = dateTime.AddSeconds(ddate);
                dateTime = dateTime.ToLocalTime();
                // strData has to be ready before Judge runs, because Judge copies it into create
                // whenever Date is non-zero.
                strData = MCUtility.GetInstance().GetDateText(dateTime);
                Judge(item);
                // Picks the row set by media type. A type not matched by any branch adds no rows
                // and plays no speech, leaving only the empty container.
                if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemPhoto ||
                    item.MediaItemType == MCCommonDefine.ContentItemType.eItem360Photo)
                {
                    CreatePhotoInfor();
                }
                else if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemMusic)
                {
                    CreateMusicInfor();
                }
                else if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemVideo ||
                    item.MediaItemType == MCCommonDefine.ContentItemType.eItem360Video)
                {
                    CreateVideoInfor();
                }
                else if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemUHDVideo)
                {
                    // UHD video reuses the video row set; values it lacks show as the placeholders
                    // Judge assigned.
                    MCLogger.E("Show UHD infor window, some infor is null");
                    CreateVideoInfor();
                }
                else if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemPvr)
                {
                    // Recordings receive the model directly because their rows read fields that
                    // Judge does not copy, such as the program title, channel parts and modified
                    // month.
                    CreateRecorderInfor(item);
                }
                else if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemApk)
                {
                    CreateApkInfor();
                }
                else if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemWps)
                {
                    CreateWpsInfor();
                }
            }
            else
            {
                MCLogger.E("Check dmr parameter infor");
                // The DMR path always uses the music row set, filled from the JSON values.
                JudgeDmrMusic(popupParam.Param);
                CreateMusicInfor();
            }
            MCLogger.E("update parent layout");
        }

        /**
        * This method handles the render event of customized button view to be used for the view
        * by setting the button count to be shown on the view
        */
        protected override void RenderButtonView()
        {
            MCLogger.E("");
            if (basePopup != null)
            {
                MCLogger.E(" set button count and set focus rule");
                basePopup.ButtonCount = 1;
                // The OK label set here is read back through GetButtonText(0) at the end of every
                // spoken summary.
                basePopup.SetButtonText(0, TextResources.TextResources.Resources.COM_SID_OK);
                SetFocusRule();
            }
        }
        /// <summary>
        /// Copies the model into display strings, using " - " for missing text and for zero
        /// numbers. Which fields are set depends on the type: artist, album and genre only for
        /// music, resolution only for photo and video kinds, channel and quality icon only for
        /// recordings. The recording check reads the itemBase field, so RenderContentView must have
        /// set it first.
        /// </summary>
        private void Judge(MCContentModel itemInfor)
        {
            MCLogger.I("");
            MCContentModel item = itemInfor ;
            if (item == null)
            {
                MCLogger.I("error : null item, return");
                return;
            }
            if (string.IsNullOrEmpty(item.DisplayName) == true)
            {
                title = " - ";
            }
            else
            {
                title = item.DisplayName;
            }

            MCLogger.I($"hrsDataReady: {MCGlobal.GetInstance().HrsDataReady}");
            if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemMusic)
            {
                if (String.IsNullOrEmpty(item.Artist) == true)
                {
                    MCLogger.I("music, null artist");
                    artist = " - ";
                }
                else
                {
                    artist = item.Artist;
                }

                if (String.IsNullOrEmpty(item.Album) == true)
                {
                    MCLogger.I("null album");
                    album = " - ";
                }
                else
                {
                    album = item.Album;
                }

                if (String.IsNullOrEmpty(item.Genre) == true)
                {
                    MCLogger.E("null genre");
                    genre = " - ";
                }
                else
                {
                    genre = item.Genre.ToString();
                }
            }
            // A Date of 0 counts as unknown; any other value uses the strData text prepared before
            // this call.
            if (item.Date != 0)
            {
                create = strData;
            }
            else
            {
                create = " - ";
            }

            if (string.IsNullOrEmpty(item.Format) == true)
            {
                format = " - ";
            }
            else
            {
                format = item.Format;
            }

            // Size 0 shows as 0B. Otherwise the display text and the spoken text both come from
            // the byte count, the spoken one from its decimal string.
            if (item.Size != 0)
            {
                size = MCUtility.GetInstance().ConvertSizeToText(item.Size);
                ttsStrSize = MCUtility.GetInstance().FormatSizeForTTS(item.Size.ToString());

            }
            else
            {
                size = "0B";
                ttsStrSize = MCUtility.GetInstance().FormatSizeForTTS("0");
            }
            MCLogger.E(" ...... infor popup ttsStrSize = [" + ttsStrSize + "]");

            if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemPhoto ||
                item.MediaItemType == MCCommonDefine.ContentItemType.eItem360Photo ||
                item.MediaItemType == MCCommonDefine.ContentItemType.eItemVideo ||
                item.MediaItemType == MCCommonDefine.ContentItemType.eItem360Video ||
                item.MediaItemType == MCCommonDefine.ContentItemType.eItemUHDVideo)
            {
                MCLogger.E($" ...... width : {item.Width}, height: {item.Height}");
                // Both sides must be positive: 1920 by 1080 gives 1920X1080, while a width or
                // height of 0 gives the placeholder.
                if (item.Height > 0 && item.Width > 0)
                {
                    resolution = item.Width.ToString() + "X" + item.Height.ToString();
                }
                else
                {
                    resolution = " - ";
                }
                MCLogger.E("resolution: " + resolution);

            }

            // A duration of 0 shows the placeholder; any other value is formatted by
            // GetTimeString.
            if (item.Duration != 0)
            {
                duration = MCUtility.GetInstance().GetTimeString(item.Duration);
                MCLogger.E("duration: " + duration);
            }
            else
            {
                duration = " - ";
            }

            if (itemBase.MediaItemType == MCCommonDefine.ContentItemType.eItemPvr)
            {
                // A null or empty channel number becomes the placeholder.
                if (item.ChannelNum == null || item.ChannelNum == string.Empty)
                {
                    channel = " - ";
                }
                else
                {
                    channel = item.ChannelNum;
                }

                hdValue = item.Hd;
                MCLogger.E(" Judge hdValue = " + hdValue.ToString());
                // Maps the quality value to an icon path. Any other value leaves the path empty,
                // which the recording renderers read as no icon and then show a dash instead.
                if (hdValue == MCCommonDefine.VideoHDValue.HD)
                {
                    hdIconPath = MCResourceController.GetCommonResourcePath("i_icon_info_hd");
                }
                else if (hdValue == MCCommonDefine.VideoHDValue.SD)
                {
                    hdIconPath = MCResourceController.GetCommonResourcePath("i_icon_info_sd");
                }
                else if (hdValue == MCCommonDefine.VideoHDValue.UHD)
                {
                    hdIconPath = MCResourceController.GetCommonResourcePath("i_icon_info_uhd");
                }
                else
                {
                    hdIconPath = "";
                }
            }

            return;
        }
        /// <summary>
        /// Fills the same display fields from a JSON object for a DMR music track. The object must
        /// contain the keys Title, Artist, Album, LastSaved, Format, Size, Duration and Genre; each
        /// value is used as text, and an empty one becomes the placeholder. A parameter that is not
        /// a JsonObject leaves every field as it was.
        /// </summary>
        private void JudgeDmrMusic(object obj)
        {

            JsonObject dmrParam = obj as JsonObject;
            if (dmrParam == null)
            {
                MCLogger.I("error : null dmrParam, return");
                return;
            }
            MCLogger.I($"dmrParam = [{dmrParam}]");

            if (string.IsNullOrEmpty(dmrParam["Title"].ToString()) == true)
            {
                title = " - ";
            }
            else
            {
                title = dmrParam["Title"].ToString();
            }
            if (string.IsNullOrEmpty(dmrParam["Artist"].ToString()) == true)
            {
                artist = " - ";
            }
            else
            {
                artist = dmrParam["Artist"].ToString();
            }
            if (string.IsNullOrEmpty(dmrParam["Album"].ToString()) == true)
            {
                album = " - ";
            }
            else
            {
                album = dmrParam["Album"].ToString();
            }
            // LastSaved is shown as given, without the date formatting applied to model items.
            if (!string.IsNullOrEmpty(dmrParam["LastSaved"].ToString()))
            {
                create = dmrParam["LastSaved"].ToString();
            }
            else
            {
                create = " - ";
            }

            if (string.IsNullOrEmpty(dmrParam["Format"].ToString()) == true)
            {
                format = " - ";
            }
            else
            {
                format = dmrParam["Format"].ToString();
            }

            // Size is parsed to a number for the display text, while the spoken text is built from
            // the raw string.
            if (!string.IsNullOrEmpty(dmrParam["Size"].ToString()))
            {
                size = MCUtility.GetInstance().ConvertSizeToText(MCUtility.GetInstance().longTryParse(dmrParam["Size"].ToString()));
                ttsStrSize = MCUtility.GetInstance().FormatSizeForTTS(dmrParam["Size"].ToString());

            }
            else
            {
                size = "0B";
                ttsStrSize = MCUtility.GetInstance().FormatSizeForTTS("0");
            }
            MCLogger.E(" dmr ttsStrSize = [" + ttsStrSize + "]");


            // Duration is also shown as given, without GetTimeString.
            if (!string.IsNullOrEmpty(dmrParam["Duration"].ToString()))
            {
                duration = dmrParam["Duration"].ToString();
            }
            else
            {
                duration = " - ";
            }
            if (string.IsNullOrEmpty(dmrParam["Genre"].ToString()) == true)
            {
                genre = " - ";
            }
            else
            {
                genre = dmrParam["Genre"].ToString();
            }
            MCLogger.I(" genre = [" + genre + "]");

            return;
        }
        /// <summary>
        /// Builds the breadcrumb shown as the location from the device name and the folder path
        /// stack. The array length comes from GetPathStackDepth, which must be at least the stack's
        /// count or CopyTo throws. DLNA devices show only the device name.
        /// </summary>
        private string getLocation()
        {
            Stack<string> tempStack = new Stack<string>();
            string location = "";
            string DeviceName = MCLaunchParamters.GetInstance().DeviceName;
            string[] tempArr = new string[MCGlobal.GetInstance().GetPathStackDepth()];
            tempStack = MCGlobal.GetInstance().GetPathStack();
            tempStack.CopyTo(tempArr, 0); //Copies the Stack to a new array. The elements are copied onto the array in last-in-first-out (LIFO) order, so the Pop method would return the elements from the end of the array down to the beginning.

            if (MCLaunchParamters.GetInstance().DeviceType != MCCommonDefine.DeviceType.DEVICE_TYPE_DLNA)
            {
                // Reversed order lists folders from the top of the stack down and ends with the
                // device name. With Photo pushed before Nature on device USB, tempArr holds Nature
                // then Photo, the text becomes Nature / Photo / USB, and then Nature < Photo <
                // USB.
                if (MCGlobal.GetInstance().IsReversed)
                {
                    if (string.IsNullOrEmpty(MCLaunchParamters.GetInstance().DeviceName) == true)
                    {
                        DeviceName = " - ";
                    }
                    else
                    {
                        DeviceName = MCLaunchParamters.GetInstance().DeviceName;
                    }

                    for (var i = 0; i <= tempArr.Length - 1; i++)
                    {
                        MCLogger.E("folder depth[ " + i.ToString() + "] " + tempArr[i]);
                        location += tempArr[i];
                        location += " / ";
                    }
                    location += DeviceName;
                    location = replaceAll(location, "/", "<");
                }
                else
                {
                    //MyContents Home > SD card > Info_Folder > Photo > Nature > file3.jpg
                    MCLogger.E("DeviceName = [" + MCLaunchParamters.GetInstance().DeviceName + "]");
                    // In normal order an empty device name returns the placeholder at once, so no
                    // folders are shown at all.
                    if (string.IsNullOrEmpty(MCLaunchParamters.GetInstance().DeviceName) == true)
                    {
                        location = " - ";
                        return location;
                    }
                    else
                    {
                        location = MCLaunchParamters.GetInstance().DeviceName;
                    }

                    // Walks the array backwards, from the bottom of the stack to its top: the same
                    // stack on device USB gives USB / Photo / Nature, and then USB > Photo >
                    // Nature.
                    for (var i = tempArr.Length - 1; i >= 0; i--)
                    {
                        MCLogger.E("InfoPopupView : depth[ " + i.ToString() + "] " + tempArr[i]);
                        location += " / ";
                        location += tempArr[i];
                    }
                    // Every run of slashes is rewritten, so a slash inside a folder or device name
                    // turns into the separator as well.
                    location = replaceAll(location, "/", ">");

                    MCLogger.E("location = [" + location + "]");
                }
            }
            else
            {
                // DLNA uses the device name as it is, without the placeholder check made in the
                // other branches.
                location = MCLaunchParamters.GetInstance().DeviceName;
            }
            return location;
        }
        /// <summary>
        /// Trims the text and replaces every run of one or more slashes with the replacement; the
        /// pattern argument is not used. For example " A / B //C " becomes "A &gt; B &gt;C" with
        /// "&gt;". Null text gives a single space.
        /// </summary>
        private string replaceAll(string text, string pattern, string replacement)
        {
            if (text == null)
            {
                return " ";
            }
            return Regex.Replace(text.Trim(), "\\/+", replacement);
        }
        /// <summary>
        /// Adds title, created, format, size and resolution rows and then the location row, and
        /// speaks the same values in the same order. The spoken size uses ttsStrSize rather than
        /// the displayed size text.
        /// </summary>
        public void CreatePhotoInfor()
        {
            MCLogger.E("");
            setEachItemInfor(TextResources.TextResources.Resources.COM_SID_TITLE, title);
            setEachItemInfor(TextResources.TextResources.Resources.TV_SID_CREATED, create);
            setEachItemInfor(TextResources.TextResources.Resources.COM_SID_FORMAT, format);
            setEachItemInfor(TextResources.TextResources.Resources.COM_BDP_SID_HTS_SPKR_SIZE_TEXT, size);
            setEachItemInfor(TextResources.TextResources.Resources.COM_SID_RESOLUTION, resolution);
            // CreatInfoLocation must run before voiceText is built, because it sets the location
            // field that the summary reads; the same holds in every Create method.
            CreatInfoLocation();
            voiceText = TextResources.TextResources.Resources.COM_TEXT_INFORMATION_P + ", "
            + TextResources.TextResources.Resources.COM_SID_TITLE + ", " + title + ", "
            + TextResources.TextResources.Resources.TV_SID_CREATED + ", " + create + ", "
            + TextResources.TextResources.Resources.COM_SID_FORMAT + ", " + format + ", "
            + TextResources.TextResources.Resources.COM_BDP_SID_HTS_SPKR_SIZE_TEXT + ", " + ttsStrSize + ", "
            + TextResources.TextResources.Resources.COM_SID_RESOLUTION + ", " + resolution + ", "
            + TextResources.TextResources.Resources.SID_LOCATION_GUIDE + ", " + location + ", "
            + basePopup.GetButtonText(0) + ", " + TextResources.TextResources.Resources.TV_SID_BUTTON;
            MCTts.Play(voiceText, false);
        }

        /// <summary>
        /// The photo row set without resolution, followed by the location row.
        /// </summary>
        public void CreateApkInfor()
        {
            MCLogger.E("");
            setEachItemInfor(TextResources.TextResources.Resources.COM_SID_TITLE, title);
            setEachItemInfor(TextResources.TextResources.Resources.TV_SID_CREATED, create);
            setEachItemInfor(TextResources.TextResources.Resources.COM_SID_FORMAT, format);
            setEachItemInfor(TextResources.TextResources.Resources.COM_BDP_SID_HTS_SPKR_SIZE_TEXT, size);
            CreatInfoLocation();

            voiceText = TextResources.TextResources.Resources.COM_TEXT_INFORMATION_P + ", "
            + TextResources.TextResources.Resources.COM_SID_TITLE + ", " + title + ", "
            + TextResources.TextResources.Resources.TV_SID_CREATED + ", " + create + ", "
            + TextResources.TextResources.Resources.COM_SID_FORMAT + ", " + format + ", "
            + TextResources.TextResources.Resources.COM_BDP_SID_HTS_SPKR_SIZE_TEXT + ", " + ttsStrSize + ", "
            + TextResources.TextResources.Resources.SID_LOCATION_GUIDE + ", " + location + ", "
            + basePopup.GetButtonText(0) + ", " + TextResources.TextResources.Resources.TV_SID_BUTTON;
            MCTts.Play(voiceText, false);
        }

        /// <summary>
        /// Shows title, created date and size rows, then the location row.
        /// </summary>
        public void CreateWpsInfor()
        {
            MCLogger.E("");
            setEachItemInfor(TextResources.TextResources.Resources.COM_SID_TITLE, title);
            setEachItemInfor(TextResources.TextResources.Resources.TV_SID_CREATED, create);
            setEachItemInfor(TextResources.TextResources.Resources.COM_BDP_SID_HTS_SPKR_SIZE_TEXT, size);
            CreatInfoLocation();

            voiceText = TextResources.TextResources.Resources.COM_TEXT_INFORMATION_P + ", "
            + TextResources.TextResources.Resources.COM_SID_TITLE + ", " + title + ", "
            + TextResources.TextResources.Resources.TV_SID_CREATED + ", " + create + ", "
            + TextResources.TextResources.Resources.COM_SID_FORMAT + ", " + format + ", "
            + TextResources.TextResources.Resources.COM_BDP_SID_HTS_SPKR_SIZE_TEXT + ", " + ttsStrSize + ", "
            + TextResources.TextResources.Resources.SID_LOCATION_GUIDE + ", " + location + ", "
            + basePopup.GetButtonText(0) + ", " + TextResources.TextResources.Resources.TV_SID_BUTTON;
            MCTts.Play(voiceText, false);
        }

        /// <summary>
        /// Shared by model music items and DMR tracks, so every value comes from whichever Judge
        /// method ran. The created value is labelled as last saved.
        /// </summary>
        public void CreateMusicInfor()
        {
            MCLogger.E("Create Music Infor");
            setEachItemInfor(TextResources.TextResources.Resources.COM_SID_TITLE, title);
            setEachItemInfor(TextResources.TextResources.Resources.COM_SID_ARTIST, artist);
            setEachItemInfor(TextResources.TextResources.Resources.COM_SID_ALBUM, album);
            setEachItemInfor(TextResources.TextResources.Resources.COM_SID_GENRE, genre);
            setEachItemInfor(TextResources.TextResources.Resources.COM_SID_DURATION, duration);
            setEachItemInfor(TextResources.TextResources.Resources.TV_SID_LAST_SAVED_NOT, create);
            setEachItemInfor(TextResources.TextResources.Resources.COM_SID_FORMAT, format);
            setEachItemInfor(TextResources.TextResources.Resources.COM_BDP_SID_HTS_SPKR_SIZE_TEXT, size);
            CreatInfoLocation();

            voiceText = TextResources.TextResources.Resources.COM_TEXT_INFORMATION_P + ", "
            + TextResources.TextResources.Resources.COM_SID_TITLE + ", " + title + ", "
            + TextResources.TextResources.Resources.COM_SID_ARTIST + ", " + artist + ", "
            + TextResources.TextResources.Resources.COM_SID_ALBUM + ", " + album + ", "
            + TextResources.TextResources.Resources.COM_SID_GENRE + ", " + genre + ", "
            + TextResources.TextResources.Resources.COM_SID_DURATION + ", " + duration + ", "
            + TextResources.TextResources.Resources.TV_SID_LAST_SAVED_NOT + ", " + create + ", "
            + TextResources.TextResources.Resources.COM_SID_FORMAT + ", " + format + ", "
            + TextResources.TextResources.Resources.COM_BDP_SID_HTS_SPKR_SIZE_TEXT + ", " + ttsStrSize + ", "
            + TextResources.TextResources.Resources.SID_LOCATION_GUIDE + ", " + location + ", "
            + basePopup.GetButtonText(0) + ", " + TextResources.TextResources.Resources.TV_SID_BUTTON;
            MCTts.Play(voiceText, false);
        }

        /// <summary>
        /// Used for video, 360 video and UHD video; as with music, the created value is labelled as
        /// last saved.
        /// </summary>
        public void CreateVideoInfor()
        {
            MCLogger.E("Create Video Infor");
            setEachItemInfor(TextResources.TextResources.Resources.COM_SID_TITLE, title);
            setEachItemInfor(TextResources.TextResources.Resources.COM_SID_DURATION, duration);
            setEachItemInfor(TextResources.TextResources.Resources.TV_SID_LAST_SAVED_NOT, create);
            setEachItemInfor(TextResources.TextResources.Resources.COM_SID_FORMAT, format);
            setEachItemInfor(TextResources.TextResources.Resources.COM_BDP_SID_HTS_SPKR_SIZE_TEXT, size);
            setEachItemInfor(TextResources.TextResources.Resources.COM_SID_RESOLUTION, resolution);
            CreatInfoLocation();

            voiceText = TextResources.TextResources.Resources.COM_TEXT_INFORMATION_P + ", "
            + TextResources.TextResources.Resources.COM_SID_TITLE + ", " + title + ", "
            + TextResources.TextResources.Resources.COM_SID_DURATION + ", " + duration + ", "
            + TextResources.TextResources.Resources.TV_SID_LAST_SAVED_NOT + ", " + create + ", "
            + TextResources.TextResources.Resources.COM_SID_FORMAT + ", " + format + ", "
            + TextResources.TextResources.Resources.COM_BDP_SID_HTS_SPKR_SIZE_TEXT + ", " + ttsStrSize + ", "
            + TextResources.TextResources.Resources.COM_SID_RESOLUTION + ", " + resolution + ", "
            + TextResources.TextResources.Resources.SID_LOCATION_GUIDE + ", " + location + ", "
            + basePopup.GetButtonText(0) + ", " + TextResources.TextResources.Resources.TV_SID_BUTTON;
            MCTts.Play(voiceText, false);
        }

        /// <summary>
        /// Stores the location in the field as well as showing it, because the spoken summaries
        /// read that field after this call.
        /// </summary>
        private void CreatInfoLocation()
        {
            location = getLocation();
            setEachItemInfor(TextResources.TextResources.Resources.SID_LOCATION_GUIDE, location);
        }

        /// <summary>
        /// Only a TvMode equal to ATV, compared case-sensitively, takes the analog layout; any
        /// other value, including an empty one, takes the digital layout.
        /// </summary>
        public void CreateRecorderInfor(MCContentModel item)
        {
            if (item.TvMode.Equals("ATV"))
            {
                MCLogger.E("ChannelType = 1, ATV info");
                RenderATVCommonInfor();
            }
            else
            {
                MCLogger.E("ChannelType = 2, DTV info");
                RenderDTVCommonInfor(item);
            }
        }
        /// <summary>
        /// Shows a digital recording mostly from model fields directly; only size, the spoken size
        /// and the quality icon come from Judge. ModifiedMonth must be an eight-digit year, month,
        /// day string, or ParseExact throws FormatException before any row is added.
        /// </summary>
        private void RenderDTVCommonInfor(MCContentModel item)
        {
            MCLogger.E("");
            MCLogger.E("hdValue = " + hdValue + "  hdIconPath = " + hdIconPath);
            string separator = "";
            string qualityInfor = "";
            string dispLocation = getLocation();
            DateTime dtDateTime = DateTime.ParseExact(item.ModifiedMonth, "yyyyMMdd", CultureInfo.InvariantCulture);
            SetPvrItemInfor(TextResources.TextResources.Resources.COM_SID_TITLE + ": " + item.ProgramTitle);


            // Joins TvMode, SignalType, ChannelNum and ChannelName with two spaces; a null part
            // adds nothing to the concatenation.
            separator = item.TvMode + "  " + item.SignalType + "  " + item.ChannelNum + "  " + item.ChannelName;
            SetPvrItemInfor(TextResources.TextResources.Resources.COM_SID_CHANNEL + ": " + separator);


            SetPvrItemInfor(TextResources.TextResources.Resources.COM_SID_DATE + ": " + MCUtility.GetInstance().GetDateText(dtDateTime));

            // Without an icon path the quality row reads as the label followed by a dash; with
            // one, the label is shown with the icon after it.
            if (string.IsNullOrEmpty(hdIconPath) == true)
            {
                MCLogger.E("hdIconPath is null");

                qualityInfor = TextResources.TextResources.Resources.TV_SID_QUALITY + " -";

                SetPvrItemInfor(qualityInfor);
            }
            else
            {
                qualityInfor = TextResources.TextResources.Resources.TV_SID_QUALITY;

                SetPvrItemInfor(qualityInfor, true);
            }

            SetPvrItemInfor(TextResources.TextResources.Resources.TV_SID_SIZE_COLON + " " + size);
            SetPvrItemInfor(TextResources.TextResources.Resources.SID_LOCATION_GUIDE + ": " + dispLocation);

            //Create program description
            synopsis = new Layout(LayoutTypes.Linear);
            // Fixed-height block placed after the rows, holding an optional guidance line and an
            // optional scrolling synopsis.
            synopsis.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            synopsis.UnitSizeHeight = MCOSDDefines.POPUP_SYNOPSIS_HEIGHT;
            synopsis.LayoutParam.Padding.Left = 2;
            synopsis.LayoutParam.ItemGap = 0;
            customerLayout.Add(synopsis);

            MCLogger.E("item.Guidance: " + item.Guidance);
            MCLogger.E("item.Synopsis: " + item.Synopsis);
            if(item.Guidance == null || item.Guidance == "")
            {
                MCLogger.E("item.Guidance is null");
            }
            else
            {
                // Guidance row: a 3 by 3 icon followed by one line of text, created only when
                // guidance is non-empty.
                contentTextContainer = new Layout(LayoutTypes.Horizontal);
                contentTextContainer.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                contentTextContainer.LayoutParam.Align = Aligns.Center;
                contentTextContainer.LayoutParam.ItemGap = 2;
                contentTextContainer.UnitSizeHeight = MCOSDDefines.POPUP_ITEM_HEIGHT;
                synopsis.Add(contentTextContainer);

                // icon
                ImageBox icon = new ImageBox(MCResourceController.GetCommonResourcePath("i_icon_info_guidance"))
                {
                    BackgroundColor = Color.Transparent
                };
                icon.UnitSize = new UnitSize(3, 3);
                contentTextContainer.Add(icon);

                // text
                TextBox text = new TextBox("C_TextBoxSingleLine_01")
                {
                    VerticalAlign = VerticalAlignment.Center,
                    Text = item.Guidance,
                    PointSize = Constant.T24,
                };
                text.UnitSize = new UnitSize(MCOSDDefines.POPUP_CONTENT_WIDTH, MCOSDDefines.POPUP_ITEM_HEIGHT);
                text.ThemeColor["TextColor"].ColorPreset = "CP_Info1100";
                contentTextContainer.Add(text);

                contentTextContainer.Update();
            }

            if (item.Synopsis == null || item.Synopsis == "")
            {
                MCLogger.E("item.Synopsis is null");
            }
            else
            {
                SynopsisText = new TextArea("C_TextArea_02");
                SynopsisText.Text = item.Synopsis;
                // Ticker scrolling lets a long synopsis run inside the fixed-height block.
                SynopsisText.ScrollType = TextArea.ScrollTypes.Ticker;
                SynopsisText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                SynopsisText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;

                // The point size is set only when the inner text element exists.
                if (SynopsisText.GetTextElement() != null)
                {
                    SynopsisText.GetTextElement().PointSize = Constant.T24;
                }
                synopsis.Add(SynopsisText);
            }

            // Create tts text.
            // Synopsis is optional. Append if avaliable
            if (String.IsNullOrEmpty(item.Synopsis) == true)
            {
                // Guidance is spoken in both branches, so a missing guidance leaves an empty
                // segment in the summary.
                voiceText = TextResources.TextResources.Resources.COM_TEXT_INFORMATION_P + ", "
                + TextResources.TextResources.Resources.COM_SID_TITLE + ", " + item.ProgramTitle + ", "
                + TextResources.TextResources.Resources.COM_SID_CHANNEL + ", " + separator + ", "
                + TextResources.TextResources.Resources.COM_SID_DATE + ", " + MCUtility.GetInstance().GetDateText(dtDateTime) + ", "
                + qualityInfor + ", " + TextResources.TextResources.Resources.COM_BDP_SID_HTS_SPKR_SIZE_TEXT + ", " + ttsStrSize + ", "
                + TextResources.TextResources.Resources.SID_LOCATION_GUIDE + ", " + dispLocation + ", "
                + item.Guidance + ", "
                + basePopup.GetButtonText(0) + ", " + TextResources.TextResources.Resources.TV_SID_BUTTON;
            }
            else
            {
                // This branch runs only when Synopsis is non-empty, which is exactly when
                // SynopsisText was created above, so its Text is available here.
                voiceText = TextResources.TextResources.Resources.COM_TEXT_INFORMATION_P + ", "
                + TextResources.TextResources.Resources.COM_SID_TITLE + ", " + item.ProgramTitle + ", "
                + TextResources.TextResources.Resources.COM_SID_CHANNEL + ", " + separator + ", "
                + TextResources.TextResources.Resources.COM_SID_DATE + ", " + MCUtility.GetInstance().GetDateText(dtDateTime) + ", "
                + qualityInfor + ", " + TextResources.TextResources.Resources.COM_BDP_SID_HTS_SPKR_SIZE_TEXT + ", " + ttsStrSize + ", "
                + TextResources.TextResources.Resources.SID_LOCATION_GUIDE + ", " + dispLocation + ", "
                + item.Guidance + ", "
                + SynopsisText.Text + ", "
                + basePopup.GetButtonText(0) + ", " + TextResources.TextResources.Resources.TV_SID_BUTTON;
            }
            MCTts.Play(voiceText, false);
        }

        /// <summary>
        /// Analog recordings use the title and date strings from Judge and get no channel row and
        /// no synopsis block.
        /// </summary>
        private void RenderATVCommonInfor()
        {
            MCLogger.I("");
            string qualityInfor = "";
            string dispLocation = getLocation();


            SetPvrItemInfor(TextResources.TextResources.Resources.COM_SID_TITLE + ": " + title);

            SetPvrItemInfor(TextResources.TextResources.Resources.COM_SID_DATE + ": " + create);

            if (string.IsNullOrEmpty(hdIconPath) == true)
            {
                MCLogger.E("hdIconPath is null");

                qualityInfor = TextResources.TextResources.Resources.TV_SID_QUALITY + " -";

                SetPvrItemInfor(qualityInfor);
            }
            else
            {
                qualityInfor = TextResources.TextResources.Resources.TV_SID_QUALITY;

                SetPvrItemInfor(qualityInfor, true);
            }

            SetPvrItemInfor(TextResources.TextResources.Resources.TV_SID_SIZE_COLON + " " + size);
            SetPvrItemInfor(TextResources.TextResources.Resources.SID_LOCATION_GUIDE + ": " + dispLocation);

            voiceText = TextResources.TextResources.Resources.COM_TEXT_INFORMATION_P + ", "
            + TextResources.TextResources.Resources.COM_SID_TITLE + ", " + title + ", "
            + TextResources.TextResources.Resources.COM_SID_DATE + ", " + create + ", "
            + qualityInfor + ", " + TextResources.TextResources.Resources.COM_BDP_SID_HTS_SPKR_SIZE_TEXT + ", " + ttsStrSize + ", "
            + TextResources.TextResources.Resources.SID_LOCATION_GUIDE + ", " + dispLocation + ", "
            + basePopup.GetButtonText(0) + ", " + TextResources.TextResources.Resources.TV_SID_BUTTON;
            MCTts.Play(voiceText, false);
        }
        /// <summary>
        /// Adds one row holding a single text that already includes its label. itemBg is
        /// overwritten on each call, so it only refers to the last row added.
        /// </summary>
        public void SetPvrItemInfor(string Info, bool showimage = false)
        {
            MCLogger.E("");
            MCLogger.E("dispInfo: " + Info);

            itemBg = new Layout(LayoutTypes.Horizontal)
            {
                Name = "itemLayout",
            };
            itemBg.UnitSizeHeight = MCOSDDefines.POPUP_ITEM_HEIGHT;
            itemBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            itemBg.LayoutParam.ItemGap = 0;
            itemBg.LayoutParam.Padding.Left = 1;
            customerLayout.Add(itemBg);

            // With an image, the text is sized to its own measured width at T32 so the quality
            // icon sits right after it; without one, the text fills the row.
            if(showimage) {

                // text
                int TextWidth = MCUtility.GetInstance().GetTextWidth(Info, Constant.T32);
                TextBox text = new TextBox("C_TextBoxSingleLine_01")
                {
                    Text = Info,
                    TextWeight = "QuavilorOneUI_400",
                    PointSize = Constant.T32,

                };
                text.UnitSize = new UnitSize(TextWidth, MCOSDDefines.POPUP_ITEM_HEIGHT);
                text.ThemeColor["TextColor"].ColorPreset = "CP_Info1100";
                itemBg.Add(text);

                // The icon uses hdIconPath as set by Judge, fitted into a square of
                // POPUP_COLON_WIDTH on each side.
                ImageBox icon = new ImageBox(hdIconPath)
                {
                    ScaleType = ImageBox.ScaleTypes.FitCenter
                };
                icon.UnitSize = new UnitSize(MCOSDDefines.POPUP_COLON_WIDTH, MCOSDDefines.POPUP_COLON_WIDTH);
                itemBg.Add(icon);            
            }
            else {
                TextBox text = new TextBox("C_TextBoxSingleLine_01")
                {
                    Text = Info,
                    TextWeight = "QuavilorOneUI_400",
                    PointSize = Constant.T32,
                };
                text.UnitSizeHeight = MCOSDDefines.POPUP_ITEM_HEIGHT;
                text.ThemeTextColorPreset = "CP_Info1100";
                text.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                itemBg.Add(text);
            }


        }
        /// <summary>
        /// Adds one row of three text boxes: label, colon and value, weighted by the title, colon
        /// and content width constants. Like SetPvrItemInfor, it replaces itemBg with the new row.
        /// </summary>
        public void setEachItemInfor(string Info, string dispInfo)
        {
            MCLogger.E("dispInfo: " + dispInfo);

            itemBg = new Layout(LayoutTypes.Horizontal)
            {
                Name = "itemLayout",
            };
            itemBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            itemBg.UnitSizeHeight = MCOSDDefines.POPUP_ITEM_HEIGHT;
            // Two-way rearranging is set on these rows only; the recording rows do not set it.
            itemBg.LayoutParam.Rearrange = RearrangeRules.TwoWay;
            itemBg.LayoutParam.Padding.Left = 0;
            itemBg.LayoutParam.ItemGap = 0;
            customerLayout.Add(itemBg);

            TextBox titleText = new TextBox("C_TextBoxSingleLine_01");
            titleText.Text = Info;
            titleText.TextWeight = "QuavilorOneUI_500";
            titleText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            titleText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
            titleText.LayoutParam.Weight = MCOSDDefines.POPUP_TITLE_WIDTH;
            itemBg.Add(titleText);

            TextBox colonText = new TextBox("C_TextBoxSingleLine_01");
            colonText.Text = TextResources.TextResources.Resources.COM_SID_COLON;
            colonText.TextWeight = "QuavilorOneUI_500";
            colonText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            colonText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
            colonText.LayoutParam.Weight = MCOSDDefines.POPUP_COLON_WIDTH;
            itemBg.Add(colonText);

            TextBox valueText = new TextBox("C_TextBoxSingleLine_01");
            valueText.Text = dispInfo;
            valueText.TextWeight = "QuavilorOneUI_500";
            valueText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            valueText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
            valueText.LayoutParam.Weight = MCOSDDefines.POPUP_CONTENT_WIDTH;
            // The value text starts at the beginning of its box.
            valueText.HorizontalAlign = HorizontalAlignment.Begin;
            itemBg.Add(valueText);
        }
    }
}
