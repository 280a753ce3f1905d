#pragma warning disable 1591
namespace RewiredConsts {
	/// <summary>
	/// Each action id carries a Rewired.Dev attribute with its category name and friendly name. The
	/// numbers are neither contiguous nor in declaration order (Link is 3, ArcSlash 4, ArcBlast
	/// 44), so an id cannot be worked out from a constant's position. Two constants sharing a value
	/// would name the same action.
	/// </summary>
	public static class Action {
		[Rewired.Dev.ActionIdFieldInfo(categoryName="Gameplay", friendlyName="Horizontal")]
		public const int Horizontal = 0;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="Gameplay", friendlyName="Vertical")]
		public const int Vertical = 1;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="Gameplay", friendlyName="Jump")]
		public const int Jump = 2;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="Gameplay", friendlyName="ArcSlash")]
		public const int ArcSlash = 4;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="Gameplay", friendlyName="ArcBlast")]
		public const int ArcBlast = 44;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="Gameplay", friendlyName="Interact")]
		public const int Interact = 5;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="Gameplay", friendlyName="Link")]
		public const int Link = 3;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="Gameplay", friendlyName="Cannon")]
		public const int Cannon = 15;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="Gameplay", friendlyName="Dash")]
		public const int Dash = 12;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="Gameplay", friendlyName="Bash")]
		public const int Bash = 13;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="Gameplay", friendlyName="ChargeJump")]
		public const int ChargeJump = 9;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="Gameplay", friendlyName="Glide")]
		public const int Glide = 8;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="Gameplay", friendlyName="Drone")]
		public const int Drone = 7;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="Gameplay", friendlyName="Cling")]
		public const int Cling = 14;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="Gameplay", friendlyName="PauseCannon")]
		public const int PauseCannon = 30;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="Gameplay", friendlyName="PauseSelect")]
		public const int PauseSelect = 31;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="Gameplay", friendlyName="PauseStart")]
		public const int PauseStart = 32;
		/// <summary>
		/// The UI actions start here. Their attribute's categoryName is UI, which matches the
		/// Category.UI constant by name, while the Gameplay group above has no constant called
		/// Gameplay in Category.
		/// </summary>
		[Rewired.Dev.ActionIdFieldInfo(categoryName="UI", friendlyName="UIHorizontal")]
		public const int UIHorizontal = 22;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="UI", friendlyName="UIVertical")]
		public const int UIVertical = 23;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="UI", friendlyName="UISelectFocused")]
		public const int UISelectFocused = 16;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="UI", friendlyName="UIChangeFocus")]
		public const int UIChangeFocus = 18;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="UI", friendlyName="UICancel")]
		public const int UICancel = 17;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="UI", friendlyName="UIResumeSelect")]
		public const int UIResumeSelect = 37;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="UI", friendlyName="UIResumeStart")]
		public const int UIResumeStart = 38;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="UI", friendlyName="UINextMenu")]
		public const int UINextMenu = 40;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="UI", friendlyName="UIPrevMenu")]
		public const int UIPrevMenu = 41;
	}
	
	/// <summary>
	/// Category ids are plain numbers with no attributes. Default is 0 and UI is 2, so the values
	/// are not contiguous.
	/// </summary>
	public static class Category {
		public const int Default = 0;
		public const int UI = 2;
	}

	public static class Player {

		/// <summary>
		/// System's id, 9999999, sits far from Player0's 0, which keeps it apart from the ordinary
		/// player ids.
		/// </summary>
		[Rewired.Dev.PlayerIdFieldInfo(friendlyName="System")]
		public const int System = 9999999;
		[Rewired.Dev.PlayerIdFieldInfo(friendlyName="Player")]
		public const int Player0 = 0;
	}
}
#pragma warning restore 1591
