namespace IXVEVO.EnterpriseServices.Settings.Substitution
{
  /// <summary>
  /// Marks the user's environment as a source in a SearchOrder; VariableSubstitutor routes it to
  /// the environment variable, Environment property and special folder look-ups.
  /// </summary>
  public class UserEnvironment
  {
  }
}
