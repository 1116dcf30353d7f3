/*
 * Top container of the regular home tabs. Its CompTabsCache returns one child, CompTabLayer's
 * class ID, and its look comes from CompTabsElement. Alloc is the factory that takes the parent
 * and instance ID.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

//*[CompTabs]*/

namespace Tizen.Tv.App.CoBA.Components.Home
{
	public class CompTabs : Component
	{
		public static readonly string CLASS_ID = "d/tabs";

		public CompTabs(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
		{
			m_control = new ComponentControl(this, new CompTabsCache());

			Elements = new Element[]
			{
				new CompTabsElement(this)
			};

			CurrentElement = Elements[0];
		}

		public static Component Alloc(Component parent, string instanceId)
		{
			return new CompTabs(parent, instanceId);
		}
	};
};
