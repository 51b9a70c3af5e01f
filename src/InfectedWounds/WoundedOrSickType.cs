namespace InfectedWounds
{
  /// <summary>
  /// The cases a round draws from; a round shows Difficulty + 3 different ones, so there are as
  /// many as the hardest difficulty (4) needs.
  /// </summary>
  public enum WoundedOrSickType
  {
    Cut,
    Burn,
    InfectedWound,
    Blister,
    Diarrhoea,
    Vomiting,
    Fever
  }
}
