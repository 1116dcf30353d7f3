/*
 * Forwards video layout, picture size, still-image and game bar zoom window requests from the
 * IVideoControl interface to a remote interface, using MarshalHelperProxy. Each public method
 * creates a helper and registers the int result slot as its first output. It then registers any
 * further output slots that point at its own locals, adds the profile id and sub id, and pushes
 * its inputs. Finally it calls Run with the interface name, a method name string and a
 * FunctionCode value. On success the locals are copied into the caller's ref parameters; on
 * failure the result is forced to -1 and the ref parameters keep their old values. The helper is
 * destroyed before each method returns, and every call goes through one static connection that the
 * constructor sets.
 */
using System.Runtime.CompilerServices;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.API.Interface;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    /// <summary>
    /// Bridge object for one profile and sub id pair: the ids live in tvsHandle per instance, while
    /// the connection is shared through a static field. Every method returns the int result slot,
    /// so callers check the returned int rather than catching exceptions from this layer.
    /// </summary>
    internal class VideoControl: TVSDisposable, IVideoControl
    {
        /// <summary>
        /// Passed both to WaitForCreateInterface in the constructor and to every Run call, so it
        /// names the remote interface for all methods at once; editing it retargets the constructor
        /// wait and every call together.
        /// </summary>
        private readonly string interfaceName = "com.quavilor.IVideoControl";
        /// <summary>
        /// Per-instance ids filled by the constructor; _AddInterfaceProfiling reads them on each
        /// call, so they travel with every request this instance makes.
        /// </summary>
        private readonly TVSHandle tvsHandle = new TVSHandle();
        /// <summary>
        /// Static, so one value is shared by every VideoControl instance: each constructor
        /// overwrites it, and all instances then send their calls through the connection given to
        /// the most recently constructed one.
        /// </summary>
        private static TVServiceAPIConnection tvsConnection;

        /// <summary>
        /// Run receives the member value cast to uint alongside a method name string, so members
        /// must keep their explicit numbers; renumbering a member changes which code is sent for
        /// it. Several operations have a second member with the suffix 2, and some methods send
        /// that one instead of the first.
        /// </summary>
        internal enum FunctionCode
        {
            SetSize = 0,
            GetSize = 1,
            SetCropVideo = 2,
            GetCropVideoInfo = 3,
            SetZOrder = 4,
            ExecuteCrossTalkNR = 5,
            ExecuteCrossTalkNRDemo = 6,
            GetCrossTalkNRDemo = 7,
            SetStill = 8,
            GetStill = 9,
            CheckStill = 10,
            SetAspectRatio = 11,
            GetAspectRatio = 12,
            SetZoomOffSet = 13,
            GetZoomOffSet = 14,
            SetDefaultSize = 15,
            GetDefaultSize = 16,
            CheckAspectRatio = 17,
            GetAFD = 18,
            SetAFD = 19,
            GetXWindow = 20,
            GetScreenMode = 21,
            SetScreenMode = 22,
            GetDefaultAspectRatio = 23,

            /// <summary>
            /// SetPictureSize and GetPictureSize send the codes 25 and 27 (the 2 members), not 24
            /// and 26, even though the method name strings they pass carry no suffix.
            /// </summary>
            SetPictureSize = 24,
            SetPictureSize2 = 25,
            GetPictureSize = 26,
            GetPictureSize2 = 27,
            ResetPictureSize = 28,
            SetZoomSize = 29,
            GetZoomSize = 30,
            SetZoomPosition = 31,
            GetZoomPosition = 32,
            SetScreenFitOption = 33,
            GetScreenFitOption = 34,
            CheckPictureSize = 35,
            CheckScreenFitOption = 36,
            SetScreenFitPosition = 37,
            GetScreenFitPosition = 38,
            CheckScreenFitPosition = 39,
            CheckPictureSizeSubmenu = 40,
            GetAutoWideOption = 41,
            SetAutoWideOption = 42,
            CheckAutoWideSupported = 43,
            GetPanoramaOption = 44,
            SetPanoramaOption = 45,
            SetXWindow = 46,
            GetAFDGeometryRectSize = 47,
            SetCoarse = 48,
            GetCoarse = 49,
            SetFine = 50,
            GetFine = 51,
            SetAutoAdjustment = 52,
            GetAutoAdjustment = 53,
            SetPCPosition = 54,
            GetPCPosition = 55,
            ResetPCPicture = 56,
             SetTimeShiftPauseStill = 57,

            SetTemporarySize = 58,
            SetRotation = 59,
            SetForeignShell = 60,
            CreateGameBarZoomWindow = 61,
            DeleteGameBarZoomWindow = 62,
            DeleteAllGameBarZoomWindows = 63,
            SetGameBarZoomWindow = 64,
            SetAllGameBarZoomWindows = 65,
            GetNumberOfGameBarZoomWindows = 66,
            IsGameBarZoomWindowStarted = 67,
            SetGameBarZoomWindowSrcDst = 68,
            SetGameBarZoomWindowSrc = 69,
            SetGameBarZoomWindowDst = 70,
            GetGameBarZoomWindowSrcDst = 71,
            GetGameBarZoomWindowSrc = 72,
            GetGameBarZoomWindowDst = 73,
            IsGameBarZoomAvailable = 74,
            GetSRCSize = 75,
            SaveGameBarSettings = 76,
            GetLastWindowId = 77,
            GetGameBarZoomData = 78,
            GetforeignShell = 79,
            GetXWindowSize = 80,
            SetXWindowSize = 81,

            /// <summary>
            /// Codes 82 to 86 are sent by the RectangleInformation overloads of the game bar zoom
            /// methods, which keep the same method name string as their int overloads; 87 is sent
            /// both by GetGameBarZoomSharingAvailableType and by the enum overload of
            /// IsGameBarZoomAvailable.
            /// </summary>
            CreateGameBarZoomWindow2 = 82,
            DeleteGameBarZoomWindow2 = 83,
            DeleteAllGameBarZoomWindows2 = 84,
            SetGameBarZoomWindowDst2 = 85,
            SetGameBarZoomWindowSrcDst2 = 86,
            GetGameBarZoomSharingAvailableType = 87,
        };

        /// <summary>
        /// Stores the handle ids and the shared connection, then calls WaitForCreateInterface with
        /// interfaceName; the readiness log is written only after that call returns, so a
        /// constructed instance has already gone through that wait.
        /// </summary>
        internal VideoControl(
            TVServiceAPIConnection pTVSConnection,
            Profile profileId, 
            ushort subId)
        {
            tvsHandle.profileId = profileId;
            tvsHandle.subId = subId;
            // Assigning the static field here also changes the connection used by any VideoControl
            // built earlier, because they all read this same field when calling Run.
            tvsConnection = pTVSConnection;

            // Uses the same interfaceName that every later Run call passes, so the wait and the
            // calls refer to one interface.
            tvsConnection.WaitForCreateInterface(interfaceName);
            Logger.Verbose ("VideoControl -> interface ready");
        }

        /// <summary>
        /// Pushes the profile id and then the sub id as the first two inputs; every public method
        /// calls this before any of its own PushIn calls, so each caller-supplied input follows
        /// these two.
        /// </summary>
        private void _AddInterfaceProfiling(MarshalHelperProxy helper)
        {
            helper.PushIn(tvsHandle.profileId);
            // subId is a ushort widened to int for marshalling, so the value range 0 to 65535 is
            // kept: 65535 is sent as the int 65535, not as -1.
            helper.PushIn((int)tvsHandle.subId);
        }

        /// <summary>
        /// Sends the picture size and the save flag with code SetPictureSize2 (25); it returns the
        /// remote result, or -1 when Run reports failure.
        /// </summary>
        public unsafe int SetPictureSize(PictureSizeType pictureSize, bool save = true)
        {
            // Starts at -1, so if Run succeeds without writing the slot, -1 is what the caller
            // receives.
            int hr = -1;

            var helper = new MarshalHelperProxy();
            // The wrapper holds the address of the local hr so Run can write the result into it;
            // every method pushes this wrapper before any other output, so the result is always
            // the first output slot.
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));

            _AddInterfaceProfiling(helper);
            // Inputs follow the two profile ids in the order picture size, then save flag.
            helper.PushIn(pictureSize);
            helper.PushIn(save);

            // The last argument is false in every Run call in this class; only the method name
            // string and the function code vary between methods.
            if (!helper.Run(tvsConnection, this.interfaceName, "SetPictureSize", (uint)FunctionCode.SetPictureSize2, false))
            {
                Logger.Error($"Fail: Run(pictureSize={pictureSize}, save={save}) rtn={hr}");
                // Overrides whatever may have been written into hr, so a failed Run always yields
                // exactly -1 regardless of partial results.
                hr = -1;
            }
            else
            {
                Logger.Info($"Run(pictureSize={pictureSize}, save={save}) returned: rtn={hr}");
            } // if

            // Runs on both branches; the helper must not be used after this method returns,
            // because its output wrappers point at locals of this stack frame.
            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Reads the current picture size through code GetPictureSize2 (27); pictureSize changes
        /// only when Run succeeds.
        /// </summary>
        public unsafe int GetPictureSize(ref PictureSizeType pictureSize)
        {
            int hr = -1;

            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));
            // Here the profile ids are added before the picture size output slot is registered,
            // whereas several later getters register all outputs first; the result slot is still
            // the first output.
            _AddInterfaceProfiling(helper);

            // Local receiving slot; P16x9 is only its starting value, and it reaches the caller if
            // Run succeeds without writing it.
            PictureSizeType tPictureSize = PictureSizeType.P16x9;
            helper.PushOut(new ValueWrapper(&tPictureSize, tPictureSize.GetType()));

            if (!helper.Run(tvsConnection, this.interfaceName, "GetPictureSize", (uint)FunctionCode.GetPictureSize2, false))
            {
                Logger.Error($"Fail: Run() rtn={hr}");
                hr = -1;
            }
            else
            {
                // The copy into the ref parameter happens only in the success branch, so after a
                // failure the caller's variable keeps the value it had before the call.
                pictureSize = tPictureSize;
                Logger.Info($"Run() returned: pictureSize={pictureSize}, rtn={hr}");
            } // if

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Sends one picture size and receives a bool through the second output slot, code 35;
        /// result is assigned only when Run succeeds, so on failure it keeps the caller's value.
        /// </summary>
        public unsafe int CheckPictureSize(PictureSizeType pictureSize, ref bool result)
        {
            int hr = -1;

            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));

            _AddInterfaceProfiling(helper);
            helper.PushIn(pictureSize);

            // Starts false; this is the value copied to result if Run succeeds without writing the
            // slot.
            bool tResult = false;
            helper.PushOut(new ValueWrapper(&tResult, tResult.GetType()));

            if (!helper.Run(tvsConnection, this.interfaceName, "CheckPictureSize", (uint) FunctionCode.CheckPictureSize, false))
            {
                Logger.Error($"Fail: Run(pictureSize={pictureSize}) rtn={hr}");
                hr = -1;
            }
            else
            {
                result = tResult;
                Logger.Info($"Run(pictureSize={pictureSize}) returned: result={result}, rtn={hr}");
            } // if

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Sends a rectangle as x, y, h, w in that order, code 0; height comes before width, so a
        /// 1920 by 1080 area at the origin is SetSize(0, 0, 1080, 1920).
        /// </summary>
        public unsafe int SetSize(int x, int y, int h, int w)
        {
            int hr = -1;

            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));

            _AddInterfaceProfiling(helper);
            helper.PushIn(x);
            helper.PushIn(y);
            helper.PushIn(h);
            helper.PushIn(w);

            if (!helper.Run(tvsConnection, this.interfaceName, "SetSize", (uint)FunctionCode.SetSize , false))
            {
                Logger.Error($"Fail: Run(x={x}, y={y}, h={h}, w={w}) rtn={hr}");
                hr = -1;
            }
            else
            {
                Logger.Info($"Run(x={x}, y={y}, h={h}, w={w}) returned: rtn={hr}");
            } // if

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Reads the rectangle set by SetSize back into four locals and copies them to the ref
        /// parameters only on success, keeping the same x, y, h, w order.
        /// </summary>
        public unsafe int GetSize(ref int x, ref int y, ref int h, ref int w)
        {
            int hr = -1;

            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));
            _AddInterfaceProfiling(helper);

            int l_x  = 0;
            int l_y  = 0;
            int l_w  = 0;
            int l_h  = 0;

            // The PushOut order is x, y, h, w, while the locals are declared with w before h; the
            // copies below map each local back to the parameter of the same letter.
            helper.PushOut(new ValueWrapper(&l_x, l_x.GetType()));
            helper.PushOut(new ValueWrapper(&l_y, l_y.GetType()));
            helper.PushOut(new ValueWrapper(&l_h, l_h.GetType()));
            helper.PushOut(new ValueWrapper(&l_w, l_w.GetType()));

            if (!helper.Run(tvsConnection, this.interfaceName, "GetSize", (uint)FunctionCode.GetSize, false))
            {
                Logger.Error($"Fail: Run() rtn={hr}");
                hr = -1;
            }
            else
            {
                x = l_x;
                y = l_y;
                h = l_h;
                w = l_w;
                Logger.Info($"Run() returned: rtn={hr}, (x,y)=({x},{y}, (w,h)=({w},{h})");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Sends a uint window id with code SetXWindow (46); the only output is the result.
        /// </summary>
        public unsafe int SetXWindow(uint windowId)
        {
            int hr = -1;

            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));
            _AddInterfaceProfiling(helper);

            helper.PushIn(windowId);

            if (!helper.Run(tvsConnection, this.interfaceName, "SetXWindow", (uint)FunctionCode.SetXWindow, false))
            {
                Logger.Error($"Fail: Run() rtn={hr}");
                hr = -1;
            }
            else
            {
                Logger.Info($"Run() returned: rtn={hr}");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Sends only the profile ids, with code 15; the call carries no other input and no output
        /// besides the result.
        /// </summary>
        public unsafe int SetDefaultSize()
        {
            int hr = -1;

            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));

            _AddInterfaceProfiling(helper);

            if (!helper.Run(tvsConnection, this.interfaceName, "SetDefaultSize", (uint)FunctionCode.SetDefaultSize, false))
            {
                Logger.Error($"Fail: Run() rtn={hr}");
                hr = -1;
            }
            else
            {
                Logger.Info($"Run() returned: rtn={hr}");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Forwards the Rotation value as the sole input after the profile ids, code 59.
        /// </summary>
        public unsafe int SetRotation(Rotation rotate)
        {
            int hr = -1;

            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));
            _AddInterfaceProfiling(helper);

            helper.PushIn(rotate);

            if (!helper.Run(tvsConnection, this.interfaceName, "SetRotation", (uint)FunctionCode.SetRotation, false))
            {
                Logger.Error($"Fail: Run() rtn={hr}");
                hr = -1;
            }
            else
            {
                Logger.Info($"Run() returned: rtn={hr}");
            }

            helper.Destroy();
            return hr;
        }


        /// <summary>
        /// Creates a zoom window from a source and a destination rectangle, each given as x, y, h,
        /// w, with code 61; the new window id comes back through the second output slot.
        /// </summary>
        public unsafe int CreateGameBarZoomWindow(ref int zoomWindowId,
                                                    int xSRC, int ySRC, int hSRC, int wSRC,
                                                    int xDST, int yDST, int hDST, int wDST)
        {
            int hr = -1;
            // Starts at -1; zoomWindowId is assigned from it only on success, so a failed call
            // leaves the caller's variable unchanged.
            int tWindowId = -1;

            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));
            // Registered right after the result slot, so the window id is the second output; the
            // eight coordinates then follow the profile ids as inputs, source first.
            helper.PushOut(new ValueWrapper(&tWindowId, tWindowId.GetType()));
            _AddInterfaceProfiling(helper);

            helper.PushIn(xSRC);
            helper.PushIn(ySRC);
            helper.PushIn(hSRC);
            helper.PushIn(wSRC);
            helper.PushIn(xDST);
            helper.PushIn(yDST);
            helper.PushIn(hDST);
            helper.PushIn(wDST);

            if (!helper.Run(tvsConnection, this.interfaceName, "CreateGameBarZoomWindow", (uint)FunctionCode.CreateGameBarZoomWindow, false))
            {
                Logger.Error($"Fail: Run(SRC / DST = [{xSRC}, {ySRC}, {hSRC}, {wSRC}]/[{xDST}, {yDST}, {hDST}, {wDST}]) rtn={hr}");
                hr = -1;
            }
            else
            {
                zoomWindowId = tWindowId;
                Logger.Info($"Run(zoomWindowId={zoomWindowId}, SRC / DST = [{xSRC}, {ySRC}, {hSRC}, {wSRC}]/[{xDST}, {yDST}, {hDST}, {wDST}]) rtn={hr}");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Sends a window id, as produced by CreateGameBarZoomWindow, with code 62; the result is
        /// the only output.
        /// </summary>
        public unsafe int DeleteGameBarZoomWindow(int zoomWindowId)
        {
            int hr = -1;
            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));
            _AddInterfaceProfiling(helper);

            helper.PushIn(zoomWindowId);

            if (!helper.Run(tvsConnection, this.interfaceName, "DeleteGameBarZoomWindow", (uint)FunctionCode.DeleteGameBarZoomWindow, false))
            {
                Logger.Error($"Fail: Run(zoomWindowId={zoomWindowId}) rtn={hr}");
                hr = -1;
            }
            else
            {
                Logger.Info($"Run(zoomWindowId={zoomWindowId}) rtn={hr}");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Takes no input beyond the profile ids and uses code 63; the overload taking a main
        /// window rectangle uses code 84 instead.
        /// </summary>
        public unsafe int DeleteAllGameBarZoomWindows()
        {
            int hr = -1;
            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));
            _AddInterfaceProfiling(helper);

            if (!helper.Run( tvsConnection, this.interfaceName, "DeleteAllGameBarZoomWindows", (uint)FunctionCode.DeleteAllGameBarZoomWindows, false))
            {
                Logger.Error($"Fail: Run rtn={hr}");
                hr = -1;
            }
            else
            {
                Logger.Info($"Run rtn={hr}");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Same method name string as the int overload, but sends code CreateGameBarZoomWindow2
        /// (82) and three rectangles: main window, source and destination. Each is converted to
        /// RectangleInformationRawData before being pushed; the new index comes back through the
        /// second output slot.
        /// </summary>
        public unsafe int CreateGameBarZoomWindow(ref int zoomWindowIndex, RectangleInformation mainWindowRect, RectangleInformation srcZoomRect, RectangleInformation dstZoomRect)
        {
            Logger.Debug("uses RectangleInformationRawData");
            int hr = -1;
            int tWindowId = -1;

            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));
            helper.PushOut(new ValueWrapper(&tWindowId, tWindowId.GetType()));
            _AddInterfaceProfiling(helper);

            // Inputs after the profile ids are main, source, destination in this order; the logs
            // print each rectangle as X, Y, Height, Width.
            helper.PushIn(new RectangleInformationRawData(mainWindowRect));
            helper.PushIn(new RectangleInformationRawData(srcZoomRect));
            helper.PushIn(new RectangleInformationRawData(dstZoomRect));

            if (!helper.Run(tvsConnection, this.interfaceName, "CreateGameBarZoomWindow", (uint)FunctionCode.CreateGameBarZoomWindow2, false))
            {
                Logger.Error($"Fail: Run(Main / SRC / DST = [{mainWindowRect.X}, {mainWindowRect.Y}, {mainWindowRect.Height}, {mainWindowRect.Width}]/[{srcZoomRect.X}, {srcZoomRect.Y}, {srcZoomRect.Height}, {srcZoomRect.Width}]/[{dstZoomRect.X}, {dstZoomRect.Y}, {dstZoomRect.Height}, {dstZoomRect.Width}]) rtn={hr}");
                hr = -1;
            }
            else
            {
                // Assigned only on success, so zoomWindowIndex keeps its previous value when Run
                // fails.
                zoomWindowIndex = tWindowId;
                Logger.Info($"Run(zoomWindowId={zoomWindowIndex}, Main / SRC / DST = [{mainWindowRect.X}, {mainWindowRect.Y}, {mainWindowRect.Height}, {mainWindowRect.Width}]/[{srcZoomRect.X}, {srcZoomRect.Y}, {srcZoomRect.Height}, {srcZoomRect.Width}]/[{dstZoomRect.X}, {dstZoomRect.Y}, {dstZoomRect.Height}, {dstZoomRect.Width}]) rtn={hr}");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Overload sending the window index plus the main window rectangle, converted to
        /// RectangleInformationRawData, with code 83 under the same method name string as the int
        /// overload.
        /// </summary>
        public unsafe int DeleteGameBarZoomWindow(int zoomWindowIndex, RectangleInformation mainWindowRect)
        {
            Logger.Debug("uses RectangleInformationRawData");
            int hr = -1;
            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));
            _AddInterfaceProfiling(helper);

            helper.PushIn(zoomWindowIndex);
            helper.PushIn(new RectangleInformationRawData(mainWindowRect));

            if (!helper.Run(tvsConnection, this.interfaceName, "DeleteGameBarZoomWindow", (uint)FunctionCode.DeleteGameBarZoomWindow2, false))
            {
                Logger.Error($"Fail: Run(zoomWindowId={zoomWindowIndex}, Main = {mainWindowRect.X}, {mainWindowRect.Y}, {mainWindowRect.Height}, {mainWindowRect.Width}) rtn={hr}");
                hr = -1;
            }
            else
            {
                Logger.Info($"Run(zoomWindowId={zoomWindowIndex}, Main = {mainWindowRect.X}, {mainWindowRect.Y}, {mainWindowRect.Height}, {mainWindowRect.Width}) rtn={hr}");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Sends only the main window rectangle after the profile ids, with code 84, under the same
        /// method name string as the parameterless overload.
        /// </summary>
        public unsafe int DeleteAllGameBarZoomWindows(RectangleInformation mainWindowRect)
        {
            Logger.Debug("uses RectangleInformationRawData");
            int hr = -1;
            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));
            _AddInterfaceProfiling(helper);

            helper.PushIn(new RectangleInformationRawData(mainWindowRect));

            if (!helper.Run( tvsConnection, this.interfaceName, "DeleteAllGameBarZoomWindows", (uint)FunctionCode.DeleteAllGameBarZoomWindows2, false))
            {
                Logger.Error($"Fail: Run(Main = {mainWindowRect.X}, {mainWindowRect.Y}, {mainWindowRect.Height}, {mainWindowRect.Width}) rtn={hr}");
                hr = -1;
            }
            else
            {
                Logger.Info($"Run(Main = {mainWindowRect.X}, {mainWindowRect.Y}, {mainWindowRect.Height}, {mainWindowRect.Width}) rtn={hr}");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Sends a window id and the onOff flag in that order after the profile ids, code 64;
        /// SetAllGameBarZoomWindows sends one flag without an id.
        /// </summary>
        public unsafe int SetGameBarZoomWindow( int zoomWindowId, bool onOff )
        {
            int hr = -1;
            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));
            _AddInterfaceProfiling(helper);

            helper.PushIn( zoomWindowId );
            helper.PushIn( onOff );

            if (!helper.Run(tvsConnection, this.interfaceName, "SetGameBarZoomWindow", (uint)FunctionCode.SetGameBarZoomWindow, false))
            {
                Logger.Error($"Fail: Run(zoomWindowId={zoomWindowId}, onOff={onOff}) rtn={hr}");
                hr = -1;
            }
            else
            {
                Logger.Info($"Run(zoomWindowId={zoomWindowId}, onOff={onOff}) rtn={hr}");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Sends only the onOff flag after the profile ids, code 65.
        /// </summary>
        public unsafe int SetAllGameBarZoomWindows( bool onOff )
        {
            int hr = -1;
            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));
            _AddInterfaceProfiling(helper);

            helper.PushIn( onOff );

            if (!helper.Run(tvsConnection, this.interfaceName, "SetAllGameBarZoomWindows", (uint)FunctionCode.SetAllGameBarZoomWindows, false))
            {
                Logger.Error($"Fail: Run(onOff={onOff}) rtn={hr}");
                hr = -1;
            }
            else
            {
                Logger.Info($"Run(onOff={onOff}) rtn={hr}");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// The count comes back in the second output slot and reaches numberOfWindows only on
        /// success; the failure log prints the local, which starts at 0.
        /// </summary>
        public unsafe int GetNumberOfGameBarZoomWindows( ref int numberOfWindows )
        {
            int hr = -1;
            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));

            int tNumberOfWindows = 0;
            helper.PushOut(new ValueWrapper(&tNumberOfWindows, tNumberOfWindows.GetType()));

            _AddInterfaceProfiling(helper);

            if (!helper.Run(tvsConnection, this.interfaceName, "GetNumberOfGameBarZoomWindows", (uint)FunctionCode.GetNumberOfGameBarZoomWindows, false))
            {
                Logger.Error($"Fail: Run(tNumberOfWindows={tNumberOfWindows}) rtn={hr}");
                hr = -1;
            }
            else
            {
                numberOfWindows = tNumberOfWindows;
                Logger.Info($"Run(numberOfWindows={numberOfWindows}) rtn={hr}");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Takes the window id as input and returns a bool through the second output slot, code 67;
        /// isStarted is left untouched when Run fails.
        /// </summary>
        public unsafe int IsGameBarZoomWindowStarted( int zoomWindowId, ref bool isStarted )
        {
            int hr = -1;
            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));

            bool tIsStarted = false;
            helper.PushOut(new ValueWrapper(&tIsStarted, tIsStarted.GetType()));

            _AddInterfaceProfiling(helper);

            helper.PushIn( zoomWindowId );

            if (!helper.Run(tvsConnection, this.interfaceName, "IsGameBarZoomWindowStarted", (uint)FunctionCode.IsGameBarZoomWindowStarted, false))
            {
                Logger.Error($"Fail: Run(zoomWindowId={zoomWindowId}, tIsStarted={tIsStarted}) rtn={hr}");
                hr = -1;
            }
            else
            {
                isStarted = tIsStarted;
                Logger.Info($"Run(zoomWindowId={zoomWindowId}, isStarted={isStarted}) rtn={hr}");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Int overload sending the window id and then eight ints: source x, y, h, w followed by
        /// destination x, y, h, w, code 68.
        /// </summary>
        public unsafe int SetGameBarZoomWindowSrcDst( int zoomWindowId,
                                                     int xSRC, int ySRC, int hSRC, int wSRC,
                                                     int xDST, int yDST, int hDST, int wDST )
        {
            int hr = -1;
            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));
            _AddInterfaceProfiling(helper);

            helper.PushIn( zoomWindowId );

            helper.PushIn(xSRC);
            helper.PushIn(ySRC);
            helper.PushIn(hSRC);
            helper.PushIn(wSRC);
            helper.PushIn(xDST);
            helper.PushIn(yDST);
            helper.PushIn(hDST);
            helper.PushIn(wDST);

            if (!helper.Run(tvsConnection, this.interfaceName, "SetGameBarZoomWindowSrcDst", (uint)FunctionCode.SetGameBarZoomWindowSrcDst, false))
            {
                Logger.Error($"Fail: Run(zoomWindowId={zoomWindowId}, SRC / DST = [{xSRC}, {ySRC}, {hSRC}, {wSRC}]/[{xDST}, {yDST}, {hDST}, {wDST}]) rtn={hr}");
                hr = -1;
            }
            else
            {
                Logger.Info($"Run(zoomWindowId={zoomWindowId}, SRC / DST = [{xDST}, {yDST}, {hDST}, {wDST}] / [{xSRC}, {ySRC}, {hSRC}, {wSRC}]) rtn={hr}");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Rectangle overload: sends the window id, then main, source and destination converted to
        /// RectangleInformationRawData, code 86 under the same method name string as the int
        /// overload.
        /// </summary>
        public unsafe int SetGameBarZoomWindowSrcDst( int zoomWindowId, RectangleInformation mainWindowRect, RectangleInformation srcZoomRect, RectangleInformation dstZoomRect  )
        {
            Logger.Debug("uses RectangleInformationRawData");
            int hr = -1;
            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));
            _AddInterfaceProfiling(helper);

            helper.PushIn( zoomWindowId );

            helper.PushIn(new RectangleInformationRawData(mainWindowRect));
            helper.PushIn(new RectangleInformationRawData(srcZoomRect));
            helper.PushIn(new RectangleInformationRawData(dstZoomRect));

            if (!helper.Run(tvsConnection, this.interfaceName, "SetGameBarZoomWindowSrcDst", (uint)FunctionCode.SetGameBarZoomWindowSrcDst2, false))
            {
                Logger.Error($"Fail: Run(zoomWindowId={zoomWindowId}, Main / SRC / DST = [{mainWindowRect.X}, {mainWindowRect.Y}, {mainWindowRect.Height}, {mainWindowRect.Width}]/[{srcZoomRect.X}, {srcZoomRect.Y}, {srcZoomRect.Height}, {srcZoomRect.Width}]/[{dstZoomRect.X}, {dstZoomRect.Y}, {dstZoomRect.Height}, {dstZoomRect.Width}]) rtn={hr}");
                hr = -1;
            }
            else
            {
                Logger.Info($"Run(zoomWindowId={zoomWindowId}, Main / SRC / DST = [{mainWindowRect.X}, {mainWindowRect.Y}, {mainWindowRect.Height}, {mainWindowRect.Width}]/[{srcZoomRect.X}, {srcZoomRect.Y}, {srcZoomRect.Height}, {srcZoomRect.Width}]/[{dstZoomRect.X}, {dstZoomRect.Y}, {dstZoomRect.Height}, {dstZoomRect.Width}]) rtn={hr}");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Sends the window id and only the source rectangle as x, y, h, w, code 69;
        /// SetGameBarZoomWindowDst is the matching call for the destination.
        /// </summary>
        public unsafe int SetGameBarZoomWindowSrc( int zoomWindowId, int xSRC, int ySRC, int hSRC, int wSRC )
        {
            int hr = -1;
            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));
            _AddInterfaceProfiling(helper);

            helper.PushIn( zoomWindowId );

            helper.PushIn(xSRC);
            helper.PushIn(ySRC);
            helper.PushIn(hSRC);
            helper.PushIn(wSRC);

            if (!helper.Run(tvsConnection, this.interfaceName, "SetGameBarZoomWindowSrc", (uint)FunctionCode.SetGameBarZoomWindowSrc, false))
            {
                Logger.Error($"Fail: Run(zoomWindowId={zoomWindowId}, SRC=[{xSRC}, {ySRC}, {hSRC}, {wSRC}]) rtn={hr}");
                hr = -1;
            }
            else
            {
                Logger.Info($"Run(zoomWindowId={zoomWindowId}, SRC= [{xSRC}, {ySRC}, {hSRC}, {wSRC}]) rtn={hr}");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Destination-only counterpart of SetGameBarZoomWindowSrc: window id, then x, y, h, w,
        /// code 70.
        /// </summary>
        public unsafe int SetGameBarZoomWindowDst( int zoomWindowId, int xDST, int yDST, int hDST, int wDST )
        {
            int hr = -1;
            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));
            _AddInterfaceProfiling(helper);

            helper.PushIn( zoomWindowId );

            helper.PushIn(xDST);
            helper.PushIn(yDST);
            helper.PushIn(hDST);
            helper.PushIn(wDST);

            if (!helper.Run(tvsConnection, this.interfaceName, "SetGameBarZoomWindowDst", (uint)FunctionCode.SetGameBarZoomWindowDst, false))
            {
                Logger.Error($"Fail: Run(zoomWindowId={zoomWindowId}, DST= [{xDST}, {yDST}, {hDST}, {wDST}]) rtn={hr}");
                hr = -1;
            }
            else
            {
                Logger.Info($"Run(zoomWindowId={zoomWindowId}, DST= [{xDST}, {yDST}, {hDST}, {wDST}]) rtn={hr}");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Rectangle overload of the destination setter, code 85; it pushes the main window
        /// rectangle before the destination rectangle, both converted to
        /// RectangleInformationRawData.
        /// </summary>
        public unsafe int SetGameBarZoomWindowDst( int zoomWindowId, RectangleInformation mainWindowRect, RectangleInformation dstZoomRect  )
        {
            Logger.Debug("uses RectangleInformationRawData");
            int hr = -1;
            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));
            _AddInterfaceProfiling(helper);

            helper.PushIn( zoomWindowId );

            helper.PushIn(new RectangleInformationRawData(mainWindowRect));
            helper.PushIn(new RectangleInformationRawData(dstZoomRect));

            if (!helper.Run( tvsConnection, this.interfaceName, "SetGameBarZoomWindowDst", (uint)FunctionCode.SetGameBarZoomWindowDst2, false))
            {
                Logger.Error($"Fail: Run(zoomWindowId={zoomWindowId}, Main / DST = [{mainWindowRect.X}, {mainWindowRect.Y}, {mainWindowRect.Height}, {mainWindowRect.Width}]/[{dstZoomRect.X}, {dstZoomRect.Y}, {dstZoomRect.Height}, {dstZoomRect.Width}]) rtn={hr}");
                hr = -1;
            }
            else
            {
                Logger.Info($"Run(zoomWindowId={zoomWindowId}, Main / DST = [{mainWindowRect.X}, {mainWindowRect.Y}, {mainWindowRect.Height}, {mainWindowRect.Width}]/[{dstZoomRect.X}, {dstZoomRect.Y}, {dstZoomRect.Height}, {dstZoomRect.Width}]) rtn={hr}");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Reads both rectangles of one window. It registers eight output slots after the result,
        /// source first and then destination, each as x, y, h, w. All eight ref parameters are
        /// assigned together on success and none on failure.
        /// </summary>
        public unsafe int GetGameBarZoomWindowSrcDst( int zoomWindowId, ref int xSRC, ref int ySRC, ref int hSRC, ref int wSRC,
                                                     ref int xDST, ref int yDST, ref int hDST, ref int wDST )
        {
            int hr = -1;
            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));

            int txSRC = 0;
            int tySRC = 0;
            int thSRC = 0;
            int twSRC = 0;

            int txDST = 0;
            int tyDST = 0;
            int thDST = 0;
            int twDST = 0;

            helper.PushOut(new ValueWrapper(&txSRC, txSRC.GetType()));
            helper.PushOut(new ValueWrapper(&tySRC, tySRC.GetType()));
            helper.PushOut(new ValueWrapper(&thSRC, thSRC.GetType()));
            helper.PushOut(new ValueWrapper(&twSRC, twSRC.GetType()));

            helper.PushOut(new ValueWrapper(&txDST, txDST.GetType()));
            helper.PushOut(new ValueWrapper(&tyDST, tyDST.GetType()));
            helper.PushOut(new ValueWrapper(&thDST, thDST.GetType()));
            helper.PushOut(new ValueWrapper(&twDST, twDST.GetType()));

            // The profile ids and the window id are added only after all output slots have been
            // registered.
            _AddInterfaceProfiling(helper);

            helper.PushIn( zoomWindowId );

            if (!helper.Run(tvsConnection, this.interfaceName, "GetGameBarZoomWindowSrcDst", (uint)FunctionCode.GetGameBarZoomWindowSrcDst, false))
            {
                Logger.Error($"Fail: Run(zoomWindowId={zoomWindowId}) rtn={hr}");
                hr = -1;
            }
            else
            {
                xSRC = txSRC;
                ySRC = tySRC;
                hSRC = thSRC;
                wSRC = twSRC;

                xDST = txDST;
                yDST = tyDST;
                hDST = thDST;
                wDST = twDST;

                Logger.Info($"Run(zoomWindowId={zoomWindowId}, SRC / DST =[{xSRC}, {ySRC}, {hSRC}, {wSRC}]/[{xDST}, {yDST}, {hDST}, {wDST}]) rtn={hr}");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Source-only read for one window id, code 72; the four outputs x, y, h, w are copied only
        /// on success.
        /// </summary>
        public unsafe int GetGameBarZoomWindowSrc( int zoomWindowId, ref int xSRC, ref int ySRC, ref int hSRC, ref int wSRC )
        {
            int hr = -1;
            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));

            int txSRC = 0;
            int tySRC = 0;
            int thSRC = 0;
            int twSRC = 0;

            helper.PushOut(new ValueWrapper(&txSRC, txSRC.GetType()));
            helper.PushOut(new ValueWrapper(&tySRC, tySRC.GetType()));
            helper.PushOut(new ValueWrapper(&thSRC, thSRC.GetType()));
            helper.PushOut(new ValueWrapper(&twSRC, twSRC.GetType()));

            _AddInterfaceProfiling(helper);

            helper.PushIn( zoomWindowId );

            if (!helper.Run(tvsConnection, this.interfaceName, "GetGameBarZoomWindowSrc", (uint)FunctionCode.GetGameBarZoomWindowSrc, false))
            {
                Logger.Error($"Fail: Run(zoomWindowId={zoomWindowId}) rtn={hr}");
                hr = -1;
            }
            else
            {
                xSRC = txSRC;
                ySRC = tySRC;
                hSRC = thSRC;
                wSRC = twSRC;

                Logger.Info($"Run(zoomWindowId={zoomWindowId}, SRC=[{xSRC}, {ySRC}, {hSRC}, {wSRC}]) rtn={hr}");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Destination-only read for one window id, code 73; on failure the four ref parameters
        /// keep their previous values.
        /// </summary>
        public unsafe int GetGameBarZoomWindowDst( int zoomWindowId, ref int xDST, ref int yDST, ref int hDST, ref int wDST )
        {
            int hr = -1;
            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));

            int txDST = 0;
            int tyDST = 0;
            int thDST = 0;
            int twDST = 0;

            helper.PushOut(new ValueWrapper(&txDST, txDST.GetType()));
            helper.PushOut(new ValueWrapper(&tyDST, tyDST.GetType()));
            helper.PushOut(new ValueWrapper(&thDST, thDST.GetType()));
            helper.PushOut(new ValueWrapper(&twDST, twDST.GetType()));

            _AddInterfaceProfiling(helper);

            helper.PushIn( zoomWindowId );

            if (!helper.Run(tvsConnection, this.interfaceName, "GetGameBarZoomWindowDst", (uint)FunctionCode.GetGameBarZoomWindowDst, false))
            {
                Logger.Error($"Fail: Run(zoomWindowId={zoomWindowId}) rtn={hr}");
                hr = -1;
            }
            else
            {
                xDST = txDST;
                yDST = tyDST;
                hDST = thDST;
                wDST = twDST;
                Logger.Info($"Run(zoomWindowId={zoomWindowId}, DST=[{xDST}, {yDST}, {hDST}, {wDST}]) rtn={hr}");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Bool form of the availability query: it reads a ZoomSharingAvailableType through code 74
        /// and reduces it to true or false.
        /// </summary>
        public unsafe int IsGameBarZoomAvailable( ref bool isAvailable )
        {
            int hr = -1;

            var helper = new MarshalHelperProxy();

            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));

            // Starts as ZoomSharingNotAvailable; this value feeds the test below if Run succeeds
            // without writing the slot.
            ZoomSharingAvailableType tAvailableType = ZoomSharingAvailableType.ZoomSharingNotAvailable;
            helper.PushOut(new ValueWrapper(&tAvailableType, tAvailableType.GetType()));

            _AddInterfaceProfiling(helper);

            if (!helper.Run(tvsConnection, this.interfaceName, "IsGameBarZoomAvailable", (uint)FunctionCode.IsGameBarZoomAvailable, false))
            {
                Logger.Error($"Fail: Run() rtn={hr}");
                hr = -1;
            }
            else
            {
                // Any nonzero numeric value of the returned type gives true: a written 0 gives
                // false, while 1 or 2 both give true, so the distinction between nonzero kinds is
                // lost here.
                isAvailable = (uint)tAvailableType != 0;
                Logger.Info($"Run() returned: isAvailable={isAvailable}, rtn={hr}");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Overload returning the full type. It passes IsGameBarZoomAvailable as the method name
        /// string but uses code GetGameBarZoomSharingAvailableType (87), the same code
        /// GetGameBarZoomSharingAvailableType sends.
        /// </summary>
        public unsafe int IsGameBarZoomAvailable( ref ZoomSharingAvailableType zoomType )
        {
            int hr = -1;

            var helper = new MarshalHelperProxy();

            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));

            ZoomSharingAvailableType tAvailableType = ZoomSharingAvailableType.ZoomSharingNotAvailable;
            helper.PushOut(new ValueWrapper(&tAvailableType, tAvailableType.GetType()));

            _AddInterfaceProfiling(helper);

            if (!helper.Run(tvsConnection, this.interfaceName, "IsGameBarZoomAvailable", (uint)FunctionCode.GetGameBarZoomSharingAvailableType, false))
            {
                Logger.Error($"Fail: Run() rtn={hr}");
                hr = -1;
            }
            else
            {
                zoomType = tAvailableType;
                Logger.Info($"Run() returned: zoomType={zoomType}, rtn={hr}");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Reads a source rectangle with no window id input, code 75, into x, y, h, w; the values
        /// reach the caller only on success.
        /// </summary>
        public unsafe int GetSRCSize( ref int xSRC, ref int ySRC, ref int hSRC, ref int wSRC )
        {
            int hr = -1;
            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));

            int txSRC = 0;
            int tySRC = 0;
            int thSRC = 0;
            int twSRC = 0;

            helper.PushOut(new ValueWrapper(&txSRC, txSRC.GetType()));
            helper.PushOut(new ValueWrapper(&tySRC, tySRC.GetType()));
            helper.PushOut(new ValueWrapper(&thSRC, thSRC.GetType()));
            helper.PushOut(new ValueWrapper(&twSRC, twSRC.GetType()));

            _AddInterfaceProfiling(helper);

            if (!helper.Run(tvsConnection, this.interfaceName, "GetSRCSize", (uint)FunctionCode.GetSRCSize, false))
            {
                Logger.Error($"Fail: Run rtn={hr}");
                hr = -1;
            }
            else
            {
                xSRC = txSRC;
                ySRC = tySRC;
                hSRC = thSRC;
                wSRC = twSRC;

                Logger.Info($"Run(SRC=[{xSRC}, {ySRC}, {hSRC}, {wSRC}]) rtn={hr}");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// No inputs beyond the profile ids and no outputs beyond the result, code 76.
        /// </summary>
        public unsafe int SaveGameBarSettings( )
        {
            int hr = -1;
            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));
            _AddInterfaceProfiling(helper);

            if (!helper.Run(tvsConnection, this.interfaceName, "SaveGameBarSettings", (uint)FunctionCode.SaveGameBarSettings, false))
            {
                Logger.Error($"Fail: Run rtn={hr}");
                hr = -1;
            }
            else
            {
                Logger.Info($"Run() rtn={hr}");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Returns a window id through the second output slot, code 77; zoomWindowId keeps its old
        /// value on failure, and the local starts at 0.
        /// </summary>
        public unsafe int GetLastWindowId( ref int zoomWindowId )
        {
            int hr = -1;
            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));

            int tzoomWindowId = 0;
            helper.PushOut(new ValueWrapper(&tzoomWindowId, tzoomWindowId.GetType()));
            _AddInterfaceProfiling(helper);

            if (!helper.Run(tvsConnection, this.interfaceName, "GetLastWindowId", (uint)FunctionCode.GetLastWindowId, false))
            {
                Logger.Error($"Fail: Run rtn={hr}");
                hr = -1;
            }
            else
            {
                zoomWindowId = tzoomWindowId;
                Logger.Info($"Run() rtn={hr}, zoomWindowId={zoomWindowId}");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Queries by source and resolution with code 78. The outputs are the started flag, then
        /// source x, y, h, w, then destination x, y, h, w. All nine ref parameters are written only
        /// when Run succeeds.
        /// </summary>
        public unsafe int GetGameBarZoomData( Source source, Resolution resolution, ref bool isStarted,
                                                     ref int xSRC, ref int ySRC, ref int hSRC, ref int wSRC,
                                                     ref int xDST, ref int yDST, ref int hDST, ref int wDST )
        {
            int hr = -1;
            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));

            int txSRC = 0;
            int tySRC = 0;
            int thSRC = 0;
            int twSRC = 0;

            int txDST = 0;
            int tyDST = 0;
            int thDST = 0;
            int twDST = 0;

            bool tIsStarted = false;

            // The bool slot is registered before the rectangle slots, so it is the second output
            // after the result.
            helper.PushOut(new ValueWrapper(&tIsStarted, tIsStarted.GetType()));

            helper.PushOut(new ValueWrapper(&txSRC, txSRC.GetType()));
            helper.PushOut(new ValueWrapper(&tySRC, tySRC.GetType()));
            helper.PushOut(new ValueWrapper(&thSRC, thSRC.GetType()));
            helper.PushOut(new ValueWrapper(&twSRC, twSRC.GetType()));

            helper.PushOut(new ValueWrapper(&txDST, txDST.GetType()));
            helper.PushOut(new ValueWrapper(&tyDST, tyDST.GetType()));
            helper.PushOut(new ValueWrapper(&thDST, thDST.GetType()));
            helper.PushOut(new ValueWrapper(&twDST, twDST.GetType()));

            _AddInterfaceProfiling(helper);

            // Source then resolution follow the profile ids as the only inputs.
            helper.PushIn(source);
            helper.PushIn(resolution);

            if (!helper.Run(tvsConnection, this.interfaceName, "GetGameBarZoomData", (uint)FunctionCode.GetGameBarZoomData, false))
            {
                Logger.Error($"Fail: Run rtn={hr}");
                hr = -1;
            }
            else
            {
                xSRC = txSRC;
                ySRC = tySRC;
                hSRC = thSRC;
                wSRC = twSRC;

                xDST = txDST;
                yDST = tyDST;
                hDST = thDST;
                wDST = twDST;

                isStarted = tIsStarted;
                Logger.Info($"Run(IsStarted={isStarted}, SRC / DST =[{xSRC}, {ySRC}, {hSRC}, {wSRC}]/[{xDST}, {yDST}, {hDST}, {wDST}]) rtn={hr}");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Sends a window id followed by x, y, h, w, code 81; like SetSize, height precedes width.
        /// </summary>
        public unsafe int SetXWindowSize(uint windowId, int x, int y, int h, int w)
        {
            int hr = -1;

            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));
            _AddInterfaceProfiling(helper);

            helper.PushIn(windowId);
            helper.PushIn(x);
            helper.PushIn(y);
            helper.PushIn(h);
            helper.PushIn(w);

            if (!helper.Run(tvsConnection, this.interfaceName, "SetXWindowSize", (uint)FunctionCode.SetXWindowSize, false))
            {
                Logger.Error($"Fail: Run({windowId}, {x}, {y}, {h}, {w}), rtn={hr}");
                hr = -1;
            }
            else
            {
                Logger.Error($"Run({windowId}, {x}, {y}, {h}, {w}), rtn={hr}");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Sends a single bool after the profile ids, code 8; GetStill reads the state back through
        /// code 9.
        /// </summary>
        public unsafe int SetStill( bool onOff )
        {
            int hr = -1;
            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));

            _AddInterfaceProfiling(helper);

            helper.PushIn(onOff);

            if (!helper.Run(tvsConnection, this.interfaceName, "SetStill", (uint)FunctionCode.SetStill, false))
            {
                Logger.Error($"Fail: Run(onOff={onOff}) rtn={hr}");
                hr = -1;
            }
            else
            {
                Logger.Info($"Run(onOff={onOff}) rtn={hr}");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Registers one bool output slot, starting false, ahead of the profile ids; onOff changes
        /// only on success.
        /// </summary>
        public unsafe int GetStill( ref bool onOff )
        {
            int hr = -1;
            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));

            bool tOnOff = false;
            helper.PushOut(new ValueWrapper(&tOnOff, tOnOff.GetType()));
            _AddInterfaceProfiling(helper);


            if (!helper.Run(tvsConnection, this.interfaceName, "GetStill", (uint)FunctionCode.GetStill, false))
            {
                Logger.Error($"Fail: Run rtn={hr}");
                hr = -1;
            }
            else
            {
                onOff = tOnOff;
                Logger.Info($"Run() rtn={hr}, onOff={onOff}");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Same code 87 and output layout as the enum overload of IsGameBarZoomAvailable; it
        /// differs only in the method name string passed to Run.
        /// </summary>
        public unsafe int GetGameBarZoomSharingAvailableType( ref ZoomSharingAvailableType zoomType )
        {
            int hr = -1;

            var helper = new MarshalHelperProxy();

            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));


            ZoomSharingAvailableType tAvailableType = ZoomSharingAvailableType.ZoomSharingNotAvailable;
            helper.PushOut(new ValueWrapper(&tAvailableType, tAvailableType.GetType()));


            _AddInterfaceProfiling(helper);

            if (!helper.Run(tvsConnection, this.interfaceName, "GetGameBarZoomSharingAvailableType", (uint)FunctionCode.GetGameBarZoomSharingAvailableType, false))
            {
                Logger.Error($"Fail: Run() rtn={hr}");
                hr = -1;
            }
            else
            {
                zoomType = tAvailableType;
                Logger.Info($"Run() returned: zoomType={zoomType}, rtn={hr}");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Two output slots after the result, width then height, code 30; both ref parameters are
        /// assigned only on success.
        /// </summary>
        public unsafe int GetZoomSize(ref int width, ref int height)
        {
            int hr = -1;
            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));

            int tWidth = 0;
            int tHeight = 0;
            helper.PushOut(new ValueWrapper(&tWidth, tWidth.GetType()));
            helper.PushOut(new ValueWrapper(&tHeight, tHeight.GetType()));

            _AddInterfaceProfiling(helper);

            if (!helper.Run(tvsConnection, this.interfaceName, "GetZoomSize", (uint)FunctionCode.GetZoomSize, false))
            {
                Logger.Error($"Fail: Run() rtn={hr}");
                hr = -1;
            }
            else
            {
                width = tWidth;
                height = tHeight;
                Logger.Info($"Run() returned: width={width}, height={height}, rtn={hr}");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Two output slots, x then y, code 32; on failure x and y keep their previous values.
        /// </summary>
        public unsafe int GetZoomPosition(ref int x, ref int y)
        {
            int hr = -1;
            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));

            int tX = 0;
            int tY = 0;
            helper.PushOut(new ValueWrapper(&tX, tX.GetType()));
            helper.PushOut(new ValueWrapper(&tY, tY.GetType()));

            _AddInterfaceProfiling(helper);

            if (!helper.Run(tvsConnection, this.interfaceName, "GetZoomPosition", (uint)FunctionCode.GetZoomPosition, false))
            {
                Logger.Error($"Fail: Run() rtn={hr}");
                hr = -1;
            }
            else
            {
                x = tX;
                y = tY;
                Logger.Info($"Run() returned: x={x}, y={y}, rtn={hr}");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Sends only the profile ids with code 28; the result is the only output.
        /// </summary>
        public unsafe int ResetPictureSize()
        {
            int hr = -1;

            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));
            _AddInterfaceProfiling(helper);

            if (!helper.Run(tvsConnection, this.interfaceName, "ResetPictureSize", (uint)FunctionCode.ResetPictureSize, false))
            {
                Logger.Error($"Fail: Run() rtn={hr}");
                hr = -1;
            }
            else
            {
                Logger.Info($"Run() returned: rtn={hr}");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Pushes the two RectangleInformation values as they are, source then destination, without
        /// converting them to RectangleInformationRawData as the game bar overloads do; code 2.
        /// </summary>
        public unsafe int SetCropVideo(RectangleInformation srcZoomRect, RectangleInformation dstZoomRect)
        {
            Logger.Debug("RectangleInformation");
            int hr = -1;
            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));
            _AddInterfaceProfiling(helper);

            helper.PushIn(srcZoomRect);
            helper.PushIn(dstZoomRect);

            if (!helper.Run(tvsConnection, this.interfaceName, "SetCropVideo", (uint)FunctionCode.SetCropVideo, false))
            {
                Logger.Error($"Fail: Run(SRC / DST = [{srcZoomRect.X}, {srcZoomRect.Y}, {srcZoomRect.Height}, {srcZoomRect.Width}]/[{dstZoomRect.X}, {dstZoomRect.Y}, {dstZoomRect.Height}, {dstZoomRect.Width}]) rtn={hr}");
                hr = -1;
            }
            else
            {
                Logger.Info($"Run(SRC / DST = [{srcZoomRect.X}, {srcZoomRect.Y}, {srcZoomRect.Height}, {srcZoomRect.Width}]/[{dstZoomRect.X}, {dstZoomRect.Y}, {dstZoomRect.Height}, {dstZoomRect.Width}]) rtn={hr}");
            }

            helper.Destroy();
            return hr;
        }

        /// <summary>
        /// Sends a window id and a string handle, code 60. The debug line records whether handle is
        /// null before any marshalling, and the success case is logged at debug level as well.
        /// </summary>
        public unsafe int SetForeignShell(ulong windowId, string handle)
        {
            Logger.Debug($"windowId={windowId}, handle={handle} handle is{(handle != null?" not" : "")} null");
            int hr = -1;
            var helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&hr, hr.GetType()));
            _AddInterfaceProfiling(helper);


            // The ulong id is cast to uint, so only its low 32 bits are sent: 0x100000005 becomes
            // 5, while the logs still print the full ulong.
            helper.PushIn((uint) windowId);
            // The handle is wrapped in MarshalableStringUTF8 and that wrapper, not the raw string,
            // is pushed as the input after the window id.
            MarshalableStringUTF8 mstrHandle = new MarshalableStringUTF8(handle);
            helper.PushIn(mstrHandle);


            if (!helper.Run(tvsConnection, this.interfaceName, "SetForeignShell", (uint)FunctionCode.SetForeignShell, false))
            {
                Logger.Error($"Fail: Run({windowId}, {handle}) rtn={hr}");
                hr = -1;
            }
            else
            {
                Logger.Debug($"Run({windowId}, {handle}) rtn={hr}");
            }

            helper.Destroy();
            return hr;
        }
    } // class VideoControl
} // namespace Tizen.TV.Broadcast.TVService.API.Bridges
