namespace established_FPS_battle_royal
{
    /// <summary>
    /// The saved clothes look, read from the keys that Content_Character writes.
    /// </summary>
    public class GamePref
    {
        public static int Cloth_Legs { get { return System_SimplyData.GetInt("cloth_legs"); } }
        public static int Cloth_Shirt { get { return System_SimplyData.GetInt("cloth_shirt"); } }
        public static int Cloth_Shoes { get { return System_SimplyData.GetInt("cloth_shoes"); } }
    }
}
