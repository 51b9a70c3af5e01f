using BCrypt.Net;

public static class BCryptExtensions
{
    /// <summary>
    /// A new salt per call means equal inputs give different hashes; compare with BCryptVerify, not
    /// string equality.
    /// </summary>
    public static string BCryptHash(this string text, int workFactor)
    {
        return BCrypt.Net.BCrypt.HashPassword(text, workFactor);
    }

    public static bool BCryptVerify(this string text, string hashedText)
    {
        if (BCrypt.Net.BCrypt.Verify(text, hashedText))
        {
            return true;
        }

        // technically the minor revision of the hash should change (backwards compatibility)
        // but some crytographic credentials only accept high version (the default lib)

        string fixedVersionHash = hashedText.Substring(0, 2) + "a" + hashedText.Substring(3, hashedText.Length - 3);

        // Retries with the third character replaced by 'a', so a "$2y$" or "$2b$" prefix is
        // checked as "$2a$".
        if (BCrypt.Net.BCrypt.Verify(text, fixedVersionHash))
        {
            return true;
        }

        return false;
    }
}
