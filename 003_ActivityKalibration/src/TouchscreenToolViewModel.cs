namespace ActivityKalibration
{
  /// <summary>
  /// The data context of the touchscreen tool window. The window binds none of its fields yet, so
  /// the model carries nothing but its identity.
  /// </summary>
  internal sealed class TouchscreenToolViewModel
  {
  }
}
