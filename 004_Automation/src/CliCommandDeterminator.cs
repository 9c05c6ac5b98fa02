/*
 * Classifies a command line into a CliCommand by testing args[1] against each known form and
 * returning the first match.
 */
namespace Automation {
    using BelvoVex;
    using System;

    public static class CliCommandDeterminator {
        public static CliCommand recognizeCommandFromCommandLineArguments(String[] args) {
            // Index 0 is never inspected, so at least two entries are needed; an empty or
            // one-entry array gives None.
            if (args.Length <= 1) {
                return CliCommand.None;
            }
            // Tests run in this order and the first match wins, which settles the result when
            // several forms fit the same arguments.
            if (standbyArgsRecognized(args)) {
                return CliCommand.PerformStandby;
            } else if (isDentalProjectInterface(args)) {
                return CliCommand.ExecuteDentalProject;
            } else if (isSelnotiaInterface(args)) {
                return CliCommand.ExecuteSelnoTiaProject;
            } else if (isFolderBasedInterface(args)) {
                return CliCommand.ExecuteFolderBasedProject;
            } else if (isNorviZaInterface(args)) {
                return CliCommand.ExecuteNorviZaProject;
            }
            return CliCommand.Unknown;
        }

        private static Boolean standbyArgsRecognized(String[] args) {
            // Exact, case-sensitive comparison with "-beginstandby".
            return args[1].Equals(ProjectExecutor.BeginStandbyCommandLineArgument);
        }

        private static Boolean isDentalProjectInterface(String[] args) {
            FilePath filePath = null;
            // Any exception from building the FilePath counts as no match, so a malformed path
            // falls through to the later tests.
            try {
                filePath = new FilePath(args[1]);
            } catch (Exception) { }

            if (filePath == null) {
                return false;
            }
            return filePath.Extension.ToUpperInvariant().Equals(".DENTALPROJECT");
        }

        private static Boolean isSelnotiaInterface(String[] args) {
            FilePath filePath = null;
            try {
                filePath = new FilePath(args[1]);
            } catch (Exception) { }

            if (filePath == null) {
                return false;
            }
            return filePath.Extension.ToUpperInvariant().Equals(".SOP");
        }

        private static Boolean isFolderBasedInterface(String[] args) {
            // Case-insensitive, unlike the standby flag, so "--Project-Dir" also matches.
            return args[1].ToLowerInvariant().Equals("--project-dir");
        }

        private static Boolean isNorviZaInterface(String[] args) {
            // Reuses the NorviZa parser, which needs exactly three entries and a valid folder in
            // args[1]; only a non-null result counts.
            return NorviZaProjectAssignment.FromCommandLineArguments(args) != null;
        }
    }
}
