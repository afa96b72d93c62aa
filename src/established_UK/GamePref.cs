namespace established_UK
{
    /// <summary>
    /// The saved addons look (chosen addon and colour per category, and the skin), read from the keys
    /// that Content_Character writes.
    /// </summary>
    public class GamePref
    {
        public static int Addon_0 { get { return System_SimplyData.GetInt("addon_0"); } }
        public static int Addon_1 { get { return System_SimplyData.GetInt("addon_1"); } }
        public static int Addon_2 { get { return System_SimplyData.GetInt("addon_2"); } }
        public static int Addon_3 { get { return System_SimplyData.GetInt("addon_3"); } }
        public static int Addon_Color_0 { get { return System_SimplyData.GetInt("addon_color_0"); } }
        public static int Addon_Color_1 { get { return System_SimplyData.GetInt("addon_color_1"); } }
        public static int Addon_Color_2 { get { return System_SimplyData.GetInt("addon_color_2"); } }
        public static int Addon_Color_3 { get { return System_SimplyData.GetInt("addon_color_3"); } }
        public static int Skin_ID { get { return System_SimplyData.GetInt("skin_id"); } }
    }
}
