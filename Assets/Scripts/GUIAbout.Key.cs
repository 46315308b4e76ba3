// The licence-key half of GUIAbout.
public partial class GUIAbout
{
    // The key algorithm is not part of these files, so no key is accepted.
    public static string generatePassword(object email, string product)
    {
        return null;
    }
}
