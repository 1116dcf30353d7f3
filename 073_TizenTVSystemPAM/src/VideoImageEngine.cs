/*
 * Renders an image through a Unipicture player on a background task, using a chosen scaler and the
 * window taken from a WindowController. Callers set the scaler, window and URL, then call Show,
 * which runs runUnipicture to build a picture handle, parse, decode, release the handle and raise
 * OnShowFinished on the worker thread. Hide and Destroy cancel the shared token source, release
 * the handle and display, and dispose the player. A conflict callback from the player cancels the
 * run, posts OnStateChanged to the context captured at construction, and waits up to one second on
 * waitHandle.
 */
using Tizen.NUI;
using Tizen.TV.Multimedia;
using Tizen.TV.NUI;
using Tizen.TV.System.Manager;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Tizen.TV.System.PAM
{
    internal class VideoImageEngine : ImageEngine
    {
        /// <summary>
        /// Stored once in the constructor so every run registers the same delegate instance with
        /// the player.
        /// </summary>
        private readonly Tizen.TV.Multimedia.UnipictureEventHandler resourceCb;

        /// <summary>
        /// Captured from the constructing thread; OnStateChanged is posted here, so construct the
        /// engine on the thread that should receive that event.
        /// </summary>
        private readonly SynchronizationContext guiCtx;

        /// <summary>
        /// True from just before a handle is created until it is destroyed; Hide and Destroy call
        /// DestroyPicturHandle only while it is true.
        /// </summary>
        private bool isHandleAlive = false;

        /// <summary>
        /// Hardware decoding is used only when index is 0 and only on the first run; the worker's
        /// finally sets this true, so every later run forces software decoding.
        /// </summary>
        private bool needSWDecoding;

        /// <summary>
        /// Reused across runs while non-null; Hide and Destroy dispose it and set it to null, so
        /// the next run creates a new player.
        /// </summary>
        private Tizen.TV.Multimedia.Unipicture picturePlayer;

        /// <summary>
        /// Defaults to None, which ScalerDic lacks, so a Show before SetScalerType ends in the
        /// KeyNotFoundException branch.
        /// </summary>
        private PAMResource scalerType;

        private string url;

        /// <summary>
        /// Created by OnResourceConflict for its one-second wait; Hide and Destroy wait on it for
        /// at most 10 ms, then close, dispose and clear it.
        /// </summary>
        public AutoResetEvent waitHandle = null;

        private Tizen.NUI.Window window;

        private Task unipictureTask;

        /// <summary>
        /// Created by each Show and disposed and cleared in the worker's finally, so a non-null
        /// value at the next Show means the previous run had not finished.
        /// </summary>
        private CancellationTokenSource tokenSource = null;

        public VideoImageEngine(int index)
        {
            guiCtx = SynchronizationContext.Current;
            resourceCb = OnResourceConflict;
            waitHandle = null;
            needSWDecoding = (index != 0);
            unipictureTask = null;
        }

        public event EventHandler OnStateChanged;

        public event EventHandler OnShowFinished;

        public event EventHandler OnHideFinished;

        /// <summary>
        /// Keeps only the window; a controller with no window throws ArgumentNullException. The log
        /// line includes scalerType, so it names the scaler only if SetScalerType was called first.
        /// </summary>
        public void SetWindowController(WindowController windowController)
        {
            window = windowController.GetWindow();
            if (window == null)
            {
                throw new ArgumentNullException("windowController");
            }
            Log.Info(Define.LogTag, "[" + scalerType.ToString() + "]set window " + Tizen.TV.NUI.TVWindow.GetResourceID(window));
        }

        /// <summary>
        /// Maps the four video scalers to player scaler types; Graphics and None have no entry and
        /// fail the lookup in runUnipicture.
        /// </summary>
        private Dictionary<PAMResource, UnipictureScalerType> ScalerDic = new Dictionary<PAMResource, UnipictureScalerType>()
        {
            { PAMResource.MainScaler, UnipictureScalerType.MainScaler },
            { PAMResource.SubScaler1, UnipictureScalerType.SubScaler1 },
            { PAMResource.SubScaler2, UnipictureScalerType.SubScaler2 },
            { PAMResource.SubScaler3, UnipictureScalerType.SubScaler3 },
        };

        /// <summary>
        /// Only stores the URL for the next Show; a null URL throws before the field changes.
        /// </summary>
        public void Prepare(string url)
        {
            Log.Info(Define.LogTag, "[" + scalerType.ToString() + "]" + url);
            this.url = url ?? throw new ArgumentNullException("url");
        }

        public void Show()
        {
            Log.Info(Define.LogTag, scalerType.ToString() + " show start");
            // Status is Running only once the task executes, so a task still waiting to start is
            // not waited on.
            if (unipictureTask?.Status == TaskStatus.Running)
            {
                unipictureTask?.Wait(1000);
            }
            // Task.Dispose throws on an unfinished task, so a task still running after the
            // one-second wait is left undisposed.
            if (unipictureTask?.IsCompleted == true)
            {
                unipictureTask.Dispose();
            }
            Log.Info(Define.LogTag, "Previous task wait done");
            if(tokenSource != null)
            {
                Log.Error(Define.LogTag, "token is not yet disposed");
                tokenSource?.Dispose();
            }
            tokenSource = new CancellationTokenSource();
            // The lambda reads the tokenSource field when the task starts running, not when it is
            // queued.
            unipictureTask = Task.Factory.StartNew(() => {
                runUnipicture(tokenSource.Token);
            }, TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// The success path and every catch except the last raise OnShowFinished on this worker
        /// thread, passing true on each cancel and error path.
        /// </summary>
        private void runUnipicture(CancellationToken token)
        {
            Log.Info(Define.LogTag, "runUnipicture!");
            PowerState state;
            try
            {
                // isHandleAlive is set before the handle exists, so a concurrent Hide or Destroy
                // tries to release it from this point on.
                picturePlayer = picturePlayer ?? new Unipicture();
                isHandleAlive = true;
                picturePlayer.SetAvocFlag(UnipictureAvocFlag.AVOC_FLAG_STANDALONE);
                // Throws KeyNotFoundException for Graphics or None, before any handle is created.
                picturePlayer.SetScalerType(ScalerDic[scalerType]);
                picturePlayer.CreateHandleFromUrl(url);
                // OnResourceConflict cancels this run's token when the player reports a conflict.
                picturePlayer.AddEventCallback(UnipictureEventType.UnipictureEventRequestResource, resourceCb);
                picturePlayer.EnableStandAlone(1);
                picturePlayer.InitDisplayForNUI(Tizen.TV.NUI.TVWindow.GetWindowHandle(window));
                // A width above 1920 selects FULLHD, otherwise HD: a 3840-wide window gets FULLHD,
                // a 1920-wide one gets HD.
                picturePlayer.SetAppUIType(window.WindowSize.Width > 1920 ? UnipictureAppUIType.B2R_UNIPICTURE_APP_FULLHD : UnipictureAppUIType.B2R_UNIPICTURE_APP_HD);
                picturePlayer.SetGeometrySize(UnipictureGeometryMode.Aspect);
                picturePlayer.SetAlpha(255);
                picturePlayer.SetDisplayValue(1);
                // First cancellation check, after display setup and before parsing; it releases
                // the handle and reports completion with true.
                if (token.IsCancellationRequested)
                {
                    Log.Error(Define.LogTag, "cancel requested");
                    picturePlayer.DestroyPicturHandle();
                    isHandleAlive = false;
                    OnShowFinished?.Invoke(this, new ShowEventArgs(true));
                    Log.Info(Define.LogTag, "end render");
                    return;
                }
                picturePlayer.Parse();
                state = Deviced.DevicePowerGetState();
                // A PowerOff state is handled like cancellation, so nothing is decoded while the
                // device reports it.
                if (token.IsCancellationRequested || state == PowerState.PowerOff)
                {
                    Log.Error(Define.LogTag, "cancel requested");
                    picturePlayer.DestroyPicturHandle();
                    isHandleAlive = false;
                    OnShowFinished?.Invoke(this, new ShowEventArgs(true));
                    Log.Info(Define.LogTag, "end render");
                    return;
                }
                if (needSWDecoding)
                {
                    picturePlayer.ForceUseSWDecode();
                    Log.Info(Define.LogTag, "swDecode start!");
                }
                else
                    Log.Info(Define.LogTag, "hwDecode start!");
                picturePlayer.Decode();
                Log.Info(Define.LogTag, "Decode end!");
                // The handle is released as soon as Decode returns; a cancel seen after this still
                // reports completion with true.
                picturePlayer.DestroyPicturHandle();
                isHandleAlive = false;
                Log.Info(Define.LogTag, "[" + scalerType.ToString() + "]display done");
                if (token.IsCancellationRequested)
                {
                    Log.Error(Define.LogTag, "cancel requested");
                    picturePlayer.DestroyPicturHandle();
                    isHandleAlive = false;
                    OnShowFinished?.Invoke(this, new ShowEventArgs(true));
                    Log.Info(Define.LogTag, "end render");
                    return;
                }
                // Passes false unless cancellation arrived after the check above.
                OnShowFinished?.Invoke(this, new ShowEventArgs(token.IsCancellationRequested));
            }
            catch (InvalidOperationException e)
            {
                // A player failure is handled as a cancel if the run was cancelled or power is
                // off; otherwise Destroy tears down the handle, display and player before
                // completion is reported.
                Log.Error(Define.LogTag, e.Message);
                state = Deviced.DevicePowerGetState();
                Log.Error(Define.LogTag, "current power state : " + state.ToString());
                if (token.IsCancellationRequested || state == PowerState.PowerOff)
                {
                    Log.Error(Define.LogTag, "cancel requested");
                    picturePlayer?.DestroyPicturHandle();
                    isHandleAlive = false;
                    OnShowFinished?.Invoke(this, new ShowEventArgs(true));
                    Log.Info(Define.LogTag, "end render");
                    return;
                }
                Log.Error(Define.LogTag, "unexpected error");
                Destroy();
                OnShowFinished?.Invoke(this, new ShowEventArgs(true));
            }
            catch(NullReferenceException e)
            {
                // Reported as a finished run with true after releasing any handle.
                Log.Error(Define.LogTag, e.Source + e.Message);
                picturePlayer?.DestroyPicturHandle();
                isHandleAlive = false;
                OnShowFinished?.Invoke(this, new ShowEventArgs(true));
                Log.Info(Define.LogTag, "end render");
                return;
            }
            catch(KeyNotFoundException e)
            {
                // scalerType has no ScalerDic entry; no handle was created, so only the flag is
                // cleared.
                Log.Error(Define.LogTag, e.Message);
                Log.Info(Define.LogTag, "not supported scaler type" + scalerType.ToString());
                isHandleAlive = false;
                OnShowFinished?.Invoke(this, new ShowEventArgs(true));
            }
            catch (Exception e)
            {
                // Any other exception is logged and rethrown, which faults the task, and
                // OnShowFinished is not raised.
                Log.Error(Define.LogTag, e.Message);
                throw;
            }
            finally
            {
                // Runs on every exit: clears the token source so the next Show sees null, and
                // switches all later runs to software decoding.
                tokenSource.Dispose();
                tokenSource = null;
                needSWDecoding = true;
            }
        }

        /// <summary>
        /// Cancels the run, releases the picture handle if it is alive, then destroys the display
        /// and raises OnHideFinished; the finally always disposes and clears the player and
        /// waitHandle.
        /// </summary>
        public void Hide()
        {
            if (isHandleAlive)
            {
                try
                {
                    Log.Info(Define.LogTag, "destroy picture handle");
                    tokenSource?.Cancel();
                    Log.Info(Define.LogTag, "Cancel Token");
                    picturePlayer?.DestroyPicturHandle();
                    isHandleAlive = false;
                }
                catch (InvalidOperationException e)
                {
                    Log.Error(Define.LogTag, e.Message);
                }
            }
            try
            {
                Log.Info(Define.LogTag, "destroy display");
                // Cancelled again because the block above runs only while a handle is alive.
                tokenSource?.Cancel();
                Log.Info(Define.LogTag, "Cancel Token");
                picturePlayer?.DestroyDisplay();
                OnHideFinished?.Invoke(this, new EventArgs());
            }
            catch (ObjectDisposedException e)
            {
                // For example, Cancel on a token source the worker has already disposed throws
                // this; teardown falls back to Destroy and OnHideFinished is not raised.
                Log.Error(Define.LogTag, e.Message);
                Destroy();
            }
            catch (InvalidOperationException e)
            {
                // Same fallback as above, but the exception also reaches the caller.
                Log.Error(Define.LogTag, e.Message);
                Destroy();
                throw;
            }
            finally
            {
                Log.Info(Define.LogTag, "dispose picturePlayer, waitHandle");
                picturePlayer?.Dispose();
                picturePlayer = null;
                // Waits at most 10 ms on the conflict handler's event, then closes and clears it
                // so the field is null for the next conflict.
                waitHandle?.WaitOne(10);
                waitHandle?.Close();
                waitHandle?.Dispose();
                waitHandle = null;
            }
        }

        /// <summary>
        /// Same teardown as Hide but raises no event and swallows InvalidOperationException from
        /// destroying the display, so it can run on error paths, including the worker's catch.
        /// </summary>
        public void Destroy()
        {
            if (isHandleAlive)
            {
                try
                {
                    tokenSource?.Cancel();
                    Log.Info(Define.LogTag, "Cancel Token");
                    picturePlayer?.DestroyPicturHandle();
                    isHandleAlive = false;
                }
                catch (InvalidOperationException e)
                {
                    Log.Error(Define.LogTag, e.Message);
                }
            }
            try
            {
                Log.Info(Define.LogTag, "destroy" + picturePlayer?.ToString());
                picturePlayer?.DestroyDisplay();
            }
            catch (InvalidOperationException e)
            {
                Log.Error(Define.LogTag, e.ToString());
            }
            finally
            {
                Log.Info(Define.LogTag, "dispose picturePlayer, waitHandle");
                picturePlayer?.Dispose();
                picturePlayer = null;
                waitHandle?.WaitOne(10);
                waitHandle?.Close();
                waitHandle?.Dispose();
                waitHandle = null;
            }
        }

        /// <summary>
        /// Must be called before Show; only the four scaler values in ScalerDic are usable by
        /// runUnipicture.
        /// </summary>
        public void SetScalerType(PAMResource scalerType)
        {
            this.scalerType = scalerType;
        }

        /// <summary>
        /// Player callback for resource requests; only ErrorResourceConflict is acted on, any other
        /// result is only logged.
        /// </summary>
        private void OnResourceConflict(IntPtr pictureHandle, UnipictureEventType eventType, UnipictureEventResult resultCode)
        {
            Log.Error(Define.LogTag, "[" + scalerType.ToString() + "]" + resultCode.ToString());
            if (resultCode == UnipictureEventResult.ErrorResourceConflict)
            {
                // Cancelling first makes the worker stop at its next cancellation check.
                if (tokenSource != null)
                {
                    tokenSource.Cancel();
                    Log.Info(Define.LogTag, "cancel Token");
                }
                // The handler gets this engine's scaler and runs later on the captured context,
                // while this callback goes on to wait.
                DoGUIAction(() =>
                {
                    ResourceEventArgs resourceEventArgs = new ResourceEventArgs();
                    resourceEventArgs.PAMResource = scalerType;
                    OnStateChanged?.Invoke(this, resourceEventArgs);
                });
                // Blocks the callback thread for up to 1000 ms; Hide or Destroy may close and
                // dispose the same event meanwhile, which the catches below absorb.
                waitHandle = new AutoResetEvent(false);
                try
                {
                    waitHandle?.WaitOne(1000);
                    waitHandle?.Close();

                    Log.Error(Define.LogTag, "[" + scalerType.ToString() + "]wake up!");
                }
                catch(ObjectDisposedException e)
                {
                    Log.Error(Define.LogTag, e.Message);
                }
                catch(AbandonedMutexException e)
                {
                    Log.Error(Define.LogTag, e.Message);
                }
                catch(InvalidOperationException e)
                {
                    Log.Error(Define.LogTag, e.Message);
                }
                finally
                {
                    waitHandle?.Dispose();
                    waitHandle = null;
                }
            }
        }

        /// <summary>
        /// Queues the action asynchronously on the captured context and does not wait for it to
        /// run.
        /// </summary>
        private void DoGUIAction(Action act)
        {
            guiCtx.Post(delegate (object obj)
            {
                act();
            }, null);
        }
    }
}
