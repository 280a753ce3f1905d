namespace Rewired {
	/// <summary>
	/// A flight pedals controller template. Defines a simple set of elements for flight pedals, useful for identifying flight pedals when listening for user input to assign to your Actions.
	/// </summary>
	/// <remarks>
	/// This is an interface. To extend/implement it, assign it to the :cshtml:`Interface` property of another Controller Template interface to inherit it. And/or assign it to the :cshtml:`interfaces` section of the Controller Template's Template Descriptor JSON.
	/// </remarks>
	public interface IFlightPedalsTemplate : IControllerTemplate {

		/// <summary>
		/// (Required) Element with function: The left rudder pedal axis.
		/// </summary>
		/// <remarks>
		/// This object may be used to obtain values and other information about this element from the parent controller.
		/// </remarks>
		IControllerTemplateAxis leftPedal { get; }

		/// <summary>
		/// (Required) Element with function: The right rudder pedal axis.
		/// </summary>
		/// <remarks>
		/// This object may be used to obtain values and other information about this element from the parent controller.
		/// </remarks>
		IControllerTemplateAxis rightPedal { get; }

        /// <summary>
        /// (Required) Element with function: The slide axis that relates to the rate of change of an aircraft’s angle of attack to the lateral direction.
        /// </summary>
        /// <remarks>
        /// This object may be used to obtain values and other information about this element from the parent controller.
        /// </remarks>
        IControllerTemplateAxis slide { get; }
    }
}
