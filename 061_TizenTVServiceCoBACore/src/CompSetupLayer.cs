/*
 * Builds the setup layer component. SetID gives it a single element and a cache; the element's UI
 * JSON comes from ResourceSetup, and the cache reports one child item, the preview component built
 * from the same instance ID.
 */
using Tizen.TV.Service.CoBA.Common;
using BPI = Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.CoBA.Core
{
	internal class CompSetupLayer : Component
	{
		public const string CLASS_ID = "s/setup.layer";

		public CompSetupLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
		{
			SetID(this.InstanceID);
		}

		public override void SetID(string instanceID)
		{
			base.SetID(instanceID);
			Elements = new BPI.Element[] { new CompSetupLayerElement(this) };
			CurrentElement = Elements[0];
			// The control is rebuilt on every SetID call, so the cache always matches the current
			// instance ID.
			m_control = new ComponentControl(this, new CompCacheSetupLayer(this));
		}

		public static Component Alloc(Component parent, string instanceId)
		{
			return new CompSetupLayer(parent, instanceId);
		}
	}

	internal class CompCacheSetupLayer : ComponentCache
	{
		public CompCacheSetupLayer(Component component) : base(component)
		{
		}

		public override bool GetItems(out string[] items)
		{
			// The child keeps this layer's instance ID, so a layer created as "SETUPTV" lists a
			// preview that CompSetupPreview maps to TvSetup.
			items = new string[] { Component.ComponentID(CompSetupPreview.CLASS_ID, m_component.InstanceID) };
			return true;
		}
	}

	internal class CompSetupLayerElement : BPI.Element
	{
		public CompSetupLayerElement(BPI.Entity parent) : base(parent, null)
		{
		}

		public override void Update()
		{
			UIJson = ResourceSetup.GenerateUIJsonLayer();
		}
	}

}
