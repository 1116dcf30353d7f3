using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX.Extension.SPhysics;

namespace Tizen.TV.FLUX.Extension
{
    /// <summary>
    /// include DynamicText(Dynamic Background) Obj
    /// </summary>
    public class DynamicText : GLEffectObj
    {
        private float showAnimationTime = 0.8f;
        private float hideAnimationTime = 0.8f;

        private bool useBlur = true;
        private int blurMarginPixel = 100;

        private string text = "";
        private float pointSize = 10.0f;
        private bool multiLine = false;

        private Color textBGColor = Color.Black;
        private Color textColor = Color.White;

        private Color shadowColor = null;
        private Vector2 shadowOffset = null;
        private float shadowBlurRadius = 0;
        private PropertyMap shadowMap = new PropertyMap();

        private bool underlineEnabled = false;
        private Color underlineColor = null;
        private float underlineHeight = 0;
        private PropertyMap underLineMap = new PropertyMap();

        private PropertyMap fontStyleMap = new PropertyMap();

        private string fontFamily = "QuavilorOneUI_500";

        private HorizontalAlignment horizontalAlignment = HorizontalAlignment.Center;
        private VerticalAlignment verticalAlignment = VerticalAlignment.Center;

        private TextViewCapture textCapture = null;

        /// <summary>
        /// 텍스트 렌더링 완료 이벤트
        /// </summary>
        public event EventHandler TextUpdateFinished = null;


        /// <summary>
        /// constructor
        /// </summary>
        public DynamicText() : base(ObjType.DynamicText)
        {
        }

        /// <summary>
        /// need override
        /// add property at MakeProperty Method
        /// add signal and call StartCapture Method
        /// </summary>
        internal override bool OnCreateObj(GLEffectView view, GLEffectObj parentObj)
        {
            // The base call's result is ignored, so Update() also runs when creation was refused;
            // Update() then returns early if no native ID was assigned.
            base.OnCreateObj(view, parentObj);
            Update();
            return true;
        }

        /// <summary>
        /// 텍스를 업데이트 함. 프로퍼티값 설정 후, 별도의 Update() 호출 필요.
        /// 텍스트 캡쳐 완료 이벤트는 onTextCaptureFinished() 주석 참조.
        /// (※ UI 스레드 문제로 가이드 라인이 변경되었지만 이전 방식으로 사용해도 동작에 무리 없음)
        /// </summary>
        /// <returns></returns>
        public void Update()
        {
            // Before the native object exists there is nowhere to send the buffer, so property
            // changes made earlier only take effect through the capture started in OnCreateObj.
            if (IsInvalidNativeObjID())
            {
                return;
            }

            // Only one capture is kept; starting a new Update disposes the pending one, so its
            // finish handler never runs and only the latest text reaches the renderer.
            if (textCapture != null)
            {
                textCapture.Dispose();
                textCapture = null;
            }

            // 자체적으로 생성 후, 캡쳐하여 버퍼를 전달
            textCapture = new TextViewCapture()
            {
                Text = text,
                Size = GetInternalSize(),

                TextBGColor = textBGColor,
                TextColor = textColor,

                TextFontSize = pointSize,
                HorizontalAlignment = horizontalAlignment,
                VerticalAlignment = verticalAlignment,

                ShadowMap = shadowMap,
                UnderLineMap = underLineMap,
                FontStyleMap = fontStyleMap,

                FontFamily = fontFamily,
                MultiLine = multiLine
            };
            ELog.I($"Create TextViewCapture Object ID[{textCapture.GetHashCode()}]");
            textCapture.TextCaptureFinished += onTextCaptureFinished;
            textCapture.Start();
        }

        /// <summary>
        /// Runs when the off-screen text view has been captured; by the end it always detaches
        /// itself and clears textCapture, even when the buffer is rejected.
        /// </summary>
        private void onTextCaptureFinished(object sender, EventArgs e)
        {
            // This reads textCapture before the try block, so it relies on the field still holding
            // the capture that raised the event.
            ELog.I($"onTextCaptureFinished called Object ID[{textCapture.GetHashCode()}]");
            try
            {
                TextViewCapture.TextCaptureFinishedEventArgs args = e as TextViewCapture.TextCaptureFinishedEventArgs;
                if (args == null)
                {
                    ELog.I($"Received TextCaptureFinishedEventArgs is null. Exit");
                    return;
                }
                IntPtr capturedBuffer = args.CapturedBuffer;
                int bufferWidth = args.BufferWidth;
                int bufferHeight = args.BufferHeight;
                PixelFormat bufferFormat = args.BufferFormat;

                bool isValidBuffer = true;
                int bytesPerPixel = 0;
                // Only RGBA8888 (4 bytes per pixel) and RGB888 (3) can be turned into a native
                // buffer; any other format leaves bytesPerPixel at 0 and the buffer is rejected.
                if (bufferFormat == PixelFormat.RGBA8888)
                {
                    bytesPerPixel = 4;
                }
                else if (bufferFormat == PixelFormat.RGB888)
                {
                    bytesPerPixel = 3;
                }

                if (bytesPerPixel == 0)
                {
                    isValidBuffer = false;
                    ELog.I($"Fail[Unsupported Pixelformat]: captured buffer's pixelformat is {bufferFormat}, RGBA8888 or RGB888 is available");
                }

                // A null pointer or a zero width or height is rejected as well, so the native side
                // never gets an empty image.
                if (capturedBuffer == IntPtr.Zero || bufferWidth < 1 || bufferHeight < 1)
                {
                    isValidBuffer = false;
                    ELog.I($"Fail[Wrong Buffer or Size]: buffer: {capturedBuffer}, width: {bufferWidth}, height: {bufferHeight}");
                }

                // 캡쳐된 버퍼를 lib GLSP에게 줌.
                if (isValidBuffer)
                {
                    // The native side creates a buffer from the pointer, the script binds it to
                    // this object, and then this side's reference is released. The order matters:
                    // the ID has to stay valid while SetTextNativeBuffer runs.
                    int bufferID = Interop.Player.lcc_player_create_buffer(capturedBuffer, bufferWidth, bufferHeight, bytesPerPixel);
                    RunScript($"SetTextNativeBuffer(this, {bufferID})");
                    Interop.Player.lcc_player_release_buffer(bufferID);
                }

                // The capture is kept in a local variable because the field is nulled below,
                // before the timer fires.
                TextViewCapture backup = textCapture;

                // 해당 코드의 의도는 umg ui 만들때, eventhandler에서 ui 삭제하던 행위를 background에서
                // 하여 crash 또는 기타 문제가 발생하지 않도록 의도됨.
                Timer ptimer = new Timer(0);
                // A zero-interval timer disposes the capture on a later main-loop tick rather than
                // inside its own event handler. Returning false stops the timer after one tick.
                ptimer.Tick += (object y, Timer.TickEventArgs z) => {
                    backup?.Dispose();
                    return false;
                };
                ptimer.Start();

                // 텍스트 캡쳐 완료 이벤트
                // ※ 에뮬레이터에서 초기화시 버퍼가 redim 과정을 겪으며 버퍼를 놓쳐 미표시 현상이 생;
                // ㅣEx)  렌더링 생성(lcc->lccobj->view->gl) : 버퍼놓침 / 렌더링 삭제 : 버퍼놓침 / 렌더링 생성 : 제대로 표시됨 (에뮬레이터에서 char K 입력시 확인됨)
                // 해당 문제로 인하여 이벤트 핸들러 호출부를 리소스 캐시 처리후로 이동.
                if (isValidBuffer)
                {
                    // Raised only after the buffer has been handed to the renderer, and only for a
                    // valid buffer, so subscribers never hear of a capture that was dropped.
                    TextUpdateFinished?.Invoke(this, EventArgs.Empty);
                }

                textCapture.TextCaptureFinished -= onTextCaptureFinished;
                textCapture = null;
            }
            catch (Exception err)
            {
                // Any failure is only logged. The event is not raised, and if the failure comes
                // before the unsubscribe line, textCapture stays set until the next Update or
                // Dispose.
                ELog.I("Exception Msg: "+err.Message);
            }
        }

        /// <summary>
        /// 텍스트 오브젝트 제거하기.
        /// </summary>
        public override void Dispose()
        {            
            // Any capture still in flight is disposed first, and subscribers are cleared, so no
            // finish event can reach a destroyed native object.
            textCapture?.Dispose();
            textCapture = null;
            TextUpdateFinished = null;
            base.Dispose();
        }

        /// <summary>
        /// 화면에 표시될 텍스트(String)
        /// </summary>
        public string Text
        {
            // Text, alignment, size and font setters only store their values; nothing is drawn
            // until Update() is called.
            set { text = value; }
            get { return text; }
        }

        /// <summary>
        /// 텍스트 수평위치
        /// </summary>
        public HorizontalAlignment HorizontalAlignment
        {
            set { horizontalAlignment = value; }
            get { return horizontalAlignment; }
        }

        /// <summary>
        /// 텍스트 수직 위치
        /// </summary>
        public VerticalAlignment VerticalAlignment
        {
            set { verticalAlignment = value; }
            get { return verticalAlignment; }
        }

        /// <summary>
        /// 텍스트 폰트 사이즈.
        /// </summary>
        public float PointSize
        {
            set { pointSize = value; }
            get { return pointSize; }
        }

        /// <summary>
        /// 폰트 패밀리.
        /// </summary>
        public string FontFamily
        {
            set { fontFamily = value; }
            get { return fontFamily; }
        }

        /// <summary>
        /// 텍스트 표시 애니메이션 시간.
        /// </summary>
        public float ShowAnimationTime
        {
            // The script always sends both durations, so setting one resends the current value of
            // the other as well.
            set
            {
                showAnimationTime = value;
                RunScript(FormattableString.Invariant($"SetAnimationTime(this, {showAnimationTime}, {hideAnimationTime})"));
            }
        }

        /// <summary>
        /// 텍스트 숨김 애니메이션 시간.
        /// </summary>
        public float HideAnimationTime
        {
            set
            {
                hideAnimationTime = value;
                RunScript(FormattableString.Invariant($"SetAnimationTime(this, {showAnimationTime}, {hideAnimationTime})"));
            }
        }

        /// <summary>
        /// 블러 사용 여부.
        /// </summary>
        public bool UseBlur
        {
            // UseBlur and BlurMarginPixel are read only in MakeProperty, so they only take effect
            // if set before the object is added to the view.
            set { useBlur = value; }
        }
        /// <summary>
        /// 블러 사용시 마진 픽셀 수.
        /// </summary>
        public int BlurMarginPixel
        {
            set { blurMarginPixel = value; }
        }

        internal override void MakeProperty(Dictionary<string, object> properties)
        {
            base.MakeProperty(properties);

            // textImageFile is left empty because the text image arrives later as a native buffer,
            // not as a file.
            properties["textImageFile"] = "";
            properties["useBlur"] = useBlur ? 1 : 0;
            properties["blurMarginPixel"] = blurMarginPixel;
        }
    }
}
