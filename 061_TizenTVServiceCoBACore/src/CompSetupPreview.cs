/*
 * Defines the preview component inside the setup layer; selecting it starts the Disclaimer flow.
 * The launch type comes from the instance ID, compared case-insensitively, or from actionType. It
 * is worked out in SetID and again on each selection, just before Launch receives it with the
 * stored action type, application and payload.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using BPI = Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.TV.Service.CoBA.Core
{
	internal class CompSetupPreview : Component
	{
		public const string CLASS_ID = "s/setup.layer.preview";
		private Disclaimer.LaunchType launchType;
		private Dictionary<string, string> uiData = null;
		private string actionType = "";
		private string application = null;
		private Dictionary<string, string> payload = null;

		public CompSetupPreview(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
		{
			SetID(this.InstanceID);
		}

		private void CheckLauncherType()
		{
			// Example: instance ID "setupTv" upper-cases to "SETUPTV" and picks TvSetup, and
			// "TncAgree" picks SmartHubSetup. Any other ID with no matching actionType leaves
			// launchType unchanged, which is the enum's default value until one branch has
			// matched.
			if (InstanceID.ToUpperInvariant().Equals("SETUPTV") || actionType.Equals("TV"))
			{
				launchType = Disclaimer.LaunchType.TvSetup;
			}
			else if (InstanceID.ToUpperInvariant().Equals("TNCAGREE") || actionType.Equals("SMARTHUB"))
			{
				launchType = Disclaimer.LaunchType.SmartHubSetup;
			}
		}

		public override void SetID(string instanceID)
		{
			base.SetID(instanceID);
			FSLogger.Debug("instanceID:%1", instanceID);
			CheckLauncherType();
			Elements = new BPI.Element[] { new CompSetupPreviewElement(this, uiData) };
			CurrentElement = Elements[0];
		}

		public override void OnSelected(BPI.Element element)
		{
			base.OnSelected(element);
			// Recomputed here so the launch type always matches the current instance ID and action
			// type at the moment of selection.
			CheckLauncherType();
			Singleton<Disclaimer>.GetInstance().Launch(launchType, actionType, application, payload);
		}

		public static Component Alloc(Component parent, string instanceId)
		{
			return new CompSetupPreview(parent, instanceId);
		}
	}
}
