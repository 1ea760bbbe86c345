/*
 * Computes a 32-bit FNV-1a hash over each UTF-16 char, not each byte.
 */
#pragma warning disable 1591

internal sealed class Fnv1aHasher
{
    internal static uint Fnv1aHash(string text)
    {
        uint hash = 0;
        // Null hashes to 0, while empty text returns the offset basis unchanged.
        if (text != null)
        {
            hash = 2166136261;
            for (int i = 0; i < text.Length; i++)
            {
                hash = (text[i] ^ hash) * 16777619;
            }
        }
        return hash;
    }
}
