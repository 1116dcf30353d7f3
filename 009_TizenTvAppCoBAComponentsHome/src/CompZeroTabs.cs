/*
 * Container for the zero-tab home variant, built like CompTabs. CompZeroTabsCache supplies
 * CompZeroTabLayer as its only child, and CompTabsElement gives it the same MultiTabLayer JSON as
 * the regular tabs.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.Settings;

//*[CompZeroTabs]*/

namespace Tizen.Tv.App.CoBA.Components.Home
{
	public class CompZeroTabs : Component
	{
		public static readonly string CLASS_ID = "d/tabs.zero";
		public CompZeroTabs(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
		{
			m_control = new ComponentControl(this, new CompZeroTabsCache());

			Elements = new Element[]
			{
				new CompTabsElement(this)
			};

			CurrentElement = Elements[0];
		}

		public static Component Alloc(Component parent, string instanceId)
		{
			return new CompZeroTabs(parent, instanceId);
		}
	};
};
