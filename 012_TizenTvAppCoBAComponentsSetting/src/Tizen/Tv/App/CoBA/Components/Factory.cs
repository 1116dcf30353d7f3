/*
 * Registers the network settings component classes with the version manager, each under its
 * CLASS_ID with an Alloc factory delegate, and then loads the resource assemblies. Registration
 * repeats on every GetComponents call. The assembly load is skipped once it has succeeded for this
 * Factory instance.
 */
using Tizen.TV.Service.CoBA.Core;
using System;
using Tizen.TV.Service.CoBA.Common;
using System.Runtime.Loader;
using Tizen.Tv.App.CoBA.Components.Setting;

namespace Tizen.Tv.App.CoBA.Components
{
	public sealed class Factory : IComponentFactory
	{
		private bool flagLoadResource = false;

		public bool GetComponents (ref ComponentVersionManager cvm)
		{
			FSLogger.Debug("[CobaNS]NetworkSettings GetComponents");
			// Only this first registration's result is checked and logged; a failure does not stop
			// the remaining registrations or change the true return value.
			if (cvm.Add(Setting.CompSettingNetwork.CLASS_ID, new ComponentAgent(new DelegateFork(Setting.CompSettingNetwork.Alloc), 4)) == false) {
				FSLogger.Error ("[CobaNS]NetworkSettings GetComponents Add Error");
			}
			cvm.Add(Setting.CompSettingNetworkSettingLayer.CLASS_ID, new ComponentAgent(new DelegateFork(Setting.CompSettingNetworkSettingLayer.Alloc), 3));
			cvm.Add(Setting.CompSettingNetworkSettings.CLASS_ID, new ComponentAgent(new DelegateFork(Setting.CompSettingNetworkSettings.Alloc), 3));
			cvm.Add(Setting.CompSettingNetworkStatusLayer.CLASS_ID, new ComponentAgent(new DelegateFork(Setting.CompSettingNetworkStatusLayer.Alloc), 3));
			cvm.Add(Setting.CompSettingNetworkStatus.CLASS_ID, new ComponentAgent(new DelegateFork(Setting.CompSettingNetworkStatus.Alloc), 3));

			cvm.Add(Setting.CompSettingWifiLayer.CLASS_ID, new ComponentAgent(new DelegateFork(Setting.CompSettingWifiLayer.Alloc), 3));
			cvm.Add(Setting.CompSettingWifi.CLASS_ID, new ComponentAgent(new DelegateFork(Setting.CompSettingWifi.Alloc), 3));

			cvm.Add(Setting.CompSettingSavedAPLayer.CLASS_ID, new ComponentAgent(new DelegateFork(Setting.CompSettingSavedAPLayer.Alloc), 3));
			cvm.Add(Setting.CompSettingSavedAP.CLASS_ID, new ComponentAgent(new DelegateFork(Setting.CompSettingSavedAP.Alloc), 3));

            // Loading runs after registration, so the components stay registered even if the
            // assemblies fail to load.
            LoadResources();

			return true;
		}

		private void LoadResources()
		{
			// The flag is set only after both loads succeed, so a failure leaves it false and the
			// next GetComponents call retries both.
			if (flagLoadResource)
			{
				FSLogger.Debug("[CobaNS]Already loaded");
				return;
			}

			try
			{
				// Both DLLs are loaded from the main package's shared/res directory, which is
				// resolved through Globals.BASE_PATH.
				string platformDependentPath = Globals.SHARED_LIB_PATH;
				FSLogger.Debug("[CobaNS]Load dll path : " + platformDependentPath);
				AssemblyLoadContext.Default.LoadFromAssemblyPath(platformDependentPath + Globals.RESOURCE_LOGIC_DLL);
				FSLogger.Debug("[CobaNS]Load dll path : " + platformDependentPath);
				AssemblyLoadContext.Default.LoadFromAssemblyPath(platformDependentPath + Globals.TEXT_RESOURCE_DLL);
				flagLoadResource = true;
			}
			catch (Exception e)
			{
				// Only the message is logged and the exception is not rethrown, so GetComponents
				// still returns true.
				FSLogger.Error("[CobaNS]Exception: " + e.Message);
			}
		}
	}
}
