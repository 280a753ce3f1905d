/*
 * Base for the game's Opsive abilities. Awake caches the character's PlayerInput and the Locomotor
 * on the ability's object. It exposes traversable layers 8 and 27 both as a per-layer test and as
 * a combined bitmask for physics queries.
 */
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Input;
using UnityEngine;

public abstract class BaseAbility : Ability
{
    protected PlayerInput playerInput;
    protected Locomotor locomotor;

    public override void Awake()
    {
        base.Awake();

        playerInput = m_CharacterLocomotion
            .GetComponent<PlayerInput>();
        locomotor = GetComponent<Locomotor>();
    }

    public bool GetIsTraversableLayer(int layer)
    {
        return layer.Equals(8) || layer.Equals(27);
    }

    public int GetTraversableMask()
    {
        // Yields (1 << 8) | (1 << 27), so a cast with this mask hits colliders on either layer.
        return maskTraversable | maskMovingPlatform;
    }

    private int maskTraversable = 1 << 8;
    private int maskMovingPlatform = 1 << 27;
}
