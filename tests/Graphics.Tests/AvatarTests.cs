using System;
using System.IO;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Graphics.Avatar;
using Xunit;

namespace Graphics.Tests
{
    [Collection("graphics")]
    public class AvatarTests
    {
        private static AvatarModel Loaded(out AvatarView view)
        {
            view = new AvatarView();
            Window.Instance.Add(view);
            var model = new AvatarModel(Loop.Data("avatar.gltf"));
            view.SetAvatar(model);
            Loop.Until(() => model.IsModelLoaded);
            return model;
        }

        [Fact]
        public void ModelLoadsNormalizedWithItsAnimation()
        {
            var model = Loaded(out var view);

            Assert.True(model.IsModelLoaded);
            Assert.Equal(1u, model.GetMotionCount());
            Assert.Equal(1200f, model.GetContainer().SizeHeight, 1);
            view.Dispose();
        }

        [Fact]
        public void UpperBodyFramesHalfTheModel()
        {
            var model = Loaded(out var view);

            model.FocusArea = FocusAreas.UpperBody;

            Assert.Equal(600f, model.GetContainer().SizeHeight, 1);
            view.Dispose();
        }

        [Fact]
        public void RemovingCurrentCameraFallsBackToDefault()
        {
            var view = new AvatarView();
            var side = new Camera { Name = "side" };
            view.AddCamera(side);

            view.SelectCamera("side");
            Assert.Same(side, view.GetCurrentCamera());
            view.RemoveCamera(side);

            Assert.Equal(1u, view.GetCameraCount());
            Assert.Same(view.GetCamera(0), view.GetCurrentCamera());
            view.Dispose();
        }

        [Fact]
        public void MotionPlaysToItsEnd()
        {
            var model = Loaded(out var view);
            var motion = new AvatarMotion(Loop.Data("nod.bvh"));
            Assert.True(Loop.Until(() => motion.IsMotionLoaded));
            bool finished = false;
            motion.Finished += (s, e) => finished = true;

            model.PlayMotion(motion);

            Assert.True(Loop.Until(() => finished));
            view.Dispose();
        }

        [Fact]
        public void BlendShapeWeightsNeedOnePerName()
        {
            var model = Loaded(out var view);

            Assert.Throws<Exception>(() => model.SetBlendShapesWeights(new() { 0.5f }));
            model.SetBlendShapesWeights(Enumerable.Repeat(0.5f, 52).ToList());
            view.Dispose();
        }

        [Fact]
        public void LightingNeedsBothTextures()
        {
            var model = Loaded(out var view);

            Assert.Throws<FileNotFoundException>(() => model.SetImageBasedLightSource(Loop.Data("avatar.gltf"), Loop.Data("specular.ktx")));
            view.Dispose();
        }

        [Fact]
        public void OthersModelLoads()
        {
            var view = new AvatarView();
            Window.Instance.Add(view);
            var model = new AvatarModel(Loop.Data("avatar.gltf"), ModelTypes.Others);
            view.SetAvatar(model);

            Assert.True(Loop.Until(() => model.IsModelLoaded));
            view.Dispose();
        }

        [Fact]
        public void ModelOutlivesItsDisposedView()
        {
            var model = Loaded(out var view);
            view.Dispose();

            model.FocusArea = FocusAreas.UpperBody;

            Assert.Equal(600f, model.GetContainer().SizeHeight, 1);
        }

        [Fact]
        public void HiddenModelStaysHidden()
        {
            var model = Loaded(out var view);

            model.Hide();

            Assert.False(((View)model.GetContainer().GetChildAt(0)).Visibility);
            model.Show();
            Assert.True(((View)model.GetContainer().GetChildAt(0)).Visibility);
            view.Dispose();
        }
    }
}
