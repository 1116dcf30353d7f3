/*
 * Tab layer for the zero-tab home variant. Its cache lists only CompHomeZeroTab, and it reuses
 * CompTabLayerElement for its Layer JSON. Unlike CompTabLayer it subscribes to no events, so its
 * tab list never reloads on its own.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

//*[CompZeroTabLayer]*/

namespace Tizen.Tv.App.CoBA.Components.Home
{
	public class CompZeroTabLayer : Component
	{
		public static readonly string CLASS_ID = "d/tab.zero.layer";
		public CompZeroTabLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
		{

			m_control = new ComponentControl(this, new CompZeroTabLayerCache());

			Elements = new Element[]
			{
				new CompTabLayerElement(this)
			};
			CurrentElement = Elements[0];
		}

		~CompZeroTabLayer()
		{
		}

		public override void OnExit()
		{
			base.OnExit();
		}

		public static Component Alloc(Component parent, string instanceId)
		{
			return new CompZeroTabLayer(parent, instanceId);
		}
	};
};
