/*
 * Concrete SO_App that names itself "SO_Proc" and passes its work directory to the base.
 */
namespace SO_Reflection
{
    public class AlneVikApp : SO_App
    {
        public AlneVikApp(BelvoVex.FolderPath workDirectory)
            : base(workDirectory)
        {
        }

        public override string Name { get { return "SO_Proc"; } }        
	}
}
