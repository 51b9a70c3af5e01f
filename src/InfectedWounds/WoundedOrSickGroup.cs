namespace InfectedWounds
{
  /// <summary>
  /// Whether a case is shown on a hand or on the chef.
  /// </summary>
  public enum WoundedOrSickGroup
  {
    Hand,
    Chef
  }
}
