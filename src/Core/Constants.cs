/*
 * Constants adds nothing of its own, and every member comes from BaseConstants.
 */
using Obrolia.Tools.Utils.GlobalConstants;

namespace Obrolia.Tools.Heartbeat.Core
{
	public class Constants : BaseConstants
	{

		public Constants()
		{
		}
	}
}
