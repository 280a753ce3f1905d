/*
 * Lists six transition shader choices: from fade through to texture.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
    public enum TransitionsFXShaders { Fade, Circle, Shutters, Wipe, Blinds, Texture }
}
