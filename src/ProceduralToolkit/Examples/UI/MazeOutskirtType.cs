/*
 * Maze outskirt kinds: None or Simple.
 */
namespace ProceduralToolkit.Examples.UI
{
    public enum MazeOutskirtType
    {
        None,
        Simple
    }
}
