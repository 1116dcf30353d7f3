/*
 * Watches USB mount and unmount events and installs or removes a demo package found at the root of
 * the device. Each event starts a short thread that checks for the package file and posts the
 * result to the event manager. That callback installs the package when the file is present and it
 * isn't installed yet, and uninstalls it when the file is absent. On install completion the
 * package is removed again if it lacks platform privilege; otherwise a toast is shown and, when
 * AddDirect is set, a demo component is added.
 */
using System;
using System.Threading;
using System.IO;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.System.Manager;

namespace Tizen.TV.Service.CoBA.Core
{
	public class DemoChecker : Singleton<DemoChecker>
	{

		/// <summary>
		/// When true, a completed install also inserts the demo component into the app list.
		/// </summary>
		public bool AddDirect { get; set; } = false;

		/// <summary>
		/// Subscribed at most once; its lambda keeps the package name from the first install
		/// request.
		/// </summary>
		EventHandler<PackageManagerEventArgs> eventHandler = null;

		DemoChecker()
		{
			UsbDevice.UsbConnected += CheckDemoFromUSB;
		}

		private void CheckDemoFromUSB(object sender, UsbDeviceActionEventArgs arg)
		{
			// Every other USB action is ignored.
			if (string.Equals(arg.Action, "mounted") || string.Equals(arg.Action, "unmounted"))
			{
				FSLogger.Debug(arg.Action);

				string usbMountPath = "";
				try
				{
					// On failure the path stays empty, so the file check is skipped and the
					// callback takes the uninstall branch.
					usbMountPath = arg.UsbDevice.GetMountPath();
				} catch (Exception e)
				{
					FSLogger.Error(e.Message);
					usbMountPath = "";
				}

				// The file check runs off the USB event thread.
				Thread t = new Thread(() => m_CheckUSBForDemo(usbMountPath));
				t.Start();
			}
		}
		void m_CheckUSBForDemo(string mountPath)
		{
			FSThread.SetName("CheckUSB4Demo");
			FSLogger.Debug("->%s", "com.quavilor.tv.coba.demo.tpk");

			bool isExistFile = false;
			FSLogger.Debug("USB MountPath : %s", mountPath);
			// A blank path leaves the flag false, which means uninstall.
			if (!string.IsNullOrWhiteSpace(mountPath))
			{
				try
				{
					FileInfo info = new FileInfo(mountPath + "/com.quavilor.tv.coba.demo.tpk");
					isExistFile = info.Exists;
				} catch (Exception e)
				{
					FSLogger.Debug(e.Message);
					return;
				}
			}
			FSEventManager.Send((o) => CbCheckDemo(o), new FSEventManager.Object(null, mountPath, isExistFile, "com.quavilor.tv.coba.demo"), FSEventManager.Priority.Duplicate);
			FSLogger.Debug("DemoThread Terminated");
		}

		void CbCheckDemo(FSEventManager.Object o)
		{
			// The indexes follow the order the values are passed in m_CheckUSBForDemo: path, file
			// flag, package name.
			string path = ((object[])o.param)[0] as string;
			string packageName = ((object[])o.param)[2].ToString();
			bool ret = (bool)(((object[])o.param)[1]);
			//3.0 Only for Demo
			AppListManager appList = new AppListManager(null);

			FSLogger.Debug("FileCheck:%s", (ret ? "T" : "F"));
			if (ret)
			{
				//installing
				// check normal package first
				bool existComponentPackage = ComponentInstaller.ExistComponentByPackageId(packageName);
				FSLogger.Debug("packageName:%s : %s", packageName, existComponentPackage ? "T" : "F");
				if (existComponentPackage)
				{
					//already installed
					return;
				}
				// For example, path "/mnt/a" gives "/mnt/a/" + packageName + ".tpk".
				string filename = path + "/" + packageName + ".tpk";
				bool isInstalled = ComponentInstaller.InstallTpkComponent(packageName, filename);
				if (isInstalled)
				{
					ToastPopup popup = new ToastPopup("Start installing demo package");
					popup.Show();
				}
				// Later install requests reuse the first subscription.
				if (eventHandler == null)
				{
					eventHandler = (object sender, Tizen.Applications.PackageManagerEventArgs e) => PackageInstallEvent(sender, e, packageName);

					Tizen.Applications.PackageManager.InstallProgressChanged += eventHandler;
				}
			} else
			{
				//uninstalling
				// check normal package first
				bool demo = ComponentInstaller.ExistComponentByPackageId(packageName);
				if (demo)
				{
					ComponentInstaller.UninstallTpkComponent(packageName);
				}
			}
		}

		private void PackageInstallEvent(object sender, PackageManagerEventArgs e, string packageName)
		{
			string id = "d/demo";
			try
			{
				FSLogger.Debug("e.PackageId:%s, e.State:%s, e.Progress:%d", e.PackageId, FSLogger.GetEnumName(e.State), e.Progress);
				// Progress events for other packages, or before completion, do nothing.
				if ((e.PackageId == packageName) && (e.State == PackageEventState.Completed))
				{
					bool privilege = false;
					// Path also sets privilege through the ref argument.
					string resPath = PackageManagerAgent.GetInstance().Path(e.PackageId, ref privilege) + "/shared/res/";
					ToastPopup popup = null;


					FSLogger.Debug("privilege : %s", privilege ? "T" : "F");
					if (!privilege)
					{
						ComponentInstaller.UninstallTpkComponent(packageName);

						popup = new ToastPopup("[" + e.PackageId + "] is not signed as Platform Level!!!");
						popup.Show();

						return;
					}

					popup = new ToastPopup("Demo package is installed");
					popup.Show();

					if (AddDirect)
					{
						// The insert runs through the event manager and is skipped if the
						// component already exists.
						FSEventManager.Send((o) =>
						{
							//3.0 Only for Demo
							AppListManager al = new AppListManager(null);
							if (al.CheckComponent(id) == false)
							{
								// MOD-20160802: Component 활성 비활성화를 구현하면서 뷰 타입 관련 언어 설정 시 지정하는 구조를 제거.
								al.InsertComponent(null, id, false, null);
							}
						}, null, FSEventManager.Priority.Duplicate);
					}
				}
			} catch (Exception ex)
			{
				// Errors are logged so they don't leave the package event handler.
				FSLogger.Error(ex);
			}
		}
	}



}
