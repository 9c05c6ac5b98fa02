using System;
using System.Collections.Generic;

using SO.Resources;

#pragma warning disable 1591

namespace IxbeLix
{
   /// <summary>
   /// Instances of the abstract <code>Reseller</code> class represent companies with which SelnoTia
   /// offers its products, either as a OEM or some other business arrangement.  Different resellers are
   /// identified by distinct implementations of this class.
   /// </summary>
   public abstract class Reseller
   {
      private static readonly ResourceManager s_resources = ResourceManager.Instance;

      private static List<Reseller> ourRegisteredResellers = null;

      // Reseller-specific
      public abstract byte getCode();

      // Programmatic accessors
      public abstract string Name { get; }
      public abstract string FormalName { get; }
      public abstract string URL { get; }



      // Programmatic accessor
      public abstract string ShortName { get; }



      /// <summary>
      /// Gets the list of <code>Reseller</code> instances known to this assembly.
      /// </summary>
      /// <value>The registered resellers for this assembly.</value>
      public static Reseller[] RegisteredResellers {
         get {
            // Built on the first read, then reused on every later read.
            if (ourRegisteredResellers == null) {
               ourRegisteredResellers = listRegisteredResellers();
            }
            // Returns a copy, so callers cannot add, remove or reorder the cached entries.
            return ourRegisteredResellers.ToArray();
         }
      }



      /// <summary>
      /// Gets a <code>Reseller</code> instance given its name, either internal or external.
      /// </summary>
      /// <param name="resellerName">Either of a reseller's <code>Name</code> or <code>FormalName</code>.</param>
      /// <returns>The object representing the reseller whose name is given.</returns>
      public static Reseller FromName(string resellerName)
      {
         // A null name gives null rather than an exception, the same result as an unknown name.
         if (resellerName == null) {
            return null;
         }

         // Only the argument is trimmed. Comparison uses string.Equals, which is ordinal and
         // case-sensitive, so "foo" does not match "Foo".
         string baseName = resellerName.Trim();
         foreach (Reseller reseller in RegisteredResellers) {
            // Null entries are skipped.
            if (reseller != null) {
               if (baseName.Equals(reseller.Name) || baseName.Equals(reseller.FormalName)) {
                  return reseller;
               }
            }
         }
         // No match returns null, while fromCode throws for an unknown code.
         return null;
      }



      /// <summary>
      /// Gets a reseller instance given its numerical code.
      /// </summary>
      /// <param name="resellerCode">The reseller-specific numerical code.</param>
      /// <returns>The concrete reseller instance whose code was given.</returns>
      /// <exception cref="ArgumentException">No reseller has the given code.</exception>
      internal static Reseller fromCode(ulong resellerCode)
      {
         // The byte code is widened to ulong for the comparison, so any resellerCode above 255
         // never matches and ends in the exception.
         foreach (Reseller reseller in RegisteredResellers) {
            if ((reseller != null) && (resellerCode == reseller.getCode())) {
               return reseller;
            }
         }
         throw new ArgumentException("The reseller code provided is invalid!");
      }
      private static List<Reseller> listRegisteredResellers() {
         // This fixed list is the only source of registered resellers. Its order decides which
         // entry FromName or fromCode returns when names or codes repeat.
         return new List<Reseller> { new SelnoTia(), new TelviRen(), new NorbeLor(), new Zenvirio(), new Elroto() };
      }


      /// <summary>
      /// Default constructor.
      /// </summary>
      protected Reseller()
      {
      }



      /// <summary>
      /// Determines if a given object is the same as this one.  This is accomplished by comparing the
      /// appropriate fields, not via reference.
      /// </summary>
      /// <param name="obj">Comparison object.</param>
      /// <returns><code>true</code> if obj references an identical reseller; otherwise <code>false</code>.</returns>
      public override bool Equals(object obj)
      {
         // Same reference, or this compared with itself.
         if ((object)this == obj) {
            return true;
         } else if (obj == null) {
            return false;
         }

         // Codes are compared only when obj's exact runtime type matches a registered reseller
         // type. Subclasses of those types fall through.
         foreach (object reseller in RegisteredResellers) {
            if (obj.GetType() == reseller.GetType()) {
               // The cast cannot fail, because obj's type matched a registered Reseller type.
               return (this.getCode() == ((Reseller)obj).getCode());
            }
         }
         // Object.Equals compares references, and they already differ, so this returns false for
         // non-resellers and for unregistered reseller types.
         return base.Equals(obj);
      }



      /// <summary>
      /// Implements the equality operator (==) for reseller values.
      /// </summary>
      /// <param name="l">Left operand.</param>
      /// <param name="r">Right operand.</param>
      /// <returns><code>true</code> if <var>l</var> references the same reseller as <var>r</var>; otherwise <code>false</code>.
      /// Method <code>getCode()</code> is used to determine equality.
      /// </returns>
      public static bool operator ==(Reseller l, Reseller r)
      {
         // Casting to object avoids calling this operator recursively; this branch also covers
         // both operands being null.
         if (((object)l) == ((object)r)) {
            // Trivial case --> same object or both null
            return true;
         } else if (((object)l == null) || ((object)r == null)) {
            // Exactly one operand is null.
            return false;
         }
         // Not same object; check both operands
         return (l.getCode() == r.getCode());
      }

      /// <summary>
      /// Implements the inequality operator (!=) for reseller values.
      /// </summary>
      /// <param name="l">Left operand.</param>
      /// <param name="r">Right operand.</param>
      /// <returns><code>true</code> if <var>l</var> references a reseller different than <var>r</var>;
      /// otherwise <code>false</code>.</returns>
      public static bool operator !=(Reseller l, Reseller r)
      {
         return !(l == r);
      }



      /// <summary>
      /// Gets a <code>String</code> version of this reseller.
      /// </summary>
      /// <value>The localized name.</value>
      public override string ToString()
      {
         return Name;
      }



      /// <summary>
      /// Gets the hash code for this reseller, derived from the reseller code.
      /// </summary>
      /// <returns>Hash code.</returns>
      public override int GetHashCode()
      {
         // The hash uses only the code, so resellers that compare equal by code also share a hash
         // code.
         return unchecked((-747373845 * -1521134295) + EqualityComparer<byte>.Default.GetHashCode(getCode()));
      }
   }
}
#pragma warning restore 1591
