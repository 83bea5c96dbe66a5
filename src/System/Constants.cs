namespace Obrolia.Tools.Heartbeat.System
{
	public static class Constants
	{
		/// <summary>
		/// Members take the default numbers from zero, so inserting a member shifts all later
		/// values.
		/// </summary>
		public enum EntityType
		{
			Item,
			Chunck,
			ChunckTarget,
			Repository,
			Device,
			User,
			Service,
			MyResponse
		}
	}
}
