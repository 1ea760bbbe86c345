// Stand-in for the program's hidden strings. They are not decoded: each call returns the number it
// is given, as text, so no extension, library name or web address matches by chance.
internal static class ResourceStrings
{
    internal static string xb(int n)
    {
        return n.ToString();
    }
}
