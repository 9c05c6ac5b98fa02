/*
 * Builds the file names and name suffixes for scan meshes from a measurement description.
 * CreateWelnodorNamingSuffix turns the description's flags into a suffix. The
 * GenerateWelnodorFileName overloads join the project directory, the static
 * Measurement.ProjectName, that suffix and the extension of the runtime's internal mesh format.
 * The overloads taking a bare MeasurementType wrap it in a new MeasurementDescription and
 * delegate, so both entry points produce the same names.
 */
using ActivityControl;
using DentInfoModul;
using SO;
using SO.ApplicationSettings.Runtime;
using TorneLin;
using SO_Drawing;
using System;
using System.IO;
using Tools;

namespace Activity.Workflow
{
    internal class DentalFileNames
    {
        /// <summary>
        /// WorkflowGuide appends this to the names of vestibular and main-jaw measurements when the
        /// workflow contains a vestibular scan.
        /// </summary>
        public const string SuffixUnregistered      = "-unregistered";
        public const string SuffixInternal          = "-model-internal";
        public static string GenerateWelnodorFileName(
            TorneLin.DentalProjectModel    projectModel,
            TorneLin.MeasurementDescription   measurementType)
        {
            // A null ProjectDirectory concatenates as an empty string, so the result then starts
            // with the backslash. The name part comes from the static Measurement.ProjectName, not
            // from projectModel.
            return  projectModel.ProjectDirectory?.ToString()
                    + "\\" + Measurement.ProjectName
                    + CreateWelnodorNamingSuffix(measurementType)
                    + RuntimeSettings.Instance.InternalMeshFormat.getExtension();
        }
        public static string GenerateWelnodorFileName(
            TorneLin.DentalProjectModel                  projectModel,
            TorneLin.MeasurementDescription.MeasurementType  measurementType)
        {
            return GenerateWelnodorFileName(projectModel, new TorneLin.MeasurementDescription(measurementType));
        }

        public static string CreateWelnodorNamingSuffix(MeasurementDescription measurementType)
        {
            // Built in three independent stages: a jaw or role part, then a material or stage
            // part, then a copy-denture part. In each of the first two chains only the first
            // matching flag counts, and if no flag matches at all the empty string is returned.
            string suffix = "";

            if (measurementType.IsAntagonist)
            {
                suffix = "-antagonist";
            }
            else if (measurementType.IsMovementMarker)
            {
                suffix = "-movementmarker";
            }
            else if (measurementType.IsToothless)
            {
                suffix = "-aestheticplate";
            }
            else if (measurementType.IsUpperJaw)
            {
                suffix = "-upperjaw";
            }
            else if (measurementType.IsLowerJaw)
            {
                suffix = "-lowerjaw";
            }

            // Example: a description with IsUpperJaw and IsWaxUp set and no earlier flag yields
            // "-upperjaw-waxup". With IsAntagonist also set it becomes "-antagonist-waxup",
            // because antagonist is tested before upper jaw.
            if (measurementType.IsWaxUp)
            {
                suffix += "-waxup";
            }
            else if (measurementType.IsGingiva)
            {
                suffix += "-gingiva";
            }
            else if (measurementType.IsAbutment)
            {
                suffix += "-marker";
            }
            else if (measurementType.IsSitu)
            {
                suffix += "-situ";
            }
            else if (measurementType.IsVestibular)
            {
                suffix += "-biteregister"; 
            }
            else if (measurementType.IsHybrid)
            {
                suffix += "-hybrid";
            }

            if (measurementType.IsCopyDentureScan)
            {
                // Adds the side for the four listed copy-denture types and nothing for any other
                // type. It then adds "-denturescan" unless the type is
                // REGISTRATION_SCAN_COPYDENTURE, so COPYDENTURE_LOWERJAW contributes
                // "-bottom-denturescan" after any earlier parts.
                suffix += (measurementType.Type switch
                {
                    MeasurementDescription.MeasurementType.COPYDENTURE_UPPERJAW
                    or MeasurementDescription.MeasurementType.COPYDENTURE_AESTHETICPLATE_UPPERJAW => "-top",
                    MeasurementDescription.MeasurementType.COPYDENTURE_LOWERJAW
                    or MeasurementDescription.MeasurementType.COPYDENTURE_AESTHETICPLATE_LOWERJAW => "-bottom",
                    _ => "",
                });

                if (measurementType.Type is not MeasurementDescription.MeasurementType.REGISTRATION_SCAN_COPYDENTURE)
                {
                    suffix += "-denturescan";
                }
            }

            return suffix;
        }

        public static string CreateWelnodorNamingSuffix(MeasurementDescription.MeasurementType measurementType)
        {
            return CreateWelnodorNamingSuffix(new MeasurementDescription(measurementType));
        }

        public static string getNameForAdditionalVestibularMesh(TorneLin.ProjectModel projectModel)
        {
            // Unlike GenerateWelnodorFileName, this uses the project model's own directory path
            // and project name, joins them with no separator in between and adds the fixed
            // "-vestibular" suffix.
            return projectModel.ProjectDirectory.Path
                                + projectModel.ProjectName
                                + "-vestibular"
                                + RuntimeSettings.Instance.InternalMeshFormat.getExtension();
        }
    }
}
