/*
 * Converts settings values to and from strings through the System.ComponentModel type converter
 * mechanism. A generic base handles the TypeConverter overrides and hands the actual parsing and
 * formatting to two abstract methods, which each sealed subclass implements for one target type:
 * directories, files, or a four-part mesh transformation. Register attaches a converter to its
 * target type through TypeDescriptor, so TypeDescriptor.GetConverter finds that converter only
 * after Register has been called.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;

using SO.ApplicationSettings.Enumerations;
using SO.ApplicationSettings.Records;

namespace SO.ApplicationSettings.Converters
{
    #region ConverterBase<TargetType, ConverterType>

    /// <summary>
    /// The self-referencing constraint lets the static Register method name the concrete subclass
    /// as the converter, so no subclass has to repeat that code.
    /// </summary>
    abstract class ConverterBase<TargetType, ConverterType> : TypeConverter where ConverterType : ConverterBase<TargetType, ConverterType>
    {
        #region Methods

        protected abstract TargetType FromString(in string value);
        protected abstract string ToString(in TargetType value);

        #endregion
        #region Static Methods

        public static void Register()
        {
            TypeDescriptor.AddAttributes(
                typeof(TargetType),
                new TypeConverterAttribute(typeof(ConverterType))
            );
        }

        #endregion

        #region TypeConverter

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Null or empty input yields null instead of reaching FromString, so subclasses never
            // see an empty string; any other object is parsed through its ToString text.
            if (!string.IsNullOrEmpty(value?.ToString()))
            {
                return FromString(value.ToString());
            }
            
            return null;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Any other value type or destination yields null rather than falling back to the base
            // TypeConverter behavior.
            if (value is TargetType targetTypeValue && (destinationType == typeof(string)))
            {
                return ToString(targetTypeValue);
            }
            
            return null;
        }

        #endregion
    }

    #endregion
    #region DirectoryInfoConverter

    sealed class DirectoryInfoConverter : ConverterBase<DirectoryInfo, DirectoryInfoConverter>
    {
        #region ConverterBase<DirectoryInfo, DirectoryInfoConverter>

        protected override DirectoryInfo FromString(in string fullName)
        {
            return new DirectoryInfo(fullName);
        }

        protected override string ToString(in DirectoryInfo directoryInfo)
        {
            // Trailing separators are trimmed so the same folder always formats alike, e.g. a
            // FullName of C:\Data\ is stored as C:\Data.
            return directoryInfo.FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        #endregion
    }

    #endregion
    #region FileInfoConverter

    sealed class FileInfoConverter : ConverterBase<FileInfo, FileInfoConverter>
    {
        #region ConverterBase<FileInfo, FileInfoConverter>

        protected override FileInfo FromString(in string fullName)
        {
            return new FileInfo(fullName);
        }

        protected override string ToString(in FileInfo fileInfo)
        {
            return fileInfo.FullName;
        }

        #endregion
    }

    #endregion
    #region MeshTransformationConverter

    sealed class MeshTransformationConverter : ConverterBase<MeshTransformation, MeshTransformationConverter>
    {
        #region ConverterBase<MeshTransformation, MeshTransformationConverter>

        protected override MeshTransformation FromString(in string meshTransformation)
        {
            // Separate the transformation into sections
            var sections = meshTransformation.Split(',');
            
            // Validate the transformation to make sure the number of sections is correct and parsable
            if (sections.Length != 4 || !Enum.TryParse(sections[0], out XyzTransformationTypes meshType) || !bool.TryParse(sections[1], out bool invX) || !bool.TryParse(sections[2], out bool invY) || !bool.TryParse(sections[3], out bool invZ))
            {
                // The expected text is the enum name or number followed by three booleans, e.g.
                // "XYZ,true,false,false"; a wrong section count or any part that fails to parse
                // raises FormatException.
                throw new FormatException("Invalid format of meshTransformation: \"" + meshTransformation + "\"");
            }
            
            return new MeshTransformation(meshType, invX, invY, invZ);
        }

        protected override string ToString(in MeshTransformation meshTransformation)
        {
            // Writes the same four comma-separated parts that FromString reads, e.g.
            // "ZYX,True,False,True"; the capitalized booleans parse back because bool.TryParse
            // ignores case.
            return $"{meshTransformation.XyzTransformationType},{meshTransformation.IsNegativeX},{meshTransformation.IsNegativeY},{meshTransformation.IsNegativeZ}";
        }

        #endregion
    }

    #endregion
}
