/*
 * Holds one lazily built lighting image that views attach to and detach from a parent component.
 * The image is placed and rotated according to the UI direction in CurrentState. Clean disposes
 * the image and clears the clip-area delegate, so the next AttachLighting builds a new image.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Component = Tizen.TV.FLUX.Component.Component;
using Tizen.TV.FLUX.Component.Extension;
using static Tizen.TV.FLUX.Component.Extension.NList;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.Settings;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.App.Menu;

internal class FirstDepthViewLighting : Singleton<FirstDepthViewLighting>
{
	private ImageBox lighting;
	public UpdateViewClipAreaForLighting UpdateScrollViewClipAreaForLighting;

	public void AttachLighting(ComponentBase parent)
	{
		if (lighting == null)
		{
			lighting = new ImageBox
			{
				UnitSize = new UnitSize(12, 22),
				ResourceUrl = DB.PATH_ROOT + "shared/res/setting_firstscreen_lighting.webp"
			};
			OnUIDirectionChanged();
		}
		// Attach runs on every call, even when the image already existed.
		parent.Attach(lighting);
	}

	public void DetachLighting(ComponentBase parent)
	{
		if (lighting != null)
		{
			parent.Detach(lighting);
		}
	}

	public void Clean()
	{
		UpdateScrollViewClipAreaForLighting = null;
		EraseUtil.DisposeAndEraseComponent(ref lighting);
	}

	public void OnUIDirectionChanged()
	{
		if (lighting == null)
		{
			return;
		}
		// In RTL the image sits 3 units left of the parent's left-center with no rotation.
		// Otherwise it sits 3 units right of the right-center, turned 180 degrees about Z. The
		// pivot is CenterLeft in both cases.
		lighting.UnitPositionX = ((CurrentState.currentUIDirection == UIDirection.RTL) ? (-3) : 3);
		lighting.PositionUsesPivotPoint = true;
		lighting.PivotPoint = ((CurrentState.currentUIDirection == UIDirection.RTL) ? ParentOrigin.CenterLeft : ParentOrigin.CenterLeft);
		lighting.ParentOrigin = ((CurrentState.currentUIDirection == UIDirection.RTL) ? ParentOrigin.CenterLeft : ParentOrigin.CenterRight);
		lighting.Orientation = new Rotation(new Radian(new Degree((CurrentState.currentUIDirection == UIDirection.RTL) ? 0f : 180f)), PositionAxis.Z);
	}
}
