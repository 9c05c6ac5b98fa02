/*
 * An SPosition with a Name, which GetPosition searches.
 */
namespace MotorControl
{
    public class SNamedPosition : SPosition
    {
        public string Name;
    }
}
