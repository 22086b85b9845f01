namespace DevExpress.UserSkins
{
    /// <summary>
    /// The program's own skin. Program.Main registers the assembly that holds it, so the skin can be chosen by name.
    /// </summary>
    public class MikuMikuSkin
    {
    }
}
