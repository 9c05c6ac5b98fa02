/*
 * Describes the two export formats, STL and PLY. Each gives its display text, file extension,
 * file-dialog filter and settings enum value, and createFromText maps text typed by a user back to
 * a format.
 */
using System;

namespace Tools
{
    public abstract class OutputFormat
    {
        //gets the expected extension without leading '.'
        public abstract string getExtension();

        //gets the expected text representation of the OutputFormat
        public abstract string getText(); 

        public abstract SO.ApplicationSettings.Enumerations.OutputFormatTypes getType();

        public abstract string getFilter();

        public static OutputFormat createFromText(string text)
	    {
	        if (text == null)
	            return null;

            // The input matches when the trimmed, upper-cased text is contained in a format's
            // text, so "st" gives STL. Empty or blank input is contained in "STL" and so also
            // gives STL. Text that matches neither format gives null.
            string uText = text.Trim().ToUpperInvariant();

            if ((new StlOutputFormat()).getText().ToUpperInvariant().Contains(uText))
                return new StlOutputFormat();
            if ((new PlyOutputFormat()).getText().ToUpperInvariant().Contains(uText))
                return new PlyOutputFormat();

            return null;
	    }
    }

    public class StlOutputFormat:OutputFormat
    {
        public StlOutputFormat(){}

        public override SO.ApplicationSettings.Enumerations.OutputFormatTypes getType()
        {
            return SO.ApplicationSettings.Enumerations.OutputFormatTypes.STL;
        }

        public override String getText()
        {
            return "STL";
        }
        
        public override String getExtension()
        {
            return ".stl"; 
        }

        public override string getFilter()
        {
            // Filter in the Windows file-dialog form "description|pattern".
            return "stl files (*.stl)|*.stl";
        }
    }

    public class PlyOutputFormat:OutputFormat
    {
        public PlyOutputFormat(){}
        
        public override SO.ApplicationSettings.Enumerations.OutputFormatTypes getType()
        {
            return SO.ApplicationSettings.Enumerations.OutputFormatTypes.PLY;   
        }
        
        public override String getText()
        {
            return "PLY";    
        }
        
        public override String getExtension()
        {
            return ".ply";    
        }
        
        public override string getFilter()
        {
            return "ply files (*.ply)|*.ply";
        }
    }
}
