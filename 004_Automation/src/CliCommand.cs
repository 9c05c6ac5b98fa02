/*
 * Lists the outcomes CliCommandDeterminator can report for a command line; None means too few
 * arguments.
 */
namespace Automation {
    public enum CliCommand {
        None = 0,
        Unknown = 1,
        PerformStandby = 2,
        ExecuteSelnoTiaProject = 3,
        ExecuteDentalProject = 4,
        ExecuteFolderBasedProject = 5,
        ExecuteNorviZaProject = 6
    }
}
