/// <summary>
/// A shell part that AnimationDirector turns with the character's facing.
/// </summary>
public interface IAnimationDirector
{
  void InitTweens();
  void LookToLocalRight();
  void LookToLocalLeft();
}
