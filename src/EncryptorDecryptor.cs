/// <summary>
/// XORs every character with a shared key, so applying EncryptDecrypt twice returns the input, and
/// changing key breaks reading earlier output.
/// </summary>
public static class EncryptorDecryptor
{
    public static int key = 129; 
    public static string EncryptDecrypt(string text)
    {
        var outSB = new System.Text.StringBuilder(text.Length);
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            c = (char)(c ^ key);
            outSB.Append(c);
        }
        return outSB.ToString();
    }
}
