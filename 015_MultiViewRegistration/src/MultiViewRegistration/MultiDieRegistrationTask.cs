/*
 * Defines a multi-object registration task that differs from its base only by switching collision
 * detection on when constructed.
 */
namespace MultiViewRegistration
{
  public class MultiDieRegistrationTask : MultiObjectRegistrationTask
  {
    public MultiDieRegistrationTask(AbstractUserInterface ui, MultiDieRegistrationTaskDesc desc)
      : base(ui, desc)
    {
      this.EnableCollisionDetection = true;
    }
  }
}
