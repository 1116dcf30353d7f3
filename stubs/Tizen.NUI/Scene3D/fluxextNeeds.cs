// Stand-in for the toolkit's 3D scene (Tizen.NUI.Scene3D), the parts the avatar part (051) needs beyond
// Scene3D.cs: a camera made from another camera, the static field-of-view conversion, and model loading.
// A model loads its file once it is on the window (at the loop's next turn): from a glTF file (.gltf JSON,
// or the JSON chunk of a .glb) it takes its node tree (names, translation, scale), its size (the extent of
// the mesh positions' min/max) and its animations (duration = the latest key time), then raises
// ResourcesLoaded. Motion data loaded from a BVH file holds, per joint, its position (root) and
// orientation key frames (Euler degrees, one per frame) over Frames x Frame Time. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json.Nodes;
using Tizen.Applications;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    /// <summary>Whether a visibility change came from the view itself or from a parent.</summary>
    public enum VisibilityChangeType
    {
        SELF,
        PARENT,
        Self = SELF,
        Parent = PARENT,
    }
}

namespace Tizen.NUI.Scene3D
{
    public partial class Camera
    {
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
    }

    public partial class Model
    {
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

    public partial class MotionData
    {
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
    }
}
