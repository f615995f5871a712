namespace StockTaker
{
	/// <summary>
	/// The roles the pages tag, check and store: each is the role name UserRoles.RL_Role holds.
	/// </summary>
	public class UserType
	{
		public static readonly string User = "User";
		public static readonly string Manager = "Manager";
		public static readonly string Administrator = "Administrator";
		public static readonly string Receiver = "StockReceiver";
		public static readonly string NotInUse = "NotInUse";
	}
}
