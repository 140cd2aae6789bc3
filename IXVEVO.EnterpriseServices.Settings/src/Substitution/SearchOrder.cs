/*
 * An ObjectList of plain objects, adding nothing but its parameterless constructor.
 */
#pragma warning disable 0109 // This member does not need to be recast using the new keyword.

namespace IXVEVO.EnterpriseServices.Settings.Substitution
{
  #pragma warning restore 0109
  public class SearchOrder : ObjectList<object>
  {
    public SearchOrder()
    {
    }
  }
}
