/*
 * Names four live view modes, from a bare view to spin and elevator motion.
 */
namespace ActivityControl.Actions
{
    public enum LiveViewType
    {
        ManualHeightSelection,
        BareLiveView,
        ConstantSpin,
        SlowElevatorMove,
    }
}
