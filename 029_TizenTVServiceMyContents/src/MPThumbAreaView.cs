/*
 * Builds the thumbnail area of a music player inside a parent layout handed to the constructor. It
 * holds an image row with a masked album thumbnail, then a text column with the title, the artist
 * and a bottom spacer. RenderView builds these in a fixed order, because later steps add children
 * into imageLayout and textLayout, which earlier steps create. The thumbnail is a cached JPEG
 * named after content_id when that file exists, otherwise a default image; UpdateMaskView and
 * OnThumbnailLoadFail can swap the URL later. A high-contrast event handler, registered in the
 * constructor, repaints the parent's background, and DestroyView calls Remove for it.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux;
using Tizen.TV.Service.Flux.SAF;
using TR = TextResources.TextResources;


namespace Tizen.TV.Service.MyContents
{
    internal class MPThumbAreaView : FluxView
    {
        /// <summary>
        /// Parent container supplied by the constructor and never created here; DestroyView
        /// disposes only the layouts this class adds to it.
        /// </summary>
        Layout thumbareaLayout;
        Layout imageLayout;
        ImageBox thumb;
        public Layout textLayout;
        public TextBox titleText;
        public TextBox artistText;
        public Layout bottomLayout;

        /// <summary>
        /// Four channel values returned by GetHighContrast, passed in order to the Color
        /// constructor as red, green, blue and alpha.
        /// </summary>
        float[] color = new float[4];


        /// <summary>
        /// parent defaults to null, in which case RenderView stops before building anything and
        /// HighContrast leaves the background alone.
        /// </summary>
        public MPThumbAreaView(Layout parent = null) : base()
        {
            MCLogger.E("Constructor");
            EventMediator.On("EventTypeHighcontrastChange", new _EventHandler(onHighContrast));
            thumbareaLayout = parent;
        }
        // create default view
        public void RenderView(ViewInfo viewInfo = null)
        {
            StreamLineLog.Start(85u, Interop.Streamline.AnnotateColor.Red, "ThumbAreaView.RenderView");
            MCLogger.E("start!");

            if (viewInfo == null)
            {
                MCLogger.E("viewInfo = null ");
                return;
            }
            JsonObject playerparam = null;
            // A direct cast: a null Parameter gives null and is caught by the next check, while a
            // value of another node type throws InvalidCastException.
            playerparam = (JsonObject)viewInfo.currentViewInfo.Parameter;
            MCLogger.E($"param = [{playerparam}]");

            if (playerparam == null)
            {
                MCLogger.E("param = null ");
                return;
            }

            if (thumbareaLayout == null)
            {
                MCLogger.E("thumbareaLayout is null, return");
                return;
            }
            // Background colour is applied before any child is added, so the area starts in the
            // current contrast mode.
            HighContrast();
            CreateImageLayout();
            CreateTextLayout();
            AddThumbImageBox(playerparam);
            AddTitleText(playerparam);
            AddArtistText(playerparam);
            CreateBottomLayout();
            // Must run after CreateBottomLayout, because it rewrites bottomLayout's weight and
            // reads the title's LineCount after that method's layout update.
            SetWeightByTextLine();
            MCCommonFunction.UpdateLayout(thumbareaLayout);
            MCLogger.E("Create end!");
            StreamLineLog.End(85u);
        }

        private void CreateImageLayout()
        {
            imageLayout = new Layout(LayoutTypes.TYPE_LINEAR_VERTICAL);
            imageLayout.Name = "thumbnailLayout";
            imageLayout.LayoutParam.Padding.Top = MCOSDDefines.IMAGELAYOUT_TOP;
            imageLayout.LayoutParam.Padding.Bottom = 0;
            imageLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIT;
            imageLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            // Weight shares the parent's vertical space between this image row and the text
            // column, whose weight is TEXTLAYOUT_HEIGHT.
            imageLayout.LayoutParam.Weight = MCOSDDefines.IMAGELAYOUT_HEIGHT;

            imageLayout.LayoutParam.Rearrange = RearrangeRules.NONE;
            imageLayout.LayoutParam.Align = Aligns.ALIGNS_CENTER;
            thumbareaLayout.Add(imageLayout);
        }

        private void CreateTextLayout()
        {
            textLayout = new Layout(LayoutTypes.TYPE_LINEAR);
            textLayout.Name = "titleAndArtistLayout";
            textLayout.LayoutParam.ItemGap = MCOSDDefines.TEXTLAYOUT_ITEMGAP;
            textLayout.LayoutParam.Align = Aligns.ALIGNS_BOTTOM;
            textLayout.LayoutParam.Padding.Top = 4;
            textLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIT;
            textLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            textLayout.LayoutParam.Weight = MCOSDDefines.TEXTLAYOUT_HEIGHT;
            textLayout.LayoutParam.Rearrange = RearrangeRules.NONE;

            thumbareaLayout.Add(textLayout);
        }

        //get thumbnail 실패시 default 출력
        private void AddThumbImageBox(JsonObject param)
        {
            MCLogger.E("");

            thumb = new ImageBox() { Name = "musicplayerThumb" };
            thumb.UnitSize = new UnitSize(MCOSDDefines.THUMB_WIDTH, MCOSDDefines.THUMB_HEIGHT);
            // Caps the thumbnail at its configured unit size so it cannot grow past its cell.
            thumb.MaximumUnitSize = new UnitSize(MCOSDDefines.THUMB_WIDTH, MCOSDDefines.THUMB_HEIGHT);

            // The default image is assigned first, so the thumbnail always has a URL even before
            // the cache check below.
            thumb.ResourceUrl = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/p_music_profile_default.png";
            thumb.Focusable = false;
            thumb.ClearBackground();
            thumb.AlphaMaskUrl = MCResourceController.GetMyContentsResourcePath("player_music_mask.png");

            // Short-circuit order: the file check runs only when content_id is present and not
            // empty. For content_id "42" it looks for the base path followed by "42.jpg".
            if (param != null && param["content_id"] != null && !string.IsNullOrEmpty(param["content_id"].ToString()) && checkThumbnailCache(MCThumbStorageUtil.GetMusicPlayerThumbnailBasePath() + param["content_id"].ToString() + ".jpg"))
            {
                MCLogger.E(" param[content_id] = [" + param["content_id"].ToString() + "]");
                thumb.ResourceUrl = MCThumbStorageUtil.GetMusicPlayerThumbnailBasePath() + param["content_id"].ToString() + ".jpg";
            }
            else
            {
                MCLogger.E(" use default thumb");
                thumb.ResourceUrl = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/p_music_profile_default.png";
            }

            imageLayout.Add(thumb);
        }

        private void AddTitleText(JsonObject param)
        {
            MCLogger.E("create title text");
            titleText = new TextBox("C_TextBoxMultiLine_01")
            {
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                PointSize = 48,
                TextColor = Color.White,
                Text = "Title text"
            };
            // A 1x1 minimum keeps the text box from collapsing to zero size; height is capped
            // separately by TITLE_MAX_HEIGHT.
            titleText.MinimumUnitSize = new UnitSize(1, 1);
            titleText.MaximumUnitSize.Height = MCOSDDefines.TITLE_MAX_HEIGHT;
            titleText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIT;
            titleText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            titleText.LayoutParam.Weight = MCOSDDefines.TITLE_WEIGHT;

            if (param != null && param["title"] != null)
            {
                // The explicit string conversion throws if title is a JSON number or object. An
                // empty title string is kept as is, unlike the artist, which falls back to the
                // unknown label.
                titleText.Text = (string)param["title"];
            }
            else
            {
                titleText.Text = TR.Resources.COM_SID_UNKNOWN;
            }
            MCLogger.E("render titleText : [" + titleText.Text + "]");
            titleText.Focusable = false;
            textLayout.Add(titleText);
            MCLogger.E($"titleText line count： [{titleText.LineCount}]");
        }

        private void AddArtistText(JsonObject param)
        {
            artistText = new TextBox("C_TextBoxSingleLine_01")
            {
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                PointSize = 28,
                TextColor = Color.White,
                Text = "Artist text"
            };
            artistText.MinimumUnitSize = new UnitSize(1, 1);
            MCLogger.E("render create artist");

            // Missing, null or empty artist values all fall back to the localized unknown label.
            if (param != null && param["artist"] != null && (string)param["artist"] != "")
            {
                artistText.Text = (string)param["artist"];

            }
            else
            {
                artistText.Text = TR.Resources.COM_SID_UNKNOWN;
            }
            MCLogger.E("create artistText.Text =  [" + artistText.Text + "]");


            artistText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIT;
            artistText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            artistText.LayoutParam.Weight = MCOSDDefines.ARTIST_WEIGHT;
            artistText.Focusable = false;
            textLayout.Add(artistText);
        }

        private void CreateBottomLayout()
        {
            bottomLayout = new Layout(LayoutTypes.TYPE_LINEAR_VERTICAL);
            bottomLayout.Name = "bottomLayout";
            bottomLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIT;
            bottomLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            bottomLayout.LayoutParam.Weight = MCOSDDefines.BOTTOM_PADDING_WEIGHT;
            textLayout.Add(bottomLayout);
            // Refreshes the whole area once the spacer is in place, before SetWeightByTextLine
            // reads the title's LineCount.
            MCCommonFunction.UpdateLayout(thumbareaLayout);
        }

        private void SetWeightByTextLine()
        {
            MCLogger.E($"title text line count： [{titleText.LineCount}]");
            // A wrapped title gets the multiline weights for both title and spacer. One line
            // restores the defaults. A LineCount of 0 leaves the weights set in AddTitleText and
            // CreateBottomLayout.
            if (titleText.LineCount > 1)
            {
                titleText.LayoutParam.Weight = MCOSDDefines.TITLE_MULTILINE_WEIGHT;
                bottomLayout.LayoutParam.Weight = MCOSDDefines.BOTTOMPADDING_MULTILINE_WEIGHT;
            }
            else if (titleText.LineCount == 1)
            {
                titleText.LayoutParam.Weight = MCOSDDefines.TITLE_WEIGHT;
                bottomLayout.LayoutParam.Weight = MCOSDDefines.BOTTOM_PADDING_WEIGHT;
            }
        }

        /// <summary>
        /// Re-runs layout on the parent container only; it creates or changes no children.
        /// </summary>
        public void UpdateThumbLayout()
        {
            MCLogger.E("");
            MCCommonFunction.UpdateLayout(thumbareaLayout);
        }

        public void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E("DestroyView");
            // Passes a new delegate wrapping the same method as the one given to EventMediator.On
            // in the constructor.
            EventMediator.Remove("EventTypeHighcontrastChange", new _EventHandler(onHighContrast));
            // Only imageLayout and textLayout are disposed and set to null. thumb, the text boxes
            // and bottomLayout keep their references, and the parent layout is left to its owner.
            MCUtility.GetInstance().ComponentDispose(imageLayout);
            imageLayout = null;
            MCUtility.GetInstance().ComponentDispose(textLayout);
            textLayout = null;
            MCLogger.E("end !!!!");
        }
        public void UpdateMaskView(string imageurl)
        {
            StreamLineLog.Start(81u, Interop.Streamline.AnnotateColor.Red, "ThumbAreaView.UpdateMaskView");
            MCLogger.E("imageurl: [" + imageurl + "]");
            // Null and empty URLs are treated alike and replaced by the default thumbnail path.
            if (imageurl == null || imageurl == "")
            {
                MCLogger.E("imageurl = null");
                imageurl = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/p_music_profile_default.png";

            }
            // When RenderView has not built the thumbnail, the URL is not applied, but the image
            // row's layout is still refreshed below.
            if (thumb != null)
            {
                thumb.ResourceUrl = imageurl;
                MCLogger.E("current imageurl is updated");
            }
            MCCommonFunction.UpdateLayout(imageLayout);
            StreamLineLog.End(81u);
            MCLogger.E("end");
        }

        /// <summary>
        /// Sorts the load status into two outcomes: Preparing counts as success together with
        /// Loaded, and any other status goes to the failure path.
        /// </summary>
        void Thumb_ResourceReady(object sender, ImageBox.ResourceReadyEventArgs e)
        {
            MCLogger.E("...... Thumb_ResourceReady");
            ImageBox iv = sender as ImageBox;

            if (iv == null)
            {
                MCLogger.E("imageView is null!");
                return;
            }
            MCLogger.E($"ThumbnailImageLoad Status : {iv.LoadingStatus}");
            switch (iv.LoadingStatus)
            {
                case ImageBox.LoadingStatusTypes.Preparing:
                case ImageBox.LoadingStatusTypes.Loaded: OnThumbnailLoadSuccess(); break;
                default: OnThumbnailLoadFail(); break;
            }
        }

        /// <summary>
        /// Logs only; a successful load needs no layout change.
        /// </summary>
        public void OnThumbnailLoadSuccess()
        {
            MCLogger.E("load thumbnail Success");
        }

        public void OnThumbnailLoadFail()
        {
            MCLogger.E(" OnThumbnailLoadFail");
            // Relies on thumb having been created by RenderView. It resets the image to the same
            // default path used when no cached file exists.
            thumb.ResourceUrl = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/p_music_profile_default.png";
            MCCommonFunction.UpdateLayout(imageLayout);
        }

        /// <summary>
        /// The parameter name shadows the thumb field, so this method reads only the path it is
        /// given.
        /// </summary>
        private bool checkThumbnailCache(string thumb)
        {
            // File.Exists returns false rather than throwing for a null, empty or unreadable path,
            // so any such case counts as a cache miss.
            if (global::System.IO.File.Exists(thumb))
            {
                MCLogger.E("thumb: [" + thumb + "] Exists");
                return true;
            }
            else
            {
                MCLogger.E("thumb: [" + thumb + "] not Exists");
                return false;
            }
        }

        /// <summary>
        /// Event-shaped wrapper so the mediator can call HighContrast; the event argument is
        /// ignored.
        /// </summary>
        public void onHighContrast(object o)
        {
            HighContrast();
        }

        public void HighContrast()
        {
            MCLogger.E($"MPThumbAreaView highContrast = [{MCCommonFunction.IsHighContrast()}]");
            if (thumbareaLayout != null)
            {
                // The colour is black in both modes; only alpha changes, 255 in high contrast and
                // 0 otherwise, so the background is either opaque black or fully transparent.
                color = MPMusicPlayerUtility.Instance.GetHighContrast("#000000", MCCommonFunction.IsHighContrast() ? 255 : 0);
                thumbareaLayout.BackgroundColor = new Color(color[0], color[1], color[2], color[3]);
            }
        }
    }
}
