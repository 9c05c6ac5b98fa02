/*
 * Bite measurement: a DentDefineMeasurement built on the shared scanner instance, whose category
 * is set to the Mushbite description after the base constructor runs.
 */
using AxSO_3DVCONTROLLib;
using DentInfoModul;
using TorneLin;
using System;
using Tools;

namespace Activity
{
    public class DentDefineBiteMeasurement : DentDefineMeasurement
    {
        public DentDefineBiteMeasurement(
            string mainName,
            string title,
            Measurement referenceMeasurement,
            DentalProjectModel projectModel,
            DentalArch dentalArch = null) :
            base(mainName, title, referenceMeasurement, projectModel, ActivityControl.Scanner.Instance, dentalArch)
        {
            MeasurementCategory = new MeasurementDescription(MeasurementDescription.MeasurementType.Mushbite);
        }
    }
}
