/*
 * Models the three kinds of plaster, Bright, Standard and Dark, as subclasses whose ToString is
 * their name and whose Description comes from localised resources. GetTypes builds the list once
 * and returns a new array holding the same instances each time. FromText maps a name, in any case,
 * or the index 0, 1 or 2 to a fresh instance. Equality compares the subclass and the name, and the
 * hash uses the name.
 */
namespace Tools
{
    using System;
    using System.Collections.Generic;
    using SO.Resources;
    
    public abstract class PlasterType
    {
        private static List<PlasterType> ourTypes = null;

        /// <summary>
        /// Name is whatever the subclass's ToString returns; the base class returns an empty
        /// string.
        /// </summary>
        public string Name 
        {
            get
            {
                return this.ToString();
            }
        }

        public virtual String Description 
        { 
            get
            {
                return null;
            }
        }

        public static PlasterType[] GetTypes()
        {
            if ( ourTypes == null )
            {
                // FromText's numeric mapping repeats this order: 0 Bright, 1 Standard, 2 Dark.
                ourTypes = new List<PlasterType>(new PlasterType[] {
                        new BrightPlaster(),// BEIM AENDERN ANGEN TEXT FUER RESSOURCE ANPASSEN
                        new StandardPlaster(), //BEIM AENDERN ANGEN TEXT FUER RESSOURCE ANPASSEN
                        new DarkPlaster() 	// BEIM AENDERN ANGEN TEXT FUER RESSOURCE ANPASSEN
                        });
            }
            return ourTypes.ToArray();
        }
        protected static readonly SO.Resources.ResourceManager s_resources = SO.Resources.ResourceManager.Instance;
        public abstract PlasterType Clone();
        
        public static PlasterType FromText ( string plasterType )
        {
            if ( plasterType == null )
            {
                return null;
            }

            // Example: " dark " trims and upper-cases to "DARK", which matches DarkPlaster's name.
            // "2" matches no name and falls through to the index checks below.
            var txt = plasterType.Trim().ToUpperInvariant();

		    foreach (PlasterType pt in PlasterType.GetTypes())
		    {
		            if (txt.Equals(pt.Name.ToUpperInvariant()))
		            {
		                // Returns a clone, so callers never get the shared instances from the
		                // list.
		                return pt.Clone();
		            }
		    }
            if (txt.Equals("0"))
            {
                return new BrightPlaster();
            }
            if (txt.Equals("1"))
            {
                return new StandardPlaster();
            }
            if (txt.Equals("2"))
            {
                return new DarkPlaster();
            }
            return null;
        }
		
        public override string ToString()
        {
            return "";
        }
                
        /// <summary>
        /// The same reference is equal, and objects of the same subclass compare names. Objects of
        /// different classes fall to object's reference comparison, which is false here because the
        /// references already differ.
        /// </summary>
        public override bool Equals (Object objToCompare)
        {
            if ( this == objToCompare )
            {
                return true;
            }
            if (objToCompare == null)
            {
                return false;
            }
            if ( this.GetType().Equals(objToCompare.GetType()))
            {
                PlasterType plasterTypeToCompare =  (PlasterType)objToCompare;
                return this.Name != null && this.Name.Equals( plasterTypeToCompare.Name );
            }
            return base.Equals(objToCompare);
        }
                        
        /// <summary>
        /// Depends only on the name, so objects that Equals finds equal also share a hash.
        /// </summary>
        public override int GetHashCode ()
        {
            var HashSeed = 539060726;            
            HashSeed += EqualityComparer<string>.Default.GetHashCode(this.Name);
            return HashSeed;
        }
		
        /// <summary>
        /// These are named methods, not operators, so == on PlasterType stays a reference
        /// comparison. Unlike Equals, they compare names across classes too.
        /// </summary>
        public static bool op_Equals(PlasterType l, PlasterType r)
        {
			if ( l == r )
			{
				return true;
			}
			if ( l == null || r == null )
			{
				return false;
			}
			return ( l.Name != null ) ? l.Name.Equals( r.Name ) : false;
        }
        
        public static bool op_NotEquals(PlasterType l, PlasterType r)
        {
			return !op_Equals( l, r ) ;
        }
    } 
    
    public class BrightPlaster : PlasterType
    {
        public override string Description 
        { 
            get
            {
                return s_resources.Bright;
            }
        }
        //mutliscan ist case-sensitive..
        public override string ToString()
        {
            // This exact text is the name that FromText and Equals compare.
            return "Bright";
        }
        
        public override PlasterType Clone()
        {
            return new BrightPlaster();
        }		
    }

    public class StandardPlaster : PlasterType
    {
        public override string Description 
        { 
            get
            {
                return s_resources.Standard;
            }
        }
        //mutliscan ist case-sensitive..
        public override string ToString()
        {
            return "Standard";
        }
        
        public override PlasterType Clone()
        {
            return new StandardPlaster();
        }
    }

	
    public class DarkPlaster : PlasterType
    {
        public override string Description 
        { 
            get
            {
                return s_resources.Dark;
            }
        }
        //mutliscan ist case-sensitive..
        public override string ToString()
        {
            return "Dark";
        }
        
        public override PlasterType Clone()
        {
            return new DarkPlaster();
        }
    }
}
