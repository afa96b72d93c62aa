/// <summary>
/// The saved blocky look (model and skin colour), read from the keys that Content_Character writes.
/// </summary>
public class Blocky_Game
{
    public static int Cloth_Model { get { return System_SimplyData.GetInt("cloth_model"); } }
    public static int Skin_Color_ID { get { return System_SimplyData.GetInt("skin_color_id"); } }
}
