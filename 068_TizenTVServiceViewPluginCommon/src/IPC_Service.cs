/*
 * Receives named IPC calls for the view plugin and routes them. The constructor fills the
 * inherited functionList with name-to-handler pairs. Most handlers pass the caller's Sender, a
 * fixed function name and the incoming bundle to the IPC_Stub singleton, which hands them on to
 * its registered listeners. IsServiceReady and InvokeService call ServiceManager directly instead,
 * and InvokeService results go back to the caller through IPCManager. Every handler logs and
 * swallows exceptions, and all handlers except IsServiceReady reply with a null bundle.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.CustomIPC;
using Tizen.TV.Service.CoBA.Common.CustomIPC.Stub;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.ViewPlugin.Common
{
	public class IPC_Service : ServiceBase
	{
		/// <summary>
		/// Calling RegisterFunction in the constructor means every instance has its handler table
		/// filled before it can dispatch anything.
		/// </summary>
		public IPC_Service() : base()
		{
			FSLogger.DebugC();

			RegisterFunction();
		}

		~IPC_Service()
		{
		}

		public override void OnConnected()
		{
			FSLogger.DebugC("DGP IPC_Service OnConnected");
		}

		public override void OnTerminate()
		{
			FSLogger.DebugC("DGP IPC_Service OnTerminate");

			// Termination releases this instance through the base class Dispose.
			Dispose();
		}

		/// <summary>
		/// Registering a listener on this service does nothing; code that wants these calls
		/// registers with IPC_Stub.RegisterListener.
		/// </summary>
		public override void RegisterListener(IPCListener listener)
		{

		}

		public override void UnregisterListener(IPCListener listener)
		{

		}

		/// <summary>
		/// Each entry pairs the function name a remote caller sends with its handler, and the
		/// bundle the handler returns is the reply.
		/// </summary>
		protected override void RegisterFunction()
		{
			FSLogger.DebugC("DGP IPC_Service RegisterFunction");

			functionList.Add("DBChanged", DelegateDBChanged);
			functionList.Add("RequestMove", DelegateRequestMove);
			functionList.Add("RequestMenu", DelegateRequestMenu);
			functionList.Add("RequestLoadPage", DelegateRequestLoadPage);
			functionList.Add("IsServiceReady", DelegateIsServiceReady);
			functionList.Add("InvokeService", DelegateInvokeService);

			functionList.Add("UpdateAll", DelegateUpdateAll);
			functionList.Add("ShowMessageBox", DelegateShowMessageBox);
			functionList.Add("ShowToastPopup", DelegateShowToastPopup);
			functionList.Add("Pause", DelegatePause);
			functionList.Add("SetFocus", DelegateSetFocus);
			functionList.Add("OnSelectedDone", DelegateOnSelectedDone);
			functionList.Add("ResetAndTerminate", DelegateDBReset);			// ResetAndTerminate is deprecated, replaced by DBReset
			functionList.Add("DBReset", DelegateDBReset);
			functionList.Add("CommonEvent", DelegateCommonEvent);
		}

		/// <summary>
		/// Forwards the bundle unchanged, and the null return means the caller gets no reply
		/// bundle; the other forwarding handlers below work the same way with their own name.
		/// </summary>
		private Bundle DelegateDBChanged(Bundle bundle)
		{
			try
			{
				Singleton<IPC_Stub>.GetInstance().Received(Sender, "DBChanged", bundle);
			}
			catch (Exception e)
			{
				FSLogger.Exception(e);
			}

			return null;
		}

		private Bundle DelegateRequestMove(Bundle bundle)
		{
			try
			{
				Singleton<IPC_Stub>.GetInstance().Received(Sender, "RequestMove", bundle);
			}
			catch (Exception e)
			{
				FSLogger.Exception(e);
			}

			return null;
		}

		private Bundle DelegateRequestMenu(Bundle bundle)
		{
			try
			{
				Singleton<IPC_Stub>.GetInstance().Received(Sender, "RequestMenu", bundle);
			}
			catch (Exception e)
			{
				FSLogger.Exception(e);
			}

			return null;
		}

		private Bundle DelegateRequestLoadPage(Bundle bundle)
		{
			try
			{
				Singleton<IPC_Stub>.GetInstance().Received(Sender, "RequestLoadPage", bundle);
			}
			catch (Exception e)
			{
				FSLogger.Exception(e);
			}

			return null;
		}

		/// <summary>
		/// Reports whether ServiceManager says the service named by SERVICE_COMMAND is ready, as
		/// "1" or "0" under KEY_RETURN_VALUE. A missing or empty command gives "0" without asking
		/// ServiceManager, and an exception gives null.
		/// </summary>
		private Bundle DelegateIsServiceReady(Bundle bundle)
		{
			try
			{
				Bundle resBundle = new Bundle();

				bool service_ready = false;


				string strIn;

				bundle.TryGetItem("SERVICE_COMMAND", out strIn);

				FSLogger.DebugC("DelegateIsServiceReady, command:%s1", strIn);

				if (!string.IsNullOrEmpty(strIn))
				{
					service_ready = ServiceManager.GetInstance().IsServiceReady(strIn);
				}

				string strValue = service_ready ? "1" : "0";

				FSLogger.DebugC("DelegateIsServiceReady, strValue:%s1", strValue);

				resBundle.AddItem(CommonKey.KEY_RETURN_VALUE, strValue);

				return resBundle;
			}
			catch (Exception e)
			{
				FSLogger.Exception(e);
			}

			return null;
		}

		/// <summary>
		/// Reply path for InvokeService. The result must be a Dictionary&lt;string, string&gt; that
		/// holds callbackId, or the cast or the lookup throws and the error is only logged. The
		/// whole dictionary goes to IPCManager together with the stub id of the original caller.
		/// </summary>
		private void ServiceCallback(Object result, string stubId)
		{
			FSLogger.DebugC();
			try
			{
				Dictionary<string, string> bundle = (Dictionary<string, string>)result;
				FSLogger.ErrorC("callbackId : %s1", bundle["callbackId"]);

				Singleton<IPCManager>.GetInstance().InvokeReplyCB(bundle, stubId);
			}
			catch (Exception e)
			{
				FSLogger.Exception(e);
			}
		}

		/// <summary>
		/// Turns the bundle into a ServiceManager call. For example, {SERVICE_COMMAND: "A", x: "1",
		/// callbackId: "7"} becomes command "A" with parameter {x: "1", callbackId: "7"} plus a
		/// reply callback. Without callbackId the callback is null, and an empty command invokes
		/// nothing. Any result comes back through the callback, never through the returned bundle.
		/// </summary>
		private Bundle DelegateInvokeService(Bundle bundle)
		{
			try
			{
				// A result is replied to the sender of its own call.
				string stubId = Sender;

				string command;
				bundle.TryGetItem("SERVICE_COMMAND", out command);
				FSLogger.DebugC("command:%s1", command);

				// The command is removed first so that it stays out of the parameter dictionary
				// built below.
				bundle.RemoveItem("SERVICE_COMMAND");

				Dictionary<string, string> parameter = new Dictionary<string, string>();

				if (bundle.Keys != null)
				{
					foreach (string key in bundle.Keys)
					{
						string value;
						bundle.TryGetItem(key, out value);

						FSLogger.DebugC("%s1, %s2", key, value);

						parameter.Add(key, value);
					}
				}

				if (!string.IsNullOrEmpty(command))
				{
					string callbackId;
					bundle.TryGetItem("callbackId", out callbackId);
					if (string.IsNullOrEmpty(callbackId))
					{
						ServiceManager.GetInstance().InvokeService(command, parameter, null);
					}
					else
					{
						// The lambda closes over the local stubId and does not read Sender when
						// the result arrives.
						ServiceManager.GetInstance().InvokeService(command, parameter, (result) => ServiceCallback(result, stubId));
					}
				}
			}
			catch (Exception e)
			{
				FSLogger.Exception(e);
			}

			return null;
		}

		private Bundle DelegateUpdateAll(Bundle bundle)
		{
			try
			{
				FSLogger.ErrorC();
				Singleton<IPC_Stub>.GetInstance().Received(Sender, "UpdateAll", bundle);
			}
			catch (Exception e)
			{
				FSLogger.Exception(e);
			}

			return null;
		}

		private Bundle DelegateShowMessageBox(Bundle bundle)
		{
			try
			{
				Singleton<IPC_Stub>.GetInstance().Received(Sender, "ShowMessageBox", bundle);
			}
			catch (Exception e)
			{
				FSLogger.Exception(e);
			}

			return null;
		}

		private Bundle DelegateShowToastPopup(Bundle bundle)
		{
			try
			{
				Singleton<IPC_Stub>.GetInstance().Received(Sender, "ShowToastPopup", bundle);
			}
			catch (Exception e)
			{
				FSLogger.Exception(e);
			}

			return null;
		}

		private Bundle DelegatePause(Bundle bundle)
		{
			FSLogger.DebugC();
			try
			{
				Singleton<IPC_Stub>.GetInstance().Received(Sender, "Pause", bundle);
			}
			catch (Exception e)
			{
				FSLogger.Exception(e);
			}

			return null;
		}

		private Bundle DelegateSetFocus(Bundle bundle)
		{
			FSLogger.DebugC();
			try
			{
				Singleton<IPC_Stub>.GetInstance().Received(Sender, "SetFocus", bundle);
			}
			catch (Exception e)
			{
				FSLogger.Exception(e);
			}

			return null;
		}

		private Bundle DelegateOnSelectedDone(Bundle bundle)
		{
			FSLogger.DebugC();
			try
			{
				Singleton<IPC_Stub>.GetInstance().Received(Sender, "OnSelectedDone", bundle);
			}
			catch (Exception e)
			{
				FSLogger.Exception(e);
			}
			return null;
		}

		/// <summary>
		/// Serves both the deprecated and the current name, and always reports DBReset to
		/// listeners.
		/// </summary>
		private Bundle DelegateDBReset(Bundle bundle)
		{
			FSLogger.ErrorC();
			try
			{
				Singleton<IPC_Stub>.GetInstance().Received(Sender, "DBReset", bundle);
			}
			catch (Exception e)
			{
				FSLogger.Exception(e);
			}
			return null;
		}

		private Bundle DelegateCommonEvent(Bundle bundle)
		{
			FSLogger.DebugC();
			try
			{
				Singleton<IPC_Stub>.GetInstance().Received(Sender, "CommonEvent", bundle);
			}
			catch (Exception e)
			{
				FSLogger.Exception(e);
			}
			return null;
		}
	}
}
