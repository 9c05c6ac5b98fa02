/*
 * Three option values for an action: none, default or escape.
 */
namespace ActivityControl
{
  namespace Actions
  {
    public enum ActionOption
    {
      AO_NONE,
      AO_DEFAULT,
      AO_ESCAPE
    };
  }
}
