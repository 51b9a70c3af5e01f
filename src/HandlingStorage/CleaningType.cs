namespace HandlingStorage
{
  /// <summary>
  /// The kind of cleaning product, and of the shelf it belongs on.
  /// </summary>
  public enum CleaningType
  {
    Acidic,
    Alkaline,
    Neutral
  }
}
