namespace ActivityControl;

/// <summary>
/// Represents a pixel with floating-point Red, Green, and Blue components.
/// </summary>
record struct Pixel(float R, float G, float B);
