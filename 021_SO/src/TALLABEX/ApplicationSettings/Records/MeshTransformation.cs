using System.ComponentModel;

namespace SO.ApplicationSettings.Records;
/// <summary>Defines <see cref="MeshTransformation"/>.</summary>
/// <see cref="MeshTransformation"/>
[TypeConverter(typeof(Converters.MeshTransformationConverter))]
public record struct MeshTransformation(
    Enumerations.XyzTransformationTypes XyzTransformationType = Enumerations.XyzTransformationTypes.XYZ,
    bool IsNegativeX = false,
    bool IsNegativeY = false,
    bool IsNegativeZ = false) {

    /// <summary>Gets whether this instance equals the default value.</summary>
    public bool IsDefault { get { return this == default(MeshTransformation); } }
}
