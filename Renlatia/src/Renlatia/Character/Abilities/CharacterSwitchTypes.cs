namespace Renlatia.Character.Abilities
{
    /// <summary>
    /// Determines how the actor is switching into this character.
    /// </summary>
    public enum CharacterSwitchTypes
    {
        /// <summary>
        /// Link resumes control the same way for every value here.
        /// </summary>
        Swap,                           // Player swapped from one character to another.
        Recover,                        // Character is recovering from other character being destroyed.
        Bot,                            // Character is becoming a bot.
        Drone                           // Character is becoming a drone.
    }
}
