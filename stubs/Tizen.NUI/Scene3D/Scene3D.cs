// Stand-in for the toolkit's 3D scene (Tizen.NUI.Scene3D) as the avatar part uses it: a scene view
// holding cameras (a camera can be made from another; the static field-of-view conversion), models made of named
// nodes, and motion data (keyed values). Nothing is rendered; loading a motion file keeps its name and raises
// LoadCompleted on the host loop. A model loads its file once it is on the window (at the loop's next turn): from a
// glTF file (.gltf JSON, or the JSON chunk of a .glb) it takes its node tree (names, translation, scale), its size
// (the extent of the mesh positions' min/max) and its animations (duration = the latest key time), then raises
// ResourcesLoaded. Motion data loaded from a BVH file holds, per joint, its position (root) and
// orientation key frames (Euler degrees, one per frame) over Frames x Frame Time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json.Nodes;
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

    public class Camera : View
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

        /// <summary>A camera with the settings of another one.</summary>
        public Camera(Camera camera)
        {
            if (camera == null)
            {
                return;
            }
            Name = camera.Name;
            ProjectionMode = camera.ProjectionMode;
            ProjectionDirection = camera.ProjectionDirection;
            FieldOfView = camera.FieldOfView;
            AspectRatio = camera.AspectRatio;
            NearPlaneDistance = camera.NearPlaneDistance;
            FarPlaneDistance = camera.FarPlaneDistance;
            TargetPosition = camera.TargetPosition;
        }

        /// <summary>Turns a vertical field of view into the horizontal one at an aspect ratio (width / height).</summary>
        public static void ConvertFovFromVerticalToHorizontal(float aspect, ref Radian fov)
        {
            fov = new Radian(2f * (float)Math.Atan(Math.Tan(fov.Value / 2f) * aspect));
        }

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
    public class Model : View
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

        /// <summary>Durations (ms) of the model's animations.</summary>
        private readonly List<int> animations = new List<int>();
        private bool loadHooked;
        private bool loaded;

        /// <summary>Every constructor adds the root node first: that is where loading is tied to the window.</summary>
        public override void OnChildAdd(View view)
        {
            base.OnChildAdd(view);
            if (!loadHooked)
            {
                loadHooked = true;
                AddedToWindow += (s, e) => HostLoop.Post(LoadResources);
            }
        }

        public uint GetAnimationCount() => (uint)animations.Count;

        /// <summary>The model's animation at an index (its duration is the clip's), or null.</summary>
        public Animation GetAnimation(uint index)
        {
            if (index >= animations.Count)
            {
                return null;
            }
            return new Animation(animations[(int)index]);
        }

        private void LoadResources()
        {
            if (loaded || Disposed)
            {
                return;
            }
            loaded = true;
            try
            {
                JsonObject gltf = ReadGltf(ModelUrl);
                if (gltf != null)
                {
                    ReadNodes(gltf);
                    ReadSize(gltf);
                    ReadAnimations(gltf);
                }
            }
            catch (Exception e)
            {
                Tizen.Log.Error("NUI", $"Model {ModelUrl}: {e.Message}");
            }
            EmitResourcesLoaded();
        }

        private static JsonObject ReadGltf(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return null;
            }
            byte[] bytes = File.ReadAllBytes(path);
            // A .glb: 12-byte header, then the JSON chunk (length, type "JSON", text).
            if (bytes.Length > 20 && Encoding.ASCII.GetString(bytes, 0, 4) == "glTF")
            {
                int length = BitConverter.ToInt32(bytes, 12);
                return JsonNode.Parse(Encoding.UTF8.GetString(bytes, 20, length))?.AsObject();
            }
            return JsonNode.Parse(Encoding.UTF8.GetString(bytes))?.AsObject();
        }

        private void ReadNodes(JsonObject gltf)
        {
            var nodes = gltf["nodes"]?.AsArray();
            if (nodes == null)
            {
                return;
            }
            var made = new ModelNode[nodes.Count];
            var isChild = new bool[nodes.Count];
            for (int i = 0; i < nodes.Count; i++)
            {
                var n = nodes[i].AsObject();
                var node = new ModelNode { Name = (string)n["name"] ?? $"node{i}" };
                if (n["translation"] is JsonArray t && t.Count == 3)
                {
                    node.Position = new Position((float)t[0], (float)t[1], (float)t[2]);
                }
                if (n["scale"] is JsonArray s && s.Count == 3)
                {
                    node.Scale = new Vector3((float)s[0], (float)s[1], (float)s[2]);
                }
                made[i] = node;
                foreach (var c in n["children"]?.AsArray() ?? new JsonArray())
                {
                    isChild[(int)c] = true;
                }
            }
            for (int i = 0; i < nodes.Count; i++)
            {
                foreach (var c in nodes[i]["children"]?.AsArray() ?? new JsonArray())
                {
                    made[i].AddChildModelNode(made[(int)c]);
                }
            }
            for (int i = 0; i < nodes.Count; i++)
            {
                if (!isChild[i])
                {
                    AddModelNode(made[i]);
                }
            }
        }

        private void ReadSize(JsonObject gltf)
        {
            var accessors = gltf["accessors"]?.AsArray();
            var min = new float[] { float.MaxValue, float.MaxValue, float.MaxValue };
            var max = new float[] { float.MinValue, float.MinValue, float.MinValue };
            bool any = false;
            foreach (var mesh in gltf["meshes"]?.AsArray() ?? new JsonArray())
            {
                foreach (var primitive in mesh["primitives"]?.AsArray() ?? new JsonArray())
                {
                    var position = primitive["attributes"]?["POSITION"];
                    if (position == null || accessors == null)
                    {
                        continue;
                    }
                    var accessor = accessors[(int)position];
                    if (accessor["min"] is JsonArray lo && accessor["max"] is JsonArray hi && lo.Count == 3 && hi.Count == 3)
                    {
                        for (int k = 0; k < 3; k++)
                        {
                            min[k] = Math.Min(min[k], (float)lo[k]);
                            max[k] = Math.Max(max[k], (float)hi[k]);
                        }
                        any = true;
                    }
                }
            }
            if (any)
            {
                Size = new Size(max[0] - min[0], max[1] - min[1], max[2] - min[2]);
            }
        }

        private void ReadAnimations(JsonObject gltf)
        {
            var accessors = gltf["accessors"]?.AsArray();
            var list = gltf["animations"]?.AsArray();
            if (list == null)
            {
                return;
            }
            for (int i = 0; i < list.Count; i++)
            {
                float seconds = 0;
                foreach (var sampler in list[i]["samplers"]?.AsArray() ?? new JsonArray())
                {
                    var input = sampler["input"];
                    if (input != null && accessors != null && accessors[(int)input]["max"] is JsonArray hi && hi.Count > 0)
                    {
                        seconds = Math.Max(seconds, (float)hi[0]);
                    }
                }
                animations.Add((int)Math.Round(seconds * 1000));
            }
        }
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
    public class MotionData : IDisposable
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

        /// <summary>Reads a BVH motion capture file into position/orientation key frames per joint.</summary>
        private void ReadMotionCapture(string path)
        {
            if (string.IsNullOrEmpty(path) || !path.EndsWith(".bvh", StringComparison.OrdinalIgnoreCase) || !File.Exists(path))
            {
                return;
            }
            var joints = new List<KeyValuePair<string, string[]>>();
            string[] lines = File.ReadAllLines(path);
            int i = 0;
            string joint = null;
            for (; i < lines.Length && lines[i].Trim() != "MOTION"; i++)
            {
                string[] words = lines[i].Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length > 1 && (words[0] == "ROOT" || words[0] == "JOINT"))
                {
                    joint = words[1];
                }
                else if (words.Length > 2 && words[0] == "CHANNELS" && joint != null)
                {
                    joints.Add(new KeyValuePair<string, string[]>(joint, words[2..]));
                }
            }
            int frames = 0;
            float frameTime = 0;
            var rows = new List<float[]>();
            for (i++; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("Frames:"))
                {
                    frames = int.Parse(line.Substring(7).Trim());
                }
                else if (line.StartsWith("Frame Time:"))
                {
                    frameTime = float.Parse(line.Substring(11).Trim(), global::System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (line.Length > 0)
                {
                    rows.Add(Array.ConvertAll(line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries), v => float.Parse(v, global::System.Globalization.CultureInfo.InvariantCulture)));
                }
            }
            if (rows.Count == 0)
            {
                return;
            }
            Duration = (int)Math.Round(Math.Max(frames, rows.Count) * frameTime * 1000);
            int column = 0;
            foreach (var pair in joints)
            {
                var position = new KeyFrames();
                var orientation = new KeyFrames();
                bool hasPosition = false;
                for (int f = 0; f < rows.Count; f++)
                {
                    float progress = rows.Count > 1 ? (float)f / (rows.Count - 1) : 1f;
                    var p = new Vector3();
                    var r = new Vector3();
                    for (int c = 0; c < pair.Value.Length && column + c < rows[f].Length; c++)
                    {
                        float v = rows[f][column + c];
                        switch (pair.Value[c])
                        {
                            case "Xposition": p.X = v; hasPosition = true; break;
                            case "Yposition": p.Y = v; hasPosition = true; break;
                            case "Zposition": p.Z = v; hasPosition = true; break;
                            case "Xrotation": r.X = v; break;
                            case "Yrotation": r.Y = v; break;
                            case "Zrotation": r.Z = v; break;
                        }
                    }
                    position.Add(progress, p);
                    orientation.Add(progress, r);
                }
                column += pair.Value.Length;
                if (hasPosition)
                {
                    Add(new MotionTransformIndex(pair.Key, MotionTransformIndex.TransformTypes.Position), new MotionValue(position));
                }
                Add(new MotionTransformIndex(pair.Key, MotionTransformIndex.TransformTypes.Orientation), new MotionValue(orientation));
            }
        }

        public void Dispose() => motions.Clear();
    }
}
