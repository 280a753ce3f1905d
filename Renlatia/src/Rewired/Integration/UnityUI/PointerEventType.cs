namespace Rewired.Integration.UnityUI {
	/// <summary>
	/// Types of pointer to use.
	/// </summary>
	public enum PointerEventType {
		/// <summary>
		/// Mouse mode.
		/// </summary>
		Mouse,
		/// <summary>
		/// Touch mode.
		/// </summary>
		Touch
	}
}
