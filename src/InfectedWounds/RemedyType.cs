namespace InfectedWounds
{
  /// <summary>
  /// The remedies the player can pick for a case.
  /// </summary>
  public enum RemedyType
  {
    WaterproofPlaster,
    Glove,
    Bandage,
    ReportToManager,
    StayHome,
    SeeDoctor
  }
}
