/*
 * Drives a native player from GL surface render callbacks. Initialize starts the player with the
 * size and with paths set on the properties beforehand, then loads a default script holding one
 * empty scene. Draw renders one frame per call, and Terminate finalizes the player. IsInit becomes
 * true only after initialization succeeds, and until then Draw only logs an error. An orientation
 * change is stored by SetWindowOrientation and applied in the next Draw, which then ends the
 * synchronized update while holding the lock that GetRotateLock hands out, so callers can
 * coordinate with that step.
 */
using System;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Extension
{
    class GLEffectViewRenderer : GLSurfaceViewBaseRenderer
    {
        private int renderLogCount = 0;
        private readonly int renderLogCut = 300;

        /// <summary>
        /// Set by SetWindowOrientation and consumed by the next Draw.
        /// </summary>
        private bool needRotate = false;
        private int orientation = 0;

        private readonly object rotateLock = new object();

        public bool IsInit { get; private set; } = false;
        public bool IsFirstRenderDone { get; private set; } = false;

        // Initialize Param
        public string ResourcePath { get; set; } = string.Empty;
        public string SystemResourcePath { get; set; } = string.Empty;
        public string DataSavePath { get; set; } = string.Empty;
        public int WindowResourceID { get; set; } = 0;
        public int WindowOrientationAngle { get; set; } = 0;
        public Color BGColor { get; set; } = new Color(0f, 0f, 0f, 0f);

        //--------------------------------------------
        //
        //    [ Rendering Operation ]
        //

        public GLEffectViewRenderer()
        {
            ELog.I("GLEffectViewRenderer");
        }
        
        public override void Initialize(uint width, uint height)
        {
            try
            {
                ELog.I($"GLEffectViewRenderer::Init size[{width}x{height}]");

                // A struct declared without new, so every field is assigned below before it is
                // passed to Player.Init.
                Player.InitData initData;

                initData.width = (int)width;
                initData.height = (int)height;
                initData.resPath = ResourcePath;
                initData.systemResPath = SystemResourcePath;
                initData.saveFilePath = DataSavePath;
                initData.windowResID = WindowResourceID;
                initData.windowOrientationAngle = WindowOrientationAngle;
                initData.useMainThreadUpdateSeparately = true;
                
                ELog.I($"GLEffectViewRenderer::Init : Backend Init");
                Player.Init(initData);

                Color bgColor = BGColor;
                ELog.I($"GLEffectViewRenderer::Init : Backend Set Default Layout bgColor={bgColor.R * 255.0}, {bgColor.G * 255.0}, {bgColor.B * 255.0}, {bgColor.A * 255.0}");

                // Color components run from 0 to 1 and are scaled to 0 to 255 without rounding;
                // for example, R 0.5 becomes 127.5. FormattableString.Invariant keeps the decimal
                // point a dot under any culture, which the log line above does not.
                string scriptString = $@"<AmbientDesignTool appName=""LCCView"" author=""Quavilor"" company=""Quavilor"" Version=""1.0.0"" enableBlueLine=""false"" enableMobileConnection=""false"" enablePhoto4K=""false"" appId="""" serviceId="""" LCCVersion =""2.0.30"" " +
                    FormattableString.Invariant($"bgColor=\"{bgColor.R * 255.0}, {bgColor.G * 255.0}, {bgColor.B * 255.0}, {bgColor.A * 255.0}\">") + @"
			<Scene name=""Scene1"">
			  <Events/>
			  <Objs>
			 </Objs>
			</Scene>
		</AmbientDesignTool>";

                Player.SetScriptBuffer(scriptString);

                ELog.I("GLEffectViewRenderer Init Success");
                // Reached only if every call above returned without throwing. After an exception
                // the flag stays false, and Draw keeps returning early.
                IsInit = true;
            }
            catch (Exception e)
            {
                ELog.E(e.ToString());
            }
        }

        public void SetLayoutFile(string layoutFile, string resPath)
        {
            // Both layout methods set the resource base path before handing over the script path;
            // they differ only in calling SetScriptPath or UpdateScriptPath.
            Player.SetResourceBasePath(resPath);
            Player.SetScriptPath(layoutFile);
        }

        public void UpdateLayoutFile(string layoutFile, string resPath)
        {
            Player.SetResourceBasePath(resPath);
            Player.UpdateScriptPath(layoutFile);
        }

        public object GetRotateLock()
        { 
            // The same object that Draw locks around EndSynchronizedUpdate after a rotation.
            return rotateLock;
        }
        public void SetWindowOrientation( int orientation )
        {
            ELog.I($"GLEffectViewRenderer: Rotate Content");
            try
            {
                // Only records the request; the player receives the new orientation in the next
                // Draw.
                needRotate = true;
                this.orientation = orientation;
            }
            catch (Exception e)
            {
                ELog.E(e.ToString());
            }
        }

        public override void Draw()
        {
            if( IsInit == false )
            {
                ELog.E("GLEffectViewRenderer : Draw Fail.... IsInit is False");
                return;
            }
            
            if (IsFirstRenderDone == false)
            {
                IsFirstRenderDone = true;
                ELog.I("GLEffectViewRenderer: First Render Done");
            }

            if (needRotate)
            {
                ELog.I($"GLEffectViewRenderer: send WindowOrientation");
                // Rotation order: the orientation is sent, one frame is rendered with it, the flag
                // is cleared, and EndSynchronizedUpdate is then called under rotateLock.
                Player.SetWindowOrientation(orientation);
                render();
                needRotate = false;
                lock (rotateLock)
                {
                    ELog.E($"GLEffectViewRenderer - EndSynchronizedUpdate");
                    base.EndSynchronizedUpdate();
                    ELog.E($"GLEffectViewRenderer - EndSynchronizedUpdate END");
                }
            }
            else
            {
                render();
            }

            // Post-increment compares the old value, so the message is logged when the old count
            // is 301, once every 302 draws, and the count then restarts at 0.
            if (renderLogCount++ > renderLogCut)
            {
                ELog.I("GLEffectViewRenderer - Drawing");
                renderLogCount = 0;
            }
        }

        public override void Terminate()
        {
            ELog.I("GLEffectViewRenderer::Terminate Start");
            Player.Finalize();
            ELog.I("GLEffectViewRenderer::Terminate End");
        }

        public void Pause()
        {
            Player.Pause();
        }

        public void Resume()
        {
            Player.Resume();
        }

        private void render()
        {
            Player.Render();
        }

        public void EventKey(int keyCode)
        {
            ELog.I($"GLEffectViewRenderer::EventKey({keyCode})");
            Player.Key(keyCode);
        }
    }
}
