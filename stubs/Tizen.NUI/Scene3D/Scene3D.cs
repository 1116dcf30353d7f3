// Stand-in for the toolkit's 3D scene (Tizen.NUI.Scene3D) as the avatar part uses it: a scene view
// holding cameras, models made of named nodes, and motion data (keyed values). Nothing is rendered;
// loading a motion file keeps its name and raises LoadCompleted on the host loop.
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI.Scene3D
{
    public class SceneView : View
    {
        private readonly List<Camera> cameras = new List<Camera>();
        private Camera selected;

        public SceneView()
        {
            selected = new Camera { Name = "DefaultCamera" };
            cameras.Add(selected);
        }

        public bool UseFramebuffer { get; set; }
        public uint FramebufferMultiSamplingLevel { get; set; }

        public void AddCamera(Camera camera)
        {
            if (camera != null && !cameras.Contains(camera))
            {
                cameras.Add(camera);
            }
        }

        public void RemoveCamera(Camera camera)
        {
            cameras.Remove(camera);
            if (selected == camera)
            {
                selected = cameras.Count > 0 ? cameras[0] : null;
            }
        }

        public uint GetCameraCount() => (uint)cameras.Count;

        public Camera GetSelectedCamera() => selected;

        public Camera GetCamera(uint index) => index < cameras.Count ? cameras[(int)index] : null;

        public Camera GetCamera(string name) => cameras.Find(c => c.Name == name);

        public void SelectCamera(uint index) => selected = GetCamera(index) ?? selected;

        public void SelectCamera(string name) => selected = GetCamera(name) ?? selected;
    }

    public partial class Camera : View
    {
        public Camera() { }

        public ProjectionModeType ProjectionMode { get; set; } = ProjectionModeType.Perspective;
        public ProjectionDirectionType ProjectionDirection { get; set; } = ProjectionDirectionType.Vertical;
        public Radian FieldOfView { get; set; } = new Radian((float)Math.PI / 4);
        public float AspectRatio { get; set; } = 16f / 9f;
        public float NearPlaneDistance { get; set; } = 0.1f;
        public float FarPlaneDistance { get; set; } = 1000f;
        public Vector3 TargetPosition { get; set; }

        public void LookAt(Vector3 target) => TargetPosition = target;

        public enum ProjectionModeType { Perspective, Orthographic }
        public enum ProjectionDirectionType { Vertical, Horizontal }
    }

    public class ModelNode : View
    {
        public ModelNode() { }

        public ModelNode FindChildModelNodeByName(string name)
        {
            foreach (var child in Children)
            {
                if (child is ModelNode node)
                {
                    if (node.Name == name)
                    {
                        return node;
                    }
                    var found = node.FindChildModelNodeByName(name);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        public void AddChildModelNode(ModelNode node) => Add(node);
    }

    /// <summary>A model from a file; its node tree holds a "RootNode" at the top.</summary>
    public partial class Model : View
    {
        private readonly ModelNode root = new ModelNode { Name = "RootNode" };

        public Model() { Add(root); }

        public Model(string modelUrl, string resourceDirectoryUrl = "") : this()
        {
            ModelUrl = modelUrl;
            ResourceDirectoryUrl = resourceDirectoryUrl;
        }

        public string ModelUrl { get; }
        public string ResourceDirectoryUrl { get; }
        public MotionData MotionData { get; private set; }
        public float ImageBasedLightScaleFactor { get; set; } = 1f;

        public ModelNode FindChildModelNodeByName(string name) => root.Name == name ? root : root.FindChildModelNodeByName(name);

        public void AddModelNode(ModelNode node) => root.Add(node);

        public void SetMotionData(MotionData motionData) => MotionData = motionData;

        public Animation GenerateMotionDataAnimation(MotionData motionData) => new Animation(motionData?.Duration ?? 0);

        public void SetImageBasedLightSource(string diffuseUrl, string specularUrl, float scaleFactor = 1.0f) => ImageBasedLightScaleFactor = scaleFactor;
    }

    public class MotionIndex : IDisposable
    {
        public MotionIndex() { }
        public PropertyKey ModelNodeId { get; set; }
        public void Dispose() { }
    }

    public class BlendShapeIndex : MotionIndex
    {
        public BlendShapeIndex() { }
        public BlendShapeIndex(PropertyKey blendShapeId) { BlendShapeId = blendShapeId; }
        public BlendShapeIndex(string blendShapeName) : this(new PropertyKey(blendShapeName)) { }
        public PropertyKey BlendShapeId { get; set; }
    }

    public class MotionTransformIndex : MotionIndex
    {
        public MotionTransformIndex() { }
        public MotionTransformIndex(PropertyKey modelNodeId, TransformTypes transformType) { ModelNodeId = modelNodeId; TransformType = transformType; }
        public TransformTypes TransformType { get; set; }
        public enum TransformTypes { Invalid = -1, Position = 0, Orientation, Scale }
    }

    public class MotionValue : IDisposable
    {
        public MotionValue() { }
        public MotionValue(PropertyValue propertyValue) { Value = propertyValue; }
        public MotionValue(KeyFrames keyFrames) { KeyFramesValue = keyFrames; }
        public PropertyValue Value { get; set; }
        public KeyFrames KeyFramesValue { get; set; }
        public void Dispose() { }
        public enum ValueType { Invalid = -1, Property, KeyFrames }
    }

    public class PropertyKey
    {
        public PropertyKey(string name) { Name = name; Type = KeyType.Name; }
        public string Name { get; }
        public int Index { get; }
        public KeyType Type { get; }
        public static implicit operator PropertyKey(string name) => new PropertyKey(name);
        public override string ToString() => Type == KeyType.Name ? Name : Index.ToString();
        public enum KeyType { Index, Name }
    }

    /// <summary>Motion index/value pairs; loading from a file or buffer records its source and completes on the loop.</summary>
    public partial class MotionData : IDisposable
    {
        private readonly List<KeyValuePair<MotionIndex, MotionValue>> motions = new List<KeyValuePair<MotionIndex, MotionValue>>();

        public MotionData() { }

        public int Duration { get; set; }
        public Guid Id { get; } = Guid.NewGuid();
        public string Source { get; private set; }

        public event EventHandler LoadCompleted;

        public void Add(MotionIndex index, MotionValue value) => motions.Add(new KeyValuePair<MotionIndex, MotionValue>(index, value));

        public uint GetMotionCount() => (uint)motions.Count;

        public MotionValue GetValue(uint index) => index < motions.Count ? motions[(int)index].Value : null;

        public void Clear() => motions.Clear();

        public void LoadMotionCaptureAnimation(string motionCaptureFilename, bool useRootTranslationOnly = true, Vector3 scale = null, bool synchronousLoad = false) => Load(motionCaptureFilename, synchronousLoad);

        public void LoadMotionCaptureAnimationFromBuffer(string motionCaptureBuffer, bool useRootTranslationOnly = true, Vector3 scale = null, bool synchronousLoad = false) => Load("buffer", synchronousLoad);

        public void LoadBlendShapeAnimation(string blendShapeFilename, bool synchronousLoad = false) => Load(blendShapeFilename, synchronousLoad);

        public void LoadBlendShapeAnimationFromBuffer(string blendShapeBuffer, bool synchronousLoad = false) => Load("buffer", synchronousLoad);

        private void Load(string source, bool synchronous)
        {
            Source = source;
            ReadMotionCapture(source);
            if (synchronous)
            {
                LoadCompleted?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                HostLoop.Post(() => LoadCompleted?.Invoke(this, EventArgs.Empty));
            }
        }

        public void Dispose() => motions.Clear();
    }
}
