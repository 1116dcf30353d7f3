/*
 * Base class for the objects placed in a GLEffectView, each backed by a native object identified
 * by an integer ID. Setters store their value in fields and forward it as a Lua script through
 * RunScript. RunScript does nothing until OnCreateObj has run, so values set earlier reach the
 * native side only through the property dictionary built by MakeProperty. OnCreateObj builds that
 * dictionary, creates the native object under the parent's native ID, then calls OnAfterCreateObj
 * to replay the rotation, which MakeProperty does not send. Dispose destroys the native object,
 * detaches it from the view and resets the ID.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX.Extension.SPhysics;

namespace Tizen.TV.FLUX.Extension
{
    /// <summary>
    /// GLEffectView 하위에 들어가는 개체들(GLSP objects)의 기본 클래스
    /// 필요시 다른 object 클래스 상속하여 확장 가능.
    /// </summary>
    public class GLEffectObj
    {
        /// <summary>
        /// Sentinel ID that means "no native object yet, or already destroyed"; nativeObjID starts
        /// at this value, and RunScript, Dispose and OnCreateObj all compare against it.
        /// </summary>
        internal static readonly int INVALID_NATIVE_OBJ_ID = Player.INVALID_NATIVE_OBJ_ID;

        /// <summary>
        /// OnCreateObj sends the member name from ToString(), not its number, as the native type
        /// string, so renaming a member changes the string that is sent.
        /// </summary>
        internal enum ObjType
        {
            None = 0,
            DynamicBG,
            DynamicText,
            KeywordVisualizationText
        }

        /// <summary>
        /// Chooses how MakeScriptPath wraps a path into a script expression.
        /// </summary>
        internal enum PathType
        {
            Res = 0,
            Abs,
            SysRes
        }


        private string name = null;
        /// <summary>
        /// Stays INVALID_NATIVE_OBJ_ID until OnCreateObj succeeds, and returns to it after Dispose.
        /// </summary>
        private int nativeObjID = INVALID_NATIVE_OBJ_ID;
        private GLEffectView view = null;
        private GLEffectObj parent = null;
        private ObjType objType = ObjType.None;

        /// <summary>
        /// These cached values are the ones MakeProperty sends when the native object is created,
        /// so settings made before insertion are not lost.
        /// </summary>
        private bool show = true;
        private Position position = new Position();
        private Size size = new Size(1.0f, 1.0f, 0);
        private Vector3 scale = new Vector3(1.0f);
        private Vector3 rotate = new Vector3(0.0f);

        internal GLEffectObj(ObjType type, string name="")
        {
            ELog.I("GLEffectObj Create type : " + type.ToString() + " name : "+ name);
            objType = type;
            this.name = name;
        }

        /// <summary>
        /// GLSP Object에 또 다른 EffectObj를 넣는 함수(예로 GLSPTextObj에 AutomationObj를 덧 붙여 화면에 출력하면 textObj가 움직이는 효과가 적용됨)
        /// 단, OnCreateObj가 성공한 상태. 즉 Effect.AddObj(GLEffectObj)로 뷰에 삽입된 상태에서만 가능함
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool AddObj(GLEffectObj obj)
        {
            // view is assigned only in OnCreateObj, so a child can be attached only after this
            // object has been inserted into a view.
            if(view == null)
                return false;

            if (obj == null)
                return false;

            // This object is passed as the parent, so OnCreateObj on the child receives it as
            // parentObj.
            return view.AddObjInternal(obj, this);
        }

        /// <summary>
        /// Obj Destroy 해당 오브젝트 수동 제거 필요시 사용
        /// </summary>
        public virtual void Dispose()
        {
            // The guard makes a second Dispose a no-op; the view removal also only happens for an
            // object that was actually created.
            if (nativeObjID != INVALID_NATIVE_OBJ_ID)
            {
                Player.DestroyLCCObj(nativeObjID);
                view?.RemoveObjInternal(this);

                nativeObjID = INVALID_NATIVE_OBJ_ID;
            }
        }
        /// <summary>Name : 오브젝트 이릉  </summary>
        public string Name { get { return name; } }

        /// <summary>Position : 오브젝트 위치  </summary>
        public Position Position
        {
            set
            {
                // A null value is ignored and the previous position is kept.
                if (value == null)
                    return;

                position = value;
                // Invariant formatting writes 1.5 as "1.5" even under cultures that use a comma,
                // so the script receives valid numbers.
                RunScript(global::System.FormattableString.Invariant($"Move3D(this, {value.X}, {value.Y}, {value.Z})"));
            }
        }

        /// <summary>Position2D : 오브젝트 위치(position에 -value 비율로 들어감)  </summary>
        public Position2D Position2D
        {
            set
            {
                if (value == null)
                    return;

                // Z is forced to 0, so any earlier depth position is replaced.
                position = new Position((float)value.X, (float)value.Y, 0.0f);
                RunScript(global::System.FormattableString.Invariant($"Move3D(this, {position.X}, {position.Y}, {position.Z})"));
            }
        }

        /// <summary>Size : 오브젝트 사이즈  </summary>
        public Size Size
        {
            set
            {
                if (value == null)
                    return;

                size = value;
                RunScript(global::System.FormattableString.Invariant($"Resize3D(this, {value.Width}, {value.Height}, {value.Depth})"));
            }
        }
        /// <summary>Size2D : 오브젝트 사이즈 (Size에 -value 비율로 덮어씀)  </summary>
        public Size2D Size2D
        {
            set
            {
                if (value == null)
                    return;

                // Depth is set to 1, so Size2D(1920, 1080) sends Resize3D(this, 1920, 1080, 1).
                size = new Size((float)value.Width, (float)value.Height, 1.0f);
                RunScript(global::System.FormattableString.Invariant($"Resize3D(this, {size.Width}, {size.Height}, {size.Depth})"));
            }
        }

        /// <summary>Scale : 오브젝트 스케일  </summary>
        public Vector3 Scale
        {
            set
            {
                if (value == null)
                    return;

                scale = value;
                RunScript(global::System.FormattableString.Invariant($"SetScale3D(this, {value.X}, {value.Y}, {value.Z})"));
            }
        }

        /// <summary>Rotate : 오브젝트 회전 Degree  </summary>
        public Vector3 Rotate
        {
            set
            {
                if (value == null)
                    return;

                rotate = value;
                RunScript(global::System.FormattableString.Invariant($"Rotate3D(this, {value.X}, {value.Y}, {value.Z})"));
            }
        }

        /// <summary>
        /// 화면 표시 여부
        /// </summary>
        public bool Show
        {
            set
            {
                // The flag is stored even before creation, when RunScript drops the call, and
                // MakeProperty then sends it as 1 or 0.
                show = value;
                if (show)
                    RunScript("Show(this)");
                else
                    RunScript("Hide(this)");
            }
        }

        /// <summary>
        /// glsp에서 수신
        /// string msg 시그널
        /// args 인자들
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="args"></param>
        internal virtual void OnSignal(string msg, List<SPCValueReader> args) { }

        /// <summary>
        /// glsp lua script에 명령 전송함.
        /// </summary>
        internal void RunScript(string script)
        {
            // Before OnCreateObj or after Dispose, scripts are silently dropped while the fields
            // keep the new values.
            if (nativeObjID == INVALID_NATIVE_OBJ_ID)
                return;

            Player.RunLCCObjLuaScript(nativeObjID, script);
        }

        internal int GetNativeObjID()
        {
            return nativeObjID;
        }

        internal bool IsInvalidNativeObjID()
        {
            return nativeObjID == INVALID_NATIVE_OBJ_ID;
        }

        internal Size GetInternalSize()
        {
            return size;
        }

        internal string MakeScriptPath(string path, PathType pathType)
        {
            // For example, path "a.png" becomes MakeResPath('a.png') for Res,
            // MakeSysResPath('a.png') for SysRes, and 'a.png' for Abs or any other value.
            switch (pathType)
            {
                case PathType.Res: return "MakeResPath('" + path + "')";
                case PathType.SysRes: return "MakeSysResPath('" + path + "')";
                case PathType.Abs:
                default:
                    return "'" + path + "'";
            }
        }

        internal virtual void MakeProperty(Dictionary<string, object> properties)
        {
            // The constructor defaults name to "", so "name" is included unless null was passed
            // explicitly.
            if(name != null)
                properties["name"] = name;

            if (position != null)
                properties["pos"] = global::System.FormattableString.Invariant($"{position.X}, {position.Y}, {position.Z}");

            if (size != null)
                properties["size"] = global::System.FormattableString.Invariant($"{size.Width}, {size.Height}, {size.Depth}");

            if (scale != null)
                properties["scale"] = global::System.FormattableString.Invariant($"{scale.X}, {scale.Y}, {scale.Z}");

            properties["show"] = show ? 1 : 0;
        }

        internal virtual void OnAfterCreateObj()
        {
            // rotate is not part of the property dictionary, so it is sent through the setter once
            // nativeObjID is valid.
            if (rotate != null)
                Rotate = rotate;
        }

        /// <summary>
        /// lcc object를 실제 생성, glsp 뷰에 삽입하는 역할
        /// </summary>
        internal virtual bool OnCreateObj(GLEffectView view, GLEffectObj parentObj)
        {
            if (view == null)
                return false;

            // A second OnCreateObj on an already created object returns false, so the same object
            // cannot be inserted twice.
            if (nativeObjID != INVALID_NATIVE_OBJ_ID)
                return false;

            Dictionary<string, object> properties = new Dictionary<string, object>();
            // Properties are gathered before view and parent are stored, so MakeProperty overrides
            // cannot rely on those fields being set on first creation.
            MakeProperty(properties);

            // 0 is passed as the parent ID for a top-level object.
            int parentID = 0;
            this.parent = parentObj;
            this.view = view;
            if (parentObj != null)
            {
                // If the parent has not been created, this reads the invalid sentinel and passes
                // it on unchanged.
                parentID = parentObj.nativeObjID;
            }

            nativeObjID = Player.CreateLCCObj(parentID, objType.ToString(), properties);
            OnAfterCreateObj();
            ELog.I("LCCObj OnAddLCCObj lccObjID : " + nativeObjID + ",  type : " + objType.ToString() + ",  parnetID : " + parentID);

            return true;
        }

    }

}
