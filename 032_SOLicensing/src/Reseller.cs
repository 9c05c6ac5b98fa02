namespace SO.Licensing
{
    using System;
    using System.Collections.Generic;
    using SO.Resources;
    
    /// <summary>
    /// Represents a reseller of the licensable product.
    /// Contains all resellers and adds functionality to work with the
    /// information in a more abstract, reseller independent way.
    /// </summary>
    public abstract class Reseller
    {
        public abstract string Name { get; }
        
        public abstract string FormalName { get; }
        
        public abstract string URL { get; }
        
        public abstract string ShortName { get; }
        
        protected internal abstract byte Code { get; }
        
        public static List<Reseller> AllResellers
        {
            get
            {
                // A new list of new instances is built on every access, so callers may change it
                // and equality must rest on Code, not reference.
                return new List<Reseller>(6) 
                {
                    new SelnoTia(),
                    new TelviRen(),
                    new NorbeLor(),
                    new Zenvirio(),
                    new JalroTra(),
                    new Norlebex()
                };
            }
        }
        
        /// <summary>
        /// Try to determine a corresponding reseller type object from string input.
        /// </summary>
        /// <param name="resellerName"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">Thrown if an invalid (null or string empty) string is passed along.</exception>
        /// <exception cref="ArgumentException">Thrown if an unknown (invalid) reseller name is passed along.</exception>
        public static Reseller FromName(string resellerName)
        {
            // Whitespace-only input is rejected the same as null.
            if (string.IsNullOrWhiteSpace(resellerName)) {
                throw new ArgumentNullException("resellerName");
            }
            foreach (Reseller r in Reseller.AllResellers) {
                // Ordinal, case-sensitive match on the trimmed input against either the display or
                // the formal name.
                if (resellerName.Trim().Equals(r.Name) ||
                    resellerName.Trim().Equals(r.FormalName)) {
                    return r;
                }
            }
            throw new ArgumentException("The provided name does not correspond to an existing reseller!", "resellerName");
        }
        
        /// <summary>
        /// Code is a byte, so any value above 255 never matches and ends in the ArgumentException.
        /// </summary>
        internal static Reseller FromCode(ulong resellerCode)
        {
            foreach (Reseller r in Reseller.AllResellers) {
                if (r != null && resellerCode == r.Code) {
                    return r;
                }
            }
            throw new ArgumentException("The reseller code provided is invalid!");
        }
        
        public static bool operator ==(Reseller l, Reseller r)
        {
            // Casting to object avoids re-entering this operator. Two nulls are equal, one null is
            // not, otherwise the codes decide.
            return (object)l == (object)r || ((object)l != null && (object)r != null && l.Code == r.Code);
        }
        
        public static bool operator !=(Reseller l, Reseller r)
        {
            return !(l == r);
        }
        
        /// <summary>
        /// Hash code considering the reseller code.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Equal codes give equal hashes, keeping this consistent with Equals.
            return unchecked(-747373845 * -1521134295) + EqualityComparer<byte>.Default.GetHashCode(Code);
        }
        
        protected Reseller() { }
        
        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if ((object)this == obj) {
                return true;
            }
            if (obj == null) {
                return false;
            }
            // Only objects whose exact type is a listed reseller are compared by code.
            foreach (Reseller r in AllResellers) {
                if (obj.GetType() == r.GetType()) {
                    return this.Code == ((Reseller)obj).Code;
                }
            }
            // Other types fall back to reference equality, already ruled out above.
            return base.Equals(obj);
        }
    }
}
