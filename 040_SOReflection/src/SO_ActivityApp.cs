/*
 * SO_App named "Activity"; the static s_Name gives that name without an instance.
 */
namespace SO_Reflection
{
	public class SO_ActivityApp : SO_App
    {
		public static string s_Name { get { return "Activity"; } }

		public SO_ActivityApp(BelvoVex.FolderPath workDirectory)
            : base(workDirectory)
        {
        }

		public override string Name
		{
			get { return s_Name; }
		}
	}
}
