namespace Torrotec.Framework
{
    /// <summary>
    /// Whether a localisation key holds a text or an image.
    /// </summary>
    public enum LocalisedKeyType
    {
        Text,
        Image
    }
}
