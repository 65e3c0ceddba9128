/// <summary>
/// The slime being played with, carried from the making levels to the play level.
/// </summary>
public class RoleManager
{
    public enum SlimeInteraction
    {
        Jiggle1 = 1,
        Click2 = 2,
        Rollup3 = 3,
        Slice4 = 4,
        Lolipop5 = 5,
        Needle6 = 6,
        Bubble7 = 7,
    }

    public static readonly RoleManager Instance = new RoleManager();

    public int currentShapeIndex;
    public SlimeInteraction currentInteraction = SlimeInteraction.Jiggle1;
}
