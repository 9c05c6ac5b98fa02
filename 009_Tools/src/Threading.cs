/*
 * Creates threads that already have a name set, optionally with a maximum stack size; the threads
 * are returned without being started.
 */
namespace Tools
{
   using System.Threading;

   public class Threading
   {
      public static Thread CreateNamedThread( string name, ParameterizedThreadStart start )
      {
         // The given delegate is wrapped in a new delegate of the same type, which calls the same
         // method.
         return new Thread( new ParameterizedThreadStart( start ) ) { Name = name };	
      }

      public static Thread CreateNamedThread( string name, ParameterizedThreadStart start, int stackSize )
      {
		 return new Thread( new ParameterizedThreadStart( start ), stackSize ) { Name = name };  
      }
		
      public static Thread CreateNamedThread( string name, ThreadStart start )
      {
		 return new Thread( new ThreadStart( start ) ) { Name = name }; 
      }
	  
      public static Thread CreateNamedThread( string name, ThreadStart start, int stackSize )
      {
		 return new Thread( new ThreadStart( start ), stackSize ) { Name = name }; 
      } 
   }
}
