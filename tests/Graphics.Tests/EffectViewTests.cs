using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json.Nodes;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.FLUX.Extension;
using Tizen.TV.FLUX.Extension.SPhysics;
using Xunit;

namespace Graphics.Tests
{
    // The effect views share the window, the host loop and the one effect player: run one at a time.
    [Collection("graphics")]
    public class EffectViewTests
    {
        private static GLEffectView OnWindow()
        {
            var view = new GLEffectView(new GLEffectView.Config { BGColor = Color.Blue });
            Window.Instance.Add(view);
            HostLoop.RunPending();
            return view;
        }

        [Fact]
        public void SurfaceStartsRendererWhenOnWindow()
        {
            var view = OnWindow();

            var renderer = (GLEffectViewRenderer)typeof(GLEffectView).GetField("renderer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view);
            Assert.True(renderer.IsInit);
            Assert.True(renderer.IsFirstRenderDone);
            Assert.Equal(1, renderer.WindowResourceID);
            view.Dispose();
        }

        [Fact]
        public void ObjectsNestOnlyOnceInAView()
        {
            var view = OnWindow();
            var parent = new DynamicBG("bg");
            var child = new DynamicBG("child");

            Assert.False(parent.AddObj(child));
            Assert.True(view.AddObj(parent));
            Assert.True(parent.AddObj(child));
            Assert.False(child.IsInvalidNativeObjID());
            Assert.NotEqual(parent.GetNativeObjID(), child.GetNativeObjID());

            child.Dispose();
            Assert.True(child.IsInvalidNativeObjID());
            view.Dispose();
        }

        [Fact]
        public void RippleAnimationEndIsTold()
        {
            var view = OnWindow();
            var bg = new DynamicBG { BGColorTheme = DynamicBG.ColorTheme.Blue };
            view.AddObj(bg);
            DynamicBG.AnimationEndType? ended = null;
            bg.AnimationEnd += (s, type) => ended = type;

            bg.StartRippleAnimation();

            Assert.True(Loop.Until(() => ended != null));
            Assert.Equal(DynamicBG.AnimationEndType.Ripple, ended);
            view.Dispose();
        }

        [Fact]
        public void TextIsCapturedAndHandedToThePlayer()
        {
            var view = OnWindow();
            var text = new DynamicText { Text = "Hello", Size2D = new Size2D(400, 100) };
            bool finished = false;
            text.TextUpdateFinished += (s, e) => finished = true;

            view.AddObj(text);

            Assert.True(Loop.Until(() => finished));
            view.Dispose();
        }

        [Fact]
        public void KeywordTextShowsWithAnimationNotes()
        {
            if (Application.Current == null)
            {
                new CoreApplication();
            }
            var view = OnWindow();
            var keyword = new KeywordVisualizationText { Text = "It's", Style = KeywordVisualizationText.TextStyle.Signature_Main_1 };
            var notes = new List<KeywordVisualizationText.AnimationType>();
            keyword.AnimationEvent += (s, type) => notes.Add(type);
            view.AddObj(keyword);

            keyword.UpdateText();

            Assert.True(Loop.Until(() => notes.Count == 2));
            Assert.Equal(new[] { KeywordVisualizationText.AnimationType.ShowBegin, KeywordVisualizationText.AnimationType.ShowEnd }, notes);
            view.Dispose();
        }

        [Fact]
        public void ValueReaderUnwrapsToVector()
        {
            var reader = new SPCValueReader();

            reader.SetJsonData(JsonNode.Parse("{\"meta\":{\"type\":\"Value\"},\"value\":{\"meta\":{\"type\":\"Float\",\"dimension\":3},\"value\":[1,2.5,3]}}"));

            Assert.Equal(new Vector3(1, 2.5f, 3), reader.ToVector3());
        }

        [Fact]
        public void ValueReaderReadsDecimalsUnderACommaCulture()
        {
            var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            comma.NumberFormat.NumberGroupSeparator = ".";
            var previous = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = comma;
            try
            {
                var reader = new SPCValueReader();

                reader.SetJsonData(JsonNode.Parse("{\"meta\":{\"type\":\"Float\",\"dimension\":3},\"value\":[1,2.5,3]}"));

                Assert.Equal(new Vector3(1, 2.5f, 3), reader.ToVector3());
            }
            finally
            {
                CultureInfo.CurrentCulture = previous;
            }
        }
    }
}
